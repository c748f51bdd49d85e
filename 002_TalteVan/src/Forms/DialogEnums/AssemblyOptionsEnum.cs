/*
 * Lists the assembly dialog options, with None as the zero value.
 */
namespace TalteVan.Forms.DialogEnums
{
    public enum AssemblyOptionsEnum
    {
        None,
        ControlReferencedConfig,
        ChangeComponentSuppression,
        WriteUserDefinedProperty,
        HideComponent
    }
}
