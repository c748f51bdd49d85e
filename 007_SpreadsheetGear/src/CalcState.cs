/// <summary>
/// The password a workbook file is opened or saved with. Two passwords are equal when their text
/// is; a workbook without a password holds null.
/// </summary>
internal class CalcState
{
	private readonly string password;

	internal CalcState(string password)
	{
		this.password = password;
	}

	/// <summary>
	/// Wraps the caller's password and drops the caller's copy of the text; null stays null.
	/// </summary>
	internal static CalcState ᜀ(ref string password)
	{
		if (password == null)
			return null;
		CalcState state = new CalcState(password);
		password = null;
		return state;
	}

	/// <summary>
	/// True when the two passwords differ (one of them may be null).
	/// </summary>
	internal static bool ᜁ(CalcState a, CalcState b)
	{
		return !object.Equals(a, b);
	}

	/// <summary>
	/// The text the file readers and writers encrypt and decrypt with.
	/// </summary>
	internal string GetPassword()
	{
		return password;
	}

	public override bool Equals(object obj)
	{
		CalcState other = obj as CalcState;
		return other != null && string.Equals(password, other.password, System.StringComparison.Ordinal);
	}

	public override int GetHashCode()
	{
		return password == null ? 0 : password.GetHashCode();
	}
}
