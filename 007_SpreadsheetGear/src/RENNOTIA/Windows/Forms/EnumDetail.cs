/*
 * Pairs a display string with a struct value; both are fixed once constructed.
 */
namespace RENNOTIA.Windows.Forms
{
  internal class EnumDetail<T> where T : struct
  {
    string _text;
    T _value;

    internal EnumDetail(string text, T value)
    {
      this._text = text;
      this._value = value;
    }

    public string Text { get { return _text; } }
    public T Value { get { return _value; } }
    /// <summary>
    /// Code that shows items through ToString displays this text, not the value.
    /// </summary>
    public override string ToString() { return this.Text; }
  }
}
