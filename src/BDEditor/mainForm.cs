using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace BDEditor
{
    /// <summary>
    /// Main window of the disc editor (its constructor is in mainForm.Designer.cs): the state it
    /// keeps, and the install layout it starts from.
    /// </summary>
    public partial class mainForm : Form
    {
        /// <summary>
        /// An image the editor shows, and the version (last write time) of its file.
        /// </summary>
        public class ImageBackup
        {
            public string path;

            public long version
            {
                get { return path != null && File.Exists(path) ? File.GetLastWriteTimeUtc(path).Ticks : 0; }
            }
        }

        private bool isInitialized;
        private readonly ImageBackup photobackup = new ImageBackup();
        private readonly ImageBackup segmentbackup = new ImageBackup();
        private readonly ImageBackup timelinebackup = new ImageBackup();
        private readonly ImageBackup soundbackup = new ImageBackup();
        private long photoVersion;
        private long segmentVersion;
        private long timelineVersion;
        private CultureInfo frenchCulture;
        private assetManagerForm assetsManager;
        private SaveFileDialog saveUltraHDProjectDialog;
        private SaveFileDialog saveBDProjectDialog;

        /// <summary>
        /// 1 when the program lies in the install folder itself, 2 when it is a member application
        /// under MemberApp\0\ of it; 0 when the key is missing.
        /// </summary>
        public static int GetInstallLayout(string regPath)
        {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regPath, false))
            {
                if (key == null || key.GetValue("InstallDir") == null)
                    return 0;
                return Directory.Exists(key.GetValue("InstallDir") + "MemberApp\\0\\") ? 2 : 1;
            }
        }
    }

    /// <summary>
    /// Editor settings kept per user: the authoring format chosen (1, 2 standard Blu-ray, 3 Ultra
    /// HD, 4, 5 DVD), whether it is remembered, and the launch and authoring flags set from it.
    /// </summary>
    public sealed class MySettings : ApplicationSettingsBase
    {
        public static MySettings Default { get; } = (MySettings)Synchronized(new MySettings());

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool MemoryStorage { get { return (bool)this["MemoryStorage"]; } set { this["MemoryStorage"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool AuthoringFormatMemoryStorage { get { return (bool)this["AuthoringFormatMemoryStorage"]; } set { this["AuthoringFormatMemoryStorage"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int AuthoringFormat { get { return (int)this["AuthoringFormat"]; } set { this["AuthoringFormat"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsUDF25Launch { get { return (bool)this["IsUDF25Launch"]; } set { this["IsUDF25Launch"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool AuthoringForBD { get { return (bool)this["AuthoringForBD"]; } set { this["AuthoringForBD"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsUltraHDLaunch { get { return (bool)this["IsUltraHDLaunch"]; } set { this["IsUltraHDLaunch"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool AuthoringForUltraHD { get { return (bool)this["AuthoringForUltraHD"]; } set { this["AuthoringForUltraHD"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsDVDLaunch { get { return (bool)this["IsDVDLaunch"]; } set { this["IsDVDLaunch"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool AuthoringForDVD { get { return (bool)this["AuthoringForDVD"]; } set { this["AuthoringForDVD"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsStandardBDLaunch { get { return (bool)this["IsStandardBDLaunch"]; } set { this["IsStandardBDLaunch"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool AuthoringForStandardBD { get { return (bool)this["AuthoringForStandardBD"]; } set { this["AuthoringForStandardBD"] = value; } }
    }

    /// <summary>
    /// Language the editor shows its messages in: the two-letter code of the UI culture.
    /// </summary>
    public static class DeriveLocale
    {
        public static string getLanguage()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }
    }

    /// <summary>
    /// Warnings the user must confirm before the editor goes on.
    /// </summary>
    public static class Warning
    {
        public const int DIRECT_LAUNCH_FORBIDDEN = 1;

        /// <summary>
        /// Shows the warning; true when the user chooses to go on.
        /// </summary>
        public static bool Assert(int warning)
        {
            string text = warning == DIRECT_LAUNCH_FORBIDDEN
                ? "The editor is meant to be started from the authoring program. Start it anyway?"
                : "Warning " + warning + ". Continue?";
            return MessageBox.Show(text, "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
        }
    }

    /// <summary>
    /// Window listing the assets recorded in the assets file.
    /// </summary>
    public class assetManagerForm : Form
    {
        public readonly string AssetsFileName;

        public assetManagerForm(string assetsFileName)
        {
            AssetsFileName = assetsFileName;
            Text = Path.GetFileName(assetsFileName);
        }
    }
}

namespace BDEditor.join
{
    public static class ManagerForm
    {
        /// <summary>
        /// The assets file of an install folder.
        /// </summary>
        public static string GetAssetsFileName(string installDir)
        {
            return installDir + "assets\\assets.xml";
        }
    }
}
