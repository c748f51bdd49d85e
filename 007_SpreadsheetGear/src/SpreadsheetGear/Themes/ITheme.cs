/*
 * Exposes a theme's color, effect and font schemes as read-only properties.
 */
namespace SpreadsheetGear.Themes {
	///<summary>ITheme</summary>
	public interface ITheme {///<summary>ColorScheme</summary>
	IColorScheme ColorScheme { get; }
	IEffectScheme EffectScheme { get; }
	IFontScheme FontScheme { get; }
	};
}
