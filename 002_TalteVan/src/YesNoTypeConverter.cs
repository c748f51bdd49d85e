/*
 * Shows a bool in a property grid as the localized yes or no word and parses it back. Only string
 * is handled in either direction; other types go to the base converter. The standard values offer
 * true and false.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace TalteVan
{

	// YesNo-field
	public class YesNoTypeConverter : TypeConverter
	{

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value.GetType() == typeof(string))
			{
				// Both sides are lower-cased, so the localized word matches in any letter case.
				if (Operators.CompareString(Conversions.ToString(value).ToLower(), My.Resources.Languages.Language.YesNoTypeConverter_Yes.ToLower(), false) == 0)
				{
					return true;
				}
				else if (Operators.CompareString(Conversions.ToString(value).ToLower(), My.Resources.Languages.Language.YesNoTypeConverter_No.ToLower(), false) == 0)
				{
					return false;
				}
				// Any other text, including an empty string, throws with a message that names both
				// accepted words.
				throw new System.ApplicationException(string.Format(My.Resources.Languages.Language.YesNoTypeConverter_MustBeYesNo, My.Resources.Languages.Language.YesNoTypeConverter_Yes, My.Resources.Languages.Language.YesNoTypeConverter_No));
			}
			return base.ConvertFrom(context, culture, RuntimeHelpers.GetObjectValue(value));
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// The value goes through Conversions.ToBoolean, so true maps to the yes word and
				// false to the no word.
				return Interaction.IIf(Conversions.ToBoolean(value), My.Resources.Languages.Language.YesNoTypeConverter_Yes, My.Resources.Languages.Language.YesNoTypeConverter_No);
			}
			return base.ConvertTo(context, culture, RuntimeHelpers.GetObjectValue(value), destinationType);
		}

		/// <summary>
		/// This turns on the drop-down; whether other values are allowed is left to the base
		/// converter.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The grid shows these through ConvertTo, so they appear as the yes and no words.
			bool[] arrayBool = new bool[] { true, false };
			var stdValuesCol = new TypeConverter.StandardValuesCollection(arrayBool);
			return stdValuesCol;
		}

	}

}
