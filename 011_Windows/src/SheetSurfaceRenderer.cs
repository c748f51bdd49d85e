/*
 * Draws the sheet through a render surface in five layers. Each layer is drawn only while its
 * pending flag in the shared State() is set, and the flag is then cleared, so a layer is redrawn
 * only after something flags it again. DrawLayers does a full pass bracketed by begin, prepare and
 * end calls. RenderToSurface redraws only layer 1 into the sheet presenter's UI element. Header,
 * row and tab panels come from the three factory overrides.
 */
using SpreadsheetGear.Windows.Controls;

internal class SheetSurfaceRenderer : IContextProvider
{
	internal SheetSurfaceRenderer(IHostView owner) : base(owner)
	{
	}
	#region properties
	internal WorkbookView Workbook()
	{
		return (WorkbookView)base.HostView();
	}
	#endregion

	/// <summary>
	/// If the base has no Builder(), a new TextFormatter initialized with null, false and 100
	/// stands in so a surface can still be created.
	/// </summary>
	internal override IRenderSurface CreateRenderSurface()
	{
		var documentWorkbookPresenter = new RenderContext();
		ArrowBuilder sheetPresenter = base.Builder();
		if(sheetPresenter == null)
		{
			sheetPresenter = new TextFormatter();
			sheetPresenter.Initialize(null, false, 100);
		}
		documentWorkbookPresenter.Attach(sheetPresenter, false, false);
		documentWorkbookPresenter.SetOwner(Workbook());
		return documentWorkbookPresenter;
	}

	internal override void DrawLayers(IRenderSurface documentWorkbookPresenter)
	{
		base.BeginRender();
		base.PrepareRender();
		DrawFirstLayer(documentWorkbookPresenter);
		DrawSecondLayer(documentWorkbookPresenter);
		DrawThirdLayer(documentWorkbookPresenter);
		DrawFourthLayer(documentWorkbookPresenter);
		DrawFifthLayer(documentWorkbookPresenter);
		base.EndRender();
		// Pending work queued on the core is processed only after EndRender, once all five layer
		// steps have run.
		base.State().Core().ProcessPending();
	}

	internal void RenderToSurface()
	{
		// Exits when layer 1 is not pending or the view has no sheet presenter. The surface is
		// disposed at the end of the using block, after the presenter has been reset from it.
		if(base.State().IsLayer1Pending() == false)
			return;
		if(Workbook().HasSheetPresenter == false)
			return;
		using(IRenderSurface documentPresenter = CreateRenderSurface())
		{
			SheetPresenter sp = Workbook().SheetPresenterElement;
			sp.SetUIElementSurface(documentPresenter);
			DrawFirstLayer(documentPresenter);
			sp.ResetUIElementSurface(documentPresenter);
		}
	}

	protected override SheetLayerBase CreateColumnHeaderPanel()
	{
		return new ColumnHeaderPanel(this);
	}
	protected override SheetLayerBase CreateRowHeaderPanel()
	{
		return new ServiceFactory(this);
	}
	protected override SheetLayerBase CreateSheetTabPanel()
	{
		return new ViewFactory(this);
	}

	#region Private Methods

	private void DrawFirstLayer(IRenderSurface documentPresenter)
	{
		if(base.State().IsLayer1Pending())
		{
			base.DrawLayer(documentPresenter, SurfaceLayer.Layer1);
			base.State().ClearPending(SurfaceFlags.Layer1Pending);
		}
	}
	
	private void DrawSecondLayer(IRenderSurface documentPresenter)
	{
		if(base.State().IsLayer2Pending())
		{
			base.DrawLayer(documentPresenter, SurfaceLayer.Layer2);
			base.State().ClearPending(SurfaceFlags.Layer2Pending);
		}
	}

	private void DrawThirdLayer(IRenderSurface documentPresenter)
	{
		if(base.State().IsLayer3Pending())
		{
			base.DrawLayer(documentPresenter, SurfaceLayer.Layer3);
			base.State().ClearPending(SurfaceFlags.Layer3Pending);
		}
	}

	private void DrawFourthLayer(IRenderSurface documentPresenter)
	{
		if(base.State().IsLayer4Pending())
		{
			base.DrawLayer(documentPresenter, SurfaceLayer.Layer4);
			base.State().ClearPending(SurfaceFlags.Layer4Pending);
		}
	}

	private void DrawFifthLayer(IRenderSurface documentPresenter)
	{
		if(base.State().IsLayer5Pending())
		{
			base.DrawLayer(documentPresenter, SurfaceLayer.Layer5);
			base.State().ClearPending(SurfaceFlags.Layer5Pending);
		}
	}
	#endregion
}
