/// <summary>
/// Holds a piece of text and a selection flag, where Length and SingleCharacter both read Text, so
/// a null Text counts as empty.
/// </summary>
internal class TextToken
{
    private bool isSelected;
    private string text;

    internal TextToken(string text)
    {
        this.Text = text;
    }

    internal bool IsSelected
    {
        get => this.isSelected;
        set => this.isSelected = value;
    }

    internal char SingleCharacter
    {
        get
        {
            // A null, empty or longer text gives a space, the same result as a one-space token.
            if (this.Length == 1)
            {
                return this.Text[0];
            }
            return ' ';
        }
    }

    internal string Text
    {
        get => this.text;
        set => this.text = value;
    }

    internal int Length
    {
        get
        {
            // Returning 0 here keeps SingleCharacter from indexing a null string.
            if (this.Text == null)
            {
                return 0;
            }
            return this.Text.Length;
        }
    }
}
