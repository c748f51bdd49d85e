using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

/// <summary>
/// Which kind of detail a panel shows, so an explorer knows what to refresh while it is shown.
/// Empty stands for no panel at all; None for a panel of no particular kind.
/// </summary>
internal enum PanelKind
{
	Empty,
	Formats,
	Hyperlinks,
	Validation,
	None
}

/// <summary>
/// How an InputValidator checks its text. The bounds given with the rule apply to Ranged, Integer and
/// Weight; Logarithmic2 takes the logarithm base as its minimum.
/// </summary>
internal enum ValidationRules
{
	/// <summary>Any number.</summary>
	Fixed,
	/// <summary>A number greater than zero.</summary>
	Automatic2,
	/// <summary>A power of the base held as the minimum.</summary>
	Logarithmic2,
	/// <summary>A number within the bounds.</summary>
	Ranged,
	/// <summary>A whole number, within the bounds when they are given.</summary>
	Integer,
	/// <summary>A number not below zero.</summary>
	NonNegative,
	/// <summary>A page margin in display units: not below zero.</summary>
	Margin,
	/// <summary>A line weight in points, from 0 to 1584.</summary>
	Weight
}

internal delegate void EventHandlerAdapter(object sender, EventArgs e);

internal delegate void ActionHandlerWithArgs(object sender, ActionArgs e);

/// <summary>
/// The rule and bounds an InputValidator is about to check, handed to the owner first so that it can
/// change them from the state of its other controls.
/// </summary>
internal class ActionArgs : EventArgs
{
	private ValidationRules rule;
	private double minimum;
	private double maximum;

	internal ActionArgs(ValidationRules rule, double minimum, double maximum)
	{
		this.rule = rule;
		this.minimum = minimum;
		this.maximum = maximum;
	}

	internal ValidationRules GetRule() { return rule; }
	internal void SetRule(ValidationRules value) { rule = value; }
	internal double GetMinimum() { return minimum; }
	internal void SetMinimum(double value) { minimum = value; }
	internal double GetMaximum() { return maximum; }
	internal void SetMaximum(double value) { maximum = value; }
}

/// <summary>
/// The outcome of a binding's last check, as a dialog reads it when it decides whether to close.
/// </summary>
internal interface IInputValidator
{
	bool IsCommitted();
	bool IsValid();
	bool IsApplied();
	object GetControl();
}

/// <summary>
/// Binds a text control of a panel or dialog to its owner: the owner's Validating handler decides
/// whether the text is acceptable, an error shows beside the error control, and an accepted change is
/// handed to the owner's change handler. More controls can share the binding.
/// </summary>
internal class ControlBinding : IInputValidator
{
	private readonly ErrorProvider errorProvider;
	private readonly Control control;
	private readonly Control errorControl;
	private readonly CancelEventHandler validating;
	private readonly EventHandlerAdapter changed;
	private readonly bool applyOnValidated;
	private bool modified;
	private bool valid = true;
	private bool applied;
	private bool validateOnChange;
	private bool allowEmpty = true;
	private bool autoValidate;
	private bool readOnly;
	private bool required;
	private bool referenceOnly;
	private string requiredErrorMessage;
	private string error;

	internal ControlBinding(PanelContext host, ErrorProvider errorProvider, Control control, Control errorControl, CancelEventHandler validating, EventHandlerAdapter changed, bool applyOnValidated)
	{
		this.errorProvider = errorProvider;
		this.control = control;
		this.errorControl = errorControl;
		this.validating = validating;
		this.changed = changed;
		this.applyOnValidated = applyOnValidated;
		AddControl(control);
	}

	/// <summary>
	/// A further control whose edits are checked and applied through this binding.
	/// </summary>
	internal void AddControl(Control other)
	{
		other.TextChanged += OnTextChanged;
		other.Validating += OnValidating;
		other.Validated += OnValidated;
	}

	internal bool Required { set { required = value; } }

	/// <summary>
	/// The owner's message for text that is missing or fails its check; without one a general
	/// message is shown.
	/// </summary>
	internal string RequiredErrorMessage { set { requiredErrorMessage = value; } }

	/// <summary>
	/// With ReferenceOnly the text is a reference, which ReferenceText gives as a formula.
	/// </summary>
	internal bool ReferenceOnly { set { referenceOnly = value; } }

	internal string ReferenceText
	{
		get
		{
			string text = GetText().Trim();
			if (referenceOnly && text.Length > 0 && !text.StartsWith("="))
				text = "=" + text;
			return text;
		}
	}

