namespace SOLROTIA.FrameWork.Common.My.Resources {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::Microsoft.VisualBasic.HideModuleNameAttribute()]
    internal static class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SOLROTIA.FrameWork.Common.Resources", typeof(Resources).Assembly);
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
        
        internal static string AGB_at_HTML {
            get {
                return ResourceManager.GetString("AGB_at_HTML", resourceCulture);
            }
        }
        
        internal static string AGB_ch_HTML {
            get {
                return ResourceManager.GetString("AGB_ch_HTML", resourceCulture);
            }
        }
        
        internal static string AGB_de_HTML {
            get {
                return ResourceManager.GetString("AGB_de_HTML", resourceCulture);
            }
        }
        
        internal static string Leer_HTML {
            get {
                return ResourceManager.GetString("Leer_HTML", resourceCulture);
            }
        }
    }
}
