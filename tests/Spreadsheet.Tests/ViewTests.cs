using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using Xunit;

namespace Spreadsheet.Tests
{
    // The Windows Forms view (run under Xvfb). A WorkbookView shows a workbook's cells
    // and takes typed entries, its FormulaBar shows and edits the active cell, selection changes
    // are reported, edits undo, and the designer opens on a workbook set. Keys go to the focused
    // control as the message loop hands them on (PreProcessMessage, then WndProc).
    public class ViewTests : IClassFixture<LicensedComponent>
    {
        private const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_CHAR = 0x102, WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202;

        private static Form Show(IWorkbook book, out WorkbookView view, out FormulaBar bar)
        {
            Form form = new Form();
            form.ClientSize = new Size(640, 400);
            bar = new FormulaBar();
            bar.Dock = DockStyle.Top;
            view = new WorkbookView();
            view.Dock = DockStyle.Fill;
            form.Controls.Add(view);
            form.Controls.Add(bar);
            view.FormulaBar = bar;
            view.ActiveWorkbook = book;
            form.Show();
            view.Focus();
            Application.DoEvents();
            return form;
        }

        private static Control Focused(Control control)
        {
            if (control.Focused)
                return control;
            foreach (Control child in control.Controls)
            {
                Control found = Focused(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static void Send(Form form, int msg, int wParam)
        {
            Control target = Focused(form);
            Message m = Message.Create(target.Handle, msg, (IntPtr)wParam, IntPtr.Zero);
            if (!target.PreProcessMessage(ref m))
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { m });
            Application.DoEvents();
        }

        private static void Send(Control target, int msg, int wParam, int x, int y)
        {
            Message m = Message.Create(target.Handle, msg, (IntPtr)wParam, (IntPtr)((y << 16) | x));
            typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { m });
            Application.DoEvents();
        }

        private static void Key(Form form, Keys key)
        {
            Send(form, WM_KEYDOWN, (int)key);
            Send(form, WM_KEYUP, (int)key);
        }

        private static void Type(Form form, string text)
        {
            foreach (char c in text)
                Send(form, WM_CHAR, c);
        }

        private static T Child<T>(Control control) where T : Control
        {
            foreach (Control child in control.Controls)
            {
                if (child is T)
                    return (T)child;
            }
            return null;
        }

        // While a view shows a set, every call on it needs the set's lock (the view's and the
        // dialogs' own paths take it).
        internal static void Locked(IWorkbook book, Action action)
        {
            book.WorkbookSet.GetLock();
            try
            {
                action();
            }
            finally
            {
                book.WorkbookSet.ReleaseLock();
            }
        }

        private static Bitmap Picture(Control control)
        {
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }

        [Fact]
        public void ViewShowsTheCellsOfItsWorkbook()
        {
            IWorkbook book = Factory.GetWorkbook();
            WorkbookView view;
            FormulaBar bar;
            using (Form form = Show(book, out view, out bar))
            using (Bitmap empty = Picture(view))
            {
                Locked(book, delegate { book.Worksheets[0].Cells["A1"].Value = "WWWW"; });
                using (Bitmap shown = Picture(view))
                {
                    // The pixels that changed lie in the first cell, right of the row headers and
                    // below the column headers.
                    Rectangle changed = Rectangle.Empty;
                    for (int y = 0; y < shown.Height; y++)
                        for (int x = 0; x < shown.Width; x++)
                            if (shown.GetPixel(x, y) != empty.GetPixel(x, y))
                                changed = changed.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(changed, new Rectangle(x, y, 1, 1));
                    Assert.False(changed.IsEmpty, "the cell's text was not drawn");
                    Assert.InRange(changed.Left, 15, 80);
                    Assert.InRange(changed.Bottom, 15, 45);
                }
                Locked(book, delegate { Assert.Same(book.Worksheets[0], view.ActiveWorksheet); });
            }
        }

        [Fact]
        public void TypingIntoACellAndEnterSetsItsValue()
        {
            IWorkbook book = Factory.GetWorkbook();
            WorkbookView view;
            FormulaBar bar;
            List<string> ended = new List<string>();
            using (Form form = Show(book, out view, out bar))
            {
                view.CellEndEdit += delegate(object sender, CellEndEditEventArgs e) { ended.Add(e.Entry); };
                Type(form, "42");
                // The in-cell editor shows the typed text on the window's colour (an
                // unfilled cell's), not on black.
                using (Bitmap screen = Screen(view))
                    Assert.Equal(System.Drawing.SystemColors.Window.ToArgb(), screen.GetPixel(80, 27).ToArgb());
                Key(form, Keys.Enter);
                Locked(book, delegate
                {
                    Assert.Equal(42.0, book.Worksheets[0].Cells["A1"].Value);
                    Assert.Equal("$A$2", view.ActiveCell.Address);
                });
                Assert.Equal(new[] { "42" }, ended);
            }
        }

        [Fact]
        public void FormulaBarShowsAndEditsTheActiveCellsFormula()
        {
            IWorkbook book = Factory.GetWorkbook();
            book.Worksheets[0].Cells["A1"].Formula = "=1+2";
            WorkbookView view;
            FormulaBar bar;
            using (Form form = Show(book, out view, out bar))
            {
                TextBox text = Child<FormulaBarTextBox>(bar);
                Assert.Equal("=1+2", text.Text);
                Assert.Equal("A1", Child<ComboBox>(bar).Text);
                text.Focus();
                text.SelectAll();
                Type(form, "=2*5");
                Key(form, Keys.Enter);
                Locked(book, delegate
                {
                    Assert.Equal(10.0, book.Worksheets[0].Cells["A1"].Value);
                    Assert.Equal("=2*5", book.Worksheets[0].Cells["A1"].Formula);
                });
            }
        }

        // What the screen shows of the control (a picture paints it afresh).
        private static Bitmap Screen(Control control)
        {
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
                graphics.CopyFromScreen(control.PointToScreen(Point.Empty), Point.Empty, control.Size);
            return bitmap;
        }

        [Fact]
        public void NameBoxGoesToAReferenceAndReportsABadOne()
        {
            IWorkbook book = Factory.GetWorkbook();
            WorkbookView view;
            FormulaBar bar;
            List<string> errors = new List<string>();
            using (Form form = Show(book, out view, out bar))
            {
                view.ShowError += delegate(object sender, ShowErrorEventArgs e) { errors.Add(e.Message); e.Handled = true; };
                ComboBox names = Child<ComboBox>(bar);
                names.Focus();
                names.Text = "C3";
                Key(form, Keys.Enter);
                Locked(book, delegate { Assert.Equal("$C$3", view.ActiveCell.Address); });
                // The screen shows the selection's border at C3, no longer at A1.
                using (Bitmap screen = Screen(view))
                using (Bitmap painted = Picture(view))
                    foreach (Point edge in new[] { new Point(60, 35), new Point(210, 52) })
                        Assert.Equal(painted.GetPixel(edge.X, edge.Y), screen.GetPixel(edge.X, edge.Y));
                names.Focus();
                names.Text = "no such place";
                Key(form, Keys.Enter);
                Assert.Equal(new[] { "Reference is not valid." }, errors);
                Locked(book, delegate { Assert.Equal("$C$3", view.ActiveCell.Address); });
                // Escape puts the reference of the selection back in the name box.
                Key(form, Keys.Escape);
                Assert.Equal("C3", names.Text);
            }
        }

        [Fact]
        public void KeysGoOnFromAndScrollToACellTheNameBoxOrTheApiSelects()
        {
            IWorkbook book = Factory.GetWorkbook();
            WorkbookView view;
            FormulaBar bar;
            using (Form form = Show(book, out view, out bar))
            {
                view.Focus();
                for (int i = 0; i < 40; i++)
                    Key(form, Keys.Down);
                Locked(book, delegate { Assert.InRange(book.Worksheets[0].WindowInfo.ScrollRow, 20, 40); });
                ComboBox names = Child<ComboBox>(bar);
                names.Focus();
                names.Text = "Z200";
                Key(form, Keys.Enter);
                // The view scrolls to a top-left cell that keeps Z200 in sight.
                Locked(book, delegate
                {
                    IWorksheetWindowInfo window = book.Worksheets[0].WindowInfo;
                    Assert.InRange(window.ScrollRow, 180, 199);
                    Assert.InRange(window.ScrollColumn, 16, 25);
                });
                // The keys go on from the cell the name box selected, or the API.
                Key(form, Keys.Down);
                Locked(book, delegate { Assert.Equal("$Z$201", book.Worksheets[0].WindowInfo.ActiveCell.Address); });
                Locked(book, delegate { book.Worksheets[0].Cells["H12"].Select(); });
                Key(form, Keys.Down);
                Locked(book, delegate { Assert.Equal("$H$13", book.Worksheets[0].WindowInfo.ActiveCell.Address); });
            }
        }

        [Fact]
        public void MovingTheActiveCellByKeyOrClickRaisesRangeSelectionChanged()
        {
            IWorkbook book = Factory.GetWorkbook();
            WorkbookView view;
            FormulaBar bar;
            List<string> selections = new List<string>();
            using (Form form = Show(book, out view, out bar))
            {
                view.RangeSelectionChanged += delegate(object sender, RangeSelectionChangedEventArgs e) { selections.Add(e.RangeSelection.Address); };
                Key(form, Keys.Right);
                Key(form, Keys.Down);
                // A click on D5 as Windows Forms delivers it (the mouse messages to the view).
                Send(view, WM_LBUTTONDOWN, 1, 285, 95);
                Send(view, WM_LBUTTONUP, 0, 285, 95);
                Assert.Equal(new[] { "$B$1", "$B$2", "$D$5" }, selections);
                Assert.Equal("D5", Child<ComboBox>(bar).Text);
            }
        }

        [Fact]
        public void AClickOnACellKeepsTheKeysInTheViewBesideAShapesControl()
        {
            // The filter's drop-down is a control on the view; a click on a cell leaves
            // the focus, and the typed keys, with the view.
            IWorkbook book = Factory.GetWorkbook();
            book.Worksheets[0].Cells["A1:A2"].Value = new object[,] { { "Amount" }, { 5.0 } };
            book.Worksheets[0].Cells["A1:A2"].AutoFilter();
            WorkbookView view;
            FormulaBar bar;
            using (Form form = Show(book, out view, out bar))
            {
                Send(view, WM_LBUTTONDOWN, 1, 210, 60);
                Send(view, WM_LBUTTONUP, 0, 210, 60);
                Type(form, "7");
                Send(form, WM_KEYDOWN, (int)Keys.Enter);
                Assert.Same(view, Focused(form));
                Locked(book, delegate { Assert.Equal(7.0, book.Worksheets[0].Cells["C3"].Value); });
            }
        }

        [Fact]
        public void UndoRevertsAnEditRedoRepeatsItAndAnApiChangeDropsThem()
        {
            IWorkbook book = Factory.GetWorkbook();
            WorkbookView view;
            FormulaBar bar;
            using (Form form = Show(book, out view, out bar))
            {
                Type(form, "5");
                Key(form, Keys.Enter);
                Locked(book, delegate
                {
                    IRange a1 = book.Worksheets[0].Cells["A1"];
                    Assert.Equal(5.0, a1.Value);
                    Assert.True(view.ActiveCommandManager.Undo());
                    Assert.Null(a1.Value);
                    Assert.True(view.ActiveCommandManager.Redo());
                    Assert.Equal(5.0, a1.Value);
                    // A change through the API, outside a command, drops the history.
                    a1.Value = 7.0;
                    Assert.False(view.ActiveCommandManager.CanUndo);
                });
            }
        }

        [Fact]
        public void FormulaBarShowsWhatAnUndoLeavesInTheActiveCell()
        {
            // A change made through the API (here the command manager's undo) reaches the
            // view and its bar through the set's change notices.
            IWorkbook book = Factory.GetWorkbook();
            WorkbookView view;
            FormulaBar bar;
            using (Form form = Show(book, out view, out bar))
            {
                TextBox text = Child<FormulaBarTextBox>(bar);
                Type(form, "=2*3");
                Key(form, Keys.Enter);
                Key(form, Keys.Up);
                Assert.Equal("=2*3", text.Text);
                Locked(book, delegate { Assert.True(view.ActiveCommandManager.Undo()); });
                Application.DoEvents();
                Assert.Equal("", text.Text);
            }
        }

        [Fact]
        public void AResizedViewLaysItsGridBarsAndShapesControlsOutAgain()
        {
            // A form made narrower once shown: the horizontal bar ends at the vertical one, which
            // ends at the tab strip, and the filter button on B1 is cut at the grid's new edge.
            IWorkbook book = Factory.GetWorkbook();
            book.Worksheets[0].Cells["A1:B2"].Value = new object[,] { { "Fruit", "Name" }, { 10.0, "red apple" } };
            book.Worksheets[0].Cells["A1:B2"].AutoFilter();
            WorkbookView view;
            FormulaBar bar;
            using (Form form = Show(book, out view, out bar))
            {
                form.ClientSize = new Size(180, 400);
                Application.DoEvents();
                HScrollBar across = Child<HScrollBar>(view);
                VScrollBar down = Child<VScrollBar>(view);
                Assert.Equal(view.ClientSize.Width - down.Width, down.Left);
                Assert.Equal(down.Left, across.Right);
                Assert.Equal(across.Top, down.Bottom);
                foreach (Control control in view.Controls)
                    if (control is FormControlShape.ShapeWrapper)
                        Assert.InRange(control.Right, 0, down.Left);
            }
        }

        [Fact]
        public void FilteringByTheButtonsListHidesTheRowsAndMarksTheButton()
        {
            // The list's OK applies the values left checked; the button then draws the funnel in
            // its upper left corner.
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1:A4"].Value = new object[,] { { "Amount" }, { 10.0 }, { 20.0 }, { 30.0 } };
            sheet.Cells["A1:A4"].AutoFilter();
            WorkbookView view;
            FormulaBar bar;
            using (Form form = Show(book, out view, out bar))
            {
                FilterButton button = (FilterButton)view.Controls[0].Controls[0];
                DropDownButtonBase.CheckTreeDropDown list = (DropDownButtonBase.CheckTreeDropDown)button.DropDownMenu;
                string box = null;
                EventHandler close = delegate
                {
                    foreach (Form open in Application.OpenForms)
                        if (open.GetType().Name == "MessageBoxForm")
                        {
                            box = open.Text;
                            open.Close();
                            return;
                        }
                };
                Application.Idle += close;
                button.SetOpen(true);
                list.Tree.Nodes[0].Nodes[0].Checked = false;
                foreach (ToolStripItem item in list.Items)
                    if (item is ToolStripControlHost && ((ToolStripControlHost)item).Control.Controls["buttonOK"] != null)
                        ((Button)((ToolStripControlHost)item).Control.Controls["buttonOK"]).PerformClick();
                Application.DoEvents();
                Application.Idle -= close;
                Assert.Null(box);
                Locked(book, delegate { Assert.Equal(new[] { true, false, false }, new[] { sheet.Cells["A2"].EntireRow.Hidden, sheet.Cells["A3"].EntireRow.Hidden, sheet.Cells["A4"].EntireRow.Hidden }); });
                using (Bitmap picture = Picture(button))
                    Assert.Equal(System.Drawing.SystemColors.ControlText.ToArgb(), picture.GetPixel(3, 2).ToArgb());
            }
        }

        private static void Hide(IWorksheet sheet)
        {
            sheet.Cells["A2"].EntireRow.Hidden = true;
            sheet.Cells["A5"].EntireRow.Hidden = true;
            sheet.Cells["B1"].EntireColumn.Hidden = true;
        }

        // A change made while the view shows must paint as a view opened on the changed sheet does.
        private static void PaintsAsAViewOpenedOnTheChange(Action<IWorksheet> change)
        {
            IWorkbook before = Factory.GetWorkbook();
            change(before.Worksheets[0]);
            IWorkbook after = Factory.GetWorkbook();
            WorkbookView view;
            FormulaBar bar;
            using (Form form = Show(before, out view, out bar))
            using (Bitmap expected = Picture(view))
            using (Form form2 = Show(after, out view, out bar))
            {
                Locked(after, delegate { change(after.Worksheets[0]); });
                using (Bitmap shown = Picture(view))
                {
                    int differ = 0;
                    for (int y = 0; y < shown.Height; y++)
                        for (int x = 0; x < shown.Width; x++)
                            if (shown.GetPixel(x, y) != expected.GetPixel(x, y))
                                differ++;
                    Assert.Equal(0, differ);
                }
            }
        }

        [Fact]
        public void HeadersNumberTheRowsAndColumnsTheyShowAfterSomeAreHidden()
        {
            // Rows 2 and 5 and column B hidden while the view shows: headers 1, 3, 4, 6 and A, C, D
            // (not the numbers of the last paint).
            PaintsAsAViewOpenedOnTheChange(Hide);
        }

        [Fact]
        public void ARowHeaderScrolledToLongerNumbersWidensAsOneOpenedThereDoes()
        {
            // Scrolled to row 99971 while the view shows, the five-digit numbers need a wider row
            // header (not the three-digit width of the last paint).
            PaintsAsAViewOpenedOnTheChange(delegate(IWorksheet sheet) { sheet.WindowInfo.ScrollRow = 99970; });
        }

        [Fact]
        public void DesignerOpensOnAWorkbookSet()
        {
            IWorkbookSet set = Factory.GetWorkbookSet();
            IWorkbook book = set.Workbooks.Add();
            bool closed = false;
            using (WorkbookDesigner designer = new WorkbookDesigner(set))
            {
                designer.FormClosed += delegate { closed = true; };
                designer.Show();
                Application.DoEvents();
                Assert.Same(book, designer.ActiveWorkbook);
                Assert.Equal("Sheet1", designer.ActiveSheet.Name);
                designer.Close();
                Application.DoEvents();
            }
            Assert.True(closed);
        }
    }
}
