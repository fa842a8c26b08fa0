namespace SettingPrivacy.res.locale {
    using System.Diagnostics;
    using System.Reflection;
    using System.Resources;
    using System.Globalization;
    using System.ComponentModel;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SettingPrivacy.res.locale.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }


        internal static string IDS_ST_BODY_AFTER_YOU_DOWNLOAD_APPS_THAT_USE_PS_THEY_WILL_BE_SHOWN_HERE {
            get {
                return ResourceManager.GetString("IDS_ST_BODY_AFTER_YOU_DOWNLOAD_APPS_THAT_USE_PS_THEY_WILL_BE_SHOWN_HERE", resourceCulture);
            }
        }
        

        internal static string IDS_ST_BODY_THE_SELECTED_APPS_SHOWN_BELOW_HAVE_ACCESS_TO_THIS_SERVICE {
            get {
                return ResourceManager.GetString("IDS_ST_BODY_THE_SELECTED_APPS_SHOWN_BELOW_HAVE_ACCESS_TO_THIS_SERVICE", resourceCulture);
            }
        }
        

        internal static string IDS_ST_HEADER_PRIVACY_SETTINGS_ABB {
            get {
                return ResourceManager.GetString("IDS_ST_HEADER_PRIVACY_SETTINGS_ABB", resourceCulture);
            }
        }
        

        internal static string IDS_ST_NPBODY_NO_APPS {
            get {
                return ResourceManager.GetString("IDS_ST_NPBODY_NO_APPS", resourceCulture);
            }
        }
        
    }
}
