namespace SOLROTIA.FrameWork.Common.My.Resources {
    using System;
    
    
    /// <summary>
    ///  Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Language {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Language() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SOLROTIA.FrameWork.Common.Language", typeof(Language).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Button_Cancel {
            get {
                return ResourceManager.GetString("Button_Cancel", resourceCulture);
            }
        }
        
        internal static string Button_Close {
            get {
                return ResourceManager.GetString("Button_Close", resourceCulture);
            }
        }
        
        internal static string Button_OK {
            get {
                return ResourceManager.GetString("Button_OK", resourceCulture);
            }
        }
        
        internal static string Button_Register {
            get {
                return ResourceManager.GetString("Button_Register", resourceCulture);
            }
        }
        
        internal static string Button_RegisterOnline {
            get {
                return ResourceManager.GetString("Button_RegisterOnline", resourceCulture);
            }
        }
        
        internal static string License_Register_Failed {
            get {
                return ResourceManager.GetString("License_Register_Failed", resourceCulture);
            }
        }
        
        internal static string License_Register_Ok {
            get {
                return ResourceManager.GetString("License_Register_Ok", resourceCulture);
            }
        }
        
        internal static string Register_Application {
            get {
                return ResourceManager.GetString("Register_Application", resourceCulture);
            }
        }
        
        internal static string Register_License {
            get {
                return ResourceManager.GetString("Register_License", resourceCulture);
            }
        }
        
        internal static string Register_Requestcode {
            get {
                return ResourceManager.GetString("Register_Requestcode", resourceCulture);
            }
        }
        
        internal static string Register_Title {
            get {
                return ResourceManager.GetString("Register_Title", resourceCulture);
            }
        }
        
        internal static string SecondsShort {
            get {
                return ResourceManager.GetString("SecondsShort", resourceCulture);
            }
        }
        
        internal static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
    }
}
