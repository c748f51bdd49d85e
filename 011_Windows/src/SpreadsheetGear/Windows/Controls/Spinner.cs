/*
 * A spin-button control built on RangeBase. OnApplyTemplate finds the two repeat buttons in the
 * template, and their property setters move one shared Click handler onto whichever buttons exist.
 * Each click steps Value by SmallChange, up for the increase button and down otherwise, passing
 * the result through ColorIndexes.ClampDouble with Minimum and Maximum. Enabling or disabling the
 * control switches its visual state.
 */
namespace SpreadsheetGear.Windows.Controls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;

	/// <summary>
	/// A class for spinner functionality.
	/// </summary>
	/// <suppress>Warning</suppress>
	[TemplatePart(Name = "DecreaseButton", Type = typeof(RepeatButton))]
	[TemplatePart(Name = "IncreaseButton", Type = typeof(RepeatButton))]
	[TemplateVisualState(GroupName = "CommonStates", Name = "Normal")]
	[TemplateVisualState(GroupName = "CommonStates", Name = "Disabled")]
	public class Spinner : RangeBase
	{
		RepeatButton _increaseButton;
		RepeatButton _decreaseButton;

		/// <summary>
		/// Constructor.
		/// </summary>
		public Spinner()
		{
			DefaultStyleKey = typeof(Spinner);
			IsEnabledChanged += EnabledChanged;
		}

		/// <summary>
		///  Applies the control template.
		/// </summary>
		public override void OnApplyTemplate()
		{
			// Assigning through the properties rather than the fields moves the Click handler, so
			// buttons from an earlier template lose it.
			IncreaseButtonElement = GetTemplateChild("IncreaseButton") as RepeatButton;
			DecreaseButtonElement = GetTemplateChild("DecreaseButton") as RepeatButton;
			base.OnApplyTemplate();
		}

		bool HasDecreaseButton
		{
			get { return DecreaseButtonElement != null; }
		}

		bool HasIncreaseButton
		{
			get { return IncreaseButtonElement != null; }
		}

		RepeatButton DecreaseButtonElement
		{
			get
			{
				return _decreaseButton;
			}
			set
			{
				// Detaching from the old button before the swap keeps each button at one Click
				// handler, and the equality check skips the same button.
				if (_decreaseButton != value)
				{
					if (HasDecreaseButton)
					{
						_decreaseButton.Click -= Click;
					}
					_decreaseButton = value;
					if (HasDecreaseButton)
					{
						_decreaseButton.Click += Click;
					}
				}
			}
		}

		RepeatButton IncreaseButtonElement
		{
			get
			{
				return _increaseButton;
			}
			set
			{
				if (_increaseButton != value)
				{
					if (HasIncreaseButton)
					{
						_increaseButton.Click -= Click;
					}
					_increaseButton = value;
					if (HasIncreaseButton)
					{
						_increaseButton.Click += Click;
					}
				}
			}
		}

		void ChangeStates(bool useTransitions)
		{
			if (IsEnabled)
			{
				FilterStyles.GoToState(this, useTransitions, new string[] { "Normal" });
			}
			else
			{
				FilterStyles.GoToState(this, useTransitions, new string[] { "Disabled", "Normal" });
			}
		}

		void Click(object sender, RoutedEventArgs e)
		{
			double newValue;

			// Any click not from the increase button lowers the value; with Value 5 and
			// SmallChange 1, increase gives 6 and decrease gives 4.
			if (e.OriginalSource == IncreaseButtonElement)
			{
				newValue = Value + SmallChange;
			}
			else
			{
				newValue = Value - SmallChange;
			}

			newValue = ColorIndexes.ClampDouble(Minimum, newValue, Maximum);

			if (Value != newValue)
			{
				Value = newValue;
			}
		}

		void EnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			ChangeStates(true);
		}
	}
}
