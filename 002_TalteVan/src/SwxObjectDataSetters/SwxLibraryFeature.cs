/*
 * Inserts a library feature into the active part, taking the row's ObjectName up to its first '@'
 * as the name of the feature folder that holds the references and passing ObjectValue to
 * InsertLibraryFeature. The folder is selected, its reference planes and sketches are ordered by
 * the first letter of their names, and each gets one entity selected under a mark that rises from
 * 0. The library feature is then inserted against that selection, which is cleared afterwards.
 * Active assemblies are rejected with a logged error.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TalteVan.Helper;
using TalteVan.MacroSheet;
using TalteVan.MacroSheet.IO;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using NLog;
using TalteVan.My.Resources.Languages;
using SOLROTIA.FrameWork.SolidWorks.Interop;

namespace TalteVan.SwxObjectDataSetters
{
    internal sealed class SwxLibraryFeature
    {
        #region Interface
        internal static void InsertLibraryFeature(MacroSheetDataRow data)
        {
            // Without an '@', path[0] is the whole ObjectName.
            string[] path = data.ObjectName.Split('@');
            if (MacroSheetMain.GetInstance().ActiveDocumentType == swDocumentTypes_e.swDocASSEMBLY)
            {
                MacroSheetLog.WriteLogMessage(Language.Error_FeatureFolderCouldNotBeSelected, LogLevel.Error, data.RowNumber);
                return;
            }
            ModelDoc2 swModelDoc = MacroSheetMain.GetInstance().GetActiveModelDoc();
            // Append is false, so this selection replaces any earlier one; if it fails the method
            // returns silently.
            bool isSelected = swModelDoc.Extension.SelectByID2(path[0], "FTRFOLDER", 0, 0, 0, false, 0, null, (int)swSelectOption_e.swSelectOptionDefault); ;
            if (isSelected)
            {
                Feature swFeat = MacroSheetMain.GetInstance().GetActiveSelectionMan().GetSelectedObject6(1, -1) as Feature;
                IFeatureFolder swFeatFld = swFeat.GetSpecificFeature2() as IFeatureFolder;

                if (swFeatFld != null)
                {
                    object[] swFeatureArr = (object[])swFeatFld.GetFeatures();
                    List<Feature> swFeatList = TypeCastHelper.CastObjectCollectionTo<Feature>(swFeatureArr);
                    // Sorting only by the first character keeps features that share it in folder
                    // order, e.g. "Sketch1" and "Plane1" give Plane1 mark 0 and Sketch1 mark 1.
                    List<Feature> sw = swFeatList.Select(f => f).OrderBy(f => f.Name.Substring(0, 1)).Select(s => s).ToList();

                    swModelDoc.ClearSelection2(true);
                    // Starting at -1 makes the first selected entity get mark 0.
                    int selInt = -1;
                    for (int ii = 0; ii < sw.Count; ii++)
                    {
                        object vFeat = sw[ii].GetSpecificFeature2();
                        string featureType = sw[ii].GetTypeName2();
                        switch (featureType.ToUpper())
                        {
                            case "REFPLANE":
                                selInt++;
                                // Appending keeps all earlier references selected.
                                bool selected = sw[ii].Select2(true, selInt);
                                break;
                            case "PROFILEFEATURE":
                                Sketch swSketch = vFeat as Sketch;
                                List<SketchPoint> sketchPoints = TypeCastHelper.CastObjectCollectionTo<SketchPoint>((object[])swSketch.GetSketchPoints2());
                                List<SketchSegment> sketchSegments = TypeCastHelper.CastObjectCollectionTo<SketchSegment>((object[])swSketch.GetSketchSegments());
                                // A sketch contributes its first segment, or its first point if it
                                // has no segments; an empty sketch gets no mark.
                                if (sketchSegments.Count > 0)
                                {
                                    selInt++;
                                    bool selected2 = sketchSegments[0].Select2(true, selInt);
                                }
                                else if (sketchPoints.Count > 0)
                                {
                                    selInt++;
                                    bool selected2 = sketchPoints[0].Select2(true, selInt);
                                }
                                break;
                        }
                    }
                    swModelDoc.InsertLibraryFeature(data.ObjectValue);
                    // Clears the reference selection so later rows start with nothing selected.
                    swModelDoc.ClearSelection2(true);
                }
                else
                {
                    MacroSheetLog.WriteLogMessage(Language.Error_FeatureFolderCouldNotBeSelected, LogLevel.Error, data.RowNumber);
                }
            } 
        }
        #endregion
    }
}
