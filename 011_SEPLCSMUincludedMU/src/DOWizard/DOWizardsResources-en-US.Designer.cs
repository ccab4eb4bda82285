namespace DOWizard {
    /// Summary description for DOWizardsResources_en_US</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class DOWizardsResources_en_US {
        private static System.Resources.ResourceManager resourceMan ;
        
        private static System.Globalization.CultureInfo	resourceCulture ;				
        
        /// Initializes a new instance of the DOWizardsResources_en_US class.</summary>
        internal DOWizardsResources_en_US() {
        }
        
        /// Returns the cached ResourceManager instance used by this class.</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DOWizard.DOWizardsResources-en-US", typeof(DOWizardsResources_en_US).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// Overrides the current threads CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string DOWizard_DOWizard_CT_BT_4 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_CT_BT_4", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_CT_BT_5 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_CT_BT_5", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_CT_CB_3 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_CT_CB_3", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_CT_LT_1 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_CT_LT_1", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_CT_LT_2 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_CT_LT_2", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_CT_LT_3 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_CT_LT_3", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_CT_LT_4 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_CT_LT_4", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_MS_ES_10 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_MS_ES_10", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_MS_ES_11 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_MS_ES_11", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_MS_ES_6 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_MS_ES_6", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_MS_ES_7 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_MS_ES_7", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_MS_ES_8 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_MS_ES_8", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_MS_ES_9 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_MS_ES_9", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_MT_CM_11 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_MT_CM_11", resourceCulture);
            }
        }
        
        internal static string DOWizard_DOWizard_MT_CM_12 {
            get {
                return ResourceManager.GetString("DOWizard_DOWizard_MT_CM_12", resourceCulture);
            }
        }
    }
}
