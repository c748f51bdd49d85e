/*
 * Pairs display text with a struct value; ToString returns the text, so list controls show it.
 */
namespace RENNOTIA.Windows.Forms
{
	internal class EnumDetail<T> where T : struct
	{
		private string _text;
		private T _value;

		internal EnumDetail(string text, T value)
		{
			_text = text;
			_value = value;
		}

		public string Text
		{
			get { return _text; }
		}

		public T Value
		{
			get { return _value; }
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
