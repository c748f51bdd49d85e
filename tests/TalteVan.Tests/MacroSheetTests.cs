using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using TalteVan.Forms;
using TalteVan.MacroSheet;
using TalteVan.SwxCommon;
using Spreadsheet.Tests;
using Xunit;

namespace TalteVan.Tests
{
    /// <summary>
    /// The macro-sheet jobs on the sample part, behind the spreadsheet component's licence check:
    /// the sheet's input cell B2 drives D1@Sketch1 of Plate through its variables row.
    /// </summary>
    public class MacroSheetTests : IClassFixture<LicensedComponent>
    {
        /// <summary>Writes the sheet PlateSheet.msf into the host's folder and binds Plate to it.</summary>
        private static string UsePlateSheet(TestHost host)
        {
            IWorkbook book = Factory.GetWorkbook(CultureInfo.InvariantCulture);
            while (book.Worksheets.Count < 5)
                book.Worksheets.Add();
            book.Worksheets[0].Name = "Input";
            book.Worksheets[0].Cells["B2"].Value = 100;
            IRange variables = book.Worksheets[1].Cells;
            variables["A1:E1"].Value = new object[,] { { "Name", "Type", "Value", "Read", "Unit" } };
            variables["A2"].Value = "D1@Sketch1@Plate.Part";
            variables["B2"].Value = "SWSELDIMENSIONS";
            variables["C2"].Formula = "=Input!B2";
            variables["E2"].Value = "MM";
            // The input cells and the window size.
            book.Worksheets[4].Cells["A2"].Value = "B2";
            book.Worksheets[4].Cells["B2"].Value = 900;
            book.Worksheets[4].Cells["C2"].Value = 600;
            string path = Path.Combine(host.Folder, "PlateSheet.msf");
            book.SaveAs(path, FileFormat.OpenXMLWorkbook);

            MacroSheetMain.GetInstance().Settings.GlobalSettings.SolrotiaMsWorkPath = host.Folder;
            foreach (var property in new[] { new[] { "DPSMS_TYPE", "PlateSheet" }, new[] { "DPSMS_COMPNAME", "Plate" }, new[] { "DPSMS_VAL_B2", "120" } })
                host.Active.Properties.Add2(property[0], 30, property[1]);
            return path;
        }

        private static string Property(TestHost host, string name)
        {
            host.Active.Properties.Get4(name, false, out string value, out _);
            return value;
        }

        /// <summary>Runs the action, closing each message box it shows; gives their captions.</summary>
        private static List<string> ClosingMessageBoxes(Action action)
        {
            var captions = new List<string>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        captions.Add(box.Text);
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return captions;
        }

        /// <summary>While a form's view shows the set, every call on it needs the set's lock.</summary>
        private static T Locked<T>(WorkbookView view, Func<T> read)
        {
            view.GetLock();
            try
            {
                return read();
            }
            finally
            {
                view.ReleaseLock();
            }
        }

        private static void Locked(WorkbookView view, Action action)
        {
            Locked(view, () => { action(); return 0; });
        }

        private static ExcelAdmin OpenAdmin()
        {
            MacroSheetMain.GetInstance().ClickedAdminMode = true;
            MacroSheetMain.GetInstance().ShowAdminUi();
            Application.DoEvents();
            return MacroSheetMain.GetInstance().AdminUi;
        }

