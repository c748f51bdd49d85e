/*
 * Exposes an operand to custom functions through IValue. Getters report the kind and value the
 * operand holds, with a neutral default when it holds some other kind: ValueError.None, 0.0, false
 * or an empty string. Setters replace the value. Number turns NaN and infinity into #NUM!, setting
 * null Text empties the operand, and the SetArray calls hand over to the operand's own array
 * setters.
 */
using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// An operand as a custom function sees its arguments and its result (IValue): the value it
	/// holds, set by the function.
	/// </summary>
	internal partial class Operand : SpreadsheetGear.CustomFunctions.IValue
	{
		ValueError SpreadsheetGear.CustomFunctions.IValue.Error
		{
			// A caller can read Error without first checking IsError; a non-error gives
			// ValueError.None.
			get { return this.IsError() ? this.GetError() : ValueError.None; }
			set { this.SetError(value); }
		}

		bool SpreadsheetGear.CustomFunctions.IValue.IsEmpty
		{
			get { return this.IsEmpty(); }
		}

		bool SpreadsheetGear.CustomFunctions.IValue.IsError
		{
			get { return this.IsError(); }
		}

		bool SpreadsheetGear.CustomFunctions.IValue.IsNumber
		{
			get { return this.IsNumber(); }
		}

		bool SpreadsheetGear.CustomFunctions.IValue.IsLogical
		{
			get { return this.IsBoolean(); }
		}

		bool SpreadsheetGear.CustomFunctions.IValue.IsText
		{
			get { return this.IsText(); }
		}

		bool SpreadsheetGear.CustomFunctions.IValue.Logical
		{
			get { return this.IsBoolean() && this.GetBoolean(); }
			set { this.SetBool(value); }
		}

		double SpreadsheetGear.CustomFunctions.IValue.Number
		{
			get { return this.IsNumber() ? this.els : 0.0; }
			set
			{
				// Setting 1.0 / 0.0 stores #NUM! instead of infinity, so a later Number read gives
				// 0.0.
				if (double.IsNaN(value) || double.IsInfinity(value))
				{
					this.SetError(ValueError.Num);
					return;
				}
				this.SetNumber(value);
			}
		}

		string SpreadsheetGear.CustomFunctions.IValue.Text
		{
			get { return this.IsText() ? this.elt.ToString() : string.Empty; }
			set
			{
				if (value == null)
				{
					// Null makes the operand empty rather than empty text, so Type then reads
					// Empty.
					this.SetEmpty();
					return;
				}
				this.SetText(value);
			}
		}

		SpreadsheetGear.CustomFunctions.ValueType SpreadsheetGear.CustomFunctions.IValue.Type
		{
			get
			{
				if (this.IsText())
				{
					return SpreadsheetGear.CustomFunctions.ValueType.Text;
				}
				if (this.IsBoolean())
				{
					return SpreadsheetGear.CustomFunctions.ValueType.Logical;
				}
				if (this.IsError())
				{
					return SpreadsheetGear.CustomFunctions.ValueType.Error;
				}
				// Number is the fallback for every state that the earlier tests do not match.
				return this.IsEmpty() ? SpreadsheetGear.CustomFunctions.ValueType.Empty : SpreadsheetGear.CustomFunctions.ValueType.Number;
			}
		}

		void SpreadsheetGear.CustomFunctions.IValue.SetArray(double[,] numbers)
		{
			this.SetArray(numbers);
		}

		void SpreadsheetGear.CustomFunctions.IValue.SetArray(object[,] values)
		{
			this.SetArray(values);
		}

		void SpreadsheetGear.CustomFunctions.IValue.SetEmpty()
		{
			this.SetEmpty();
		}
	}
}
