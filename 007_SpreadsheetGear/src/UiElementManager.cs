/// <summary>
/// The parts of a worksheet view drawn over its panes: the split bars between panes, a thin line
/// where panes are frozen and a bar where the window is split.
/// </summary>
internal class UiElementManager
{
	private const int BarWidth = 5;

	private readonly ShapeOwner owner;
	private readonly SplitBar columnBar = new SplitBar();
	private readonly SplitBar rowBar = new SplitBar();
	private ShapeRenderer renderer;

	internal UiElementManager(ShapeOwner owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Where the splits lie: x for the split between columns, y for the one between rows.
	/// </summary>
	internal void SetSplits(bool columnSplit, bool rowSplit, int x, int y)
	{
		bool frozen = owner.IsFreezePanes();
		int top = owner.ClientTop();
		int left = owner.ClientLeft();
		int size = frozen ? 1 : BarWidth;
		columnBar.Set(columnSplit, frozen, new CellBounds(x, top, size, owner.ClientHeight()));
		rowBar.Set(rowSplit, frozen, new CellBounds(left, y, owner.ClientWidth(), size));
	}

	internal void AddRenderer(ShapeRenderer value)
	{
		renderer = value;
		renderer.BeginDraw(columnBar);
		renderer.BeginDraw(rowBar);
	}

	/// <summary>
	/// The bars are drawn at the last step, over everything the panes drew.
	/// </summary>
	internal void HandleEvent(ElementChangeArgs e)
	{
		if (e.Mode() != StepMode.Value4)
		{
			return;
		}
		ShapeRenderer target = e.Renderer() ?? renderer;
		columnBar.Draw(target);
		rowBar.Draw(target);
	}

	private class SplitBar : UIElement.RendererBase
	{
		private bool visible;
		private bool frozen;
		private CellBounds bounds;

		internal void Set(bool visible, bool frozen, CellBounds bounds)
		{
			this.visible = visible;
			this.frozen = frozen;
			this.bounds = bounds;
		}

		internal override ElementKind GetKind()
		{
			return ElementKind.Frame;
		}

		internal override void Paint(ShapeRenderer renderer)
		{
			if (!visible || bounds.IsEmpty())
			{
				return;
			}
			if (frozen)
			{
				renderer.FillBounds(renderer.CreateSolidBrush(SpreadsheetGear.Colors.Black), bounds);
			}
			else
			{
				renderer.FillBounds(renderer.GetRoleBrush(ValueKind.Option13), bounds);
			}
		}
	}
}
