/*
 * Sheet pane bound to a workbook view that builds drawing surfaces and paints five layers. Each
 * layer is painted only while it is dirty and is marked clean afterwards. PaintSurface paints all
 * layers in order between BeginPaint and EndPaint, then flushes the layer state's cell writer.
 * UpdateSheetPresenter repaints only the first layer onto the view's sheet presenter. The pane
 * also supplies its input, scroll and view binder factories.
 */
using SpreadsheetGear.Windows.Controls;

internal class WorkbookSheetPane : SheetPaneBase
{
	internal WorkbookSheetPane(ToolbarContext context) : base(context)
	{
	}

	internal WorkbookView GetWorkbookView()
	{
		return (WorkbookView)base.GetContext();
	}

	internal override ShapeRenderer CreateDrawingSurface()
	{
		WpfShapeRenderer renderer = new WpfShapeRenderer();
		TextMetrics source = GetDataSource();
		// When there is no data source, a new WpfRenderer is used, and DrawTextRuns is called on
		// it once before it is attached.
		if (source == null)
		{
			source = new WpfRenderer();
			source.DrawTextRuns(null, false, 100);
		}
		renderer.Attach(source, false, false);
		renderer.SetWorkbookView(GetWorkbookView());
		return renderer;
	}

	internal override void PaintSurface(ShapeRenderer surface)
	{
		BeginPaint();
		GetCellWriter();
		PaintLayer1(surface);
		PaintLayer2(surface);
		PaintLayer3(surface);
		PaintLayer4(surface);
		PaintLayer5(surface);
		EndPaint();
		GetLayerState().GetCellWriter().Flush();
	}

	internal void UpdateSheetPresenter()
	{
		// Works only when layer one is dirty and the view has a presenter; the surface is disposed
		// by the using block.
		if (GetLayerState().IsLayer1Dirty() && GetWorkbookView().HasSheetPresenter)
		{
			using (ShapeRenderer surface = CreateDrawingSurface())
			{
				SheetPresenter sheetPresenterElement = GetWorkbookView().SheetPresenterElement;
				sheetPresenterElement.SetUIElementSurface(surface);
				PaintLayer1(surface);
				// The presenter's surface is reset before the using block disposes the renderer.
				sheetPresenterElement.ResetUIElementSurface(surface);
			}
		}
	}

	protected override PaneFactory CreateInputBinder()
	{
		return new InputBinder(this);
	}

	protected override PaneFactory CreateScrollBinder()
	{
		// The scroll binder is a ChartFactory, which supplies the layout, measure and arrange
		// passes.
		return new ChartFactory(this);
	}

	protected override PaneFactory CreateViewBinder()
	{
		return new PaneViewFactory(this);
	}

	private void PaintLayer1(ShapeRenderer surface)
	{
		// The dirty flag is cleared only after RenderLayer returns, so if it throws, the layer
		// stays dirty and is painted again next time; layers two to five follow the same pattern.
		if (GetLayerState().IsLayer1Dirty())
		{
			RenderLayer(surface, PaneLayer.Layer1);
			GetLayerState().ClearDirty(PaneLayerFlags.Layer1);
		}
	}

	private void PaintLayer2(ShapeRenderer surface)
	{
		if (GetLayerState().IsLayer2Dirty())
		{
			RenderLayer(surface, PaneLayer.Layer2);
			GetLayerState().ClearDirty(PaneLayerFlags.Layer2);
		}
	}

	private void PaintLayer3(ShapeRenderer surface)
	{
		if (GetLayerState().IsLayer3Dirty())
		{
			RenderLayer(surface, PaneLayer.Layer3);
			GetLayerState().ClearDirty(PaneLayerFlags.Layer3);
		}
	}

	private void PaintLayer4(ShapeRenderer surface)
	{
		if (GetLayerState().IsLayer4Dirty())
		{
			RenderLayer(surface, PaneLayer.Layer4);
			GetLayerState().ClearDirty(PaneLayerFlags.Layer4);
		}
	}

	private void PaintLayer5(ShapeRenderer surface)
	{
		if (GetLayerState().IsLayer5Dirty())
		{
			RenderLayer(surface, PaneLayer.Layer5);
			GetLayerState().ClearDirty(PaneLayerFlags.Layer5);
		}
	}
}