	internal void SetValidateOnChange(bool value) { validateOnChange = value; }
	internal void SetAllowEmpty(bool value) { allowEmpty = value; }
	internal void SetAutoValidate(bool value) { autoValidate = value; }

	internal void SetIsReadOnly(bool value)
	{
		readOnly = value;
		TextBoxBase textBox = control as TextBoxBase;
		if (textBox != null)
			textBox.ReadOnly = value;
	}

	internal void SetIconAlignment(ErrorIconAlignment alignment)
	{
		errorProvider.SetIconAlignment(errorControl, alignment);
	}

	internal string GetText()
	{
		return control.Text;
	}

	/// <summary>
	/// Puts text into the control without it counting as an edit.
	/// </summary>
	internal void SetText(string text)
	{
		bool wasModified = modified;
		control.Text = text ?? string.Empty;
		modified = wasModified;
	}

	/// <summary>
	/// Checks the text as it stands, shows or clears its error, and takes it as unmodified.
	/// </summary>
	internal void Validate()
	{
		CheckText(control);
		modified = false;
	}

	internal bool IsValid()
	{
		return valid;
	}

	internal bool IsValidWithErrorProvider()
	{
		Validate();
		return valid;
	}

	bool IInputValidator.IsCommitted() { return !modified; }
	bool IInputValidator.IsValid() { return valid; }
	bool IInputValidator.IsApplied() { return applied; }
	object IInputValidator.GetControl() { return control; }

	private bool CheckText(object sender)
	{
		error = null;
		string text = control.Text.Trim();
		if (text.Length == 0)
		{
			if (required || !allowEmpty)
				error = requiredErrorMessage ?? "A value is required.";
		}
		else if (validating != null)
		{
			CancelEventArgs e = new CancelEventArgs(false);
			validating(sender, e);
			if (e.Cancel)
				error = requiredErrorMessage ?? "The value is not valid.";
		}
		valid = error == null;
		if (errorProvider != null && errorControl != null)
			errorProvider.SetError(errorControl, error ?? string.Empty);
		return valid;
	}

	private void OnTextChanged(object sender, EventArgs e)
	{
		if (readOnly)
			return;
		modified = true;
		applied = false;
		if (validateOnChange || autoValidate)
			CheckText(sender);
		if (!applyOnValidated && valid)
			Apply(sender);
	}

	private void OnValidating(object sender, CancelEventArgs e)
	{
		if (readOnly || !modified)
			return;
		if (!CheckText(sender) && autoValidate)
			e.Cancel = true;
	}

	private void OnValidated(object sender, EventArgs e)
	{
		if (applyOnValidated && modified && valid)
			Apply(sender);
	}

	private void Apply(object sender)
	{
		modified = false;
		if (changed != null)
			changed(sender, EventArgs.Empty);
		applied = true;
	}
}

/// <summary>
/// Binds a numeric text box or up-down control: the text is read as a number under a ValidationRules
/// rule and bounds, which the owner may change before each check; a valid edit is handed to the
/// owner's change handler. Dependent controls (a unit picker, say) apply the value again when they
/// change.
/// </summary>
internal class InputValidator
{
	private readonly ErrorProvider errorProvider;
	private readonly Control control;
	private readonly Control errorControl;
	private readonly ActionHandlerWithArgs ruleHandler;
	private readonly EventHandlerAdapter changed;
	private readonly ValidationRules rule;
	private readonly double minimum;
	private readonly double maximum;
	private bool canBeEmpty;
	private bool required;
	private bool loading;
	private bool valid = true;
	private bool hasValue;
	private double value;

	internal InputValidator(PanelContext host, ErrorProvider errorProvider, Control control, Control errorControl, ActionHandlerWithArgs ruleHandler, EventHandlerAdapter changed, ValidationRules rule, double minimum, double maximum)
	{
		this.errorProvider = errorProvider;
		this.control = control;
		this.errorControl = errorControl;
		this.ruleHandler = ruleHandler;
		this.changed = changed;
		this.rule = rule;
		this.minimum = minimum;
		this.maximum = maximum;
		control.Validating += OnValidating;
		NumericUpDown upDown = control as NumericUpDown;
		if (upDown != null)
			upDown.ValueChanged += OnEdited;
		else
			control.Validated += OnEdited;
	}

	internal bool Required { set { required = value; } }

	internal void SetCanBeEmpty(bool value) { canBeEmpty = value; }

