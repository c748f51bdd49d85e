using System;

using SpreadsheetGear;

/// <summary>
/// A number format's entry points under the names the sheet, the file writers, the renderers and
/// the TEXT function call them by. Each forwards to the format's own method.
/// </summary>
internal partial class NumberFormat2
{
	/// <summary>How a value is rendered (the renderers' name of RenderOptions): dates from 1904, and how skipped widths are kept.</summary>
	[Flags]
	internal enum aks
	{
		ᜀ = RenderOptions.Date1904,
		ᜁ = RenderOptions.Leading,
		ᜂ = RenderOptions.Trailing
	}

	internal bool FormatValue(EvaluationContext context, BondFunctions.NumericResult value, ref RenderState state, int padding, bool showZero)
	{
		return this.Render(context, value, ref state, padding, showZero);
	}

	internal bool ᜀ(EvaluationContext context, BondFunctions.NumericResult value, ref RenderState state, int padding, bool showZero)
	{
		return this.Render(context, value, ref state, padding, showZero);
	}

	internal bool ᜀ(EvaluationContext context, BondFunctions.NumericResult value, ref RenderState state, aks options, int padding, bool showZero)
	{
		return this.RenderValue(context, value, ref state, (RenderOptions)options, padding, showZero);
	}

	/// <summary>TEXT: the value rendered as this format (parsed first with TryParse).</summary>
	internal bool TryFormat(EvaluationContext context, BondFunctions.NumericResult value, ref RenderState state, int padding, bool showZero)
	{
		return this.Render(context, value, ref state, padding, showZero);
	}

	/// <summary>TEXT: this format takes the format text at cursor.</summary>
	internal bool TryParse(CalcEngine info, ref FormatCursor cursor, ref CharBuffer buffer, bool invariant)
	{
		return this.Parse(info, ref cursor, ref buffer, invariant);
	}

	internal int GetFormatIndex()
	{
		return this.Id();
	}

	/// <summary>The first section shows a date or a time (its flags: see FirstHasDigitOrText).</summary>
	internal bool HasDateFormat()
	{
		return this.FirstHasDigitOrText();
	}

	internal bool ᜈ()
	{
		return this.HasDateFormat();
	}

	/// <summary>Precision as displayed: value becomes the number its cell shows; true when that changed it.</summary>
	internal bool ᜀ(ref double value)
	{
		double entered = value;
		this.NormalizeValue(ref value);
		return value != entered;
	}

	/// <summary>The format is the text format (@): what is typed stays text.</summary>
	internal bool IsTextFormat()
	{
		return this.sectionCount != 0 && this.FirstIsText();
	}

	internal partial class NumberFormatTable
	{
		internal NumberFormat2 GetBuiltIn(int id)
		{
			return this.GetBuiltinOrLoad(id);
		}

		internal NumberFormat2 GetByIndex(int id)
		{
			return this.GetOrLoad(id);
		}

		/// <summary>The table's format of the text (added when new).</summary>
		internal NumberFormat2 GetFormat(CharBuffer text, bool invariant)
		{
			return this.Add(text, invariant);
		}
	}
}
