using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Windows.Forms;
using Xunit;

namespace Spreadsheet.Tests
{
    // The dialogs, opened from where the view opens them (the workbook set's UI manager,
    // PanelContext, as the view's keys, menus and the designer do), driven through their controls,
    // with the effect checked on the workbook. The dialogs show their messages through an error
    // provider beside the control at fault; the tests read it there.
    public class DialogTests : IClassFixture<LicensedComponent>
    {
        // The view becomes the set's active window when it takes its workbook; the form is shown
        // only by the tests whose dialogs act on a drawn view.
        private static Form Show(IWorkbook book, out WorkbookView view)
        {
            Form form = new Form();
            form.ClientSize = new Size(640, 400);
            view = new WorkbookView();
            view.Dock = DockStyle.Fill;
            form.Controls.Add(view);
            view.ActiveWorkbook = book;
            form.CreateControl();
            return form;
        }

        private static Form Open(WorkbookView view, string name)
        {
            Form dialog = (Form)PanelContext.GetUIManager(view.ActiveWorkbookSet).ShowDialog(view.FindForm(), name);
            Application.DoEvents();
            return dialog;
        }

        private static T Get<T>(object owner, string field)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (info != null)
                    return (T)info.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        private static void Click(Form dialog, string button)
        {
            Get<Button>(dialog, button).PerformClick();
            Application.DoEvents();
        }

        private static string Message(Form dialog, string control)
        {
            return ((DialogFormBase)dialog).GetErrorProvider().GetError(Get<Control>(dialog, control));
        }

        [Fact]
        public void GoalSeekChangesTheInputCellSoTheFormulaMeetsTheTarget()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1"].Value = 1.0;
            sheet.Cells["B1"].Formula = "=A1*A1+3";
            WorkbookView view;
            using (Form form = Show(book, out view))
            using (Form dialog = Open(view, "GoalSeekDialog"))
            {
                Get<TextBox>(dialog, "textBoxTargetCell").Text = "B1";
                Get<TextBox>(dialog, "textBoxTargetValue").Text = "19";
                Get<TextBox>(dialog, "textBoxChangingCell").Text = "A1";
                Click(dialog, "buttonStartStop");
                for (int i = 0; i < 100 && Get<Label>(dialog, "labelStatus").Text == "Seeking..."; i++)
                    Application.DoEvents();
                Assert.Equal("Target value achieved.", Get<Label>(dialog, "labelStatus").Text);
                ViewTests.Locked(book, delegate
                {
                    Assert.Equal(19.0, (double)sheet.Cells["B1"].Value, 2);
                    Assert.Equal(4.0, Math.Abs((double)sheet.Cells["A1"].Value), 2);
                });
            }
        }

