using System;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using TalteVan.Forms.DialogEnums;
using TalteVan.MacroSheet;
using TalteVan.MacroSheet.IO;
using TalteVan.Selection;
using TalteVan.SwxObjectDataGetters;
using TalteVan.SwxObjectDataSetters;
using Xunit;

namespace TalteVan.Tests
{
    /// <summary>The host's selection turned into sheet rows, and rows applied back to the model.</summary>
    public class ObjectDataTests
    {
        private static object Select(TestHost host, string name, string type)
        {
            Assert.True(host.Active.Extension.SelectByID2(name, type, 0, 0, 0, false, 0, null, 0));
            var infos = SelectionInfo.GetSelectionInfos(MacroSheetMain.GetInstance().GetActiveModelDoc(), SelectionInfo.GetPropertyFlag.SelectType | SelectionInfo.GetPropertyFlag.Object);
            return Assert.Single(infos).SelectedObject;
        }

        private static void AssertRow(MacroSheetDataRow row, string name, string type, string value = null, string valueType = null)
        {
            Assert.Equal(name, row.ObjectName);
            Assert.Equal(type, row.ObjectType);
            Assert.Equal(value, row.ObjectValue);
            Assert.Equal(valueType, row.ObjectValueType);
        }

        [Fact]
        public void SelectedPartObjectsBecomeRowsWithSheetUnits()
        {
            using (var host = new TestHost("Plate.SLDPRT"))
            {
                var getter = new SwxPartObjectDataGetter();
                var infos = SelectionInfo.GetSelectionInfos((ModelDoc2)host.Active, SelectionInfo.GetPropertyFlag.SelectType);
                Assert.Empty(infos);

                Select(host, "D1@Sketch1", "DIMENSION");
                Assert.Equal(swSelectType_e.swSelDIMENSIONS, SelectionInfo.GetSelectionInfos((ModelDoc2)host.Active, SelectionInfo.GetPropertyFlag.SelectType)[0].TypeOfSelectedObject);
                AssertRow(getter.GetDimensionData(Select(host, "D1@Sketch1", "DIMENSION"), DimensionOptionsEnum.ControlDimension), "D1@Sketch1@Plate.Part", "SWSELDIMENSIONS", "100", "MM");
                AssertRow(getter.GetDimensionData(Select(host, "D2@Chamfer1", "DIMENSION"), DimensionOptionsEnum.ControlDimension), "D2@Chamfer1@Plate.Part", "SWSELDIMENSIONS", "45", "Degree");
                AssertRow(getter.GetDimensionData(Select(host, "D3@LPattern1", "DIMENSION"), DimensionOptionsEnum.ControlDimension), "D3@LPattern1@Plate.Part", "SWSELDIMENSIONS", "4", "Quantity");

                // A read dimension keeps its value only as the read-only value.
                MacroSheetDataRow read = getter.GetDimensionData(Select(host, "D1@Boss-Extrude1", "DIMENSION"), DimensionOptionsEnum.ReadDimension);
                AssertRow(read, "D1@Boss-Extrude1@Plate.Part", "SWREADDIMENSIONS", "", "MM");
                Assert.Equal("10", read.ObjectReadOnlyValue);
                AssertRow(getter.GetDimensionData(Select(host, "D1@Sketch1", "DIMENSION"), DimensionOptionsEnum.None), null, null);

                AssertRow(getter.GetBodyFeatureData(Select(host, "Boss-Extrude1", "BODYFEATURE")), "Boss-Extrude1", "swSelBODYFEATURES");
                AssertRow(getter.GetSketchData(Select(host, "Sketch1", "SKETCH")), "Sketch1", "swSelSKETCHES");
                object folder = Select(host, "Holes", "FTRFOLDER");
                AssertRow(getter.GetFeatureFolderData(folder, FeatureFolderOptionsEnum.ControlFeatureFolderSuppression), "Holes", "swSelFTRFOLDER");
                AssertRow(getter.GetFeatureFolderData(folder, FeatureFolderOptionsEnum.SetAsLibraryFeaturePosition), "Holes", "SWLIBPOSFOLDER");

                // An object of the wrong kind gives an empty row and an error in the log.
                AssertRow(getter.GetSketchData(Select(host, "D1@Sketch1", "DIMENSION")), null, null);
                Assert.Contains(host.Log.Logs, l => l.StartsWith("Error|"));
            }
        }

        [Fact]
        public void SelectedAssemblyObjectsBecomeRows()
        {
            using (var host = new TestHost("Frame.SLDASM"))
            {
                var getter = new SwxAssemblyObjectDataGetter();
                // The assembly's own dimension ends in ".SLDASM" instead of ".Assembly".
                AssertRow(getter.GetDimensionData(Select(host, "D1@Distance1", "DIMENSION"), DimensionOptionsEnum.ControlDimension), "D1@Distance1@Frame.SLDASM", "SWSELDIMENSIONS", "20", "MM");

                object bolt = Select(host, "Bolt-1@Frame", "COMPONENT");
                AssertRow(getter.GetComponentData(bolt, Tuple.Create(AssemblyOptionsEnum.ChangeComponentSuppression, "")), "Bolt-1@Frame", "swSelCOMPONENTS");
                AssertRow(getter.GetComponentData(bolt, Tuple.Create(AssemblyOptionsEnum.ControlReferencedConfig, "")), "Bolt-1@Frame", "swSelCONFIGURATIONS");
                AssertRow(getter.GetComponentData(bolt, Tuple.Create(AssemblyOptionsEnum.HideComponent, "")), "Bolt-1@Frame", "SWHIDECOMPONENT");
                AssertRow(getter.GetComponentData(bolt, Tuple.Create(AssemblyOptionsEnum.WriteUserDefinedProperty, "Material")), "Material@Bolt-1@Frame", "SWSELPROPERTY");
                AssertRow(getter.GetComponentData(bolt, Tuple.Create(AssemblyOptionsEnum.None, "")), "", "");
            }
        }

