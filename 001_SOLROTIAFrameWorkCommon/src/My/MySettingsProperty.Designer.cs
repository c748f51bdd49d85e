namespace SOLROTIA.FrameWork.Common.My {
    
    [global::Microsoft.VisualBasic.HideModuleNameAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal static class MySettingsProperty {
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Settings")]
        internal static global::SOLROTIA.FrameWork.Common.My.MySettings Settings {
            get {
                return global::SOLROTIA.FrameWork.Common.My.MySettings.Default;
            }
        }
    }
}
