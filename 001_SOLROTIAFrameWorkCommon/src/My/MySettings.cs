namespace SOLROTIA.FrameWork.Common.My {
    
    /// <summary>
    /// The library's settings, read through My.Settings; it defines no setting of its own.
    /// </summary>
    internal sealed partial class MySettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static MySettings defaultInstance = ((MySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));
        
        public static MySettings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
