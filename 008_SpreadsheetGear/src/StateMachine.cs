/// <summary>
/// Tracks which chart element is currently under focus and which one held it before, so callers can
/// tell when the selection changed and draw an outline around the current element. An element
/// becomes current through a hit test or a kind match, and Retire or Reset moves it into previous
/// and clears current.
/// </summary>
internal class StateMachine
{
    private IChartElement current;
    private IChartElement previous;
    private IDrawTarget drawTarget;
    internal bool IsActive()
    {
        return this.CurrentKind() == ItemKind.Item3;
    }
    internal bool HasChanged()
    {
        // Compares references, so re-entering the same element does not count as a change.
        return current != previous;
    }
    internal bool HasKind()
    {
        return this.CurrentKind() != ItemKind.Item0;
    }
    internal ItemKind CurrentKind()
    {
        // A missing element is reported as Item0, the same kind HasKind treats as empty.
        if (current == null)
        {
            return ItemKind.Item0;
        }
        return current.Kind();
    }
    internal bool TryEnter(IChartElement element, int x, int y)
    {
        if (element.HitTest(x, y))
        {
            this.SetCurrent(element);
            return true;
        }
        return false;
    }
    internal bool TryEnter(IChartElement element, ItemKind kind)
    {
        if (element.Kind() == kind)
        {
            this.SetCurrent(element);
            return true;
        }
        return false;
    }
    internal StateMachine()
    {
        drawTarget = new IDrawTarget();
    }
    internal bool Retire()
    {
        previous = current;
        current = null;
        // Returns true exactly when an element was current before the call, since current is now
        // null.
        return this.IsDirty();
    }
    internal bool IsDirty()
    {
        return this.HasChanged();
    }
    internal void Apply(ShapeRenderer style)
    {
        // Skips drawing both when nothing is current and when the current element reports Item0.
        if (this.HasKind())
        {
            // The single draw target is cleared before each use so earlier outlines are not
            // redrawn.
            drawTarget.Reset(false);
            current.AddOutline(drawTarget);
            drawTarget.Render(style);
        }
    }
    internal void Reset()
    {
        previous = current;
        current = null;
    }
    private void SetCurrent(IChartElement element)
    {
        current = element;
    }
}
