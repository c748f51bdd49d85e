/*
 * Lists the feature folder dialog options, with None as the zero value.
 */
namespace TalteVan.Forms.DialogEnums
{
    public enum FeatureFolderOptionsEnum
    {
        None,
        ControlFeatureFolderSuppression,
        SetAsLibraryFeaturePosition
    }
}
