/*
 * Keeps shape bookkeeping for a workbook, plus static lookup tables that translate between shape
 * kinds, shape types, auto-shape types and primitive shape names. The static constructor fills the
 * tables once, and the private conversion helpers read them; when one auto-shape type is
 * registered more than once, the last registration decides its reverse-map slot. Instance state
 * tracks shape-id blocks. AddEntry appends an entry and returns a base id that is a multiple of
 * 1024, RegisterShapeId maps an id back to its entry by shifting out 10 bits, and NextFreeId scans
 * the entries. LayoutShapes wraps a pass over each sheet's shapes between the writer's Prepare and
 * Commit, and WriteRecord and Flush hand the same writer to saving and resetting.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

#region DrawingShapes
/// <summary>
/// Stores information about the shape objects of a workbook.
/// </summary>
internal partial class DrawingShapes : IHandlerRegistry
{
	#region PictureData
	internal partial class PictureData : NodeCollection<PictureData, PictureData.PictureDataSet>, IEqualityKey<PictureData>
	{
		#region Instance Fields

		private AlignmentKind header;
		private AlignmentKind secondaryHeader;
		private AlignmentKind targetKind;
		private byte[] digest;
		private ushort instanceFlags;
		private uint shapeId;
		private PictureMode mode;
		private byte flagByte1;
		private byte flagByte2;
		private byte flagByte3;
		private byte[] header2;
		private byte[] clientData;
		private Uri linkTarget;
		private string label;
		private int order;
		private bool invalid;

		#endregion

		#region Instance Methods

		/// <summary>
		/// Passes the owning set to the base collection; no field is assigned here, so every field
		/// starts at its default value until other code fills it.
		/// </summary>
		internal PictureData(PictureDataSet owner) : base(owner)
		{
		}

		/// <summary>
		/// Runs the base reset first, then drops the three byte-array references digest, header2
		/// and clientData; every other field, such as shapeId, label or order, keeps its value
		/// across a reset.
		/// </summary>
		internal override void Reset()
		{
			base.Reset();
			digest = null;
			header2 = null;
			clientData = null;
		}

		#endregion

		#region Instance Properties

		/// <summary>
		/// Returns the header2 array itself, not a separately stored text buffer, so it reads null
		/// after Reset until header2 is set again.
		/// </summary>
		internal byte[] TextData
		{
			get { return header2; }
		}

		/// <summary>
		/// Returns the stored array reference, so callers see null after Reset.
		/// </summary>
		internal byte[] ClientData
		{
			get { return clientData; }
		}

		internal AlignmentKind Header
		{
			get { return header; }
		}

		/// <summary>
		/// Returns this instance, so the generic base collection can reach the concrete PictureData
		/// type.
		/// </summary>
		internal override PictureData Self
		{
			get { return this; }
		}

		#endregion
	}

	#endregion

	#region Constants

	/// <summary>
	/// These describe 1024-id blocks: BlockSize is 1 &lt;&lt; ShiftWidth and LowBitMask is
	/// BlockSize - 1. AddEntry and RegisterShapeId use the literal 10 for the same shift.
	/// </summary>
	private const int LowBitMask = 1023;
	private const int ShiftWidth = 10;
	private const int BlockSize = 1024;
	/// <summary>
	/// 914400 is 72 × 12700, so EmuPerInch equals EmuPerPoint times 72 points per inch.
	/// </summary>
	internal const int EmuPerInch = 914400;
	internal const int EmuPerPoint = 12700;
	internal const bool DefaultVisible = true;
	/// <summary>
	/// Equals the length the static constructor gives the per-index tables with the literal 203.
	/// The highest registered index is 202, so every index fits in the byte values stored in
	/// NameToIndex.
	/// </summary>
	private const int ShapeCount = 203;
	/// <summary>
	/// Raw bytes for the default client-data block that the constructor builds for the first sheet.
	/// </summary>
	private static readonly byte[] DefaultRecordBytes;
	private static readonly ShapeType[] ShapeTypes;
	private static readonly AutoShapeType[] AutoShapeTypes;
	private static readonly string[] PrimitiveNames;
	/// <summary>
	/// Maps a primitive name to its index. Only non-null names registered with addToMap true
	/// appear, and adding the same name twice would make Dictionary.Add throw.
	/// </summary>
	private static readonly Dictionary<string, byte> NameToIndex;
	/// <summary>
	/// Reverse map indexed by the integer value of an AutoShapeType, with 138 slots; when one type
	/// is registered at several indices, the last registration wins.
	/// </summary>
	private static readonly ShapeKind[] AutoShapeToIndex;
	/// <summary>
	/// Position i holds the ShapeType for the ObjType whose integer value is i; see ToShapeType.
	/// </summary>
	private static readonly ShapeType[] ObjTypeToShapeType;

	#endregion

	#region Instance Fields

	private int ZOrderCounter;
	private int ReserveCounter;
	/// <summary>
	/// Created once in the constructor and never reassigned; LayoutShapes, FinishWriting,
	/// WriteRecord, Flush and the Writer property all use this same instance.
	/// </summary>
	private readonly PictureData.PictureDataSet writer;
	private RecordIO.ClientDataRecord containerHeader;
	/// <summary>
	/// Holds exactly entryCount items, because AddEntry replaces it with an array one slot longer
	/// on each call; it stays null until the first call.
	/// </summary>
	private IdRange[] entries;
	private int entryCount;
	/// <summary>
	/// Raised by EnterNesting and lowered by ClearMatchingEntries.
	/// </summary>
	private int nestingDepth;
	/// <summary>
	/// One more than the largest id passed to RegisterShapeId, or 0 before any call.
	/// </summary>
	private int maxShapeId;
	private readonly PropertyBag.Item recordTable;
	/// <summary>
	/// Running total of the counts passed to AdvanceOffset, read through Offset.
	/// </summary>
	private int offset;
	/// <summary>
	/// Set only when the constructor is told the sheet is first in the workbook; otherwise it stays
	/// null.
	/// </summary>
	private RecordIO.ClientDataRecord defaultBlock;
	/// <summary>
	/// The evaluation context given to the constructor; LayoutShapes walks its sheets and
	/// IHandlerRegistry.Context returns it.
	/// </summary>
	private readonly EvaluationContext sheet;

	#endregion

	#region Constructor

	/// <summary>
	/// Builds the writer and the property item for the given context. Only for the first sheet does
	/// it add three default properties and create the default client-data block; other instances
	/// get neither.
	/// </summary>
	internal DrawingShapes(EvaluationContext workbook, bool sheetIsFirstSheetInWorkbook)
	{
		sheet = workbook;
		this.writer = new PictureData.PictureDataSet(workbook, 0);
		recordTable = new PropertyBag.Item(this);

		if (sheetIsFirstSheetInWorkbook)
		{
			// Each Add pairs a property id with a fixed unsigned 32-bit value, used as given.
			recordTable.Add(PropertyBag.PropertyId.TextBooleanProperties, 524296U);
			recordTable.Add(PropertyBag.PropertyId.FillColor, 134217793U);
			recordTable.Add(PropertyBag.PropertyId.LineColor, 134217792U);
			defaultBlock = new RecordIO.ClientDataRecord(4, RecordIO.RecordType.SplitMenuColors, DefaultRecordBytes, 0);
		}
	}

	#endregion

	#region DrawingShapes methods

	internal int Offset
	{
		get { return this.offset; }
	}

	/// <summary>
	/// Leaves one nesting level and sets Start to zero on every entry whose Start equals groupId,
	/// so those entries stop raising NextFreeId's result. The entries stay in the array, so
	/// entryCount and the base ids already handed out by AddEntry do not change. With no entries
	/// the loop does nothing, but nestingDepth still drops.
	/// </summary>
	internal void ClearMatchingEntries(int groupId)
	{
		nestingDepth--;
		for (int i=0;i<entryCount;i++)
		{
			if (entries[i].Start==groupId)
				entries[i].Start = 0;
		}
	}

	/// <summary>
	/// Appends an entry that starts at groupId, with 0 as its second value, and returns the new
	/// count shifted left by 10, which is the first id of that entry's 1024-wide block. Example:
	/// with two entries already, it copies them into a three-slot array, stores the new entry at
	/// position 2 and returns 3 &lt;&lt; 10 = 3072.
	/// </summary>
	internal int AddEntry(int groupId)
	{
		var arr = new IdRange[entryCount+1];
		if (entryCount > 0)
			ArrayCopy.Copy(entries, arr, entryCount);
		arr[entryCount++] = new IdRange(groupId, 0);
		entries = arr;
		return entryCount << 10;
	}

	/// <summary>
	/// Returns one more than the largest Start among the entries, or 1 when there are no entries or
	/// every Start is at most 0. Example: Starts 3, 0 and 7 move id from 1 to 4, leave it at 4 for
	/// the zero, then raise it to 8.
	/// </summary>
	internal int NextFreeId()
	{
		int id = 1;
		for (int i = 0; i < entryCount; i++)
		{
			if (id <= entries[i].Start)
				id = entries[i].Start + 1;
		}
		return id;
	}

	/// <summary>
	/// Commits the writer without the Prepare call and per-sheet layout pass that LayoutShapes runs
	/// first.
	/// </summary>
	internal void FinishWriting()
	{
		writer.Commit();
	}

	/// <summary>
	/// Runs Prepare, then each sheet's layout refresh, then one Commit, so every layout change made
	/// in the pass falls between a single Prepare and a single Commit.
	/// </summary>
	internal void LayoutShapes()
	{
		writer.Prepare();

		for (int index = 0; index < sheet.GetSheetCount(); ++index)
		{
			Worksheet2 worksheet = sheet.GetSheet(index);
			ShapeImpl.ShapeCollection shapes = worksheet.Shapes;
			// Sheets whose Shapes is null are skipped entirely, chart sheets included. A chart
			// sheet with an empty collection gets a default chart shape at 0,0 with size 320 by
			// 240.
			if (shapes != null)
			{
				shapes.RefreshLayout();
				if (worksheet.Type == SheetType.Chart && shapes.Count == 0)
					shapes.CreateChartShape(0.0, 0.0, 320.0, 240.0);
			}
		}
		writer.Commit();
	}

	/// <summary>
	/// Records a shape id against the entry whose block holds it, and raises maxShapeId to one past
	/// the id. The entry index undoes AddEntry's shift: id 3075 gives 3075 &gt;&gt; 10 = 3, minus
	/// one is 2, the entry for which AddEntry returned 3072. An id below 1024 gives index -1, and
	/// an id in a block not yet created gives an index past the array; both throw, so AddEntry must
	/// run first for that block.
	/// </summary>
	internal void RegisterShapeId(int shapeControlId, int nShapeCount)
	{
		if (shapeControlId >= maxShapeId)
			maxShapeId = shapeControlId+1;
		int index = (shapeControlId >> 10) - 1;
		entries[index].Extend(nShapeCount);
	}

	internal void EnterNesting()
	{
		nestingDepth++;
	}

	internal void AdvanceOffset(int nNumShapes)
	{
		this.offset += nNumShapes;
	}

	internal void ResetState()
	{
	}

	/// <summary>
	/// Hands the package context to the writer's SaveAll; LayoutShapes and FinishWriting are not
	/// called from here.
	/// </summary>
	internal void WriteRecord(PackageContext context)
	{
		if (writer != null)
			writer.SaveAll(context);
	}

	/// <summary>
	/// Clears the writer's items through its ResetAll.
	/// </summary>
	internal void Flush()
	{
		if (writer != null)
			writer.ResetAll();
	}

	#endregion

	#region Conversion Methods

	/// <summary>
	/// Reads the element at the position given by the ObjType's integer value: 0 yields Group and 5
	/// yields Chart. Unlike the lookups below it has no range test, so a value past the table
	/// throws IndexOutOfRangeException.
	/// </summary>
	private static ShapeType ToShapeType(DrawingObject.ObjType objType)
	{
		return ObjTypeToShapeType[(int)objType];
	}

	/// <summary>
	/// Only Rectangle, Oval and Arc have their own ObjType; every other auto-shape type, Mixed
	/// included, maps to MSODrawing.
	/// </summary>
	private static DrawingObject.ObjType ToObjType(AutoShapeType shapeType)
	{
		switch (shapeType)
		{
			case AutoShapeType.Rectangle: return DrawingObject.ObjType.Rectangle;
			case AutoShapeType.Oval: return DrawingObject.ObjType.Oval;
			case AutoShapeType.Arc: return DrawingObject.ObjType.Arc;
			default : return DrawingObject.ObjType.MSODrawing;
		}
	}

	/// <summary>
	/// The short registration forms pass a null name and addToMap true down to RegisterShapeFull,
	/// RegisterAutoShapeNamed or RegisterShapeCore, which write the per-index tables.
	/// </summary>
	private static void RegisterShape(int index, ShapeType shapeType)
	{
		RegisterShapeNamed(index, shapeType, null);
	}

	private static void RegisterShapeNamed(int index, ShapeType shapeType, string str)
	{
		RegisterShapeFull(index, shapeType, str, true);
	}

	/// <summary>
	/// Stores Mixed as the auto-shape type and never touches AutoShapeToIndex, so GetAutoShapeIndex
	/// cannot return an index registered only this way. Example: index 20 becomes Line, named
	/// "line", with Mixed.
	/// </summary>
	private static void RegisterShapeFull(int index, ShapeType shapeType, string str, bool addToMap)
	{
		ShapeTypes[index] = shapeType;
		AutoShapeTypes[index] = AutoShapeType.Mixed;
		RegisterName(index, str, addToMap);
	}

	/// <summary>
	/// Always overwrites the name slot, even with null, but adds to NameToIndex only for a non-null
	/// name with addToMap true. Dictionary.Add throws on a name already present, so each mapped
	/// name can be registered with addToMap true only once.
	/// </summary>
	private static void RegisterName(int index, string str, bool addToMap)
	{
		PrimitiveNames[index] = str;
		if (str != null && addToMap)
			NameToIndex.Add(str, (byte)index);
	}

	private static void RegisterAutoShape(int index, AutoShapeType autoShapeType)
	{
		RegisterAutoShapeNamed(index, autoShapeType, null);
	}

	/// <summary>
	/// Stores AutoShape and the given type for the index, always with addToMap true, then points
	/// the reverse map at this index when the type's integer value is in 0..137. Later calls for
	/// the same type overwrite earlier ones: Rectangle is written for 75 and 202 before index 1,
	/// so, being in range, its slot ends as 1.
	/// </summary>
	private static void RegisterAutoShapeNamed(int index, AutoShapeType autoShapeType, string str)
	{
		ShapeTypes[index] = ShapeType.AutoShape;
		AutoShapeTypes[index] = autoShapeType;
		RegisterName(index, str, true);
		var autoshapeId = (int)autoShapeType;
		if (autoshapeId >= 0 && autoshapeId < AutoShapeToIndex.Length)
			AutoShapeToIndex[autoshapeId] = (ShapeKind)index;
	}

	private static void RegisterShapeWithAuto(int index, ShapeType shapeType, AutoShapeType autoShapeType)
	{
		RegisterShapeWithAutoNamed(index, shapeType, autoShapeType, null);
	}

	private static void RegisterShapeWithAutoNamed(int index, ShapeType shapeType, AutoShapeType autoShapeType, string str)
	{
		RegisterShapeWithAutoFull(index, shapeType, autoShapeType, str, true);
	}

	private static void RegisterShapeWithAutoFull(int index, ShapeType shapeType, AutoShapeType autoShapeType, string str, bool addToMap)
	{
		RegisterShapeCore(autoShapeType, index, shapeType, autoShapeType, str, addToMap);
	}

	/// <summary>
	/// Works like RegisterAutoShapeNamed, but the caller chooses the shape type and the addToMap
	/// flag, and the reverse-map key autoShapeId is passed apart from the stored auto-shape type.
	/// Every call in this class passes the same value for both.
	/// </summary>
	private static void RegisterShapeCore(AutoShapeType autoShapeId, int index, ShapeType shapeType, AutoShapeType autoShapeType, string str, bool addToMap)
	{
		ShapeTypes[index] = shapeType;
		AutoShapeTypes[index] = autoShapeType;
		RegisterName(index, str, addToMap);
		var autoShapeIndex = (int)autoShapeId;
		if (autoShapeIndex >= 0 && autoShapeIndex < AutoShapeToIndex.Length)
			AutoShapeToIndex[autoShapeIndex] = (ShapeKind)index;
	}

	/// <summary>
	/// Returns the last index registered for the type, or NotPrimitive when its value is 138 or
	/// more. An in-range type that was never registered yields the zero ShapeKind, which is index
	/// 0, the Group entry, rather than NotPrimitive.
	/// </summary>
	private static ShapeKind GetAutoShapeIndex(AutoShapeType autoShapeType)
	{
		if ((int)autoShapeType < AutoShapeToIndex.Length)
			return AutoShapeToIndex[(int)autoShapeType];
		return ShapeKind.NotPrimitive;
	}

	/// <summary>
	/// Indices from 203 up yield NotPrimitive; unregistered indices below that, such as 14 or 18,
	/// yield the zero AutoShapeType value.
	/// </summary>
	private static AutoShapeType GetAutoShapeType(ShapeKind shapeType)
	{
		if ((int)shapeType < AutoShapeTypes.Length)
			return AutoShapeTypes[(int)shapeType];
		return AutoShapeType.NotPrimitive;
	}

	/// <summary>
	/// Returns null for indices past the table, for unregistered indices, and for indices
	/// registered without a name, such as 17 or the line callouts.
	/// </summary>
	private static string GetShapeName(ShapeKind shapeType)
	{
		if ((int)shapeType < PrimitiveNames.Length)
			return PrimitiveNames[(int)shapeType];
		return null;
	}

	/// <summary>
	/// Resolves a name through NameToIndex only, so "rect" yields 1, not 75 or 202. On a miss it
	/// calls Unregister on the given shape before returning NotPrimitive, so every unknown name has
	/// that effect on the shape. A null name makes TryGetValue throw ArgumentNullException.
	/// </summary>
	private static ShapeKind FindShapeIndexByName(ShapeImpl shapeImpl, string str)
	{
		byte value;
		if (NameToIndex.TryGetValue(str, out value))
			return (ShapeKind)value;

		shapeImpl.Unregister();
		return ShapeKind.NotPrimitive;
	}

	/// <summary>
	/// Kinds past the table report AutoShape; unregistered in-range kinds yield the zero ShapeType
	/// value.
	/// </summary>
	private static ShapeType GetShapeType(ShapeKind firstFormShape)
	{
		if ((int)firstFormShape < ShapeTypes.Length)
			return ShapeTypes[(int)firstFormShape];
		return ShapeType.AutoShape;
	}

	#endregion

	#region Static Constructor

	/// <summary>
	/// Fills every lookup table before the class is first used. Order matters here: index 1 adds
	/// "rect" to the name map, so the earlier reuses of "rect" must pass addToMap false. Also, the
	/// last registration of an auto-shape type decides its reverse-map slot.
	/// </summary>
	static DrawingShapes()
	{
		DefaultRecordBytes = new byte[] { 13, 0, 0, 8, 12, 0, 0, 8, 23, 0, 0, 8, 247, 0, 0, 16 };
		// Sized with the literal 203, equal to ShapeCount. AutoShapeToIndex has 138 slots because
		// it is indexed by AutoShapeType values, not by shape index.
		ShapeTypes = new ShapeType[203];
		AutoShapeTypes = new AutoShapeType[203];
		PrimitiveNames = new string[203];
		NameToIndex = new Dictionary<string, byte>(203);
		AutoShapeToIndex = new ShapeKind[138];
		// Position i is the result for ObjType value i, so inserting or removing an element shifts
		// every later mapping.
		ObjTypeToShapeType = new ShapeType[]
		                 {
		                 	ShapeType.Group, 
		                 	ShapeType.Line, 
		                 	ShapeType.AutoShape, 
		                 	ShapeType.AutoShape, 
		                 	ShapeType.AutoShape, 
		                 	ShapeType.Chart, 
		                 	ShapeType.TextBox, 
		                 	ShapeType.FormControl, 
		                 	ShapeType.Picture, 
		                 	ShapeType.AutoShape, 
		                 	ShapeType.AutoShape, 
		                 	ShapeType.FormControl, 
		                 	ShapeType.FormControl, 
		                 	ShapeType.FormControl, 
		                 	ShapeType.FormControl, 
		                 	ShapeType.FormControl, 
		                 	ShapeType.FormControl, 
		                 	ShapeType.FormControl, 
		                 	ShapeType.FormControl, 
		                 	ShapeType.FormControl, 
		                 	ShapeType.FormControl, 
		                 	ShapeType.AutoShape, 
		                 	ShapeType.AutoShape, 
		                 	ShapeType.AutoShape, 
		                 	ShapeType.AutoShape, 
		                 	ShapeType.Comment, 
		                 	ShapeType.AutoShape, 
		                 	ShapeType.AutoShape, 
		                 	ShapeType.AutoShape, 
		                 	ShapeType.AutoShape, 
		                 	ShapeType.AutoShape,
		                 };
		// Index 0 is a group with Mixed as its auto-shape type and no name, so it is absent from
		// NameToIndex.
		RegisterShape(0, ShapeType.Group);
		// Index 75 is stored as a Picture with Rectangle and the name "rect". With addToMap false,
		// "rect" stays free for index 1, whose Add would otherwise throw.
		RegisterShapeCore(AutoShapeType.Rectangle, 75, ShapeType.Picture, AutoShapeType.Rectangle, "rect", false);
		// Index 202 does the same for a TextBox; the Rectangle reverse-map slot written here and
		// just above is overwritten again by index 1.
		RegisterShapeWithAutoFull(202, ShapeType.TextBox, AutoShapeType.Rectangle, "rect", false);
		RegisterAutoShapeNamed(1, AutoShapeType.Rectangle, "rect");
		RegisterAutoShapeNamed(2, AutoShapeType.RoundedRectangle, "roundRect");
		RegisterAutoShapeNamed(3, AutoShapeType.Oval, "ellipse");
		RegisterAutoShapeNamed(4, AutoShapeType.Diamond, "diamond");
		RegisterAutoShapeNamed(5, AutoShapeType.IsoscelesTriangle, "triangle");
		RegisterAutoShapeNamed(6, AutoShapeType.RightTriangle, "rtTriangle");
		RegisterAutoShapeNamed(7, AutoShapeType.Parallelogram, "parallelogram");
		RegisterAutoShapeNamed(8, AutoShapeType.Trapezoid, "trapezoid");
		RegisterAutoShapeNamed(9, AutoShapeType.Hexagon, "hexagon");
		RegisterAutoShapeNamed(10, AutoShapeType.Octagon, "octagon");
		RegisterAutoShapeNamed(11, AutoShapeType.Cross, "plus");
		RegisterAutoShapeNamed(12, AutoShapeType.Star5Point, "star5");
		RegisterAutoShapeNamed(13, AutoShapeType.RightArrow, "rightArrow");
		// Index 14 is skipped, so it keeps default table values and has no name.
		RegisterAutoShapeNamed(15, AutoShapeType.Pentagon, "homePlate");
		RegisterAutoShapeNamed(16, AutoShapeType.Cube, "cube");
		// Registered without a name, so GetShapeName returns null for index 17 and no name lookup
		// can find it.
		RegisterAutoShape(17, AutoShapeType.Balloon);
		RegisterAutoShapeNamed(19, AutoShapeType.Arc, "arc");
		// A non-auto shape: RegisterShapeFull stores Mixed as its auto-shape type and leaves the
		// reverse map alone.
		RegisterShapeNamed(20, ShapeType.Line, "line");
		RegisterAutoShapeNamed(21, AutoShapeType.Plaque, "plaque");
		RegisterAutoShapeNamed(22, AutoShapeType.Can, "can");
		RegisterAutoShapeNamed(23, AutoShapeType.Donut, "donut");
		// Indices 32, 34 and 38 register Mixed without a name. Together with index 201 at the end,
		// the Mixed reverse-map slot, if Mixed's value is in range, ends as 201.
		RegisterAutoShape(32, AutoShapeType.Mixed);
		RegisterAutoShape(34, AutoShapeType.Mixed);
		RegisterAutoShape(38, AutoShapeType.Mixed);
		// These callouts get ShapeType Callout instead of AutoShape but still fill the reverse
		// map; none of these line callouts has a name.
		RegisterShapeWithAuto(41, ShapeType.Callout, AutoShapeType.LineCallout2NoBorder);
		RegisterShapeWithAuto(42, ShapeType.Callout, AutoShapeType.LineCallout3NoBorder);
		RegisterShapeWithAuto(43, ShapeType.Callout, AutoShapeType.LineCallout4NoBorder);
		RegisterShapeWithAuto(44, ShapeType.Callout, AutoShapeType.LineCallout2AccentBar);
		RegisterShapeWithAuto(45, ShapeType.Callout, AutoShapeType.LineCallout3AccentBar);
		RegisterShapeWithAuto(46, ShapeType.Callout, AutoShapeType.LineCallout4AccentBar);
		// Index 47 holds LineCallout2. LineCallout1 is registered further down at index 180,
		// so AutoShapeToIndex[LineCallout1] is 180.
		RegisterShapeWithAuto(47, ShapeType.Callout, AutoShapeType.LineCallout2);
		RegisterShapeWithAuto(48, ShapeType.Callout, AutoShapeType.LineCallout3);
		RegisterShapeWithAuto(49, ShapeType.Callout, AutoShapeType.LineCallout4);
		RegisterShapeWithAuto(50, ShapeType.Callout, AutoShapeType.LineCallout2BorderandAccentBar);
		RegisterShapeWithAuto(51, ShapeType.Callout, AutoShapeType.LineCallout3BorderandAccentBar);
		RegisterShapeWithAuto(52, ShapeType.Callout, AutoShapeType.LineCallout4BorderandAccentBar);
		RegisterAutoShapeNamed(53, AutoShapeType.DownRibbon, "ribbon");
		RegisterAutoShapeNamed(54, AutoShapeType.UpRibbon, "ribbon2");
		RegisterAutoShapeNamed(55, AutoShapeType.Chevron, "chevron");
		RegisterAutoShapeNamed(56, AutoShapeType.RegularPentagon, "pentagon");
		RegisterAutoShapeNamed(57, AutoShapeType.NoSymbol, "noSmoking");
		RegisterAutoShapeNamed(58, AutoShapeType.Star8Point, "star8");
		RegisterAutoShapeNamed(59, AutoShapeType.Star16Point, "star16");
		RegisterAutoShapeNamed(60, AutoShapeType.Star32Point, "star32");
		// Named callouts take the same path with addToMap true, so name lookups can find them.
		RegisterShapeWithAutoNamed(61, ShapeType.Callout, AutoShapeType.RectangularCallout, "wedgeRectCallout");
		// Registered with addToMap true, so this name is stored for index 62 and
		// FindShapeIndexByName can find it.
		RegisterShapeCore(AutoShapeType.RoundedRectangularCallout, 62, ShapeType.Callout, AutoShapeType.RoundedRectangularCallout, "wedgeRoundRectCallout", true);
		RegisterShapeWithAutoNamed(63, ShapeType.Callout, AutoShapeType.OvalCallout, "wedgeEllipseCallout");
		RegisterAutoShapeNamed(64, AutoShapeType.Wave, "wave");
		RegisterAutoShapeNamed(65, AutoShapeType.FoldedCorner, "foldedCorner");
		RegisterAutoShapeNamed(66, AutoShapeType.LeftArrow, "leftArrow");
		RegisterAutoShapeNamed(67, AutoShapeType.DownArrow, "downArrow");
		RegisterAutoShapeNamed(68, AutoShapeType.UpArrow, "upArrow");
		RegisterAutoShapeNamed(69, AutoShapeType.LeftRightArrow, "leftRightArrow");
		RegisterAutoShapeNamed(70, AutoShapeType.UpDownArrow, "upDownArrow");
		RegisterAutoShapeNamed(71, AutoShapeType.Explosion1, "irregularSeal1");
		RegisterAutoShapeNamed(72, AutoShapeType.Explosion2, "irregularSeal2");
		RegisterAutoShapeNamed(73, AutoShapeType.LightningBolt, "lightningBolt");
		RegisterAutoShapeNamed(74, AutoShapeType.Heart, "heart");
		RegisterAutoShapeNamed(76, AutoShapeType.QuadArrow, "quadArrow");
		RegisterShapeWithAutoNamed(77, ShapeType.Callout, AutoShapeType.LeftArrowCallout, "leftArrowCallout");
		RegisterShapeWithAutoNamed(78, ShapeType.Callout, AutoShapeType.RightArrowCallout, "rightArrowCallout");
		RegisterShapeWithAutoNamed(79, ShapeType.Callout, AutoShapeType.UpArrowCallout, "upArrowCallout");
		RegisterShapeWithAutoNamed(80, ShapeType.Callout, AutoShapeType.DownArrowCallout, "downArrowCallout");
		RegisterShapeWithAutoNamed(81, ShapeType.Callout, AutoShapeType.LeftRightArrowCallout, "leftRightArrowCallout");
		RegisterShapeWithAutoNamed(82, ShapeType.Callout, AutoShapeType.UpDownArrowCallout, "upDownArrowCallout");
		RegisterShapeWithAutoNamed(83, ShapeType.Callout, AutoShapeType.QuadArrowCallout, "quadArrowCallout");
		RegisterAutoShapeNamed(84, AutoShapeType.Bevel, "bevel");
		RegisterAutoShapeNamed(85, AutoShapeType.LeftBracket, "leftBracket");
		RegisterAutoShapeNamed(86, AutoShapeType.RightBracket, "rightBracket");
		RegisterAutoShapeNamed(87, AutoShapeType.LeftBrace, "leftBrace");
		RegisterAutoShapeNamed(88, AutoShapeType.RightBrace, "rightBrace");
		RegisterAutoShapeNamed(89, AutoShapeType.LeftUpArrow, "leftUpArrow");
		RegisterAutoShapeNamed(90, AutoShapeType.BentUpArrow, "bentUpArrow");
		RegisterAutoShapeNamed(91, AutoShapeType.BentArrow, "bentArrow");
		RegisterAutoShapeNamed(92, AutoShapeType.Star24Point, "star24");
		RegisterAutoShapeNamed(93, AutoShapeType.StripedRightArrow, "stripedRightArrow");
		RegisterAutoShapeNamed(94, AutoShapeType.NotchedRightArrow, "notchedRightArrow");
		RegisterAutoShapeNamed(95, AutoShapeType.BlockArc, "blockArc");
		RegisterAutoShapeNamed(96, AutoShapeType.SmileyFace, "smileyFace");
		RegisterAutoShapeNamed(97, AutoShapeType.VerticalScroll, "verticalScroll");
		RegisterAutoShapeNamed(98, AutoShapeType.HorizontalScroll, "horizontalScroll");
		RegisterAutoShapeNamed(99, AutoShapeType.CircularArrow, "circularArrow");
		RegisterAutoShapeNamed(101, AutoShapeType.UTurnArrow, "uturnArrow");
		RegisterAutoShapeNamed(102, AutoShapeType.CurvedRightArrow, "curvedRightArrow");
		RegisterAutoShapeNamed(103, AutoShapeType.CurvedLeftArrow, "curvedLeftArrow");
		RegisterAutoShapeNamed(104, AutoShapeType.CurvedUpArrow, "curvedUpArrow");
		RegisterAutoShapeNamed(105, AutoShapeType.CurvedDownArrow, "curvedDownArrow");
		RegisterShapeWithAutoNamed(106, ShapeType.Callout, AutoShapeType.CloudCallout, "cloudCallout");
		RegisterAutoShapeNamed(107, AutoShapeType.CurvedDownRibbon, "ellipseRibbon");
		RegisterAutoShapeNamed(108, AutoShapeType.CurvedUpRibbon, "ellipseRibbon2");
		RegisterAutoShapeNamed(109, AutoShapeType.FlowchartProcess, "flowChartProcess");
		RegisterAutoShapeNamed(110, AutoShapeType.FlowchartDecision, "flowChartDecision");
		RegisterAutoShapeNamed(111, AutoShapeType.FlowchartData, "flowChartInputOutput");
		RegisterAutoShapeNamed(112, AutoShapeType.FlowchartPredefinedProcess, "flowChartPredefinedProcess");
		RegisterAutoShapeNamed(113, AutoShapeType.FlowchartInternalStorage, "flowChartInternalStorage");
		RegisterAutoShapeNamed(114, AutoShapeType.FlowchartDocument, "flowChartDocument");
		RegisterAutoShapeNamed(115, AutoShapeType.FlowchartMultidocument, "flowChartMultidocument");
		RegisterAutoShapeNamed(116, AutoShapeType.FlowchartTerminator, "flowChartTerminator");
		RegisterAutoShapeNamed(117, AutoShapeType.FlowchartPreparation, "flowChartPreparation");
		RegisterAutoShapeNamed(118, AutoShapeType.FlowchartManualInput, "flowChartManualInput");
		RegisterAutoShapeNamed(119, AutoShapeType.FlowchartManualOperation, "flowChartManualOperation");
		RegisterAutoShapeNamed(120, AutoShapeType.FlowchartConnector, "flowChartConnector");
		RegisterAutoShapeNamed(121, AutoShapeType.FlowchartCard, "flowChartPunchedCard");
		RegisterAutoShapeNamed(122, AutoShapeType.FlowchartPunchedTape, "flowChartPunchedTape");
		RegisterAutoShapeNamed(123, AutoShapeType.FlowchartSummingJunction, "flowChartSummingJunction");
		RegisterAutoShapeNamed(124, AutoShapeType.FlowchartOr, "flowChartOr");
		RegisterAutoShapeNamed(125, AutoShapeType.FlowchartCollate, "flowChartCollate");
		RegisterAutoShapeNamed(126, AutoShapeType.FlowchartSort, "flowChartSort");
		RegisterAutoShapeNamed(127, AutoShapeType.FlowchartExtract, "flowChartExtract");
		RegisterAutoShapeNamed(128, AutoShapeType.FlowchartMerge, "flowChartMerge");
		RegisterAutoShapeNamed(130, AutoShapeType.FlowchartStoredData, "flowChartOnlineStorage");
		RegisterAutoShapeNamed(131, AutoShapeType.FlowchartSequentialAccessStorage, "flowChartMagneticTape");
		RegisterAutoShapeNamed(132, AutoShapeType.FlowchartMagneticDisk, "flowChartMagneticDisk");
		RegisterAutoShapeNamed(133, AutoShapeType.FlowchartDirectAccessStorage, "flowChartMagneticDrum");
		RegisterAutoShapeNamed(134, AutoShapeType.FlowchartDisplay, "flowChartDisplay");
		RegisterAutoShapeNamed(135, AutoShapeType.FlowchartDelay, "flowChartDelay");
		// Indices 136 to 175 are not registered and keep default table values.
		RegisterAutoShapeNamed(176, AutoShapeType.FlowchartAlternateProcess, "flowChartAlternateProcess");
		RegisterAutoShapeNamed(177, AutoShapeType.FlowchartOffpageConnector, "flowChartOffpageConnector");
		RegisterShapeWithAuto(178, ShapeType.Callout, AutoShapeType.LineCallout1NoBorder);
		RegisterShapeWithAuto(179, ShapeType.Callout, AutoShapeType.LineCallout1AccentBar);
		RegisterShapeWithAuto(180, ShapeType.Callout, AutoShapeType.LineCallout1);
		RegisterShapeWithAuto(181, ShapeType.Callout, AutoShapeType.LineCallout1BorderandAccentBar);
		RegisterAutoShapeNamed(182, AutoShapeType.LeftRightUpArrow, "leftRightUpArrow");
		RegisterAutoShapeNamed(183, AutoShapeType.Sun, "sun");
		RegisterAutoShapeNamed(184, AutoShapeType.Moon, "moon");
		RegisterAutoShapeNamed(185, AutoShapeType.DoubleBracket, "bracketPair");
		RegisterAutoShapeNamed(186, AutoShapeType.DoubleBrace, "bracePair");
		RegisterAutoShapeNamed(187, AutoShapeType.Star4Point, "star4");
		RegisterAutoShapeNamed(188, AutoShapeType.DoubleWave, "doubleWave");
		RegisterAutoShapeNamed(189, AutoShapeType.ActionButtonCustom, "actionButtonBlank");
		RegisterAutoShapeNamed(190, AutoShapeType.ActionButtonHome, "actionButtonHome");
		RegisterAutoShapeNamed(191, AutoShapeType.ActionButtonHelp, "actionButtonHelp");
		RegisterAutoShapeNamed(192, AutoShapeType.ActionButtonInformation, "actionButtonInformation");
		RegisterAutoShapeNamed(193, AutoShapeType.ActionButtonForwardorNext, "actionButtonForwardNext");
		RegisterAutoShapeNamed(194, AutoShapeType.ActionButtonBackorPrevious, "actionButtonBackPrevious");
		RegisterAutoShapeNamed(195, AutoShapeType.ActionButtonEnd, "actionButtonEnd");
		RegisterAutoShapeNamed(196, AutoShapeType.ActionButtonBeginning, "actionButtonBeginning");
		RegisterAutoShapeNamed(197, AutoShapeType.ActionButtonReturn, "actionButtonReturn");
		RegisterAutoShapeNamed(198, AutoShapeType.ActionButtonDocument, "actionButtonDocument");
		RegisterAutoShapeNamed(199, AutoShapeType.ActionButtonSound, "actionButtonSound");
		RegisterAutoShapeNamed(200, AutoShapeType.ActionButtonMovie, "actionButtonMovie");
		// The last Mixed registration, which settles that type's reverse-map slot.
		RegisterAutoShape(201, AutoShapeType.Mixed);
	}

	#endregion

	/// <summary>
	/// Returns the same writer that LayoutShapes, WriteRecord and Flush use, so changes made
	/// through it are seen by those calls.
	/// </summary>
	internal PictureData.PictureDataSet Writer
	{
		get { return writer; }
	}

	/// <summary>
	/// This registry's style is always null, and its context is the one given to the constructor.
	/// </summary>
	ShapeStyle IHandlerRegistry.Style => null;

	EvaluationContext IHandlerRegistry.Context => sheet;

	/// <summary>
	/// The body is empty, so registering an event leaves no state in this object.
	/// </summary>
	void IHandlerRegistry.Register(IShapeEventArgs args)
	{
	}
}
#endregion
