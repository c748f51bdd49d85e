/*
 * Holds two in-cell text editors, a plain TextBox and a RichTextBox, plus small view, tracking and
 * factory classes. Each editor sends its key, text, mouse, wheel, selection and text-change events
 * to its own EditorInputHandler first, and the base control acts only on events the handler leaves
 * unhandled. Both editors expose their caret and selection through ITextEditor and their font
 * through IFont and IColorEditable. The rich editor applies a font change directly to its
 * selection. The plain editor reads one format for its whole text and sends font changes through
 * the owner's rich editor, then shows the owner editor with the resulting document.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;

internal partial class CellEditor : System.Windows.Controls.ContentControl {
/// <summary>
/// The plain editor turns wrapping on, removes background and border, and hides both scroll bars.
/// Font getters describe the whole box, not the selection. Each font setter loads the document into
/// the owner's rich editor, changes the same character range there, and then calls CommitEdit.
/// </summary>
internal class PlainTextEditor : System.Windows.Controls.TextBox, ITextEditor, IDispatcherHost, SpreadsheetGear.IFont, IColorEditable {
private readonly CellEditor.EditorInputHandler inputHandler;
/// <summary>
/// True only from the start of a paste that found AcceptsReturn off until the next executed
/// command. It records that OnPasting, and not some other code, turned AcceptsReturn on, so only
/// that change is undone.
/// </summary>
private bool inPaste;
internal PlainTextEditor(CellEditor A_0) {
inputHandler = new CellEditor.EditorInputHandler(A_0, this);
this.Background = null;
this.BorderThickness = new System.Windows.Thickness(0);
this.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
this.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
this.TextWrapping = System.Windows.TextWrapping.Wrap;
this.TextChanged += this.OnTextChanged;
this.SelectionChanged += this.OnSelectionChanged;
System.Windows.DataObject.AddPastingHandler(this, this.OnPasting);
// The handler is added with handledEventsToo set to true so that it still runs when the paste
// command marks its event handled; otherwise AcceptsReturn could stay on after the paste.
this.AddHandler(System.Windows.Input.CommandManager.ExecutedEvent, new System.Windows.RoutedEventHandler(this.OnCommandExecuted), true);
}
/// <summary>
/// Turns AcceptsReturn on while the paste runs. If AcceptsReturn was already on, nothing changes
/// and inPaste stays false.
/// </summary>
private void OnPasting(System.Object c, System.Windows.DataObjectPastingEventArgs A_1) {
if( !this.AcceptsReturn) {
this.AcceptsReturn = inPaste = true;
}
}
/// <summary>
/// Runs after every executed command, but acts only after a paste started by OnPasting. It then
/// sets AcceptsReturn and inPaste back to false.
/// </summary>
private void OnCommandExecuted(System.Object c, System.Windows.RoutedEventArgs A_1) {
if (inPaste) {
this.AcceptsReturn = inPaste = false;
}
}
/// <summary>
/// The input handler sees each key first. Base TextBox handling runs only for keys the handler
/// leaves unhandled, so a key it consumes never edits the text.
/// </summary>
protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e) {
this.GetState().HandleKeyDown(e);
if ( !e.Handled) {
base.OnPreviewKeyDown(e);
}
}
protected override void OnPreviewKeyUp(System.Windows.Input.KeyEventArgs e) {
this.GetState().HandleKeyUp(e);
if ( !e.Handled) {
base.OnPreviewKeyUp(e);
}
}
/// <summary>
/// Unlike the preview handlers, the base control handles the click first. The WPF arguments are
/// then wrapped for the input handler, and its result is copied back onto them.
/// </summary>
protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e) {
base.OnMouseDown(e);
var metaMouseEvent = FilterStyles.CreateMouseEvent(e, this);
this.GetState().HandleMouseDown(metaMouseEvent);
FilterStyles.ApplyMouseResult(e, metaMouseEvent);
}
protected override void OnPreviewTextInput(System.Windows.Input.TextCompositionEventArgs e) {
this.GetState().HandleTextInput(e);
if ( !e.Handled) {
base.OnPreviewTextInput(e);
}
}
protected override void OnMouseWheel(System.Windows.Input.MouseWheelEventArgs e) {
this.GetState().HandleMouseWheel(e);
if ( !e.Handled) {
base.OnMouseWheel(e);
}
}
private void OnSelectionChanged(System.Object c, System.Windows.RoutedEventArgs A_1) {
this.GetState().HandleSelectionChanged(A_1);
}
private void OnTextChanged(System.Object c, System.Windows.Controls.TextChangedEventArgs A_1) {
this.GetState().HandleTextChanged(A_1);
}
/// <summary>
/// Returns the handler made in the constructor, the same instance for the editor's whole life.
/// </summary>
internal CellEditor.EditorInputHandler GetState() {
return this.inputHandler;
}
internal void MoveCaretToEnd() {
// Collapses the selection after the last character; empty text gives position 0.
this.Select(this.Text.Length, 0);
}
internal void MoveCaretToStart() {
this.Select(0, 0);
}
/// <summary>
/// Writes the whole TextBox into a new TextRunWriter, using the handler's text offset. A TextBox
/// has one format, so the result does not depend on the selection.
/// </summary>
private TextRunWriter BuildCellFormat() {
var font = new TextRunWriter();
SpreadsheetWpfConverter.WriteTextBoxText(font, this, this.GetState().GetTextOffset());
return font;
}
/// <summary>
/// Loads the handler's document into the owner's rich editor and selects the same character range
/// there. For example, SelectionStart 3 and length 2 select characters 3 and 4. The returned font
/// belongs to that rich editor, so setting a property on it changes that range.
/// </summary>
private SpreadsheetGear.IFont GetFontForSelection() {
CellEditor owner = this.GetState().GetOwner();
RichTextDocument document = this.GetState().GetDocument();
ITextEditor rtt = owner.GetRichTextEditorField();
rtt.LoadDocument(document);
rtt.Select(this.SelectionStart, this.SelectionLength);
return rtt.GetFont();
}
/// <summary>
/// Takes the document from the rich editor's handler, which holds the change just made, and shows
/// it through the owner. Every font setter calls this after changing the font returned by
/// GetFontForSelection; without it the change would not reach this editor.
/// </summary>
private void CommitEdit() {
CellEditor owner = this.GetState().GetOwner();
RichTextDocument document = owner.GetRichTextEditorField().GetInputHandler().GetDocument();
owner.ShowEditor(document);
}
bool IDispatcherHost.ContainsFocus() {
return FilterStyles.ContainsFocus(this);
}
bool IDispatcherHost.IsFocused {
get {
return FilterStyles.HasFocus(this);
}
}
/// <summary>
/// This host reports that no marshalling is needed and that its mode is Immediate. SetDispatchMode
/// and BeginInvoke do nothing, so a delegate passed to BeginInvoke is never called.
/// </summary>
bool IDispatcherHost.InvokeRequired {
get {
return false;
}
}
DispatchMode IDispatcherHost.GetDispatchMode() {
return DispatchMode.Immediate;
}
void IDispatcherHost.SetDispatchMode(DispatchMode A_0) {
}
void IDispatcherHost.BeginInvoke(System.Delegate method, System.Object[] args) {
}
/// <summary>
/// Releasing the host deactivates its input handler.
/// </summary>
void IDispatcherHost.Release() {
this.GetState().SetActive(false);
}
bool ITextEditor.IsEditable() {
return this.GetState().IsEditable();
}
SpreadsheetGear.IFont ITextEditor.GetFont() {
return this;
}
int ITextEditor.SelectionLength {
get {
return this.SelectionLength;
}
}
int ITextEditor.SelectionStart {
get {
return this.SelectionStart;
}
}
/// <summary>
/// Replaces the selection with a newline and puts the caret right after it. For example, start 4
/// and length 3 replace characters 4 to 6, and the caret ends at 5.
/// </summary>
void ITextEditor.InsertLineBreak() {
var selStart = this.SelectionStart;
this.SelectedText = "\n";
this.Select(selStart + 1, 0);
}
void ITextEditor.Cut() {
this.Cut();
}
void ITextEditor.Copy() {
this.Copy();
}
void ITextEditor.Paste() {
this.Paste();
}
void ITextEditor.MoveCaretToEnd() {
MoveCaretToEnd();
}
void ITextEditor.Select(System.Int32 A_0, System.Int32 A_1) {
this.Select(A_0, A_1);
}
/// <summary>
/// The handler receives null as its first argument and the document as its second.
/// </summary>
void ITextEditor.LoadDocument(RichTextDocument A_0) {
this.GetState().LoadDocument(null, A_0);
}
/// <summary>
/// Reads from the whole box through BuildCellFormat. Writes go through the rich editor and
/// CommitEdit, the same pattern as Italic, Name, Size, Strikethrough and Underline.
/// </summary>
Boolean SpreadsheetGear.IFont.Bold {
get {
return this.BuildCellFormat().IsBold();
}
set {
this.GetFontForSelection().Bold = value;
this.CommitEdit();
}
}
/// <summary>
/// The Defined flags are true for the properties this editor reads and false for those it does not
/// support: outline, shadow, subscript and superscript.
/// </summary>
Boolean SpreadsheetGear.IFont.BoldDefined {
get {
return true;
}
}
/// <summary>
/// Color always reads as Colors.Empty and ignores writes. Font color is read and set through
/// IColorEditable at the end of the class.
/// </summary>
SpreadsheetGear.Color SpreadsheetGear.IFont.Color {
get {
return SpreadsheetGear.Colors.Empty;
}
set {
}
}
Boolean SpreadsheetGear.IFont.ColorDefined {
get {
return true;
}
}
Int32 SpreadsheetGear.IFont.ColorIndex {
get {
return 0;
}
set {
}
}
Boolean SpreadsheetGear.IFont.Italic {
get {
return this.BuildCellFormat().IsItalic();
}
set {
this.GetFontForSelection().Italic = value;
this.CommitEdit();
}
}
Boolean SpreadsheetGear.IFont.ItalicDefined {
get {
return true;
}
}
String SpreadsheetGear.IFont.Name {
get {
return this.BuildCellFormat().GetName();
}
set {
this.GetFontForSelection().Name = value;
this.CommitEdit();
}
}
Boolean SpreadsheetGear.IFont.NameDefined {
get {
return true;
}
}
Boolean SpreadsheetGear.IFont.OutlineFont {
get {
return false;
}
set {
}
}
Boolean SpreadsheetGear.IFont.OutlineFontDefined {
get {
return false;
}
}
Boolean SpreadsheetGear.IFont.Shadow {
get {
return false;
}
set {
}
}
Boolean SpreadsheetGear.IFont.ShadowDefined {
get {
return false;
}
}
Double SpreadsheetGear.IFont.Size {
get {
return this.BuildCellFormat().GetSize();
}
set {
this.GetFontForSelection().Size = value;
this.CommitEdit();
}
}
Boolean SpreadsheetGear.IFont.SizeDefined {
get {
return true;
}
}
Boolean SpreadsheetGear.IFont.Strikethrough {
get {
return this.BuildCellFormat().IsStrikethrough();
}
set {
this.GetFontForSelection().Strikethrough = value;
this.CommitEdit();
}
}
Boolean SpreadsheetGear.IFont.StrikethroughDefined {
get {
return true;
}
}
Boolean SpreadsheetGear.IFont.Subscript {
get {
return false;
}
set {
}
}
Boolean SpreadsheetGear.IFont.SubscriptDefined {
get {
return false;
}
}
Boolean SpreadsheetGear.IFont.Superscript {
get {
return false;
}
set {
}
}
Boolean SpreadsheetGear.IFont.SuperscriptDefined {
get {
return false;
}
}
SpreadsheetGear.Themes.ColorSchemeIndex SpreadsheetGear.IFont.ThemeColor {
get {
return (SpreadsheetGear.Themes.ColorSchemeIndex)4;
}
set {
}
}
Double SpreadsheetGear.IFont.TintAndShade {
get {
return 0.0;
}
set {
}
}
SpreadsheetGear.UnderlineStyle SpreadsheetGear.IFont.Underline {
get {
return this.BuildCellFormat().GetUnderline();
}
set {
this.GetFontForSelection().Underline = value;
this.CommitEdit();
}
}
Boolean SpreadsheetGear.IFont.UnderlineDefined {
get {
return true;
}
}
/// <summary>
/// The workbook set comes from the handler's text edit manager.
/// </summary>
SpreadsheetGear.IWorkbookSet SpreadsheetGear.IFont.WorkbookSet {
get {
return this.GetState().GetTextEditManager().WorkbookSet;
}
}
/// <summary>
/// Reports the color of the whole box, not of the selection.
/// </summary>
ColorValue IColorEditable.GetFontColor() {
return ColorValue.FromColor(this.BuildCellFormat().GetColor(), true);
}
void IColorEditable.SetFontColor(ColorValue A_0) {
// The rich editor's font is that RichTextEditor itself, which implements IColorEditable, so the
// new color is applied to the matching range there before CommitEdit.
IColorEditable ts = (IColorEditable)this.GetFontForSelection();
ts.SetFontColor(A_0);
this.CommitEdit();
}
}
/// <summary>
/// The rich editor reads formatting from the first Run at or after the selection start. It writes
/// formatting with ApplyPropertyValue on the current selection and does not reload the document.
/// </summary>
internal class RichTextEditor : System.Windows.Controls.RichTextBox, ITextEditor, IDispatcherHost, SpreadsheetGear.IFont, IColorEditable {
private readonly CellEditor.EditorInputHandler inputHandler;
/// <summary>
/// Same role as in the plain editor: set only while OnPasting has turned AcceptsReturn on.
/// </summary>
private bool inPaste;
internal RichTextEditor(CellEditor A_0) {
inputHandler = new CellEditor.EditorInputHandler(A_0, this);
this.Background = null;
this.BorderThickness = new System.Windows.Thickness(0);
this.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
this.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
this.TextChanged += this.OnTextChanged;
this.SelectionChanged += this.OnSelectionChanged;
System.Windows.DataObject.AddPastingHandler(this, this.OnPasting);
this.AddHandler(System.Windows.Input.CommandManager.ExecutedEvent, new System.Windows.RoutedEventHandler(this.OnCommandExecuted), true);
}
private void OnPasting(System.Object c, System.Windows.DataObjectPastingEventArgs A_1) {
if( !this.AcceptsReturn) {
this.AcceptsReturn = inPaste = true;
}
}
private void OnCommandExecuted(System.Object c, System.Windows.RoutedEventArgs A_1) {
if (inPaste) {
this.AcceptsReturn = inPaste = false;
}
}
private void OnTextChanged(System.Object c, System.Windows.Controls.TextChangedEventArgs A_1) {
this.GetInputHandler().HandleTextChanged(A_1);
}
protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e) {
this.GetInputHandler().HandleKeyDown(e);
if ( !e.Handled) {
base.OnPreviewKeyDown(e);
}
}
protected override void OnPreviewKeyUp(System.Windows.Input.KeyEventArgs e) {
this.GetInputHandler().HandleKeyUp(e);
if ( !e.Handled) {
base.OnPreviewKeyUp(e);
}
}
protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e) {
base.OnMouseDown(e);
var metaMouseEvent = FilterStyles.CreateMouseEvent(e, this);
this.GetInputHandler().HandleMouseDown(metaMouseEvent);
FilterStyles.ApplyMouseResult(e, metaMouseEvent);
}
protected override void OnPreviewTextInput(System.Windows.Input.TextCompositionEventArgs e) {
this.GetInputHandler().HandleTextInput(e);
if ( !e.Handled) {
base.OnPreviewTextInput(e);
}
}
protected override void OnMouseWheel(System.Windows.Input.MouseWheelEventArgs e) {
this.GetInputHandler().HandleMouseWheel(e);
if ( !e.Handled) {
base.OnMouseWheel(e);
}
}
private void OnSelectionChanged(System.Object c, System.Windows.RoutedEventArgs A_1) {
this.GetInputHandler().HandleSelectionChanged(A_1);
}
internal CellEditor.EditorInputHandler GetInputHandler() {
return this.inputHandler;
}
/// <summary>
/// Collapses the selection at the document's content end.
/// </summary>
internal void MoveCaretToEnd() {
var caret = this.ContentEndPointer();
this.Selection.Select(caret, caret);
}
internal void MoveCaretToStart() {
var caret = this.ContentStartPointer();
this.Selection.Select(caret, caret);
}
/// <summary>
/// Character offsets are counted from the first position inside a Run. If the document has no Run,
/// the selection is left unchanged.
/// </summary>
internal void SelectRange(System.Int32 startIndex, System.Int32 length) {
var start = this.FindRunPointer(this.ContentStartPointer());
if (start != null) {
// The offsets are character counts, as a TextBox gives them, so the tags between runs are not
// counted.
var selectionStart = this.GetPositionAtCharOffset(start, startIndex);
// The end is measured from the start, so the length also counts only characters. For example, with
// runs "ab" and "cd", SelectRange(1, 2) spans from after 'a' to after 'c', across the tags between
// the runs.
var selectionEnd = this.GetPositionAtCharOffset(selectionStart, length);
this.Selection.Select(selectionStart, selectionEnd);
}
}
private TextPointer GetPositionAtCharOffset(TextPointer pointer, System.Int32 offset) {
// GetPositionAtOffset counts symbols, and element start and end tags are symbols too, so only the
// text between them is counted here and the tags are stepped over.
while (offset > 0 && pointer != null) {
if (pointer.GetPointerContext(System.Windows.Documents.LogicalDirection.Forward) == System.Windows.Documents.TextPointerContext.Text) {
// Moves at most to the end of the current text run. For example, offset 5 in a 3-character run
// moves 3 and leaves 2, and the loop then steps over tags until it finds text. If the document
// ends first, the result is null.
var count = System.Math.Min(offset, pointer.GetTextRunLength(System.Windows.Documents.LogicalDirection.Forward));
pointer = pointer.GetPositionAtOffset(count, System.Windows.Documents.LogicalDirection.Forward);
offset -= count;
}
else {
pointer = pointer.GetNextContextPosition(System.Windows.Documents.LogicalDirection.Forward);
}
}
return pointer;
}
private TextPointer ContentEndPointer() {
return this.Document.ContentEnd;
}
private TextPointer ContentStartPointer() {
return this.Document.ContentStart;
}
/// <summary>
/// Counts the characters of the selection's text string.
/// </summary>
private System.Int32 SelectionLength() {
return this.Selection.Text.Length;
}
private System.Int32 SelectionStartOffset() {
// The offset is the number of insertion positions before the selection start, so the document
// start gives 0. This is not always the same unit as the character offsets used by SelectRange.
var index = 0;
var caret = this.Selection.Start;
// Each backward step adds one until there is no earlier position. For example, with the caret
// after "ab" at the start of the first paragraph, the steps land between 'a' and 'b' and then at
// the paragraph start, giving 2.
while ((caret = caret.GetNextInsertionPosition(System.Windows.Documents.LogicalDirection.Backward)) != null) {
index++;
}
return index;
}
/// <summary>
/// Walks forward one insertion position at a time until the pointer's parent is a Run. Returns null
/// if the end is reached first.
/// </summary>
private TextPointer FindRunPointer(TextPointer pointer) {
while (pointer != null) {
if (pointer.Parent is System.Windows.Documents.Run) {
return pointer;
}
pointer = pointer.GetNextInsertionPosition(System.Windows.Documents.LogicalDirection.Forward);
}
return null;
}
/// <summary>
/// When no Run follows the selection start, the caller gets an unwritten TextRunWriter and so
/// whatever its default values are.
/// </summary>
private TextRunWriter GetRunFormat() {
var pointer = this.Selection.Start;
pointer = this.FindRunPointer(pointer);
var font = new TextRunWriter();
if (pointer == null) {
return font;
}
var run = pointer.Parent as System.Windows.Documents.Run;
SpreadsheetWpfConverter.WriteRunText(font, run, this.GetInputHandler().GetTextOffset());
return font;
}
bool IDispatcherHost.ContainsFocus() {
return FilterStyles.ContainsFocus(this);
}
bool IDispatcherHost.IsFocused {
get {
return FilterStyles.HasFocus(this);
}
}
bool IDispatcherHost.InvokeRequired {
get {
return false;
}
}
DispatchMode IDispatcherHost.GetDispatchMode() {
return DispatchMode.Immediate;
}
void IDispatcherHost.SetDispatchMode(DispatchMode A_0) {
}
void IDispatcherHost.BeginInvoke(System.Delegate method, System.Object[] args) {
}
void IDispatcherHost.Release() {
this.GetInputHandler().SetActive(false);
}
bool ITextEditor.IsEditable() {
return this.GetInputHandler().IsEditable();
}
SpreadsheetGear.IFont ITextEditor.GetFont() {
return this;
}
int ITextEditor.SelectionLength {
get {
return this.SelectionLength();
}
}
int ITextEditor.SelectionStart {
get {
return this.SelectionStartOffset();
}
}
void ITextEditor.InsertLineBreak() {
var pointer = this.Selection.End;
// Records, before the text changes, whether the selection end was the last insertion position.
var endScrollingEnabled = pointer.GetNextInsertionPosition(System.Windows.Documents.LogicalDirection.Forward) == null;
this.Selection.Text = "\n";
// At the end of the document the caret goes to the content end; elsewhere it is set at the pointer
// saved before the newline was written.
if (endScrollingEnabled) {
this.MoveCaretToEnd();
}
else {
this.Selection.Select(pointer, pointer);
}
}
void ITextEditor.Cut() {
this.Cut();
}
void ITextEditor.Copy() {
this.Copy();
}
void ITextEditor.Paste() {
this.Paste();
}
void ITextEditor.MoveCaretToEnd() {
this.MoveCaretToEnd();
}
void ITextEditor.Select(System.Int32 A_0, System.Int32 A_1) {
this.SelectRange(A_0, A_1);
}
void ITextEditor.LoadDocument(RichTextDocument A_0) {
this.GetInputHandler().LoadDocument(null, A_0);
}
Boolean SpreadsheetGear.IFont.Bold {
get {
return this.GetRunFormat().IsBold();
}
set {
// Applied straight to the selection; unlike PlainTextEditor, there is no CommitEdit.
FontWeight weight = SpreadsheetWpfConverter.ToFontWeight(value);
this.Selection.ApplyPropertyValue(System.Windows.Documents.TextElement.FontWeightProperty, weight);
}
}
Boolean SpreadsheetGear.IFont.BoldDefined {
get {
return true;
}
}
SpreadsheetGear.Color SpreadsheetGear.IFont.Color {
get {
return SpreadsheetGear.Colors.Empty;
}
set {
}
}
Boolean SpreadsheetGear.IFont.ColorDefined {
get {
return true;
}
}
Int32 SpreadsheetGear.IFont.ColorIndex {
get {
return 0;
}
set {
}
}
Boolean SpreadsheetGear.IFont.Italic {
get {
return this.GetRunFormat().IsItalic();
}
set {
FontStyle style = SpreadsheetWpfConverter.ToFontStyle(value);
this.Selection.ApplyPropertyValue(System.Windows.Documents.TextElement.FontStyleProperty, style);
}
}
Boolean SpreadsheetGear.IFont.ItalicDefined {
get {
return true;
}
}
String SpreadsheetGear.IFont.Name {
get {
return this.GetRunFormat().GetName();
}
set {
FontFamily family = SpreadsheetWpfConverter.CreateFontFamily(value);
this.Selection.ApplyPropertyValue(System.Windows.Documents.TextElement.FontFamilyProperty, family);
}
}
Boolean SpreadsheetGear.IFont.NameDefined {
get {
return true;
}
}
Boolean SpreadsheetGear.IFont.OutlineFont {
get {
return false;
}
set {
}
}
Boolean SpreadsheetGear.IFont.OutlineFontDefined {
get {
return false;
}
}
Boolean SpreadsheetGear.IFont.Shadow {
get {
return false;
}
set {
}
}
Boolean SpreadsheetGear.IFont.ShadowDefined {
get {
return false;
}
}
Double SpreadsheetGear.IFont.Size {
get {
return this.GetRunFormat().GetSize();
}
set {
// Converts points to WPF units: value times the text offset times 0.01, times 96/72, rounded to 2
// places. For example, size 12 with text offset 100 gives 12 × 1 × 96 / 72 = 16.
double d = SpreadsheetWpfConverter.RoundTo2Places(value * this.GetInputHandler().GetTextOffset() * 0.01 * 96.0 * (1.0 / 72.0));
this.Selection.ApplyPropertyValue(System.Windows.Documents.TextElement.FontSizeProperty, d);
}
}
Boolean SpreadsheetGear.IFont.SizeDefined {
get {
return true;
}
}
Boolean SpreadsheetGear.IFont.Strikethrough {
get {
return this.GetRunFormat().IsStrikethrough();
}
set {
// Strikethrough and underline share the TextDecorations property, so both are rebuilt together.
// Strikethrough takes the new value, and underline is kept only if the first run's style is
// Single.
var decorations = SpreadsheetWpfConverter.CreateTextDecorations(value, this.GetRunFormat().GetUnderline() == SpreadsheetGear.UnderlineStyle.Single);
this.Selection.ApplyPropertyValue(System.Windows.Documents.Inline.TextDecorationsProperty, decorations);
}
}
Boolean SpreadsheetGear.IFont.StrikethroughDefined {
get {
return true;
}
}
Boolean SpreadsheetGear.IFont.Subscript {
get {
return false;
}
set {
}
}
Boolean SpreadsheetGear.IFont.SubscriptDefined {
get {
return false;
}
}
Boolean SpreadsheetGear.IFont.Superscript {
get {
return false;
}
set {
}
}
Boolean SpreadsheetGear.IFont.SuperscriptDefined {
get {
return false;
}
}
SpreadsheetGear.Themes.ColorSchemeIndex SpreadsheetGear.IFont.ThemeColor {
get {
return (SpreadsheetGear.Themes.ColorSchemeIndex)4;
}
set {
}
}
Double SpreadsheetGear.IFont.TintAndShade {
get {
return 0.0;
}
set {
}
}
SpreadsheetGear.UnderlineStyle SpreadsheetGear.IFont.Underline {
get {
return this.GetRunFormat().GetUnderline();
}
set {
var isUnderline = value == SpreadsheetGear.UnderlineStyle.Single;
// Mirrors the Strikethrough setter: the new underline flag is combined with the current
// strikethrough of the first run, and only Single counts as underlined.
var decorations = SpreadsheetWpfConverter.CreateTextDecorations(this.GetRunFormat().IsStrikethrough(), isUnderline);
this.Selection.ApplyPropertyValue(System.Windows.Documents.Inline.TextDecorationsProperty, decorations);
}
}
Boolean SpreadsheetGear.IFont.UnderlineDefined {
get {
return true;
}
}
SpreadsheetGear.IWorkbookSet SpreadsheetGear.IFont.WorkbookSet {
get {
return this.GetInputHandler().GetTextEditManager().WorkbookSet;
}
}
ColorValue IColorEditable.GetFontColor() {
return ColorValue.FromColor(this.GetRunFormat().GetColor(), true);
}
void IColorEditable.SetFontColor(ColorValue A_0) {
// Resolves the ColorValue through the text edit manager, wraps it in a solid brush, and applies it
// as the selection's Foreground.
var brush = new System.Windows.Media.SolidColorBrush(SpreadsheetWpfConverter.ToArgb(A_0.ToColor(this.GetInputHandler().GetTextEditManager(), true)));
Selection.ApplyPropertyValue(System.Windows.Documents.TextElement.ForegroundProperty, brush);
}
}
}
internal class TextShapeView : TextShapeViewBase {
internal TextShapeView(TextShapeOwner A_0, ViewFactoryBase A_1) : base(A_0, A_1) {
}
}
internal class ChartSeriesView : ChartSeriesViewBase {
internal ChartSeriesView(ShapeOwner A_0, ViewFactoryBase A_1) : base(A_0, A_1) {
}
}
internal class ChartAxisView : ChartAxisViewBase {
internal ChartAxisView(ShapeOwner A_0, ViewFactoryBase A_1) : base(A_0, A_1) {
}
}
/// <summary>
/// While the base reports tracking, each tracked pair of points updates the highlight; otherwise
/// the highlight is cleared.
/// </summary>
internal class ToggleOptionRow : ToggleOptionRowBase {
internal ToggleOptionRow(ShapeOwner A_0, ViewFactoryBase A_1) : base(A_0, A_1) {
}
protected override void OnTrack(IntPoint A_0, IntPoint A_1) {
if (base.IsTracking()) {
this.UpdateHighlight(A_0, A_1);
}
else {
this.ClearHighlight();
}
}
/// <summary>
/// Clears the highlight after the base reset, so no highlight is left from earlier tracking.
/// </summary>
internal override void Reset() {
base.Reset();
this.ClearHighlight();
}
/// <summary>
/// Clearing passes two IntPoint.Empty values to the tracker.
/// </summary>
private void ClearHighlight() {
UpdateHighlight(IntPoint.Empty, IntPoint.Empty);
}
/// <summary>
/// Repaints the highlight region only when the tracker reports a change, so repeated identical
/// points cause no invalidation.
/// </summary>
private void UpdateHighlight(IntPoint A_0, IntPoint A_1) {
var tracker = base.GetView().GetTracker();
if (tracker.Update(A_0, A_1)) {
base.Invalidate(InvalidateScope.Region, SurfaceFlags.Highlight);
}
}
}
/// <summary>
/// Follows the same tracking and highlight logic as ToggleOptionRow.
/// </summary>
internal class ToggleOptionColumn : ToggleOptionColumnBase {
internal ToggleOptionColumn(ShapeOwner A_0, ViewFactoryBase A_1) : base(A_0, A_1) {
}
protected override void OnTrack(IntPoint A_0, IntPoint A_1) {
if (base.IsTracking()) {
this.UpdateHighlight(A_0, A_1);
}
else {
this.ClearHighlight();
}
}
internal override void Reset() {
base.Reset();
this.ClearHighlight();
}
private void ClearHighlight() {
UpdateHighlight(IntPoint.Empty, IntPoint.Empty);
}
private void UpdateHighlight(IntPoint A_0, IntPoint A_1) {
var tracker = base.GetView().GetTracker();
if (tracker.Update(A_0, A_1)) {
base.Invalidate(InvalidateScope.Region, SurfaceFlags.Highlight);
}
}
}
internal class PlainShapeView : PlainShapeViewBase {
internal PlainShapeView(ShapeOwner A_0, ViewFactoryBase A_1) : base(A_0, A_1) {
}
}
/// <summary>
/// Reports no text support and builds elements on the host's canvas at the current scale through
/// ShapeElementBuilder.
/// </summary>
internal class ShapeElementFactory : ILayout {
internal ShapeElementFactory(ViewFactoryBase A_0) : base(A_0) {
}
internal override System.Boolean SupportsText() {
return false;
}
internal override GeometryHandle CreateElement(ShapeRendering.Mode A_0, SpreadsheetGear.Shapes.IShape A_1) {
var overlay = ShapeElementBuilder.CreateElement(base.GetHost().GetCanvas(), A_0, A_1, base.GetScale());
return overlay;
}
internal override GeometryHandle CreatePreviewElement(ShapeRendering.Mode A_0, SpreadsheetGear.Shapes.IShape A_1) {
var overlay = ShapeElementBuilder.CreatePreviewElement(base.GetHost().GetCanvas(), A_0, A_1, base.GetScale());
return overlay;
}
}
/// <summary>
/// Supplies the selection model, the range command and, for each listed bridge kind, a bridge bound
/// to this instance.
/// </summary>
internal class ObjectModelFactory : IEditor {
internal ObjectModelFactory(IContextProvider A_0, ObjectModelOwner A_1) : base(A_0, A_1) {
}
internal override SelectionModelBase CreateSelectionModel() {
return new SelectionModel(base.GetSheetContext(), this);
}
internal override CommandBase CreateCommand() {
return new RangeSelectionEditor(base.GetRangeContext(), this);
}
internal override AutomationPeerBase CreateBridge(BridgeKind A_0) {
switch (A_0) {
case BridgeKind.Offset: {
    return new OffsetEditorBridge(base.GetBridgeContext(), this);
}
case BridgeKind.Scrollable: {
    return new ScrollableEditorBridge(base.GetBridgeContext(), this);
}
case BridgeKind.ShapeClick: {
    return new ShapeClickHandler(base.GetBridgeContext(), this);
}
// Any bridge kind not listed gets null, so callers must handle a missing bridge.
default: {
    return null;
}
}}
}
