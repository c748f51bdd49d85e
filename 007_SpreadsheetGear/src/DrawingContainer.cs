/*
 * Builds static lookup tables that translate between numeric drawing shape indices, ShapeType and
 * AutoShapeType values, and shape name strings, and keeps per-workbook drawing bookkeeping. The
 * static constructor fills every table once through the Register overloads; the static converters
 * then only read them. Each instance holds a growable list of IndexPair entries: AddEntry hands
 * out ids in blocks of 1024, SetEntryValue maps an id back to its entry, and NextId and ReleaseId
 * work on the entries' Index values. LayoutCharts brackets its per-sheet shape refresh between
 * drawingWriter.Begin and Finish, and FinishBatch calls Finish on its own.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal partial class DrawingContainer : IScopeApplier {
	/// <summary>
	/// IdMask is 1024 - 1 (the low ten bits) and 1 &lt;&lt; IdShift equals BlockSize; AddEntry and
	/// SetEntryValue use the literal 10 for the same split, where an id's bits above the low ten
	/// select the entry.
	/// </summary>
	private const int IdMask = 1023;
	private const int IdShift = 10;
	private const int BlockSize = 1024;
	/// <summary>
	/// 914400 EMU per inch divided by 72 points per inch gives the 12700 EMU per point below.
	/// </summary>
	internal const int EmuPerInch = 914400;
	internal const int EmuPerPoint = 12700;
	internal const bool EnableDefaults = true;
	/// <summary>
	/// Sizes the index-keyed tables so shape indices 0 through 202 are valid; 202 is the highest
	/// index the static constructor registers.
	/// </summary>
	private const int ShapeTypeCount = 203;
	//Variables
	private int pendingCount;
	private int dirtyFlag;
	private readonly CachedImage.DrawingWriter drawingWriter;
	private BiffRecords.BlockRecord stream;
	/// <summary>
	/// Grows by exactly one slot per AddEntry call; the entry at position p owns the ids from (p +
	/// 1) &lt;&lt; 10 upward.
	/// </summary>
	private IndexPair[] entries;
	private int entryCount;
	/// <summary>
	/// Net count of RetainEntry calls minus ReleaseId calls.
	/// </summary>
	private int changeCount;
	/// <summary>
	/// One past the highest id passed to SetEntryValue, so after ids 1030 and 2050 it is 2051.
	/// </summary>
	private int maxId;
	private readonly GradientStopHelpers.Item propertyTable;
	/// <summary>
	/// Running total that AddOffset adds to and GetOffset reads; it starts at 0.
	/// </summary>
	private int offset;
	/// <summary>
	/// Assigned only when the container is built as writable; otherwise it stays null.
	/// </summary>
	private BiffRecords.BlockRecord defaultBlock;
	private readonly EvaluationContext workbook;
	/// <summary>
	/// Indexed directly by the numeric DrawingObject.ObjType value; with 31 entries, ToShapeType
	/// throws IndexOutOfRangeException for any value of 31 or more.
	/// </summary>
	static readonly ShapeType[] ObjectToShapeType = {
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
		ShapeType.AutoShape
	};
	/// <summary>
	/// Payload handed to the default BlockRecord built in the writable constructor path.
	/// </summary>
	static readonly byte[] DefaultObjectData = new byte[] {
		0x0D, 0x00, 0x00, 0x08, 0x0C, 0x00, 0x00, 0x08, 0x17, 0x00, 0x00, 0x08, 0xF7, 0x00, 0x00, 0x10
	};
	/// <summary>
	/// These three arrays share the shape index as key; indices never registered keep the enum's
	/// zero value and a null name.
	/// </summary>
	static readonly ShapeType[] ShapeTypes = new ShapeType[ShapeTypeCount];
	static readonly AutoShapeType[] AutoShapeTypes = new AutoShapeType[ShapeTypeCount];
	static readonly string[] ShapeNames = new String[ShapeTypeCount];
	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so each name may reach this table only once,
	/// otherwise type initialization fails.
	/// </summary>
	static readonly Dictionary<string, byte> NameToId = new Dictionary<string, byte>(ShapeTypeCount);
	/// <summary>
	/// Indexed by the numeric AutoShapeType value; values outside 0..137 are skipped when
	/// registering and make FindId return ShapeKind.Op1.
	/// </summary>
	static readonly ShapeKind[] AutoShapeToId = new ShapeKind[138];
	//Construction
	static DrawingContainer() {
		// Call order matters: a later registration of the same AutoShapeType overwrites its
		// AutoShapeToId slot. For Rectangle, index 75 is stored, then 202, then 1, so
		// FindId(Rectangle) ends at 1 when that value lies in range; only the call for index 1
		// adds "rect" to NameToId, keeping the name unique.
		Register(0, ShapeType.Group);
		// Passes false for addNameToTable so "rect" is kept in ShapeNames[75] without a second
		// dictionary entry.
		RegisterMapped(AutoShapeType.Rectangle, 75, ShapeType.Picture, AutoShapeType.Rectangle, "rect", false);
		Register(202, ShapeType.TextBox, AutoShapeType.Rectangle, "rect", false);
		Register(1, AutoShapeType.Rectangle, "rect");
		Register(2, AutoShapeType.RoundedRectangle, "roundRect");
		Register(3, AutoShapeType.Oval, "ellipse");
		Register(4, AutoShapeType.Diamond, "diamond");
		Register(5, AutoShapeType.IsoscelesTriangle, "triangle");
		Register(6, AutoShapeType.RightTriangle, "rtTriangle");
		Register(7, AutoShapeType.Parallelogram, "parallelogram");
		Register(8, AutoShapeType.Trapezoid, "trapezoid");
		Register(9, AutoShapeType.Hexagon, "hexagon");
		Register(10, AutoShapeType.Octagon, "octagon");
		Register(11, AutoShapeType.Cross, "plus");
		Register(12, AutoShapeType.Star5Point, "star5");
		Register(13, AutoShapeType.RightArrow, "rightArrow");
		Register(15, AutoShapeType.Pentagon, "homePlate");
		Register(16, AutoShapeType.Cube, "cube");
		Register(17, AutoShapeType.Balloon);
		Register(19, AutoShapeType.Arc, "arc");
		Register(20, ShapeType.Line, "line");
		Register(21, AutoShapeType.Plaque, "plaque");
		Register(22, AutoShapeType.Can, "can");
		Register(23, AutoShapeType.Donut, "donut");

		// No name is given, so these indices cannot be reached through FindIdByName; each call
		// still stores its index under Mixed in AutoShapeToId when Mixed's value lies in range,
		// the last call winning.
		Register(32, AutoShapeType.Mixed);
		Register(34, AutoShapeType.Mixed);
		Register(38, AutoShapeType.Mixed);

		// The line callouts get no name, so GetName returns null for them and FindIdByName never
		// yields these indices.
		Register(41, ShapeType.Callout, AutoShapeType.LineCallout2NoBorder);
		Register(42, ShapeType.Callout, AutoShapeType.LineCallout3NoBorder);
		Register(43, ShapeType.Callout, AutoShapeType.LineCallout4NoBorder);
		Register(44, ShapeType.Callout, AutoShapeType.LineCallout2AccentBar);
		Register(45, ShapeType.Callout, AutoShapeType.LineCallout3AccentBar);
		Register(46, ShapeType.Callout, AutoShapeType.LineCallout4AccentBar);
		Register(47, ShapeType.Callout, AutoShapeType.LineCallout2);
		Register(48, ShapeType.Callout, AutoShapeType.LineCallout3);
		Register(49, ShapeType.Callout, AutoShapeType.LineCallout4);
		Register(50, ShapeType.Callout, AutoShapeType.LineCallout2BorderandAccentBar);
		Register(51, ShapeType.Callout, AutoShapeType.LineCallout3BorderandAccentBar);
		Register(52, ShapeType.Callout, AutoShapeType.LineCallout4BorderandAccentBar);
		Register(53, AutoShapeType.DownRibbon, "ribbon");
		Register(54, AutoShapeType.UpRibbon, "ribbon2");
		Register(55, AutoShapeType.Chevron, "chevron");
		Register(56, AutoShapeType.RegularPentagon, "pentagon");
		Register(57, AutoShapeType.NoSymbol, "noSmoking");
		Register(58, AutoShapeType.Star8Point, "star8");
		Register(59, AutoShapeType.Star16Point, "star16");
		Register(60, AutoShapeType.Star32Point, "star32");
		Register(61, ShapeType.Callout, AutoShapeType.RectangularCallout, "wedgeRectCallout");
		// Called with the same AutoShapeType twice and addNameToTable true, which has the same
		// effect as Register(62, ShapeType.Callout, AutoShapeType.RoundedRectangularCallout,
		// "wedgeRoundRectCallout").
		RegisterMapped(AutoShapeType.RoundedRectangularCallout, 62, ShapeType.Callout, AutoShapeType.RoundedRectangularCallout, "wedgeRoundRectCallout", true);
		Register(63, ShapeType.Callout, AutoShapeType.OvalCallout, "wedgeEllipseCallout");
		Register(64, AutoShapeType.Wave, "wave");
		Register(65, AutoShapeType.FoldedCorner, "foldedCorner");
		Register(66, AutoShapeType.LeftArrow, "leftArrow");
		Register(67, AutoShapeType.DownArrow, "downArrow");
		Register(68, AutoShapeType.UpArrow, "upArrow");
		Register(69, AutoShapeType.LeftRightArrow, "leftRightArrow");
		Register(70, AutoShapeType.UpDownArrow, "upDownArrow");
		Register(71, AutoShapeType.Explosion1, "irregularSeal1");
		Register(72, AutoShapeType.Explosion2, "irregularSeal2");
		Register(73, AutoShapeType.LightningBolt, "lightningBolt");
		Register(74, AutoShapeType.Heart, "heart");
		Register(76, AutoShapeType.QuadArrow, "quadArrow");
		Register(77, ShapeType.Callout, AutoShapeType.LeftArrowCallout, "leftArrowCallout");
		Register(78, ShapeType.Callout, AutoShapeType.RightArrowCallout, "rightArrowCallout");
		Register(79, ShapeType.Callout, AutoShapeType.UpArrowCallout, "upArrowCallout");
		Register(80, ShapeType.Callout, AutoShapeType.DownArrowCallout, "downArrowCallout");
		Register(81, ShapeType.Callout, AutoShapeType.LeftRightArrowCallout, "leftRightArrowCallout");
		Register(82, ShapeType.Callout, AutoShapeType.UpDownArrowCallout, "upDownArrowCallout");
		Register(83, ShapeType.Callout, AutoShapeType.QuadArrowCallout, "quadArrowCallout");
		Register(84, AutoShapeType.Bevel, "bevel");
		Register(85, AutoShapeType.LeftBracket, "leftBracket");
		Register(86, AutoShapeType.RightBracket, "rightBracket");
		Register(87, AutoShapeType.LeftBrace, "leftBrace");
		Register(88, AutoShapeType.RightBrace, "rightBrace");
		Register(89, AutoShapeType.LeftUpArrow, "leftUpArrow");
		Register(90, AutoShapeType.BentUpArrow, "bentUpArrow");
		Register(91, AutoShapeType.BentArrow, "bentArrow");
		Register(92, AutoShapeType.Star24Point, "star24");
		Register(93, AutoShapeType.StripedRightArrow, "stripedRightArrow");
		Register(94, AutoShapeType.NotchedRightArrow, "notchedRightArrow");
		Register(95, AutoShapeType.BlockArc, "blockArc");
		Register(96, AutoShapeType.SmileyFace, "smileyFace");
		Register(97, AutoShapeType.VerticalScroll, "verticalScroll");
		Register(98, AutoShapeType.HorizontalScroll, "horizontalScroll");
		Register(99, AutoShapeType.CircularArrow, "circularArrow");
		Register(101, AutoShapeType.UTurnArrow, "uturnArrow");
		Register(102, AutoShapeType.CurvedRightArrow, "curvedRightArrow");
		Register(103, AutoShapeType.CurvedLeftArrow, "curvedLeftArrow");
		Register(104, AutoShapeType.CurvedUpArrow, "curvedUpArrow");
		Register(105, AutoShapeType.CurvedDownArrow, "curvedDownArrow");
		Register(106, ShapeType.Callout, AutoShapeType.CloudCallout, "cloudCallout");
		Register(107, AutoShapeType.CurvedDownRibbon, "ellipseRibbon");
		Register(108, AutoShapeType.CurvedUpRibbon, "ellipseRibbon2");
		Register(109, AutoShapeType.FlowchartProcess, "flowChartProcess");
		Register(110, AutoShapeType.FlowchartDecision, "flowChartDecision");
		Register(111, AutoShapeType.FlowchartData, "flowChartInputOutput");
		Register(112, AutoShapeType.FlowchartPredefinedProcess, "flowChartPredefinedProcess");
		Register(113, AutoShapeType.FlowchartInternalStorage, "flowChartInternalStorage");
		Register(114, AutoShapeType.FlowchartDocument, "flowChartDocument");
		Register(115, AutoShapeType.FlowchartMultidocument, "flowChartMultidocument");
		Register(116, AutoShapeType.FlowchartTerminator, "flowChartTerminator");
		Register(117, AutoShapeType.FlowchartPreparation, "flowChartPreparation");
		Register(118, AutoShapeType.FlowchartManualInput, "flowChartManualInput");
		Register(119, AutoShapeType.FlowchartManualOperation, "flowChartManualOperation");
		Register(120, AutoShapeType.FlowchartConnector, "flowChartConnector");
		Register(121, AutoShapeType.FlowchartCard, "flowChartPunchedCard");
		Register(122, AutoShapeType.FlowchartPunchedTape, "flowChartPunchedTape");
		Register(123, AutoShapeType.FlowchartSummingJunction, "flowChartSummingJunction");
		Register(124, AutoShapeType.FlowchartOr, "flowChartOr");
		Register(125, AutoShapeType.FlowchartCollate, "flowChartCollate");
		Register(126, AutoShapeType.FlowchartSort, "flowChartSort");
		Register(127, AutoShapeType.FlowchartExtract, "flowChartExtract");
		Register(128, AutoShapeType.FlowchartMerge, "flowChartMerge");
		Register(130, AutoShapeType.FlowchartStoredData, "flowChartOnlineStorage");
		Register(131, AutoShapeType.FlowchartSequentialAccessStorage, "flowChartMagneticTape");
		Register(132, AutoShapeType.FlowchartMagneticDisk, "flowChartMagneticDisk");
		Register(133, AutoShapeType.FlowchartDirectAccessStorage, "flowChartMagneticDrum");
		Register(134, AutoShapeType.FlowchartDisplay, "flowChartDisplay");
		Register(135, AutoShapeType.FlowchartDelay, "flowChartDelay");
		// Indices 136 through 175 are skipped, so those slots keep the empty defaults.
		Register(176, AutoShapeType.FlowchartAlternateProcess, "flowChartAlternateProcess");
		Register(177, AutoShapeType.FlowchartOffpageConnector, "flowChartOffpageConnector");
		Register(178, ShapeType.Callout, AutoShapeType.LineCallout1NoBorder);
		Register(179, ShapeType.Callout, AutoShapeType.LineCallout1AccentBar);
		Register(180, ShapeType.Callout, AutoShapeType.LineCallout1);
		Register(181, ShapeType.Callout, AutoShapeType.LineCallout1BorderandAccentBar);
		Register(182, AutoShapeType.LeftRightUpArrow, "leftRightUpArrow");
		Register(183, AutoShapeType.Sun, "sun");
		Register(184, AutoShapeType.Moon, "moon");
		Register(185, AutoShapeType.DoubleBracket, "bracketPair");
		Register(186, AutoShapeType.DoubleBrace, "bracePair");
		Register(187, AutoShapeType.Star4Point, "star4");
		Register(188, AutoShapeType.DoubleWave, "doubleWave");
		Register(189, AutoShapeType.ActionButtonCustom, "actionButtonBlank");
		Register(190, AutoShapeType.ActionButtonHome, "actionButtonHome");
		Register(191, AutoShapeType.ActionButtonHelp, "actionButtonHelp");
		Register(192, AutoShapeType.ActionButtonInformation, "actionButtonInformation");
		Register(193, AutoShapeType.ActionButtonForwardorNext, "actionButtonForwardNext");
		Register(194, AutoShapeType.ActionButtonBackorPrevious, "actionButtonBackPrevious");
		Register(195, AutoShapeType.ActionButtonEnd, "actionButtonEnd");
		Register(196, AutoShapeType.ActionButtonBeginning, "actionButtonBeginning");
		Register(197, AutoShapeType.ActionButtonReturn, "actionButtonReturn");
		Register(198, AutoShapeType.ActionButtonDocument, "actionButtonDocument");
		Register(199, AutoShapeType.ActionButtonSound, "actionButtonSound");
		Register(200, AutoShapeType.ActionButtonMovie, "actionButtonMovie");

		// Registered after index 38, so for Mixed this call's index is the one AutoShapeToId
		// keeps.
		Register(201, AutoShapeType.Mixed);
	}
	/// <summary>
	/// The writer and the property table are always created; the writable flag only adds the
	/// default property values and the default block.
	/// </summary>
	internal DrawingContainer(EvaluationContext workbook, bool writable) {
		this.workbook = workbook;
		drawingWriter = new CachedImage.DrawingWriter(workbook, 0);
		this.propertyTable = new GradientStopHelpers.Item(this);
		if (writable) {
			// The three hex values are stored as given, in the order shown, before the default
			// block is built.
			this.propertyTable.SetValue(GradientStopHelpers.PropertyId.TextBooleanProperties, 0x80008u);
			this.propertyTable.SetValue(GradientStopHelpers.PropertyId.FillColor, 0x8000041u);
			this.propertyTable.SetValue(GradientStopHelpers.PropertyId.LineColor, 0x8000040u);
			defaultBlock = new BiffRecords.BlockRecord(4, BiffRecords.RecordId.CodeF0DE, DefaultObjectData, 0);
		}
	}
	#region Methods
	internal int GetOffset() {
		return offset;
	}
	/// <summary>
	/// Decrements changeCount once, then clears the Index of every entry equal to id, not only the
	/// first match; with no entries the loop does nothing.
	/// </summary>
	internal void ReleaseId(int id) {
		changeCount--;
		for (int i = 0; i < entryCount; ++i) {
			if (entries[i].Index() == id) {
				entries[i].Index(0);
			}
		}
	}
	/// <summary>
	/// Copies into a new array one slot larger on every call, so adding n entries costs O(n²)
	/// copies. Returns the new count shifted left by 10: the first call returns 1024, the second
	/// 2048.
	/// </summary>
	internal int AddEntry(int index) {
		IndexPair[] temp = new IndexPair[entryCount + 1];
		if (entryCount != 0) {
			ArrayHelper.CopyArray(entries, temp, entryCount);
		}
		temp[entryCount++] = new IndexPair(index, 0);
		entries = temp;
		return entryCount << 10;
	}
	/// <summary>
	/// Returns one more than the largest Index among the entries, and at least 1. For Index values
	/// 3, 7 and 0 it returns 8; with no entries it returns 1. Entries cleared by ReleaseId no
	/// longer raise the result.
	/// </summary>
	internal int NextId() {
		int result = 1;
		for (int i = 0; i < entryCount; i++) {
			if (result <= entries[i].Index()) {
				result = entries[i].Index() + 1;
			}
		}
		return result;
	}
	/// <summary>
	/// Finishes the writer without a matching Begin here, unlike LayoutCharts.
	/// </summary>
	internal void FinishBatch() {
		drawingWriter.Finish();
	}
	/// <summary>
	/// An exception thrown while walking the sheets skips the closing Finish call.
	/// </summary>
	internal void LayoutCharts() {
		drawingWriter.Begin();
		for (int sheetNum = 0; sheetNum < workbook.GetSheetCount(); ++sheetNum) {
			Worksheet2 sheet = workbook.GetSheet(sheetNum);
			ShapeImpl.ShapeCollection shapeSheetDrawingData = sheet.GetShapes();
			if (shapeSheetDrawingData != null) {
				shapeSheetDrawingData.Refresh();
				// A chart sheet whose refreshed collection is empty receives one chart object at
				// 0, 0 with size 320 by 240, so every chart sheet ends the pass with at least one
				// shape.
				if (sheet.Type == SheetType.Chart && shapeSheetDrawingData.Count == 0) {
					shapeSheetDrawingData.CreateChartObject(0.0, 0.0, 320.0, 240.0);
				}
			}
		}
		drawingWriter.Finish();
	}
	/// <summary>
	/// Expects an id returned by AddEntry plus its low ten bits; any id below 1024 yields position
	/// -1 and throws.
	/// </summary>
	internal void SetEntryValue(int id, int count) {
		if (id >= maxId) { // keep track of the highest count 
			maxId = id + 1;
		}
		// Undoes AddEntry's shift: id 2053 >> 10 is 2, minus 1 gives position 1, the second entry.
		int tempNumDg = (id >> 10) - 1;
		entries[tempNumDg].Increment(count);
	}
	/// <summary>
	/// Paired with ReleaseId, which decrements the same counter.
	/// </summary>
	internal void RetainEntry() {
		changeCount++;
	}
	/// <summary>
	/// Accumulates with no bound or overflow check.
	/// </summary>
	internal void AddOffset(int amount) {
		offset += amount;
	}
	internal void Flush() {
	}
	/// <summary>
	/// Forwards to the shared writer; DetachSource undoes it.
	/// </summary>
	internal void AttachSource(Binding source) {
		if (drawingWriter != null)
			drawingWriter.Attach(source);
	}
	internal void DetachSource() {
		if (drawingWriter != null)
			drawingWriter.Detach();
	}
	/// <summary>
	/// Returns the same writer instance that LayoutCharts and FinishBatch drive.
	/// </summary>
	internal CachedImage.DrawingWriter GetDrawing() {
		return drawingWriter;
	}

	#endregion
	#region Autoshape converters
	/// <summary>
	/// No range check is made; see ObjectToShapeType for the valid range.
	/// </summary>
	static ShapeType ToShapeType(DrawingObject.ObjType objType) {
		return ObjectToShapeType[(int)objType];
	}
	/// <summary>
	/// Only Rectangle, Oval and Arc map to their own object types; every other AutoShapeType,
	/// including Mixed, becomes MSODrawing.
	/// </summary>
	static DrawingObject.ObjType ToObjectType(AutoShapeType shapeAutoShapeType) {
		switch (shapeAutoShapeType) {
		case AutoShapeType.Rectangle:
			return DrawingObject.ObjType.Rectangle;
		case AutoShapeType.Oval:
			return DrawingObject.ObjType.Oval;
		case AutoShapeType.Arc:
			return DrawingObject.ObjType.Arc;
		default:
			return DrawingObject.ObjType.MSODrawing;
		}
	}
	/// <summary>
	/// The ShapeType-only overloads chain down to the four-argument form with a null name and
	/// addNameToTable true; they set AutoShapeTypes to Mixed and never touch AutoShapeToId.
	/// </summary>
	static void Register(int shapeIndex, ShapeType shapeType) {
		Register(shapeIndex, shapeType, null);
	}
	static void Register(int shapeIndex, ShapeType shapeType, string name) {
		Register(shapeIndex, shapeType, name, true);
	}

	static void Register(int shapeIndex, ShapeType shapeType, string name, bool addNameToTable) {
		ShapeTypes[shapeIndex] = shapeType;
		AutoShapeTypes[shapeIndex] = AutoShapeType.Mixed;
		RegisterName(shapeIndex, name, addNameToTable);
	}
	/// <summary>
	/// A null name is stored in ShapeNames but never added to NameToId.
	/// </summary>
	static void RegisterName(int index, string name, bool addNameToTable) {
		ShapeNames[index] = name;
		if (name != null && addNameToTable)
			NameToId.Add(name, (byte)index);
	}

	static void Register(int shapeIndex, AutoShapeType autoShapeType) {
		Register(shapeIndex, autoShapeType, null);
	}
	/// <summary>
	/// Always marks the index as ShapeType.AutoShape and records its reverse mapping when the
	/// AutoShapeType is in 0..137.
	/// </summary>
	static void Register(int shapeIndex, AutoShapeType autoShapeType, string name) {
		ShapeTypes[shapeIndex] = ShapeType.AutoShape;
		AutoShapeTypes[shapeIndex] = autoShapeType;
		RegisterName(shapeIndex, name, true);
		int autoShapeTypeIndex = (int)autoShapeType;
		if (autoShapeTypeIndex >= 0 && autoShapeTypeIndex < AutoShapeToId.Length)
			AutoShapeToId[autoShapeTypeIndex] = (ShapeKind)shapeIndex;
	}
	static void Register(int shapeIndex, ShapeType shapeType, AutoShapeType autoShapeType) {
		Register(shapeIndex, shapeType, autoShapeType, null);
	}
	static void Register(int shapeIndex, ShapeType shapeType, AutoShapeType autoShapeType, string name) {
		Register(shapeIndex, shapeType, autoShapeType, name, true);
	}
	/// <summary>
	/// Uses the same AutoShapeType both as the stored type and as the reverse-lookup key.
	/// </summary>
	static void Register(int shapeIndex, ShapeType shapeType, AutoShapeType autoShapeType, string name, bool addNameToTable) {
		RegisterMapped(autoShapeType, shapeIndex, shapeType, autoShapeType, name, addNameToTable);
	}
	/// <summary>
	/// addStringFor selects the AutoShapeToId slot, while autoShapeType is what AutoShapeTypes
	/// stores; they differ only when a caller passes different values.
	/// </summary>
	static void RegisterMapped(AutoShapeType addStringFor, int shapeIndex, ShapeType shapeType, AutoShapeType autoShapeType, string name, bool addNameToTable) {
		ShapeTypes[shapeIndex] = shapeType;
		AutoShapeTypes[shapeIndex] = autoShapeType;
		RegisterName(shapeIndex, name, addNameToTable);
		int autoShapeTypeIndex = (int)addStringFor;
		if (autoShapeTypeIndex >= 0 && autoShapeTypeIndex < AutoShapeToId.Length)
			AutoShapeToId[autoShapeTypeIndex] = (ShapeKind)shapeIndex;
	}
	/// <summary>
	/// An in-range AutoShapeType that was never registered returns ShapeKind zero, not Op1; only
	/// out-of-range values give Op1.
	/// </summary>
	static ShapeKind FindId(AutoShapeType autoShape) {
		if ((int)autoShape >= 0 && (int)autoShape < AutoShapeToId.Length)
			return AutoShapeToId[(int)autoShape];
		return ShapeKind.Op1;
	}
	/// <summary>
	/// Indices at or past 203 return NotPrimitive; unregistered indices below that return
	/// AutoShapeType zero.
	/// </summary>
	static AutoShapeType GetAutoShapeType(ShapeKind e) {
		if ((int)e < AutoShapeTypes.Length)
			return AutoShapeTypes[(int)e];

		return AutoShapeType.NotPrimitive;
	}
	/// <summary>
	/// Returns null both for unnamed indices and for indices at or past 203.
	/// </summary>
	static string GetName(ShapeKind e) {
		if ((int)e < ShapeNames.Length)
			return ShapeNames[(int)e];
		return null;
	}
	/// <summary>
	/// Matching uses the dictionary's default string comparer, which is case-sensitive, and a null
	/// name makes TryGetValue throw ArgumentNullException. On a miss it calls Commit on the shape
	/// before returning Op1.
	/// </summary>
	static ShapeKind FindIdByName(ShapeImpl s, string name) {
		byte byteVal;
		if (NameToId.TryGetValue(name, out byteVal))
			return (ShapeKind)byteVal;

		s.Commit();
		return ShapeKind.Op1;
	}
	/// <summary>
	/// Indices at or past 203 fall back to ShapeType.AutoShape.
	/// </summary>
	static ShapeType GetShapeType(ShapeKind e) {
		if ((int)e < ShapeTypes.Length)
			return ShapeTypes[(int)e];
		return ShapeType.AutoShape;
	}
	#endregion
	/// <summary>
	/// The container supplies no style of its own, only its workbook.
	/// </summary>
	ShapeStyle IScopeApplier.Style {
		get { return null; }
	}
	EvaluationContext IScopeApplier.Workbook {
		get { return workbook; }
	}
	/// <summary>
	/// Apply and Commit do nothing for this container.
	/// </summary>
	void IScopeApplier.Apply(ScopeKind scope) {
	}
	void IScopeApplier.Commit() {
	}
}
