/*
 * Looks up message texts from the "BriveVel.ObmeLio.Strings" resources of its own assembly: an
 * export root text, file-name validation messages, overwrite prompts, and rename,
 * unexpected-operation and delete-verification texts. One ResourceManager is created on first use
 * and cached, and every lookup passes the shared static culture override. Three kind labels are
 * fixed in code instead, so they read the same whatever culture is set.
 */
namespace BriveVel.ObmeLio {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Built only on the first access; later lookups reuse the cached instance.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the embedded resource name, namespace and class
                    // together, or lookups throw MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVel.ObmeLio.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // Because the field is static, a culture set here changes every later lookup in
                // the process; null falls back to the current thread's UI culture.
                resourceCulture = value;
            }
        }

        internal static string DicomExportRoot {
            get {
                // The key is a string literal separate from the property name, so renaming a
                // property leaves its lookup unchanged, while a changed key must be matched in the
                // resource file.
                return ResourceManager.GetString("DicomExportRoot", resourceCulture);
            }
        }

        internal static string FileNameIsTooLong {
            get {
                return ResourceManager.GetString("FileNameIsTooLong", resourceCulture);
            }
        }

        internal static string FileNameMustNotBeEmpty {
            get {
                return ResourceManager.GetString("FileNameMustNotBeEmpty", resourceCulture);
            }
        }

        internal static string FileNameRecursion {
            get {
                return ResourceManager.GetString("FileNameRecursion", resourceCulture);
            }
        }

        internal static string OverwriteFile {
            get {
                return ResourceManager.GetString("OverwriteFile", resourceCulture);
            }
        }

        internal static string OverwriteFolder {
            get {
                return ResourceManager.GetString("OverwriteFolder", resourceCulture);
            }
        }

        internal static string RenameError {
            get {
                return ResourceManager.GetString("RenameError", resourceCulture);
            }
        }

        internal static string UnexpectedFolderCreate {
            get {
                return ResourceManager.GetString("UnexpectedFolderCreate", resourceCulture);
            }
        }

        internal static string UnexpectedMove {
            get {
                return ResourceManager.GetString("UnexpectedMove", resourceCulture);
            }
        }

        internal static string VerifyFsDelete {
            get {
                return ResourceManager.GetString("VerifyFsDelete", resourceCulture);
            }
        }

        // Kinds of virtual files, kept in code.
        internal static string FileKind { get { return "File"; } }

        /// <summary>
        /// Culture has no effect on these three labels, unlike the resource-backed texts above.
        /// </summary>
        internal static string MonoStreamKind { get { return "Mono stream"; } }

        internal static string StereoStreamKind { get { return "Stereo stream"; } }
    }
}
