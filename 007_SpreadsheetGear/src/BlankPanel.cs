/*
 * Empty options panel that adds no controls, fields or behavior to its base.
 */
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Windows.Forms;

internal class BlankPanel : OptionsPanelBase
{
    /// <summary>
    /// Default constructor.
    /// </summary>
    public BlankPanel()
    {

    }
}
