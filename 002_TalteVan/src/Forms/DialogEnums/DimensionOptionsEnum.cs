/*
 * Lists the dimension dialog options, with None as the zero value.
 */
namespace TalteVan.Forms.DialogEnums
{
    public enum DimensionOptionsEnum
    {
        None,
        ControlDimension,
        ReadDimension
    }
}
