namespace RALRARIX.Pro.Components.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RALRARIX.Pro.Components.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string LBL_ERROR {
            get {
                return ResourceManager.GetString("LBL_ERROR", resourceCulture);
            }
        }
        
        internal static string LBL_FILTER_TXT_NAME {
            get {
                return ResourceManager.GetString("LBL_FILTER_TXT_NAME", resourceCulture);
            }
        }
        
        internal static string LBL_OPEN_FILE {
            get {
                return ResourceManager.GetString("LBL_OPEN_FILE", resourceCulture);
            }
        }
        
        internal static string LBL_OPEN_FOLDER {
            get {
                return ResourceManager.GetString("LBL_OPEN_FOLDER", resourceCulture);
            }
        }
        
        internal static string LBL_OPEN_GDB {
            get {
                return ResourceManager.GetString("LBL_OPEN_GDB", resourceCulture);
            }
        }
        
        internal static string UI_BUTTON_LBL_SAVE {
            get {
                return ResourceManager.GetString("UI_BUTTON_LBL_SAVE", resourceCulture);
            }
        }
    }
}
