using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.AdvTree;
using TalteVan.EPDM;
using TalteVan.MacroSheet;
using TalteVan.My.Resources.Languages;
using Xunit;

namespace TalteVan.Tests
{
    public class PartExchangeTests
    {
        /// <summary>A vault folder "EPDM_Tresor" with the bolt under its UIID B-200, a card keeping DOKID as UIID and a serial number generator.</summary>
        private static string MakeVault(TestHost host)
        {
            string vault = Path.Combine(host.Folder, "Vaults", "EPDM_Tresor");
            Directory.CreateDirectory(Path.Combine(vault, "Parts"));
            Directory.CreateDirectory(Path.Combine(vault, ".edm"));
            File.Copy(Path.Combine(host.Folder, "Bolt.SLDPRT"), Path.Combine(vault, "Parts", "Bolt-M8.SLDPRT"));
            File.WriteAllText(Path.Combine(vault, ".edm", "variables.tsv"), "Parts/Bolt-M8.SLDPRT\tUIID\tB-200\n");
            File.WriteAllText(Path.Combine(vault, ".edm", "serials.tsv"), "EPDM_NummernGenerator\t1000\t6\n");
            File.WriteAllText(Path.Combine(vault, ".edm", "cards.tsv"), "UIID\tDOKID\n");
            Environment.SetEnvironmentVariable("EDM_VAULTS", Path.GetDirectoryName(vault));
            return vault;
        }

        [Fact]
        public void WalksTheAssemblyExchangesVaultPartsAndSavesTheOthersUnderASerialNumber()
        {
            using (var host = new TestHost("Frame.SLDASM"))
            {
                string vault = MakeVault(host);
                MacroSheetMain.GetInstance().Settings.GlobalSettings.EpdmVaultName = "EPDM_Tresor";
                string[] rows = null;
                var timer = new Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is PartExchangeDialog);
                    if (dialog == null) return;
                    timer.Stop();
                    var tree = (AdvTree)dialog.Controls.Find("atPartExchanger", true)[0];
                    rows = Flatten(tree.Nodes).Select(n => n.Cells.GetByColumnName("colComponent").Text + ":" + ((EpdmExchangeData)n.DataKey).ActionIndex).ToArray();
                    dialog.GetType().GetMethod("cmdExecute_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(dialog, new object[] { null, EventArgs.Empty });
                };
                timer.Start();
                new EpdmPartExchanger(MacroSheetMain.GetInstance().Settings).RunExchangeDialog();
                timer.Dispose();

                // The root, then its children once per file: the plate (not in the vault) and the
                // bolt (its UIID is in the vault), bound below the root by Parent.
                Assert.Equal(new[] { "Frame.SLDASM:NoChanges", "Plate.SLDPRT:SaveAsGenerateNumber", "Bolt.SLDPRT:Exchange" }, rows);
                string saved = Path.Combine(vault, "Parts", "001001.SLDPRT");
                Assert.True(File.Exists(saved));
                Assert.Equal(saved, host.Component("Plate-1").GetPathName());
                // Both bolt instances now use the vault's file.
                Assert.Equal(new[] { "Bolt-M8-1", "Bolt-M8-2" }, host.Active.Components.Skip(1).Select(c => c.Name2));
                Assert.All(host.Active.Components.Skip(1), c => Assert.Equal(Path.Combine(vault, "Parts", "Bolt-M8.SLDPRT"), c.GetPathName()));

                // The vault keeps the saved plate's UIID, so a second run finds the plate there.
                EpdmPartExchanger second = RunExchange(dialog => dialog.Close());
                Assert.Equal(ExchangeAction.NoChanges, second.SwxAssembly.ExchangeDataList.Single(d => d.ComponentName == "001001.SLDPRT").ActionIndex);
            }
        }

        [Fact]
        public void TheRowsOpenTheRowMenuAndShowTheColumnsAsTheDialogSetsThem()
        {
            using (var host = new TestHost("Frame.SLDASM"))
            {
                MakeVault(host);
                MacroSheetMain.GetInstance().Settings.GlobalSettings.EpdmVaultName = "EPDM_Tresor";
                MacroSheetMain.GetInstance().Settings.LocalSettings.IsDebugMode = true;
                ContextMenuStrip menu = null, rowMenu = null;
                string header = null, plateRow = null;
                RunExchange(dialog =>
                {
                    var tree = (AdvTree)dialog.Controls.Find("atPartExchanger", true)[0];
                    TreeView rows = tree.Controls.OfType<TreeView>().Single();
                    menu = tree.ContextMenuStrip;
                    rowMenu = rows.ContextMenuStrip;
                    header = tree.Controls.OfType<Label>().Single().Text;
                    plateRow = rows.Nodes[0].Nodes[0].Text;
                    dialog.Close();
                });

                // The rows carry the tree's menu (right-click, Shift+F10); in debug mode the texts
                // set on load and the action index column show.
                Assert.NotNull(menu);
                Assert.Same(menu, rowMenu);
                Assert.StartsWith(Language.Dlg_PartExchangner_colFilename + "  |  " + Language.Dlg_PartExchangner_colAction, header);
                Assert.EndsWith(Language.Dlg_PartExchangner_colActionIndex, header);
                Assert.EndsWith(ExchangeAction.SaveAsGenerateNumber.ToString(), plateRow);
            }
        }