	/// <summary>
	/// A control whose change applies this value again, as the value depends on it.
	/// </summary>
	internal void AddDependent(Control dependent)
	{
		ComboBox comboBox = dependent as ComboBox;
		if (comboBox != null)
			comboBox.SelectedIndexChanged += OnEdited;
		else
			dependent.TextChanged += OnEdited;
	}

	/// <summary>
	/// Puts text into the control without it counting as an edit.
	/// </summary>
	internal void SetText(string text)
	{
		loading = true;
		try
		{
			NumericUpDown upDown = control as NumericUpDown;
			double number;
			if (upDown != null && double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
				upDown.Value = Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, (decimal)number));
			control.Text = text ?? string.Empty;
		}
		finally
		{
			loading = false;
		}
	}

	internal void SetValue(double number)
	{
		SetText(number.ToString(CultureInfo.CurrentCulture));
	}

	/// <summary>
	/// Checks the text as it stands and shows or clears its error.
	/// </summary>
	internal void Validate()
	{
		string error = Check();
		if (errorProvider != null)
			errorProvider.SetError(errorControl, error ?? string.Empty);
	}

	internal void ClearError()
	{
		if (errorProvider != null)
			errorProvider.SetError(errorControl, string.Empty);
	}

	internal bool IsValid()
	{
		return valid;
	}

	internal bool IsValidWithErrorProvider()
	{
		Validate();
		return valid;
	}

	internal bool IsEmpty()
	{
		return control.Text.Trim().Length == 0;
	}

	internal bool HasValue
	{
		get { return valid && hasValue; }
	}

	/// <summary>
	/// The number read by the last check.
	/// </summary>
	internal double GetValue()
	{
		return value;
	}

	internal int GetInt()
	{
		return (int)Math.Round(value);
	}

	private string Check()
	{
		ActionArgs args = new ActionArgs(rule, minimum, maximum);
		if (ruleHandler != null)
			ruleHandler(control, args);
		string error = null;
		string text = control.Text.Trim();
		hasValue = false;
		if (text.Length == 0)
		{
			if (required || !canBeEmpty)
				error = "A number is required.";
		}
		else if (!double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out value))
			error = "Enter a number.";
		else
		{
			error = CheckNumber(args.GetRule(), value, args.GetMinimum(), args.GetMaximum());
			hasValue = error == null;
		}
		valid = error == null;
		return error;
	}

	private static string CheckNumber(ValidationRules rule, double number, double min, double max)
	{
		bool bounded = max > min;
		switch (rule)
		{
			case ValidationRules.Automatic2:
				return number > 0 ? null : "Enter a number greater than 0.";
			case ValidationRules.Logarithmic2:
				if (number <= 0 || min <= 1)
					return "Enter a number greater than 0.";
				double power = Math.Log(number) / Math.Log(min);
				return Math.Abs(power - Math.Round(power)) < 1e-9 ? null : "Enter a power of " + min.ToString(CultureInfo.CurrentCulture) + ".";
			case ValidationRules.Integer:
				if (number != Math.Floor(number))
					return "Enter a whole number.";
				break;
			case ValidationRules.NonNegative:
			case ValidationRules.Margin:
				if (number < 0)
					return "Enter a number not below 0.";
				break;
			case ValidationRules.Weight:
				min = 0;
				max = 1584;
				bounded = true;
				break;
			case ValidationRules.Fixed:
				return null;
		}
		if ((bounded || rule == ValidationRules.Ranged) && (number < min || number > max))
			return "Enter a number from " + min.ToString(CultureInfo.CurrentCulture) + " to " + max.ToString(CultureInfo.CurrentCulture) + ".";
		return null;
	}

	private void OnValidating(object sender, CancelEventArgs e)
	{
		if (loading)
			return;
		Validate();
	}

	private void OnEdited(object sender, EventArgs e)
	{
		if (loading || !control.Enabled)
			return;
		Validate();
		if (valid && changed != null)
			changed(control, EventArgs.Empty);
	}
}

/// <summary>
/// A numeric binding of a dialog whose value is read when the dialog applies, not on each edit.
/// </summary>
internal class ColumnWidthValidator : InputValidator
{
	internal ColumnWidthValidator(PanelContext host, ErrorProvider errorProvider, Control control, Control errorControl, ActionHandlerWithArgs ruleHandler, ValidationRules rule, double minimum, double maximum)
		: base(host, errorProvider, control, errorControl, ruleHandler, null, rule, minimum, maximum)
	{
	}
}
