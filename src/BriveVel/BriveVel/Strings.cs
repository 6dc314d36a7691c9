/*
 * Looks up four usage lines from the "BriveVel.BriveVel.Strings" resources of its own assembly
 * through one lazily created ResourceManager. Every lookup uses an optional culture override
 * shared by all callers. A few further texts are fixed in code, and no culture setting changes
 * them.
 */
namespace BriveVel.BriveVel {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Created on first access, then reused from the static field for every later
                // lookup.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVel.BriveVel.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // When left null, the lookups use the current thread's UI culture; because the
                // field is static, a value set here applies to every caller in the process.
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string UsageLine1 {
            get {
                return ResourceManager.GetString("UsageLine1", resourceCulture);
            }
        }

        internal static string UsageLine2 {
            get {
                return ResourceManager.GetString("UsageLine2", resourceCulture);
            }
        }

        internal static string UsageLine3 {
            get {
                return ResourceManager.GetString("UsageLine3", resourceCulture);
            }
        }

        internal static string UsageLine4 {
            get {
                return ResourceManager.GetString("UsageLine4", resourceCulture);
            }
        }

        // Texts kept in code: the package folder names and the names of promised clip groups.
        internal static string FileNameMyDocumentsBDROM { get { return "BDROM"; } }

        /// <summary>
        /// Same text as FileNameMyDocumentsBDROM; the two are separate properties, so either can
        /// change without the other.
        /// </summary>
        internal static string FileNameDocumentsBDROM { get { return "BDROM"; } }

        /// <summary>
        /// Each of these composite format strings has one placeholder, so
        /// String.Format(ClipPromiseName, 1) + String.Format(ClipPromiseNameAlsoClip, 2) gives
        /// "Clip 1 + 2".
        /// </summary>
        internal static string ClipPromiseName { get { return "Clip {0}"; } }

        internal static string ClipPromiseNameAlsoClip { get { return " + {0}"; } }
    }
}