        [Fact]
        public void PartRowsDriveDimensionsAndSuppression()
        {
            using (var host = new TestHost("Plate.SLDPRT"))
            {
                var setter = new SwxPartObjectDataSetter();
                setter.SetDimensionData(new MacroSheetDataRow(3, "D1@Sketch1", "SWSELDIMENSIONS", "250", "MM"));
                Assert.Equal(0.25, host.Dimension(host.Active, "D1@Sketch1").Value, 10);
                setter.SetDimensionData(new MacroSheetDataRow(4, "D2@Chamfer1", "SWSELDIMENSIONS", "90", "Degree"));
                Assert.Equal(Math.PI / 2, host.Dimension(host.Active, "D2@Chamfer1").Value, 10);
                setter.SetDimensionData(new MacroSheetDataRow(5, "D3@LPattern1", "SWSELDIMENSIONS", "6", "quantity"));
                Assert.Equal(6, host.Dimension(host.Active, "D3@LPattern1").Value, 10);

                var read = new MacroSheetDataRow(6, "D1@Boss-Extrude1", "SWREADDIMENSIONS", "", "MM");
                setter.SetReadOnlyDimensionData(read);
                Assert.Equal("10", read.ObjectReadOnlyValue);

                // A dimension that is not in the model is logged against its row.
                setter.SetDimensionData(new MacroSheetDataRow(7, "D9@Nothing", "SWSELDIMENSIONS", "1", "MM"));
                Assert.Contains(host.Log.Logs, l => l.StartsWith("Error|Row 7: "));

                setter.SetBodySuppressionData(new MacroSheetDataRow(8, "Boss-Extrude1", "SWSELBODYFEATURE", "0"));
                Assert.True(host.Feature(host.Active, "Boss-Extrude1").Suppressed);
                setter.SetBodySuppressionData(new MacroSheetDataRow(9, "Boss-Extrude1", "SWSELBODYFEATURE", "Unterdrückung aufheben"));
                Assert.False(host.Feature(host.Active, "Boss-Extrude1").Suppressed);
                setter.SetFeatureFolderSuppressionData(new MacroSheetDataRow(10, "Holes", "SWSELFTRFOLDER", "unterdrücken"));
                Assert.True(host.Feature(host.Active, "Holes").Suppressed);

                // Any other value changes nothing and is logged.
                setter.SetSketchSuppressionData(new MacroSheetDataRow(11, "Sketch1", "SWSELSKETCH", "maybe"));
                Assert.False(host.Feature(host.Active, "Sketch1").Suppressed);
                Assert.Contains(host.Log.Logs, l => l.StartsWith("Info|Row 11: "));
            }
        }

        [Fact]
        public void AssemblyRowsDriveComponentsAndTheirDimensions()
        {
            using (var host = new TestHost("Frame.SLDASM"))
            {
                var setter = new SwxAssemblyObjectDataSetter();
                // A component's dimension is found by its part's name and the instance number.
                setter.SetDimensionData(new MacroSheetDataRow(2, "D1@Sketch1@Plate.SLDPRT", "SWSELDIMENSIONS", "120", "MM"));
                Assert.Equal(0.12, host.Dimension(host.Doc("Plate.SLDPRT"), "D1@Sketch1").Value, 10);
                // Without the extension the name is split the same way, feature included.
                setter.SetDimensionData(new MacroSheetDataRow(2, "D1@Sketch1@Plate", "SWSELDIMENSIONS", "130", "MM"));
                Assert.Equal(0.13, host.Dimension(host.Doc("Plate.SLDPRT"), "D1@Sketch1").Value, 10);

                setter.SetComponentSuppressionData(new MacroSheetDataRow(3, "Bolt-1@Frame", "SWSELCOMPONENTS", "0"));
                Assert.True(host.Component("Bolt-1").Suppressed);
                Assert.False(host.Component("Bolt-2").Suppressed);

                setter.SetComponentVisibiltyData(new MacroSheetDataRow(4, "Bolt-2@Frame", "SWHIDECOMPONENT", "0"));
                Assert.True(host.Component("Bolt-2").Hidden);
                setter.SetComponentVisibiltyData(new MacroSheetDataRow(5, "Bolt-2@Frame", "SWHIDECOMPONENT", "1"));
                Assert.False(host.Component("Bolt-2").Hidden);

                setter.SetConfigurationData(new MacroSheetDataRow(6, "Plate-1@Frame", "swSelCONFIGURATIONS", "Long"));
                Assert.Equal("Long", host.Component("Plate-1").ReferencedConfiguration);

                setter.SetPropertyData(new MacroSheetDataRow(7, "Material@Bolt-2@Frame", "SWSELPROPERTY", "Steel") { ComponentSelectionString = "Bolt-2@Frame" });
                host.Doc("Bolt.SLDPRT").Properties.Get4("Material", false, out string material, out _);
                Assert.Equal("Steel", material);
            }
        }
    }
}