        [Fact]
        public void AdminLoadsTheSheetTakesTheSelectionAndInputCellsAndItsTestRunDrivesTheModel()
        {
            using (var host = new TestHost("Plate.SLDPRT"))
            {
                string path = UsePlateSheet(host);
                ExcelAdmin admin = OpenAdmin();
                WorkbookView view = admin.AdminWb;
                IWorkbook book = view.ActiveWorkbook;
                // Loading takes the input values kept in the model.
                Assert.Equal("120", Locked(view, () => Convert.ToString(book.Worksheets[0].Cells["B2"].Value)));

                // Select: the body feature selected in the model becomes the next row.
                host.Active.Extension.SelectByID2("Boss-Extrude1", "BODYFEATURE", 0, 0, 0, false, 0, null, 0);
                admin.tsbSelect.PerformClick();
                Locked(view, () =>
                {
                    Assert.Equal("Boss-Extrude1", book.Worksheets[1].Cells["A3"].Value);
                    book.Worksheets[1].Cells["C3"].Value = "0";

                    // Input cells: C2 of the input sheet is added to the list.
                    view.ActiveSheet = book.Worksheets[0];
                    book.Worksheets[0].Cells["C2"].Select();
                    book.Worksheets[0].Cells["C2"].Value = "x";
                });
                admin.tsbDefineCells.PerformClick();
                Application.DoEvents();
                var cells = (WritableCellsDialog)Application.OpenForms["WritableCellsDialog"];
                Assert.Equal(new object[] { "B2" }, new List<object>(cells.lbxCells.Items.Cast<object>()));
                cells.btnAddCell.PerformClick();
                cells.btnOK.PerformClick();
                Locked(view, () =>
                {
                    Assert.Equal("C2", book.Worksheets[4].Cells["A3"].Value);
                    book.Worksheets[0].Cells["B2"].Value = 150;
                });
                admin.tsbTest.PerformClick();
                Assert.Equal(0.15, host.Dimension(host.Active, "D1@Sketch1").Value, 10);
                Assert.True(host.Feature(host.Active, "Boss-Extrude1").Suppressed);
                Assert.Equal("150", Property(host, "DPSMS_VAL_B2"));
                Assert.Equal("x", Property(host, "DPSMS_VAL_C2"));

                // The designer opens on the sheet's workbook set and leaves the form open.
                admin.tsbWbDesigner.PerformClick();
                Form designer = Application.OpenForms.Cast<Form>().Single(f => f is WorkbookDesigner);
                designer.Close();
                Assert.False(admin.IsDisposed);

                admin.tsbSave.PerformClick();
                admin.Close();
                IWorkbook saved = Factory.GetWorkbook(path, CultureInfo.InvariantCulture);
                Assert.Equal("Boss-Extrude1", saved.Worksheets[1].Cells["A3"].Value);
                Assert.Equal(150.0, saved.Worksheets[0].Cells["B2"].Value);
            }
        }

        [Fact]
        public void CopyMasterAssemblySavesTheModelUnderTheNewPathWithACopyOfItsSheet()
        {
            using (var host = new TestHost("Plate.SLDPRT"))
            {
                UsePlateSheet(host);
                ExcelAdmin admin = OpenAdmin();
                string copy = Path.Combine(host.Folder, "Plate2.SLDPRT");
                using (var dialog = new CopyMasterAssemblyDialog())
                {
                    dialog.tbxPathOfMasterAssembly.Text = copy;
                    dialog.cbxMasterSheetNameStaysTheSame.Checked = false;
                    dialog.tbxNewMasterSheetName.Text = "PlateSheet2";
                    dialog.Show();
                    dialog.btnCopy.PerformClick();
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }

                Assert.Equal(copy, host.Active.GetPathName());
                Assert.True(File.Exists(copy));
                Assert.True(File.Exists(Path.Combine(host.Folder, "PlateSheet2.msf")));
                Assert.Equal("PlateSheet2", Property(host, "DPSMS_TYPE"));

                // The admin form opens again on the copy: the sheet is not yet its master, its
                // rows are renamed to the copy and drive it.
                Assert.Equal(new[] { "No Macro-Sheet Assembly" }, ClosingMessageBoxes(() => { MacroSheetMain.GetInstance().RestartAdminUi(); Application.DoEvents(); }));
                admin = MacroSheetMain.GetInstance().AdminUi;
                Assert.EndsWith("PlateSheet2.msf", admin.Text);
                IWorkbook book = admin.AdminWb.ActiveWorkbook;
                Locked(admin.AdminWb, () =>
                {
                    Assert.Equal("D1@Sketch1@Plate2.Part", book.Worksheets[1].Cells["A2"].Value);
                    book.Worksheets[0].Cells["B2"].Value = 90;
                });
                admin.tsbTest.PerformClick();
                Assert.Equal(0.09, host.Dimension(host.Active, "D1@Sketch1").Value, 10);
                admin.Close();
            }
        }

