/*
 * Passes the chart to the base class and, on each request, returns a newly created WPF shape
 * renderer attached to the given text metrics.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Charting = SpreadsheetGear.Charts;
using System.Printing;

internal class ChartViewFactory : ChartViewBase
{

  #region Private Methods

  internal ChartViewFactory( Charting.IChart chart )
    : base( chart )
  {
  }

  internal override ShapeRenderer CreateChartView( TextMetrics dataSource )
  {
    // Nothing is cached, so each call yields a separate renderer.
    WpfShapeRenderer frameworkElement = new WpfShapeRenderer();
    frameworkElement.Attach( dataSource, false, false );
    return frameworkElement;
  }

  #endregion
}
