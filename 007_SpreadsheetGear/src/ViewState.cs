/// <summary>
/// A key event of the view: the key code (Source) and its flags, IsActive for Alt, IsReady for
/// Control, IsPaused for Shift, IsVisible for Handled and IsLocked for SuppressKeyPress.
/// All flags start false, and no setter checks or changes any other flag, so callers alone keep
/// combinations such as paused and active consistent.
/// </summary>
internal class ViewState
{
    private bool isActive;
    private bool isReady;
    private bool isPaused;
    private Key source;
    private bool isVisible;
    private bool isLocked;

    /// <summary>
    /// The source is stored as given, null included.
    /// </summary>
    internal ViewState(Key source)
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

    internal Key Source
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

    internal Key Key
    {
        get => this.source;
    }

    internal Key ᜃ() { return this.source; }
    internal bool ᜀ() { return this.isActive; }
    internal bool ᜁ() { return this.isReady; }
    internal bool ᜄ() { return this.isPaused; }
    internal bool GetHandled() { return this.isVisible; }
    internal bool GetSuppressKeyPress() { return this.isLocked; }
    internal void SetAlt(bool value) { this.isActive = value; }
    internal void SetCtrl(bool value) { this.isReady = value; }
    internal void ᜁ(bool value) { this.isReady = value; }
    internal void SetShift(bool value) { this.isPaused = value; }
    internal void ᜃ(bool value) { this.isPaused = value; }
    internal void SetHandled(bool value) { this.isVisible = value; }
    internal void Handled(bool value) { this.isVisible = value; }
    internal void ᜂ(bool value) { this.isVisible = value; }
    internal void SuppressKeyPress(bool value) { this.isLocked = value; }
    internal void ᜄ(bool value) { this.isLocked = value; }
}
