namespace Fenmetia.XDIF.My
{
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute(), global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0"), global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase
	{

		private static MySettings defaultInstance = ((MySettings)(global::System.Configuration.SettingsBase.Synchronized(new MySettings())));

		public static MySettings Default
		{
			get
			{
				return defaultInstance;
			}
		}
	}
}

namespace Fenmetia.XDIF.My
{
	[global::Microsoft.VisualBasic.HideModuleNameAttribute(), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal static class MySettingsProperty
	{
		[global::System.Diagnostics.DebuggerHiddenAttribute(), global::System.ComponentModel.Design.HelpKeywordAttribute("My.Settings")]
		internal static global::Fenmetia.XDIF.My.MySettings Settings
		{
			get
			{
				return Fenmetia.XDIF.My.MySettings.Default;
			}
		}
	}
}
