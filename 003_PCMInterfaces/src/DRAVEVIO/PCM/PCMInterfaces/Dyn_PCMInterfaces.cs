/*
 * Gives typed access to the string resources embedded in this assembly under the base name
 * DRAVEVIO.PCM.PCMInterfaces.Dyn_PCMInterfaces, the same base name PCMInterfacesEnumConverter
 * loads. Every string property looks up its key through one shared, cached ResourceManager, using
 * the culture held in Culture.
 */
namespace DRAVEVIO.PCM.PCMInterfaces {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Dyn_PCMInterfaces {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Dyn_PCMInterfaces() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is built on first access and kept in resourceMan, so later lookups
                // reuse it.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DRAVEVIO.PCM.PCMInterfaces.Dyn_PCMInterfaces", typeof(Dyn_PCMInterfaces).Assembly);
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
            // While this stays null, lookups use the current thread's UI culture. A value set here
            // applies to every string property of this class.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Returns null when the resources hold no entry named "Dialup".
        /// </summary>
        internal static string Dialup {
            get {
                return ResourceManager.GetString("Dialup", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns null when the resources hold no entry named "Fixed".
        /// </summary>
        internal static string Fixed {
            get {
                return ResourceManager.GetString("Fixed", resourceCulture);
            }
        }
    }
}
