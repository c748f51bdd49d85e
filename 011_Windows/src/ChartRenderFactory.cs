/*
 * Wraps a chart and, on request, creates and returns a new renderer initialized from the given
 * ArrowBuilder with both flags false.
 */
using System.Windows;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Advanced.Cells;
internal class ChartRenderFactory : ᢄ
{
internal ChartRenderFactory(SpreadsheetGear.Charts.IChart A_0 ) : base( A_0 )
{
}
internal override ᢞ CreateRenderer(ArrowBuilder A_0)
{
ᩁ hu;
hu = new ᩁ();
hu.ᨲ(A_0, false, false );
return hu;
}
}
