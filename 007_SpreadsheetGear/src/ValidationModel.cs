using SpreadsheetGear;

/// <summary>
/// A data validation rule as the validation panel shows and edits it: read from the selected
/// range, or filled by the panel and written to a range by the apply command.
/// </summary>
internal class ValidationModel
{
	internal ValidationType Type;
	internal ValidationAlertStyle AlertStyle;
	internal ValidationOperator Operator;
	internal string Formula1;
	internal string Formula2;
	internal string InputTitle;
	internal string InputMessage;
	internal string ErrorTitle;
	internal string ErrorMessage;
	internal bool InCellDropdown;
	internal bool IgnoreBlank;
	internal bool ShowInput;
	internal bool ShowError;
	private bool defined;

	internal string CommandName()
	{
		return "Data Validation";
	}

	/// <summary>
	/// Reads the rule of the selected range; false (and the fields as they were) when there is no
	/// range or its cells do not share one rule.
	/// </summary>
	internal bool ValidationDefined(PanelContext host)
	{
		Validator validator = host.GetCommandManager().ActiveValidator;
		if (!validator.HasRange)
			return false;
		IRange range = validator.GetSelectedArea();
		if (!range.ValidationDefined)
			return false;
		IValidation validation = range.Validation;
		Type = validation.Type;
		AlertStyle = validation.AlertStyle;
		Operator = validation.Operator;
		Formula1 = validation.Formula1;
		Formula2 = validation.Formula2;
		InputTitle = validation.InputTitle;
		InputMessage = validation.InputMessage;
		ErrorTitle = validation.ErrorTitle;
		ErrorMessage = validation.ErrorMessage;
		InCellDropdown = validation.InCellDropdown;
		IgnoreBlank = validation.IgnoreBlank;
		ShowInput = validation.ShowInputMessage;
		ShowError = validation.ShowError;
		return true;
	}

	/// <summary>
	/// Reads the selection's rule again; true when it differs from the one read last.
	/// </summary>
	internal bool CheckLayout(PanelContext host)
	{
		ValidationModel current = new ValidationModel();
		current.defined = current.ValidationDefined(host);
		bool changed = current.defined != defined || (defined && !current.SameRule(this));
		if (changed)
			CopyFrom(current);
		return changed;
	}

	/// <summary>
	/// Replaces the validation of the range with this rule.
	/// </summary>
	internal void ApplyTo(IRange range)
	{
		IValidation validation = range.Validation;
		validation.Delete();
		validation.Add(Type, AlertStyle, Operator, Formula1, Formula2);
		validation.InputTitle = InputTitle;
		validation.InputMessage = InputMessage;
		validation.ErrorTitle = ErrorTitle;
		validation.ErrorMessage = ErrorMessage;
		validation.InCellDropdown = InCellDropdown;
		validation.IgnoreBlank = IgnoreBlank;
		validation.ShowInputMessage = ShowInput;
		validation.ShowError = ShowError;
	}

	private bool SameRule(ValidationModel other)
	{
		return Type == other.Type && AlertStyle == other.AlertStyle && Operator == other.Operator
			&& Formula1 == other.Formula1 && Formula2 == other.Formula2
			&& InputTitle == other.InputTitle && InputMessage == other.InputMessage
			&& ErrorTitle == other.ErrorTitle && ErrorMessage == other.ErrorMessage
			&& InCellDropdown == other.InCellDropdown && IgnoreBlank == other.IgnoreBlank
			&& ShowInput == other.ShowInput && ShowError == other.ShowError;
	}

	private void CopyFrom(ValidationModel other)
	{
		defined = other.defined;
		Type = other.Type;
		AlertStyle = other.AlertStyle;
		Operator = other.Operator;
		Formula1 = other.Formula1;
		Formula2 = other.Formula2;
		InputTitle = other.InputTitle;
		InputMessage = other.InputMessage;
		ErrorTitle = other.ErrorTitle;
		ErrorMessage = other.ErrorMessage;
		InCellDropdown = other.InCellDropdown;
		IgnoreBlank = other.IgnoreBlank;
		ShowInput = other.ShowInput;
		ShowError = other.ShowError;
	}
}