        [Fact]
        public void GoalSeekOnACellWithoutAFormulaSaysSo()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1"].Value = 1.0;
            sheet.Cells["B1"].Value = 5.0;
            WorkbookView view;
            using (Form form = Show(book, out view))
            using (Form dialog = Open(view, "GoalSeekDialog"))
            {
                Get<TextBox>(dialog, "textBoxTargetCell").Text = "B1";
                Get<TextBox>(dialog, "textBoxTargetValue").Text = "19";
                Get<TextBox>(dialog, "textBoxChangingCell").Text = "A1";
                Click(dialog, "buttonStartStop");
                Assert.Equal("Requires a single cell containing a formula which results in a number.", Message(dialog, "textBoxTargetCell"));
                ViewTests.Locked(book, delegate { Assert.Equal(1.0, sheet.Cells["A1"].Value); });
            }
        }

        [Fact]
        public void ReplaceAllChangesTheMatchingCells()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1"].Value = "red apple";
            sheet.Cells["A2"].Value = "green pear";
            sheet.Cells["B3"].Value = "Red wine";
            WorkbookView view;
            using (Form form = Show(book, out view))
            using (Form dialog = Open(view, "FindReplaceDialog"))
            {
                ((IDialogManagerFind)dialog).ReplaceDialog();
                // A replacement without a match lets go of its command under the set's lock.
                Get<ComboBox>(dialog, "comboBoxFind").Text = "purple";
                Click(dialog, "buttonReplaceAll");
                Get<ComboBox>(dialog, "comboBoxFind").Text = "red";
                Get<ComboBox>(dialog, "comboBoxReplace").Text = "blue";
                Click(dialog, "buttonReplaceAll");
                ViewTests.Locked(book, delegate
                {
                    Assert.Equal("blue apple", sheet.Cells["A1"].Value);
                    Assert.Equal("green pear", sheet.Cells["A2"].Value);
                    Assert.Equal("blue wine", sheet.Cells["B3"].Value);
                });
            }
        }

        [Fact]
        public void FindWithAnEmptyTextSaysNothingWasFound()
        {
            IWorkbook book = Factory.GetWorkbook();
            book.Worksheets[0].Cells["A1"].Value = "x";
            WorkbookView view;
            using (Form form = Show(book, out view))
            using (Form dialog = Open(view, "FindReplaceDialog"))
            {
                ((IDialogManagerFind)dialog).FindDialog();
                Get<ComboBox>(dialog, "comboBoxFind").Text = "";
                Click(dialog, "buttonFindNext");
                Assert.Equal("No match was found.", Message(dialog, "comboBoxFind"));
                ViewTests.Locked(book, delegate { Assert.Equal("$A$1", view.ActiveCell.Address); });
            }
        }

        [Fact]
        public void FindAllSearchesWhileTheDialogAnswersAndListsTheMatches()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1"].Value = "red apple";
            sheet.Cells["A2"].Value = "green pear";
            sheet.Cells["B3"].Value = "Red wine";
            WorkbookView view;
            using (Form form = Show(book, out view))
            using (Form dialog = Open(view, "FindReplaceDialog"))
            {
                form.Show();
                ((IDialogManagerFind)dialog).FindDialog();
                Get<ComboBox>(dialog, "comboBoxFind").Text = "red";
                Button findAll = Get<Button>(dialog, "buttonFindAll");
                // The search runs on the dialog's worker, so while it waits for the set (held
                // here as a long calculation would hold it) the dialog offers to stop it, and
                // stopping it ends the search with nothing found.
                book.WorkbookSet.GetLock();
                try
                {
                    findAll.PerformClick();
                    Wait(delegate { return findAll.Text == "Stop Find"; });
                    Assert.Equal("Stop Find", findAll.Text);
                    findAll.PerformClick();
                }
                finally
                {
                    book.WorkbookSet.ReleaseLock();
                }
                Wait(delegate { return findAll.Text == "F&ind All"; });
                Assert.Equal(0, Get<ListView>(dialog, "listViewRanges").VirtualListSize);
                findAll.PerformClick();
                Wait(delegate { return findAll.Text == "F&ind All" && Get<ListView>(dialog, "listViewRanges").VirtualListSize > 0; });
                Assert.Equal("F&ind All", findAll.Text);
                Assert.Equal(2, Get<ListView>(dialog, "listViewRanges").VirtualListSize);
                ViewTests.Locked(book, delegate { Assert.Equal("$A$1", view.ActiveCell.Address); });
            }
        }

        private static void Wait(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        [Fact]
        public void PasteSpecialPastesValuesOnly()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1"].Value = 2.0;
            sheet.Cells["B1"].Formula = "=A1*10";
            sheet.Cells["B1"].NumberFormat = "0.00";
            WorkbookView view;
            using (Form form = Show(book, out view))
            {
                ViewTests.Locked(book, delegate { sheet.Cells["B1"].Select(); });
                view.Copy();
                ViewTests.Locked(book, delegate { sheet.Cells["D1"].Select(); });
                using (Form dialog = Open(view, "PasteSpecialDialog"))
                {
                    Get<RadioButton>(dialog, "radioButtonPasteValues").Checked = true;
                    Click(dialog, "buttonPaste");
                }
                ViewTests.Locked(book, delegate
                {
                    Assert.Equal(20.0, sheet.Cells["D1"].Value);
                    Assert.False(sheet.Cells["D1"].HasFormula);
                    Assert.Equal("General", sheet.Cells["D1"].NumberFormat);
                });
            }
        }

        [Fact]
        public void PasteTakesTextWithAnA1FormulaFromAnotherProgram()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1"].Value = 3.0;
            WorkbookView view;
            using (Form form = Show(book, out view))
            {
                // Plain text, as another program puts it on the clipboard, pasted at B1.
                Clipboard.SetText("=A1*2\t5");
                ViewTests.Locked(book, delegate { sheet.Cells["B1"].Select(); });
                view.Paste();
                ViewTests.Locked(book, delegate
                {
                    Assert.Equal("=A1*2", sheet.Cells["B1"].Formula);
                    Assert.Equal(6.0, sheet.Cells["B1"].Value);
                    Assert.Equal(5.0, sheet.Cells["C1"].Value);
                });
            }
        }

        [Fact]
        public void FormatCellsAppliesANumberFormatAndABorder()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["B2"].Value = 1234.5;
            sheet.Cells["D2"].Value = 7.0;
            WorkbookView view;
            using (Form form = Show(book, out view))
            {
                // The panel formats the selection of now, not D2, which it saw first.
                ViewTests.Locked(book, delegate { sheet.Cells["D2"].Select(); });
                Open(view, "RangeExplorer").Close();
                ViewTests.Locked(book, delegate { sheet.Cells["B2"].Select(); });
                using (Form explorer = Open(view, "RangeExplorer"))
                {
                    ListBox categories = Get<ListBox>(Page(explorer, "NumberFormat"), "_listBoxCategory");
                    categories.SelectedIndex = categories.FindStringExact("Number");
                    ListBox formats = Get<ListBox>(Page(explorer, "NumberFormat"), "_listBoxFormat");
                    formats.SelectedIndex = formats.FindStringExact("0.00");
                    Get<BorderStylePicker>(Page(explorer, "Borders"), "borderPickerStyle").SetLineStyle(BorderLineStyle.Thin);
                }
                ViewTests.Locked(book, delegate
                {
                    Assert.Equal("0.00", sheet.Cells["B2"].NumberFormat);
                    Assert.Equal("1234.50", sheet.Cells["B2"].Text);
                    Assert.Equal(LineStyle.Continuous, sheet.Cells["B2"].Borders[BordersIndex.EdgeTop].LineStyle);
                    Assert.Equal(LineStyle.Continuous, sheet.Cells["B2"].Borders[BordersIndex.EdgeRight].LineStyle);
                    Assert.Equal(LineStyle.None, sheet.Cells["C2"].Borders[BordersIndex.EdgeRight].LineStyle);
                    Assert.Equal("General", sheet.Cells["D2"].NumberFormat);
                });
            }
        }

        [Fact]
        public void AnOpenRangeExplorerFollowsTheSelection()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["B2"].Value = 1234.5;
            sheet.Cells["B2"].NumberFormat = "0.00";
            WorkbookView view;
            using (Form form = Show(book, out view))
            using (Form explorer = Open(view, "RangeExplorer"))
            {
                ListBox categories = Get<ListBox>(Page(explorer, "NumberFormat"), "_listBoxCategory");
                Assert.Equal("General", categories.Text);
                ViewTests.Locked(book, delegate { sheet.Cells["B2"].Select(); });
                Application.DoEvents();
                Assert.Equal("Number", categories.Text);
                ViewTests.Locked(book, delegate { sheet.Cells["B2"].NumberFormat = "0.00%"; });
                Application.DoEvents();
                Assert.Equal("Percentage", categories.Text);
            }
        }

        [Fact]
        public void DeletingTheConditionSelectedInTheRangeExplorerDropsItsNode()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["B2"].Value = 5.0;
            sheet.Cells["B2"].FormatConditions.Add(FormatConditionType.CellValue, FormatConditionOperator.Greater, "3", null);
            WorkbookView view;
            using (Form form = Show(book, out view))
            {
                ViewTests.Locked(book, delegate { sheet.Cells["B2"].Select(); });
                using (Form explorer = Open(view, "RangeExplorer"))
                {
                    // The condition's node is the tree's last, so the tree keeps no selected node
                    // when it goes.
                    TreeNode formats = Get<TreeView>(explorer, "treeViewMain").Nodes.Find("ConditionalFormats", true)[0];
                    Get<TreeView>(explorer, "treeViewMain").SelectedNode = formats.Nodes[0];
                    Application.DoEvents();
                    ViewTests.Locked(book, delegate { sheet.Cells["B2"].FormatConditions.Delete(); });
                    Assert.Equal(0, formats.Nodes.Count);
                    ViewTests.Locked(book, delegate { Assert.Equal(0, sheet.Cells["B2"].FormatConditions.Count); });
                }
            }
        }

        // Selects the explorer's node of that name, which shows its panel.
        private static Control Page(Form explorer, string node)
        {
            TreeView tree = Get<TreeView>(explorer, "treeViewMain");
            tree.SelectedNode = tree.Nodes.Find(node, true)[0];
            Application.DoEvents();
            return Get<SplitContainer>(explorer, "splitContainerMain").Panel2.Controls[0];
        }

        [Fact]
        public void TheChartExplorerOffersTheFillOfAPieSeries()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1:B4"].Value = new object[,] { { null, "Sales" }, { "Q1", 1.0 }, { "Q2", 2.0 }, { "Q3", 4.0 } };
            IShape shape = sheet.Shapes.AddChart(10, 10, 400, 300);
            shape.Chart.SetSourceData(sheet.Cells["A1:B4"], RowCol.Columns);
            shape.Chart.ChartType = ChartType.Pie;
            WorkbookView view;
            using (Form form = Show(book, out view))
            {
                ViewTests.Locked(book, delegate { shape.Select(true); });
                using (Form explorer = Open(view, "ChartExplorer"))
                {
                    // A pie's slices are drawn with the series' fill, so the series offers it.
                    TreeNode series = Get<TreeView>(explorer, "treeViewMain").Nodes.Find("Series", true)[0];
                    Assert.Single(series.Nodes.Find("Fill", false));
                }
            }
        }

        [Fact]
        public void TheChartExplorerShowsTheFontOfTheLegend()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1:B4"].Value = new object[,] { { null, "Sales" }, { "Q1", 1.0 }, { "Q2", 2.0 }, { "Q3", 4.0 } };
            IShape shape = sheet.Shapes.AddChart(10, 10, 400, 300);
            shape.Chart.SetSourceData(sheet.Cells["A1:B4"], RowCol.Columns);
            shape.Chart.HasLegend = true;
            shape.Chart.Legend.Font.Size = 14;
            WorkbookView view;
            using (Form form = Show(book, out view))
            {
                ViewTests.Locked(book, delegate { shape.Select(true); });
                using (Form explorer = Open(view, "ChartExplorer"))
                {
                    // A failure to read the font shows an error box, which waits for an answer.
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
                    TreeNode legend = Get<TreeView>(explorer, "treeViewMain").Nodes.Find("Legend", true)[0];
                    Get<TreeView>(explorer, "treeViewMain").SelectedNode = legend.Nodes.Find("Font", false)[0];
                    Application.DoEvents();
                    Application.Idle -= close;
                    Assert.Null(box);
                    Control panel = Get<SplitContainer>(explorer, "splitContainerMain").Panel2.Controls[0];
                    Assert.Equal("14", Get<ListBox>(panel, "listBoxFontSize").Text);
                }
            }
        }

        [Fact]
        public void TheWorkbookExplorerOpensOnTheWorkbookSet()
        {
            IWorkbook book = Factory.GetWorkbook();
            // A first open: no tree state is kept from an earlier one.
            SpreadsheetGear.Windows.Forms.Properties.Settings.Default.WorkbookExplorerTreeViewState = "";
            WorkbookView view;
            using (Form form = Show(book, out view))
            using (Form explorer = Open(view, "WorkbookExplorer"))
            {
                // Opened as the designer's menu opens it, with no node asked for: the set's node is
                // selected, with the workbook under it.
                TreeView tree = Get<TreeView>(explorer, "treeViewMain");
                Assert.True(explorer.Visible);
                Assert.Equal("WorkbookSet", tree.SelectedNode.Name);
                Assert.Equal("Workbook", tree.SelectedNode.Nodes[0].Name);
            }
        }

        [Fact]
        public void CustomAutoFilterHidesTheRowsThatDoNotMatch()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1"].Value = "Amount";
            sheet.Cells["A2"].Value = 5.0;
            sheet.Cells["A3"].Value = 50.0;
            sheet.Cells["A4"].Value = 500.0;
            WorkbookView view;
            using (Form form = Show(book, out view))
            {
                // The filter's drop-down on A1 is drawn as a filter button; a click opens its menu,
                // whose Greater Than item opens the custom filter dialog (modal: filled once shown).
                // The filter is made after a dialog has read the sheet; the custom dialog
                // still finds the filter's range (else its error box waits for an answer).
                form.Show();
                Open(view, "DataSeriesDialog").Close();
                ViewTests.Locked(book, delegate { sheet.Cells["A1:A4"].AutoFilter(); });
                Application.DoEvents();
                FilterButton button = Find<FilterButton>(view);
                string box = null;
                EventHandler fill = null;
                fill = delegate
                {
                    Form dialog = (Form)PanelContext.GetUIManager(book.WorkbookSet).GetDialogManager().Find(typeof(RENNOTIA.Windows.Forms.AutoFilterCustomDialog));
                    foreach (Form open in Application.OpenForms)
                        if (open.GetType().Name == "MessageBoxForm")
                        {
                            box = open.Text;
                            open.Close();
                            dialog.Close();
                            return;
                        }
                    if (dialog == null || !dialog.Visible || Get<ComboBox>(dialog, "comboBoxCriteria1").Text == "10")
                        return;
                    Get<ComboBox>(dialog, "comboBoxCriteria1").Text = "10";
                    Get<Button>(dialog, "buttonOK").PerformClick();
                };
                Application.Idle += fill;
                button.SetOpen(true);
                Item(button.DropDownMenu.Items, "filterGreaterThanMenuItem").PerformClick();
                Application.Idle -= fill;
                Assert.Null(box);
                // The view is told of the rows the filter hides: A3 is drawn where A2 was.
                ViewTests.Locked(book, delegate { Assert.Equal("$A$3", ((IWorkbookWindow)view).PanTracker.GetRangeAt(50, 43).Address); });
                ViewTests.Locked(book, delegate { Assert.Equal(new[] { true, false, false }, new[] { sheet.Cells["A2"].EntireRow.Hidden, sheet.Cells["A3"].EntireRow.Hidden, sheet.Cells["A4"].EntireRow.Hidden }); });
            }
        }

        private static T Find<T>(Control control) where T : Control
        {
            if (control is T)
                return (T)control;
            foreach (Control child in control.Controls)
            {
                T found = Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static ToolStripItem Item(ToolStripItemCollection items, string name)
        {
            foreach (ToolStripItem item in items)
            {
                ToolStripMenuItem menu = item as ToolStripMenuItem;
                ToolStripItem found = item.Name == name ? item : menu != null ? Item(menu.DropDownItems, name) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void DataSeriesFillsAStepSeries()
        {
            IWorkbook book = Factory.GetWorkbook();
            IWorksheet sheet = book.Worksheets[0];
            sheet.Cells["A1"].Value = 3.0;
            WorkbookView view;
            using (Form form = Show(book, out view))
            {
                form.Show();
                Application.DoEvents();
                // The dialog acts on the selection of now, not on the one a dialog
                // opened before it saw.
                Open(view, "DataSeriesDialog").Close();
                ViewTests.Locked(book, delegate { sheet.Cells["A1:A5"].Select(); });
                using (Form dialog = Open(view, "DataSeriesDialog"))
                {
                    Assert.True(Get<RadioButton>(dialog, "radioButtonFillDown").Checked);
                    Get<TextBox>(dialog, "textBoxStep").Text = "2.5";
                    Click(dialog, "buttonOK");
                }
                ViewTests.Locked(book, delegate
                {
                    Assert.Equal(new object[] { 3.0, 5.5, 8.0, 10.5, 13.0 },
                        new object[] { sheet.Cells["A1"].Value, sheet.Cells["A2"].Value, sheet.Cells["A3"].Value, sheet.Cells["A4"].Value, sheet.Cells["A5"].Value });
                });
            }
        }
    }
}
