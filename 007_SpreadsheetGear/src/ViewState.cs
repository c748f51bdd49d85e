/// <summary>
/// All flags start false, and no setter checks or changes any other flag, so callers alone keep
/// combinations such as paused and active consistent.
/// </summary>
internal class ViewState
{
    private bool isActive;
    private bool isReady;
    private bool isPaused;
    private er source;
    private bool isVisible;
    private bool isLocked;

    /// <summary>
    /// The source is stored as given, null included.
    /// </summary>
    internal ViewState(er source)
    {
        this.Source = source;
    }

    internal bool IsActive
    {
        get => this.isActive;
        set => this.isActive = value;
    }

    internal bool IsReady
    {
        get => this.isReady;
        set => this.isReady = value;
    }

    internal bool IsPaused
    {
        get => this.isPaused;
        set => this.isPaused = value;
    }

    internal er Source
    {
        get => this.source;
        set => this.source = value;
    }

    internal bool IsVisible
    {
        get => this.isVisible;
        set => this.isVisible = value;
    }

    internal bool IsLocked
    {
        get => this.isLocked;
        set => this.isLocked = value;
    }
}
