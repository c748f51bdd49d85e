/*
 * Sorts a hyperlink into one kind, reads the parts the panel shows for that kind, and builds
 * addresses back from typed text. Builders pass input through Trim first, so blank boxes give
 * null. E-mail reading strips the mailto prefix, then splits the rest at the subject marker.
 */
using System;
using SpreadsheetGear;

/// <summary>
/// Reads a hyperlink's address as the hyperlink panel shows it (web page, e-mail with subject, file
/// with bookmark, or a place in the workbook) and builds the address and sub-address back from the
/// panel's boxes. Empty boxes give null.
/// </summary>
internal class LinkData
{
	private const string MailTo = "mailto:";
	private const string Subject = "?subject=";

	/// <summary>
	/// What the hyperlink points at; None for no hyperlink.
	/// </summary>
	internal HyperlinkKind ᜀ(IHyperlink hyperlink)
	{
		if (hyperlink == null)
			return HyperlinkKind.None;
		string address = hyperlink.Address;
		// No address but a sub-address means a place inside this workbook.
		if (string.IsNullOrEmpty(address))
			return string.IsNullOrEmpty(hyperlink.SubAddress) ? HyperlinkKind.None : HyperlinkKind.PlaceInWorkbook;
		// E-mail is tested before the scheme test, so a mailto link whose subject contains "://"
		// still counts as e-mail.
		if (address.StartsWith(MailTo, StringComparison.OrdinalIgnoreCase))
			return HyperlinkKind.EmailAddress;
		// A "://" after at least one character marks a scheme. file: links and plain paths such as
		// "docs\a.xlsx" fall through to ExistingFile.
		if (address.IndexOf("://", StringComparison.Ordinal) > 0 && !address.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			return HyperlinkKind.WebAddress;
		return HyperlinkKind.ExistingFile;
	}

	internal string GetWebAddress(IHyperlink hyperlink)
	{
		return hyperlink.Address;
	}

	internal string GetWebBookmark(IHyperlink hyperlink)
	{
		return hyperlink.SubAddress;
	}

	internal string GetEmailAddress(IHyperlink hyperlink)
	{
		string address = StripMailTo(hyperlink.Address);
		// For "mailto:a%40b?subject=Hi%20there" the address part is "a@b" and GetEmailSubject
		// gives "Hi there".
		int subject = address.IndexOf(Subject, StringComparison.OrdinalIgnoreCase);
		return Uri.UnescapeDataString(subject < 0 ? address : address.Substring(0, subject));
	}

	internal string GetEmailSubject(IHyperlink hyperlink)
	{
		string address = StripMailTo(hyperlink.Address);
		int subject = address.IndexOf(Subject, StringComparison.OrdinalIgnoreCase);
		return subject < 0 ? null : Uri.UnescapeDataString(address.Substring(subject + Subject.Length));
	}

	internal string GetFileName(IHyperlink hyperlink)
	{
		return hyperlink.Address;
	}

	internal string GetFileBookmark(IHyperlink hyperlink)
	{
		return hyperlink.SubAddress;
	}

	internal string GetCellReference(IHyperlink hyperlink)
	{
		return hyperlink.SubAddress;
	}

	/// <summary>
	/// A web address typed without a scheme gets http://.
	/// </summary>
	internal string MakeWebAddress(string text)
	{
		text = Trim(text);
		if (text == null || text.IndexOf("://", StringComparison.Ordinal) > 0 || text.StartsWith(MailTo, StringComparison.OrdinalIgnoreCase))
			return text;
		return "http://" + text;
	}

	internal string MakeWebSubAddress(string text)
	{
		return Trim(text);
	}

	internal string MakeEmailAddress(string address, string subject)
	{
		address = Trim(address);
		if (address == null)
			return null;
		if (!address.StartsWith(MailTo, StringComparison.OrdinalIgnoreCase))
			address = MailTo + address;
		subject = Trim(subject);
		// The subject is escaped, so "Hi there" is stored as "Hi%20there", and GetEmailSubject
		// unescapes it back.
		return subject == null ? address : address + Subject + Uri.EscapeDataString(subject);
	}

	internal string MakeFileAddress(string text)
	{
		return Trim(text);
	}

	internal string MakeFileSubAddress(string text)
	{
		return Trim(text);
	}

	internal string MakeCellSubAddress(string text)
	{
		return Trim(text);
	}

	private static string StripMailTo(string address)
	{
		if (address == null)
			return string.Empty;
		return address.StartsWith(MailTo, StringComparison.OrdinalIgnoreCase) ? address.Substring(MailTo.Length) : address;
	}

	private static string Trim(string text)
	{
		if (text == null)
			return null;
		text = text.Trim();
		// Whitespace-only text counts as empty and gives null.
		return text.Length == 0 ? null : text;
	}
}
