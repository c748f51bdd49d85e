/*
 * Reads sheet-format, column and merge-cell attributes from worksheet XML into the owning
 * Worksheet2. Widths are scaled by 256 and row heights by 20 before they are stored.
 * ColumnElementReader handles each col element by letting ColumnAttributes collect its attributes
 * through a callback, then applies the style, width and flags over that column range. Its
 * nextColumn field carries over between elements, so columns skipped between col elements receive
 * the default format. MergeCellReader appends each mergeCell ref to the owner's merge-area array.
 */
using System;
internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2> {
private sealed partial class ParserState {
internal void Read() {
string a = Reader.AttributeName();
switch (a) {
case "baseColWidth":
// HasFlag is set by a nonzero defaultColWidth, so a baseColWidth that comes after it is ignored.
if (this.HasFlag) {
break;
}
// For example, baseColWidth 8 gives (8 + 1.42578125) * 256 = 2413.
this.Owner.ProtectionOptions.ᜊ((int)System.Math.Round((Reader.ReadDouble() + 1.42578125) * 256d));
this.Owner.HasProtectionRecord = true;
return;
case "defaultColWidth":
int e = (int)System.Math.Round(Reader.ReadDouble() * 256d);
// A zero default width stores no width and marks columns hidden through Lookup instead.
if (e != 0) {
this.Owner.ProtectionOptions.ᜊ(e);
this.Owner.HasProtectionRecord = true;
this.HasFlag = true;
return;
}
this.Lookup |= Worksheet2.ColumnFlags.Hidden3;
return;
case "defaultRowHeight":
// For example, a height of 15 becomes 300; a zero height sets ZeroHeight instead.
int g = (int)System.Math.Round(Reader.ReadDouble() * 20d);
if (g != 0) {
this.Owner.CellLevels.ᜊ(g);
return;
}
this.Context |= Worksheet2.RowFlags.ZeroHeight;
return;
case "customHeight":
this.Context |= Worksheet2.RowFlags.CustomHeight;
return;
case "zeroHeight":
this.Context |= Worksheet2.RowFlags.ZeroHeight;
return;
case "thickTop":
this.Context |= Worksheet2.RowFlags.ThickTop;
return;
case "thickBottom":
this.Context |= Worksheet2.RowFlags.ThickBottom;
return;
case "outlineLevelRow":
// The level is range-checked to 0–7 but not kept here; only the row outline display is marked
// dirty.
Reader.ReadInt(0, 7);
this.Owner.DisplayOptions.MarkRowsDirty();
return;
case "outlineLevelCol":
Reader.ReadInt(0, 7);
this.Owner.DisplayOptions.MarkColumnsDirty();
return;
default:
Reader.UnknownAttribute();
break;
}
}
}
private sealed class ColumnElementReader {
public IAnchorValue reader;
/// <summary>
/// First zero-based column not yet covered by a col element, used to fill gaps.
/// </summary>
public int nextColumn;
public Worksheet2 owner;
public ColumnElementReader() {
}
internal void Read() {
if (reader.ElementName() == "col") {
ColumnAttributes a = new ColumnAttributes();
a.parent = this;
// -1 means the attribute was absent.
a.min = -1;
a.max = -1;
a.width = -1;
a.flags = 0;
a.style = 0;
reader.ReadAttributes(new ActionHandler(a.ReadAttribute));
RangeUtil.ᜆ(a.min, a.max);
// A zero width means hidden, and resetting it to -1 keeps a zero width from being stored.
if (a.width == 0) {
a.flags = a.flags | Worksheet2.ColumnFlags.Hidden3;
a.width = -1;
}
CellRecord b = reader.GetContext().StyleSheet.CellFormats.ᜀ(a.style);
// For example, with nextColumn 0 and min 3 (XML min 4), columns 0 to 2 get the default format.
if (a.min > this.nextColumn) {
this.owner.DefaultFormat.ᜁ(this.nextColumn, a.min - 1, this.owner.DefaultFormat.ᜆ());
}
// Index 16383 is the last column, so a range reaching it goes through ᜂ rather than as an explicit
// range.
if (a.max == 16383) {
this.owner.DefaultFormat.ᜂ(b);
} else {
this.owner.DefaultFormat.ᜁ(a.min, a.max, b);
}
// Only positive widths that differ from the sheet default are recorded per column.
if (a.width > 0 && a.width != this.owner.ProtectionOptions.ᜆ()) {
this.owner.ProtectionOptions.ᜂ(a.min, a.max, a.width);
}
// Flags equal to the default are not stored; the rest are cut to 16 bits.
if (a.flags != this.owner.GetDefaultColumnFlags()) {
this.owner.flags.ᜂ(a.min, a.max, (int)(ushort)a.flags);
}
this.nextColumn = a.max + 1;
return;
}
reader.UnknownElement();
}
}
private sealed class ColumnAttributes {
public int min;
public int max;
public int width;
public int style;
public Worksheet2.ColumnFlags flags;
public Worksheet2.ColumnElementReader parent;
public ColumnAttributes() {
}
internal void ReadAttribute() {
switch (this.parent.reader.AttributeName()) {
case "min":
// XML column numbers start at 1, stored indices at 0.
min = this.parent.reader.ReadInt() - 1;
return;
case "max":
this.max = this.parent.reader.ReadInt() - 1;
return;
case "width":
// For example, width 9.140625 becomes 2340.
this.width = (int)System.Math.Round(this.parent.reader.ReadDouble() * 256d);
return;
case "style":
this.style = this.parent.reader.ReadInt();
return;
case "hidden":
// A false value falls through to the end and sets no flag.
if (!this.parent.reader.bbo()) {
break;
}
this.flags |= Worksheet2.ColumnFlags.Hidden3;
return;
case "bestFit":
if (!this.parent.reader.bbo()) {
break;
}
this.flags |= Worksheet2.ColumnFlags.BestFit;
return;
case "customWidth":
if (!this.parent.reader.bbo()) {
break;
}
this.flags |= Worksheet2.ColumnFlags.CustomWidth;
return;
case "phonetic":
if (!this.parent.reader.bbo()) {
break;
}
this.flags |= Worksheet2.ColumnFlags.Phonetic;
return;
case "outlineLevel":
// The outline level 0–7 fills the low three bits; level 2 with Hidden3 gives 10.
this.flags = (Worksheet2.ColumnFlags)(ushort)((ushort)this.flags | (ushort)this.parent.reader.ReadInt(0, 7));
this.parent.owner.DisplayOptions.MarkColumnsDirty();
return;
case "collapsed":
if (!this.parent.reader.bbo()) {
break;
}
this.flags |= Worksheet2.ColumnFlags.Collapsed;
return;
default:
this.parent.reader.UnknownAttribute();
break;
}
}
}
private sealed class MergeCellReader {
public IAnchorValue reader;
public Worksheet2 owner;
public MergeCellReader() {
}
internal void Read() {
if (reader.ElementName() == "mergeCell") {
// The array is grown before writing when count has reached capacity.
if (this.owner.MergeAreaCount == this.owner.MergeAreas.Length) {
this.owner.GrowMergeAreas();
}
// The reader must sit on the ref attribute for ReadRange and return to the element afterwards.
reader.GetXmlReader().MoveToAttribute("ref");
reader.ReadRange(out this.owner.MergeAreas[this.owner.MergeAreaCount]);
reader.GetXmlReader().MoveToElement();
this.owner.MergeAreaCount = this.owner.MergeAreaCount + 1;
reader.ᜱ();
return;
}
reader.UnknownElement();
}
}
[System.Flags]
internal enum ColumnFlags : ushort
{
/// <summary>
/// The low three bits hold the outline level read from outlineLevel.
/// </summary>
OutlineMask = 1 + 2 + 4,
Hidden3 = 8,
Collapsed = 16,
CustomWidth = 32,
BestFit = 64,
Phonetic = 128,
AllBits = 255,
}
[System.Flags]
internal enum RowFlags : ushort
{
OutlineMask = 1 + 2 + 4,
ZeroHeight = 8,
Collapsed = 16,
CustomHeight = 32,
ThickTop = 64,
ThickBottom = 128,
/// <summary>
/// Rows use a ninth bit that columns lack, hence AllBits 511 against 255.
/// </summary>
SpecialFlag = 256,
AllBits = 511,
}
internal enum CopyFlags : int
{
First = 1,
Second = 2,
}
[Flags]
internal enum CopyOptions : int
{
Option1 = 1,
Option2 = 2,
Option3 = 4,
Option4 = 8,
Option5 = 16,
Option6 = 32,
Option7 = 64,
Option8 = 128,
Option9 = 256,
Option10 = 512,
Option11 = 1024,
Option12 = 2048,
Option13 = 4096,
}
private enum FormulaKind : int
{
Start = 0,
Second = 1,
Third = 2,
End = 3,
}
[Flags]
private enum FormulaFlags : int
{
None = 0,
Flag1 = 1,
Flag2 = 2,
Flag4 = 4,
Flag8 = 8,
Flag16 = 16,
Flag32 = 32,
Flag64 = 64,
Flag128 = 128,
Flag256 = 256,
}
private enum CellValueType : int
{
Stage0 = 0,
Stage1 = 1,
Stage2 = 2,
Stage3 = 3,
Stage4 = 4,
Stage5 = 5,
Stage6 = 6,
}
private struct CellSpan
{
internal int Top;
internal int Bottom;
internal int Left;
internal short Flags;
}
[Flags]
private enum LayoutFlags : int
{
First = 1,
Second = 2,
}
internal enum CalcResult : int
{
Kind0 = 0,
Kind1 = 1,
Kind2 = 2,
Kind3 = 3,
Kind4 = 4,
Kind5 = 5,
// The kinds under the names the binary writer gives them.
Empty = Kind0,
Number = Kind1,
Text = Kind2,
Logical = Kind3,
Error = Kind4,
EmptyText = Kind5,
}
}