        [Fact]
        public void UserFillsTheInputCellsAndRefreshDrivesTheModel()
        {
            using (var host = new TestHost("Plate.SLDPRT"))
            {
                UsePlateSheet(host);
                MacroSheetMain.GetInstance().ClickedAdminMode = false;
                using (var user = new ExcelUser())
                {
                    user.Show();
                    Application.DoEvents();
                    var view = (WorkbookView)user.Controls.Find("userWorkbook", true)[0];
                    // The view hides its headings and scroll bars as the form asks from the
                    // start, not only after a Refresh (A2 is drawn at the top left, where A1 is drawn with headings).
                    Assert.Equal("$A$2", Locked(view, () => ((IWorkbookWindow)view).PanTracker.GetRangeAt(40, 25).Address));
                    Assert.DoesNotContain(view.Controls.OfType<ScrollBar>(), bar => bar.Visible);
                    Locked(view, () =>
                    {
                        Assert.Equal("120", Convert.ToString(view.ActiveWorkbook.Worksheets[0].Cells["B2"].Value));
                        view.ActiveWorkbook.Worksheets[0].Cells["B2"].Value = 80;
                    });
                    user.btnRefresh.PerformClick();
                }
                Assert.Equal(0.08, host.Dimension(host.Active, "D1@Sketch1").Value, 10);
                Assert.Equal("80", Property(host, "DPSMS_VAL_B2"));
            }
        }

        [Fact]
        public void InputCellsWithABadAddressGiveUpTheLockAndEmptySizeCellsGiveTheDefaultSize()
        {
            using (new TestHost("Plate.SLDPRT"))
            {
                IWorkbook book = Factory.GetWorkbook(CultureInfo.InvariantCulture);
                while (book.Worksheets.Count < 5)
                    book.Worksheets.Add();
                // Empty size cells give the default window size.
                SwxCustomProperties.WriteParameterTableValuesToModelDoc(book);
                Assert.Equal(new[] { 900, 600 }, new[] { SwxCustomProperties.X, SwxCustomProperties.Y });

                // Reading and writing the input cells each throw on an entry that is no address,
                // and another thread can then take the set's lock.
                book.Worksheets[4].Cells["A2"].Value = "no address";
                Assert.Throws<ArgumentException>(() => SwxCustomProperties.WriteParameterTableValuesToModelDoc(book));
                Assert.Throws<ArgumentException>(() => SwxCustomProperties.WriteInputCellPropertiesToSwx(book));
                var other = new System.Threading.Thread(() => { book.WorkbookSet.GetLock(); book.WorkbookSet.ReleaseLock(); }) { IsBackground = true };
                other.Start();
                Assert.True(other.Join(5000));
            }
        }

        [Fact]
        public void ExternalAccessWritesTheValuesToTheSheetAndRefreshesTheModel()
        {
            using (var host = new TestHost("Plate.SLDPRT"))
            {
                string path = UsePlateSheet(host);
                new ExternalAccess().WriteValuesToSheet(new Dictionary<string, string> { { "B2", "175" } });
                Assert.Equal(0.175, host.Dimension(host.Active, "D1@Sketch1").Value, 10);
                Assert.Equal("175", Property(host, "DPSMS_VAL_B2"));
                Assert.Equal("175", Convert.ToString(Factory.GetWorkbook(path, CultureInfo.InvariantCulture).Worksheets[0].Cells["B2"].Value));
            }
        }
    }
}