        [Fact]
        public void WithFingerprintsAPartIsKnownByItsContentAndTheFingerprintIsWrittenToIt()
        {
            using (var host = new TestHost("Frame.SLDASM"))
            {
                MakeVault(host);
                var settings = MacroSheetMain.GetInstance().Settings.GlobalSettings;
                settings.EpdmVaultName = "EPDM_Tresor";
                settings.UseFingerprint = true;
                string plateFile = Path.Combine(host.Folder, "Plate.SLDPRT");
                string expected;
                using (var sha = System.Security.Cryptography.SHA256.Create())
                    expected = BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(plateFile))).Replace("-", "");
                var timer = new Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is PartExchangeDialog);
                    if (dialog == null) return;
                    timer.Stop();
                    dialog.Close();
                };
                timer.Start();
                var exchanger = new EpdmPartExchanger(MacroSheetMain.GetInstance().Settings);
                exchanger.RunExchangeDialog();
                timer.Dispose();
                settings.Cancel();

                EpdmExchangeData plate = exchanger.SwxAssembly.ExchangeDataList.Single(d => d.ComponentName == "Plate.SLDPRT");
                Assert.Equal(expected, plate.Uiid);
                host.Doc("Plate.SLDPRT").Properties.Get4("DOKID", false, out string written, out _);
                Assert.Equal(expected, written);
            }
        }

        [Fact]
        public void ASaveNameThatExistsWithALeadingZeroInItsNumberIsCountedOn()
        {
            using (var host = new TestHost("Frame.SLDASM"))
            {
                string vault = MakeVault(host);
                var settings = MacroSheetMain.GetInstance().Settings.GlobalSettings;
                settings.EpdmVaultName = "EPDM_Tresor";
                settings.EpdmSerialGenerator = "";
                host.Doc("Plate.SLDPRT").Properties.Add2("DPSMS_SAVENAME", 30, "Plate (01)");
                File.WriteAllText(Path.Combine(vault, "Parts", "Plate (01).SLDPRT"), "<part />");

                // Without a serial generator the save name is made free in its folder.
                EpdmPartExchanger exchanger = RunExchange(dialog => dialog.Close());
                EpdmExchangeData plate = exchanger.SwxAssembly.ExchangeDataList.Single(d => d.ComponentName == "Plate.SLDPRT");
                Assert.Equal("Plate (2).SLDPRT", plate.ExchangeComponentName);
            }
        }

        [Fact]
        public void ASaveNameThatExistsWithTextInItsParenthesesGetsANumberAppended()
        {
            using (var host = new TestHost("Frame.SLDASM"))
            {
                string vault = MakeVault(host);
                var settings = MacroSheetMain.GetInstance().Settings.GlobalSettings;
                settings.EpdmVaultName = "EPDM_Tresor";
                settings.EpdmSerialGenerator = "";
                host.Doc("Plate.SLDPRT").Properties.Add2("DPSMS_SAVENAME", 30, "Plate (left)");
                File.WriteAllText(Path.Combine(vault, "Parts", "Plate (left).SLDPRT"), "<part />");

                // Text in the parentheses is no number to count on, so a number is appended.
                EpdmPartExchanger exchanger = RunExchange(dialog => dialog.Close());
                EpdmExchangeData plate = exchanger.SwxAssembly.ExchangeDataList.Single(d => d.ComponentName == "Plate.SLDPRT");
                Assert.Equal("Plate (left) (0).SLDPRT", plate.ExchangeComponentName);
            }
        }

        [Fact]
        public void WithoutTheVaultNothingIsWalked()
        {
            using (var host = new TestHost("Frame.SLDASM"))
            {
                Environment.SetEnvironmentVariable("EDM_VAULTS", host.Folder);
                MacroSheetMain.GetInstance().Settings.GlobalSettings.EpdmVaultName = "NoSuchVault";
                string caption = null, message = null;
                var timer = new Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box == null) return;
                    timer.Stop();
                    caption = box.Text;
                    // Mono's message box keeps its text in this field.
                    message = (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(box);
                    box.Close();
                };
                timer.Start();
                var exchanger = new EpdmPartExchanger(MacroSheetMain.GetInstance().Settings);
                exchanger.RunExchangeDialog();
                timer.Dispose();
                Assert.Null(exchanger.SwxAssembly);
                Assert.Equal(Language.Error_EpdmLoginFailed_Header, caption);
                Assert.Equal(Language.Error_EpdmLoginFailed, message);
            }
        }

        /// <summary>Runs the exchange dialog and hands it, once shown, to onShown, which closes it.</summary>
        private static EpdmPartExchanger RunExchange(Action<Form> onShown)
        {
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is PartExchangeDialog);
                if (dialog == null) return;
                timer.Stop();
                onShown(dialog);
            };
            timer.Start();
            var exchanger = new EpdmPartExchanger(MacroSheetMain.GetInstance().Settings);
            exchanger.RunExchangeDialog();
            timer.Dispose();
            return exchanger;
        }

        private static System.Collections.Generic.IEnumerable<Node> Flatten(System.Collections.Generic.IEnumerable<Node> nodes)
        {
            foreach (Node node in nodes)
            {
                yield return node;
                foreach (Node child in Flatten(node.Nodes)) yield return child;
            }
        }
    }
}
