/*
 * Keeps a chart element's manual layout as x, y, width and height fractions of the chart's bounds,
 * with flags for automatic position and size. It converts that state to and from two encodings: a
 * binary record with integer values on a 0–4000 scale plus a 4-unit margin per side, and an XML
 * manualLayout element. Values read from a record wait raw in a LayoutRecordCache until
 * ApplyLayoutCache converts them, because the conversion needs the host chart's current size.
 * Setters taking chart units divide by that size, mark the layout manual, drop any inner layout
 * and clamp. An optional inner layout holds the fractions when the layout target is the inner
 * value.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using SpreadsheetGear.Charts;

internal class ChartElementLayout
{
	/// <summary>
	/// Supplies the chart whose bounds scale every fraction. IsSilent decides whether
	/// ApplyLayoutCache converts cached record values or discards them for automatic layout, and
	/// IsEmpty makes checked writes emit zeros.
	/// </summary>
	internal interface IChartLayoutHost
	{
		[SpecialName]
		AxisSettings Chart();

		[SpecialName]
		bool IsSilent();

		[SpecialName]
		bool IsEmpty();
	}

	/// <summary>
	/// Holds a record's integers exactly as read, so WriteTo and WriteValues can write them back
	/// unchanged until ApplyLayoutCache consumes the cache.
	/// </summary>
	private class LayoutRecordCache
	{
		private readonly ChartElementLayout owner;

		private CoordinateMode xMode;

		private CoordinateMode yMode;

		private int x;

		private int y;

		private int width;

		private int height;

		[SpecialName]
		internal CoordinateMode XMode()
		{
			return xMode;
		}

		[SpecialName]
		internal CoordinateMode YMode()
		{
			return yMode;
		}

		[SpecialName]
		internal int X()
		{
			return x;
		}

		[SpecialName]
		internal int Width()
		{
			return width;
		}

		[SpecialName]
		internal int Y()
		{
			return y;
		}

		[SpecialName]
		internal int Height()
		{
			return height;
		}

		internal void CopyFrom(LayoutRecordCache other)
		{
			xMode = other.xMode;
			yMode = other.yMode;
			x = other.x;
			y = other.y;
			width = other.width;
			height = other.height;
		}

		/// <summary>
		/// Reads the two modes first, then four values, the same order WriteTo writes them after
		/// the tag.
		/// </summary>
		internal void ReadFrom(RecordWriter reader)
		{
			xMode = (CoordinateMode)reader.ᜠ();
			yMode = (CoordinateMode)reader.ᜠ();
			x = reader.gvl();
			y = reader.gvl();
			width = reader.gvl();
			height = reader.gvl();
		}

		internal void WriteTo(RecordWriter writer)
		{
			writer.ᜀ(PosRecordTag);
			writer.WriteUInt16((int)xMode);
			writer.WriteUInt16((int)yMode);
			writer.gvf(x);
			writer.gvf(y);
			writer.gvf(width);
			writer.gvf(height);
			writer.ᜊ();
		}

		/// <summary>
		/// For records without mode values, both modes default to ᜂ and only the four values are
		/// read.
		/// </summary>
		internal void ReadValues(RecordWriter reader)
		{
			xMode = CoordinateMode.ᜂ;
			yMode = CoordinateMode.ᜂ;
			x = reader.gvl();
			y = reader.gvl();
			width = reader.gvl();
			height = reader.gvl();
		}

		/// <summary>
		/// Writes just the four values, with no tag or modes, which is the layout ReadValues
		/// expects.
		/// </summary>
		internal void WriteValues(RecordWriter writer)
		{
			writer.gvf(x);
			writer.gvf(y);
			writer.gvf(width);
			writer.gvf(height);
		}

		internal LayoutRecordCache(ChartElementLayout owner)
		{
			this.owner = owner;
		}
	}

	/// <summary>
	/// Passed to writer.ᜀ at the start of every record this class writes, before the two mode
	/// values.
	/// </summary>
	private const RecordWriterMode PosRecordTag = (RecordWriterMode)4175;

	private IChartLayoutHost host;

	/// <summary>
	/// Created by EnsureInnerLayout with this layout's host. Its fractions are the ones read and
	/// written when layoutTarget is ᜀ.
	/// </summary>
	private ChartElementLayout inner;

	/// <summary>
	/// Non-null only between reading a record and the next ApplyLayoutCache or ClearLayoutCaches.
	/// When both caches exist, ownCache wins.
	/// </summary>
	private LayoutRecordCache ownCache;

	private LayoutRecordCache altCache;

	/// <summary>
	/// Option0 is written as "edge" and Option1 as "factor". Only Option0 makes ClampToChart keep
	/// the coordinate inside the chart.
	/// </summary>
	private Choice xMode;

	private Choice yMode;

	private LayoutTargetMode layoutTarget;

	/// <summary>
	/// The x, y, width and height fields are fractions of the chart's width or height, so 0.5 is
	/// half the chart.
	/// </summary>
	private double x;

	private double y;

	private double width;

	private double height;

	/// <summary>
	/// Cleared by the unit setters and by any x, y, w or h child in XML. Set again by SetAutoLayout
	/// or Reset.
	/// </summary>
	private bool autoPosition;

	private bool autoSize;

	private bool overlay;

	[SpecialName]
	internal ChartElementPosition Position()
	{
		// A pending record is converted first, so the auto flags reflect it. Custom is reported as
		// soon as either flag is false.
		ApplyLayoutCache();
		if (!IsAutoLayout())
		{
			return ChartElementPosition.Custom;
		}
		return ChartElementPosition.Automatic;
	}

	[SpecialName]
	internal void SetPosition(ChartElementPosition value)
	{
		// Returns early when nothing changes, so no change notification is sent. Choosing Custom
		// keeps the current fractions and only clears both auto flags.
		if (Position() != value)
		{
			TextResource.ᜀ(value);
			if (value == ChartElementPosition.Automatic)
			{
				SetAutoLayout(value: true);
				ResetInnerLayout();
			}
			else
			{
				SetAutoLayout(value: false);
			}
			NotifyChanged(ChartFormatSpec.Value9, ChartChangeFlags.ᜁ | ChartChangeFlags.ᜄ);
		}
	}

	[SpecialName]
	internal double Height()
	{
		PrepareLayout();
		// Uses the unguarded chart height, so this is 0 when the chart height is 0.
		return height * ChartHeight();
	}

	[SpecialName]
	internal void SetHeight(double value)
	{
		PrepareLayout();
		// Divides by at least 1 to avoid division by zero. Example: 150 on a chart 300 high gives
		// 0.5, and 450 gives 1.5, which ClampToChart lowers to 1.0.
		double chartHeight = SafeChartHeight();
		height = value / chartHeight;
		autoSize = false;
		// An explicit size applies to this outer layout, so the inner layout is reset and the
		// target returns to outer.
		ResetInnerLayout();
		ClampToChart();
		NotifyChanged(ChartFormatSpec.Value10, ChartChangeFlags.ᜁ);
	}

	[SpecialName]
	internal bool Overlay()
	{
		return OverlayFlag();
	}

	[SpecialName]
	internal void ApplyOverlay(bool value)
	{
		// Only refreshes the chart; PrepareLayout is not needed because no size conversion
		// happens.
		RefreshChart();
		SetOverlayFlag(value);
		NotifyChanged(ChartFormatSpec.Value9, ChartChangeFlags.ᜁ | ChartChangeFlags.ᜄ);
	}

	[SpecialName]
	internal double Left()
	{
		PrepareLayout();
		// Example: chart width 400, Bounds().ᜐ() 10 and x 0.15 give 0.15 × 400 − 10 = 50.
		return x * ChartWidth() - Bounds().ᜐ();
	}

	[SpecialName]
	internal void SetLeft(double value)
	{
		PrepareLayout();
		// Inverse of Left: (50 + 10) / 400 = 0.15. The round trip is exact only when the chart
		// width is at least 1, because Left does not apply the guard.
		double chartWidth = SafeChartWidth();
		double offset = Bounds().ᜐ();
		x = value / chartWidth;
		x += offset / chartWidth;
		autoPosition = false;
		ResetInnerLayout();
		ClampToChart();
		NotifyChanged(ChartFormatSpec.Value10, ChartChangeFlags.ᜁ);
	}

	[SpecialName]
	internal double Top()
	{
		PrepareLayout();
		// The same shape as Left, using the chart height and Bounds().ᜑ().
		return y * ChartHeight() - Bounds().ᜑ();
	}

	[SpecialName]
	internal void SetTop(double value)
	{
		PrepareLayout();
		double chartHeight = SafeChartHeight();
		double offset = Bounds().ᜑ();
		y = value / chartHeight;
		y += offset / chartHeight;
		autoPosition = false;
		ResetInnerLayout();
		ClampToChart();
		NotifyChanged(ChartFormatSpec.Value10, ChartChangeFlags.ᜁ);
	}

	[SpecialName]
	internal double Width()
	{
		PrepareLayout();
		return width * ChartWidth();
	}

	[SpecialName]
	internal void SetWidth(double value)
	{
		PrepareLayout();
		double chartWidth = SafeChartWidth();
		width = value / chartWidth;
		autoSize = false;
		ResetInnerLayout();
		ClampToChart();
		NotifyChanged(ChartFormatSpec.Value10, ChartChangeFlags.ᜁ);
	}

	[SpecialName]
	internal bool HasOwnLayoutCache()
	{
		return ownCache != null;
	}

	[SpecialName]
	internal bool HasAltLayoutCache()
	{
		return altCache != null;
	}

	[SpecialName]
	internal bool HasAnyLayoutCache()
	{
		return HasOwnLayoutCache() || HasAltLayoutCache();
	}

	[SpecialName]
	internal bool HasInnerLayout()
	{
		return inner != null;
	}

	[SpecialName]
	internal bool OverlayFlag()
	{
		return overlay;
	}

	[SpecialName]
	internal void SetOverlayFlag(bool value)
	{
		overlay = value;
	}

	[SpecialName]
	internal bool IsAutoLayout()
	{
		// The layout is automatic only when both flags are set. A manual size with an automatic
		// position still counts as custom.
		return autoPosition && autoSize;
	}

	[SpecialName]
	internal void SetAutoLayout(bool value)
	{
		autoPosition = (autoSize = value);
	}

	[SpecialName]
	internal bool AutoPosition()
	{
		return autoPosition;
	}

	[SpecialName]
	internal void SetAutoPosition(bool value)
	{
		autoPosition = value;
	}

	[SpecialName]
	internal bool AutoSize()
	{
		return autoSize;
	}

	[SpecialName]
	internal void SetAutoSize(bool value)
	{
		autoSize = value;
	}

	[SpecialName]
	internal bool IsZeroPosition()
	{
		// True only when both coordinates are exactly 0.0, so a tiny nonzero value counts as
		// placed.
		if (x == 0.0)
		{
			return y == 0.0;
		}
		return false;
	}

	[SpecialName]
	internal bool IsZeroSize()
	{
		if (width == 0.0)
		{
			return height == 0.0;
		}
		return false;
	}

	/// <summary>
	/// In the automatic and inner branches the inner layout is dereferenced, so it must exist
	/// there. A zero position or size means both coordinates are exactly 0.
	/// </summary>
	[SpecialName]
	internal bool HasZeroExtent()
	{
		bool flag = false;
		// The position and size are checked separately. Example: with manual position and an inner
		// target, own x 0.2 is ignored and the inner layout's x = y = 0 makes the result true.
		if (AutoPosition())
		{
			flag |= IsZeroPosition() || inner.IsZeroPosition();
		}
		else if (IsInnerTarget())
		{
			flag |= inner.IsZeroPosition();
		}
		else
		{
			flag |= IsZeroPosition();
		}
		if (AutoSize())
		{
			flag |= IsZeroSize() || inner.IsZeroSize();
		}
		else if (IsInnerTarget())
		{
			flag |= inner.IsZeroSize();
		}
		else
		{
			flag |= IsZeroSize();
		}
		return flag;
	}

	[SpecialName]
	internal bool IsInnerTarget()
	{
		return layoutTarget == LayoutTargetMode.ᜀ;
	}

	[SpecialName]
	internal ChartElementLayout InnerLayout()
	{
		return inner;
	}

	[SpecialName]
	internal LayoutTargetMode LayoutTarget()
	{
		return layoutTarget;
	}

	[SpecialName]
	internal void SetLayoutTarget(LayoutTargetMode value)
	{
		layoutTarget = value;
	}

	[SpecialName]
	internal double RawHeight()
	{
		return height;
	}

	[SpecialName]
	internal void SetRawHeight(double value)
	{
		height = value;
	}

	[SpecialName]
	internal double RawX()
	{
		return x;
	}

	[SpecialName]
	internal void SetRawX(double value)
	{
		x = value;
	}

	[SpecialName]
	internal double RawY()
	{
		return y;
	}

	[SpecialName]
	internal void SetRawY(double value)
	{
		y = value;
	}

	[SpecialName]
	internal double RawWidth()
	{
		return width;
	}

	[SpecialName]
	internal void SetRawWidth(double value)
	{
		width = value;
	}

	[Conditional("DEBUG")]
	internal void ValidateDebugState()
	{
		// Calls exist only in builds that define DEBUG, and only a host of type ChartElementHost
		// is checked.
		if (host is AxisSettings.ChartElementHost)
		{
			((AxisSettings.ChartElementHost)host).ᜈ();
		}
	}

	internal void ClampToChart()
	{
		// Sizes are clamped to [0, 1] before positions, so the position bound uses the clamped
		// size.
		width = Math.Min(width, 1.0);
		width = Math.Max(width, 0.0);
		height = Math.Min(height, 1.0);
		height = Math.Max(height, 0.0);
		// Example in edge mode: width 0.3 and x 0.8 give x = 0.7. In factor mode x is left
		// unbounded.
		if (xMode == Choice.Option0)
		{
			x = Math.Min(x, 1.0 - width);
			x = Math.Max(x, 0.0);
		}
		if (yMode == Choice.Option0)
		{
			y = Math.Min(y, 1.0 - height);
			y = Math.Max(y, 0.0);
		}
	}

	/// <summary>
	/// Copies the state in full. The caches and the inner layout become this object's own
	/// instances, so nothing is shared with other.
	/// </summary>
	internal void CopyFrom(ChartElementLayout other)
	{
		autoPosition = other.autoPosition;
		autoSize = other.autoSize;
		overlay = other.overlay;
		x = other.x;
		y = other.y;
		width = other.width;
		height = other.height;
		xMode = other.xMode;
		yMode = other.yMode;
		layoutTarget = other.layoutTarget;
		if (other.HasOwnLayoutCache())
		{
			OwnCache().CopyFrom(other.ownCache);
		}
		else
		{
			ownCache = null;
		}
		if (other.HasAltLayoutCache())
		{
			AltCache().CopyFrom(other.altCache);
		}
		else
		{
			altCache = null;
		}
		if (other.HasInnerLayout())
		{
			// The inner layout is created with this object's host, not with other's.
			EnsureInnerLayout().CopyFrom(other.inner);
		}
		else
		{
			inner = null;
		}
	}

	internal void Detach()
	{
		// Every method that reaches Settings() dereferences host, so after Detach only host-free
		// members are usable. The inner layout is detached too.
		ClearLayoutCaches();
		host = null;
		if (HasInnerLayout())
		{
			inner.Detach();
			inner = null;
		}
	}

	internal void Reset()
	{
		ownCache = null;
		altCache = null;
		// Resets to fully automatic with overlay set, zero fractions, edge modes and the outer
		// target. The host and the inner layout are left as they are.
		autoPosition = (autoSize = (overlay = true));
		x = (y = (width = (height = 0.0)));
		Choice mode = (yMode = Choice.Option0);
		xMode = mode;
		layoutTarget = LayoutTargetMode.ᜁ;
	}

	internal ChartElementLayout EnsureInnerLayout()
	{
		if (!HasInnerLayout())
		{
			inner = new ChartElementLayout(host);
		}
		return inner;
	}

	internal void ClearLayoutCaches()
	{
		ownCache = null;
		altCache = null;
	}

	internal void ApplyLayoutCache()
	{
		if (HasAnyLayoutCache())
		{
			// A cache comes either from a record with modes (ReadOwnRecord) or from values only
			// (ReadAltRecord or ReadAltValues).
			LayoutRecordCache cache = HasOwnLayoutCache() ? ownCache : altCache;
			if (host.IsSilent())
			{
				double chartWidth = SafeChartWidth();
				double chartHeight = SafeChartHeight();
				double margin = 4.0;
				double marginX = margin / chartWidth;
				double marginY = margin / chartHeight;
				int cachedX = cache.X();
				int cachedY = cache.Y();
				int cachedWidth = cache.Width();
				int cachedHeight = cache.Height();
				// Example with chart width 400: the margin is 4 / 400 = 0.01, so cachedX 1000
				// gives 1000 / 4000 + 0.01 = 0.26.
				x = (double)cachedX / 4000.0 + marginX;
				y = (double)cachedY / 4000.0 + marginY;
				CoordinateMode mode = cache.YMode();
				// The second mode chooses the size encoding. With ᜁ the values are in chart units,
				// so 120 on a 400-wide chart gives 0.3. Otherwise 2000 gives 0.5 − 0.02 = 0.48.
				if (mode != CoordinateMode.ᜁ)
				{
					width = (double)cachedWidth / 4000.0 - marginX * 2.0;
					height = (double)cachedHeight / 4000.0 - marginY * 2.0;
				}
				else
				{
					width = (double)cachedWidth / chartWidth;
					height = (double)cachedHeight / chartHeight;
				}
				ClampToChart();
			}
			else
			{
				// When the host is not silent, the cached values are dropped and the element
				// returns to automatic layout.
				SetAutoLayout(value: true);
			}
			// Clearing the caches makes the conversion happen once; later calls reuse the
			// fractions.
			ClearLayoutCaches();
		}
		// The inner layout may hold its own pending cache, so it is applied as well.
		if (HasInnerLayout())
		{
			inner.ApplyLayoutCache();
		}
	}

	internal void ReadOwnRecord(RecordWriter reader)
	{
		// Stores the record raw. No conversion happens until ApplyLayoutCache.
		OwnCache().ReadFrom(reader);
	}

	/// <summary>
	/// The same as ReadOwnRecord, but for records that carry only the four values.
	/// </summary>
	internal void ReadRecordValues(RecordWriter reader)
	{
		OwnCache().ReadValues(reader);
	}

	internal void WriteCachedValues(RecordWriter writer)
	{
		// Cached values are written back unchanged. Otherwise they are computed from the fractions
		// without consulting host.IsEmpty().
		if (HasOwnLayoutCache())
		{
			ownCache.WriteValues(writer);
		}
		else
		{
			WriteDefaultValues(writer);
		}
	}

	internal void ReadAltRecord(RecordWriter reader)
	{
		AltCache().ReadValues(reader);
	}

	internal void WriteLayoutOrCache(RecordWriter writer, bool empty)
	{
		// Uses the alternate cache, then 16 zero bytes when empty, then values computed from the
		// fractions.
		if (HasAltLayoutCache())
		{
			altCache.WriteValues(writer);
		}
		else if (empty)
		{
			writer.WriteZeros(16);
		}
		else
		{
			WriteDefaultValues(writer);
		}
	}

	internal void WriteManualLayoutRecord(RecordWriter writer, bool empty)
	{
		// A cached record is written back unchanged. Otherwise an empty element gets a zero-valued
		// record, and any other element a record computed from the fractions.
		if (HasOwnLayoutCache())
		{
			ownCache.WriteTo(writer);
		}
		else if (empty)
		{
			WriteEmptyPosRecord(writer, CoordinateMode.ᜃ, CoordinateMode.ᜂ);
		}
		else
		{
			// An automatic size is written as ᜂ with zero values because of skipAutoSize. A manual
			// size is written as ᜁ in chart units, which ApplyLayoutCache reads back through its ᜁ
			// branch.
			CoordinateMode sizeMode = (AutoSize() ? CoordinateMode.ᜂ : CoordinateMode.ᜁ);
			WritePosRecord(writer, CoordinateMode.ᜄ, sizeMode, BoundsMode.ᜂ, BoundsMode.ᜁ, skipAutoPosition: false, skipAutoSize: true);
		}
	}

	internal void WriteInnerLayoutRecord(RecordWriter writer, bool withValues)
	{
		if (HasOwnLayoutCache())
		{
			ownCache.WriteTo(writer);
		}
		else if (withValues)
		{
			// Writes the position and the size even when they are automatic, both on the 0–4000
			// scale with margins.
			WritePosRecord(writer, CoordinateMode.ᜂ, CoordinateMode.ᜂ, BoundsMode.ᜂ, BoundsMode.ᜂ, skipAutoPosition: false, skipAutoSize: false);
		}
		else
		{
			WriteEmptyPosRecord(writer, CoordinateMode.ᜂ, CoordinateMode.ᜂ);
		}
	}

	internal void ReadAltValues(RecordWriter reader)
	{
		AltCache().ReadValues(reader);
	}

	internal void WriteCompactLayoutRecord(RecordWriter writer, bool withValues)
	{
		if (HasAltLayoutCache())
		{
			altCache.WriteValues(writer);
		}
		else if (withValues)
		{
			WriteDefaultValues(writer);
		}
		else
		{
			// This branch writes fixed values that do not come from the layout.
			writer.gvf(-55);
			writer.gvf(-79);
			writer.WriteZeros(8);
		}
	}

	internal void WriteInnerTargetRecord(RecordWriter writer, bool withValues)
	{
		if (HasOwnLayoutCache())
		{
			ownCache.WriteTo(writer);
		}
		else if (withValues)
		{
			// Positions use the ᜀ bounds, meaning x × 1000 with no margin. Automatic parts are
			// written as zeros.
			WritePosRecord(writer, CoordinateMode.ᜂ, CoordinateMode.ᜂ, BoundsMode.ᜀ, BoundsMode.ᜂ, skipAutoPosition: true, skipAutoSize: true);
		}
		else
		{
			WriteEmptyPosRecord(writer, CoordinateMode.ᜂ, CoordinateMode.ᜂ);
		}
	}

	private void WritePosRecord(RecordWriter writer, CoordinateMode positionMode, CoordinateMode sizeMode, BoundsMode positionBounds, BoundsMode sizeBounds, bool skipAutoPosition, bool skipAutoSize)
	{
		writer.ᜀ(PosRecordTag);
		writer.WriteUInt16((int)positionMode);
		writer.WriteUInt16((int)sizeMode);
		// With checkHost set, an empty host yields four zero values.
		WriteValues(writer, positionBounds, sizeBounds, skipAutoPosition, skipAutoSize, checkHost: true);
		writer.ᜊ();
	}

	private static void WriteEmptyPosRecord(RecordWriter writer, CoordinateMode positionMode, CoordinateMode sizeMode)
	{
		writer.ᜀ(PosRecordTag);
		writer.WriteUInt16((int)positionMode);
		writer.WriteUInt16((int)sizeMode);
		writer.WriteZeros(16);
		writer.ᜊ();
	}

	private void WriteDefaultValues(RecordWriter writer)
	{
		// Always computes from the fractions, whatever the auto flags and host state.
		WriteValues(writer, BoundsMode.ᜂ, BoundsMode.ᜂ, skipAutoPosition: false, skipAutoSize: false, checkHost: false);
	}

	private void WriteValues(RecordWriter writer, BoundsMode positionBounds, BoundsMode sizeBounds, bool skipAutoPosition, bool skipAutoSize, bool checkHost)
	{
		int xValue = 0;
		int yValue = 0;
		int widthValue = 0;
		int heightValue = 0;
		// A part is skipped only when its skip flag is set and that part is automatic. Skipped
		// parts stay 0.
		bool writePosition = !skipAutoPosition || !AutoPosition();
		bool writeSize = !skipAutoSize || !AutoSize();
		// With checkHost, values are computed only when host.IsEmpty() is false. Otherwise four
		// zeros are still written.
		if ((writePosition || writeSize) && (!checkHost || !host.IsEmpty()))
		{
			double chartWidth = SafeChartWidth();
			double chartHeight = SafeChartHeight();
			double margin = 4.0;
			double marginX = margin / chartWidth;
			double marginY = margin / chartHeight;
			if (writePosition)
			{
				if (positionBounds != BoundsMode.ᜀ)
				{
					// Subtracts the margin that ApplyLayoutCache added. Example: (0.26 − 0.01) ×
					// 4000 ≈ 1000; the cast truncates, and results below 0 become 0.
					xValue = Math.Max(0, (int)((x - marginX) * 4000.0));
					yValue = Math.Max(0, (int)((y - marginY) * 4000.0));
				}
				else
				{
					// With ᜀ bounds the position is written on a 0–1000 scale with no margin.
					xValue = (int)(x * 1000.0);
					yValue = (int)(y * 1000.0);
				}
			}
			if (writeSize)
			{
				if (sizeBounds != BoundsMode.ᜁ)
				{
					// Adds both margins back and caps at 4000. Example: (0.48 + 0.02) × 4000 ≈
					// 2000.
					widthValue = Math.Min(4000, (int)((width + marginX * 2.0) * 4000.0));
					heightValue = Math.Min(4000, (int)((height + marginY * 2.0) * 4000.0));
				}
				else
				{
					// With ᜁ bounds the size is written in chart units, the inverse of
					// ApplyLayoutCache's ᜁ branch.
					widthValue = (int)(width * chartWidth);
					heightValue = (int)(height * chartHeight);
				}
			}
		}
		// All four values are written in every case, so the record length never depends on the
		// layout.
		writer.gvf(xValue);
		writer.gvf(yValue);
		writer.gvf(widthValue);
		writer.gvf(heightValue);
	}

	internal void ParseLayout(IAnchorValue reader)
	{
		// The callback switches on the name from reader.bio(). Only manualLayout is parsed; extLst
		// goes to reader.ᜣ() and anything else to reader.ᜰ().
		reader.ᜂ(delegate()
		{
			switch (reader.bio())
			{
			case "manualLayout":
				ReadManualLayout(reader);
				break;
			case "extLst":
				reader.ᜣ();
				break;
			default:
				reader.ᜰ();
				break;
			}
		});
	}

	internal void WriteLayoutElement(PartWriter writer)
	{
		// A pending record is converted first, and no layout element is written while both parts
		// are automatic.
		ApplyLayoutCache();
		if (!IsAutoLayout())
		{
			writer.StartElement("c", "layout");
			WriteManualLayout(writer);
			writer.EndElement();
		}
	}

	internal void WriteOverlayAttribute(PartWriter writer)
	{
		// The written value is the negation of the stored flag, so Reset's overlay = true writes
		// false.
		writer.WriteBoolElement2("c", "overlay", !OverlayFlag());
	}

	private void ReadManualLayout(IAnchorValue reader)
	{
		// Values go to this object unless layoutTarget selects the inner layout.
		ChartElementLayout target = this;
		Choice readXMode = Choice.Option1;
		Choice readYMode = Choice.Option1;
		// Children are buffered in locals, so they may appear in any order. Missing ones stay 0,
		// and a missing mode stays factor.
		double readX = 0.0;
		double readY = 0.0;
		double readWidth = 0.0;
		double readHeight = 0.0;
		reader.ᜂ(delegate()
		{
			switch (reader.bio())
			{
			case "layoutTarget":
				// The target is always stored on this outer object, and only the fractions move to
				// the inner layout.
				layoutTarget = ReadLayoutTarget(reader);
				if (layoutTarget == LayoutTargetMode.ᜀ)
				{
					target = EnsureInnerLayout();
				}
				break;
			case "xMode":
				readXMode = ReadLayoutMode(reader);
				break;
			case "yMode":
				readYMode = ReadLayoutMode(reader);
				break;
			case "wMode":
			case "hMode":
				reader.ᜣ();
				break;
			case "x":
				readX = reader.ᜍ();
				// The auto flags live on this object even when the fractions go to the inner
				// layout, matching WriteManualLayout.
				autoPosition = false;
				break;
			case "y":
				readY = reader.ᜍ();
				autoPosition = false;
				break;
			case "w":
				readWidth = reader.ᜍ();
				autoSize = false;
				break;
			case "h":
				readHeight = reader.ᜍ();
				autoSize = false;
				break;
			case "extLst":
				reader.ᜣ();
				break;
			default:
				reader.ᜰ();
				break;
			}
		});
		// Applied only after every child has been read, then clamped.
		target.xMode = readXMode;
		target.yMode = readYMode;
		target.x = readX;
		target.y = readY;
		target.width = readWidth;
		target.height = readHeight;
		target.ClampToChart();
	}

	private void WriteManualLayout(PartWriter writer)
	{
		// The mirror of ReadManualLayout: the target and the auto flags come from this object, the
		// modes and fractions from source.
		ChartElementLayout source = ((layoutTarget == LayoutTargetMode.ᜀ) ? inner : this);
		writer.StartElement("c", "manualLayout");
		WriteLayoutTarget(writer, layoutTarget);
		// Each part is written only when it is manual, so an automatic position writes neither its
		// modes nor x and y.
		if (!autoPosition)
		{
			WriteLayoutMode(writer, source.xMode, "xMode");
			WriteLayoutMode(writer, source.yMode, "yMode");
			writer.WriteDoubleElement("c", "x", source.x);
			writer.WriteDoubleElement("c", "y", source.y);
		}
		if (!autoSize)
		{
			writer.WriteDoubleElement("c", "w", source.width);
			writer.WriteDoubleElement("c", "h", source.height);
		}
		writer.EndElement();
	}

	private Choice ReadLayoutMode(IAnchorValue reader)
	{
		// "edge" gives Option0 and "factor" gives Option1. Any other string calls reader.ᡎ() and
		// keeps Option1.
		string text = reader.ᜍ("factor");
		Choice result = Choice.Option1;
		switch (text)
		{
		case "edge":
			result = Choice.Option0;
			break;
		case "factor":
			result = Choice.Option1;
			break;
		default:
			reader.ᡎ();
			break;
		}
		return result;
	}

	private void WriteLayoutMode(PartWriter writer, Choice mode, string elementName)
	{
		// Factor is written as an absent element, matching ReadLayoutMode's default.
		if (mode != Choice.Option1)
		{
			writer.ᜃ("c", elementName, "edge");
		}
	}

	private LayoutTargetMode ReadLayoutTarget(IAnchorValue reader)
	{
		// "inner" gives ᜀ and "outer" gives ᜁ. Any other string calls reader.ᡎ() and keeps ᜁ.
		string text = reader.ᜍ("outer");
		LayoutTargetMode result = LayoutTargetMode.ᜁ;
		switch (text)
		{
		case "inner":
			result = LayoutTargetMode.ᜀ;
			break;
		case "outer":
			result = LayoutTargetMode.ᜁ;
			break;
		default:
			reader.ᡎ();
			break;
		}
		return result;
	}

	private void WriteLayoutTarget(PartWriter writer, LayoutTargetMode target)
	{
		// The outer target is never written, since ReadLayoutTarget treats it as the default.
		if (target != LayoutTargetMode.ᜁ)
		{
			writer.ᜃ("c", "layoutTarget", "inner");
		}
	}

	[SpecialName]
    private AxisSettings.ChartBounds Bounds()
    {
        return this.Settings().ᜅ();
    }

    [SpecialName]
    private double ChartHeight()
    {
        return this.Bounds().ᜎ();
    }

    [SpecialName]
    private double SafeChartHeight()
    {
        // A chart height of at least 1 keeps setters and record conversion free of division by
        // zero or by a negative value.
        return Math.Max(1.0, this.ChartHeight());
    }

    [SpecialName]
    private double ChartWidth()
    {
        return this.Bounds().ᜏ();
    }

    [SpecialName]
    private double SafeChartWidth()
    {
        return Math.Max(1.0, this.ChartWidth());
    }

    [SpecialName]
    private AxisSettings Settings()
    {
        // Every chart-size lookup goes through host, so it must be non-null here.
        return this.host.Chart();
    }

    private void PrepareLayout()
    {
        // Runs before every read or write in chart units, so the size and offsets used are
        // current.
        this.RefreshChart();
        this.Settings().ᜀ(Sort.Option1);
    }

    private void RefreshChart()
    {
        this.Settings().ᜤ();
    }

    private void ResetInnerLayout()
    {
        // Resetting the inner layout and returning the target to outer makes the next XML write
        // use this object's fractions.
        if (this.HasInnerLayout())
        {
            this.inner.Reset();
            this.layoutTarget = LayoutTargetMode.ᜁ;
        }
    }

    private LayoutRecordCache OwnCache()
    {
        // The caches are created on demand by the read methods and dropped by ClearLayoutCaches.
        if (!this.HasOwnLayoutCache())
        {
            this.ownCache = new LayoutRecordCache(this);
        }

        return this.ownCache;
    }

    private LayoutRecordCache AltCache()
    {
        if (!this.HasAltLayoutCache())
        {
            this.altCache = new LayoutRecordCache(this);
        }

        return this.altCache;
    }

    private void NotifyChanged(ChartFormatSpec spec, ChartChangeFlags flags)
    {
        // Every setter that changes the layout reports through this call to the chart settings.
        this.Settings().ᜀ(spec, flags);
    }

    /// <summary>
    /// The constructor does not call Reset, so the flags are false, the fractions 0 and the modes
    /// take enum defaults until Reset runs.
    /// </summary>
    internal ChartElementLayout(IChartLayoutHost host)
    {
        this.host = host;
    }

    // ---- the layout as the chart renderer reads and writes it: fractions of the chart ----

    /// <summary>
    /// Applies a position read from a file before the renderer reads the layout.
    /// </summary>
    internal void Refresh()
    {
        // Renderers call this before reading fractions so a pending record is converted into them.
        this.ApplyLayoutCache();
    }

    internal bool IsAutoPositioned() { return this.AutoPosition(); }
    internal bool IsAutoSized() { return this.AutoSize(); }
    /// <summary>
    /// Returns the same value as IsAutoSized.
    /// </summary>
    internal bool kam() { return this.AutoSize(); }

    /// <summary>
    /// The part keeps room for itself, so the plot does not run under it.
    /// </summary>
    internal bool ReservesSpace() { return this.Overlay(); }

    /// <summary>
    /// The manual layout is that of the plot's inside (without its axis labels).
    /// </summary>
    internal bool IsInnerLayout() { return !this.IsAutoLayout() && this.IsInnerTarget(); }
    /// <summary>
    /// Returns the same value as IsInnerLayout.
    /// </summary>
    internal bool UsesInnerLayout() { return this.IsInnerLayout(); }

    /// <summary>
    /// A label not moved by the user; a moved one is moved by OffsetX and OffsetY (fractions of
    /// the chart).
    /// </summary>
    internal bool HasDefaultPosition { get { return this.AutoPosition(); } }
    /// <summary>
    /// These return this object's own fractions, not the inner layout's.
    /// </summary>
    internal double OffsetX { get { return this.x; } }
    internal double OffsetY { get { return this.y; } }

    /// <summary>
    /// These read and write the raw fields without clamping, preparing the layout or notifying the
    /// chart.
    /// </summary>
    internal double LeftFraction() { return this.x; }
    internal double TopFraction() { return this.y; }
    internal double WidthFraction() { return this.width; }
    internal double HeightFraction() { return this.height; }
    internal void SetLeftFraction(double value) { this.x = value; }
    internal void SetTopFraction(double value) { this.y = value; }
    internal void SetWidthFraction(double value) { this.width = value; }
    internal void SetHeightFraction(double value) { this.height = value; }

    /// <summary>
    /// Keeps the fractions the renderer wrote back inside the chart.
    /// </summary>
    internal void Commit()
    {
        // Call this after the fraction setters so that values outside the chart are pulled back by
        // ClampToChart.
        this.ClampToChart();
    }
}
