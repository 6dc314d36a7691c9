using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Muxer;
using Muxer.TransportStream;
using MESManager;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace BDEditor
{
    public partial class mainForm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public mainForm()
		{
            this.isInitialized = false;
            string text = null;
			RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Sony Creative Software\\ScenaristBD\\BDAuthor\\5.0", false);

			if (registryKey != null)
			{
                int num = mainForm.GetInstallLayout("SOFTWARE\\Sony Creative Software\\ScenaristBD\\BDAuthor\\5.0");
                if (num == 1)
                {
                    text = registryKey.GetValue("InstallDir").ToString();
                    BDEditor.Constants.Constants.EXPORTEDBD = text;
                    BDEditor.Constants.Constants.IMAGEBASE = text;
                }
                else if (num == 2)
                {
                    text = registryKey.GetValue("InstallDir") + "MemberApp\\0\\";
                    if (File.Exists(text + "BDAuthor.exe") == false || Warning.Assert(Warning.DIRECT_LAUNCH_FORBIDDEN) == false)
                    {
                        text = null;
                    }
                    else
                    {
                        BDEditor.Constants.Constants.EXPORTEDBD = text;
                        BDEditor.Constants.Constants.IMAGEBASE = text;
                    }
                }
			}
			
			if (text == null)
			{
                if (DeriveLocale.getLanguage().Equals("fr"))
                {
                    MessageBox.Show(BDEditor.Constants.Constants.CAUSEOFERROR_FRENCH + "\n\n" + BDEditor.Constants.Constants.RESOLUTION_FRENCH, BDEditor.Constants.Constants.TITLEOFERROR_FRENCH, MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    Environment.Exit(-2);
                }
                else if (DeriveLocale.getLanguage().Equals("ja"))
                {
                    MessageBox.Show(BDEditor.Constants.Constants.CAUSEOFERROR_JAPANESE + "\n\n" + BDEditor.Constants.Constants.RESOLUTION_JAPANESE, BDEditor.Constants.Constants.TITLEOFERROR_JAPANESE, MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    Environment.Exit(-2);
                }
                else
                {
                    MessageBox.Show(BDEditor.Constants.Constants.CAUSEOFERROR + "\n\n" + BDEditor.Constants.Constants.RESOLUTION, BDEditor.Constants.Constants.TITLEOFERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    Environment.Exit(-2);
                }
			}
            MySettings.Default.MemoryStorage = false;
            if (MySettings.Default.AuthoringFormatMemoryStorage == false && MySettings.Default.AuthoringFormat == 0)
            {
                MySettings.Default.AuthoringFormat = 1;
            }
            MySettings.Default.IsUDF25Launch = false;
            MySettings.Default.AuthoringForBD = true;
            MySettings.Default.IsUltraHDLaunch = false;
            MySettings.Default.AuthoringForUltraHD = false;
            MySettings.Default.IsDVDLaunch = false;
            MySettings.Default.AuthoringForDVD = false;
            MySettings.Default.IsStandardBDLaunch = false;
            MySettings.Default.AuthoringForStandardBD = false;
            if (MySettings.Default.AuthoringFormatMemoryStorage != false)
            {
                if (MySettings.Default.AuthoringFormat == 1 || MySettings.Default.AuthoringFormat == 2)
                {
                    MySettings.Default.IsStandardBDLaunch = true;
                    MySettings.Default.AuthoringForStandardBD = true;
                }
                else if (MySettings.Default.AuthoringFormat == 3)
                {
                    MySettings.Default.IsUDF25Launch = true;
                    MySettings.Default.AuthoringForBD = false;
                    MySettings.Default.IsUltraHDLaunch = true;
                    MySettings.Default.AuthoringForUltraHD = true;
                }
                else if (MySettings.Default.AuthoringFormat == 4 || MySettings.Default.AuthoringFormat == 5)
                {
                    MySettings.Default.IsDVDLaunch = true;
                    MySettings.Default.AuthoringForDVD = true;
                }
            }

			this.photobackup.path = @text + "img\\defaut_photo.png";
			this.segmentbackup.path = @text + "img\\plus_lineart.gif";
			this.timelinebackup.path = @text + "img\\skins\\default.png";
            this.soundbackup.path = @"assets/images/Audio_icon.jpg";
			string aFilename = join.ManagerForm.GetAssetsFileName(text);
			this.assetsManager = new assetManagerForm(aFilename);
			this.photoVersion = this.photobackup.version;
			this.segmentVersion = this.segmentbackup.version;
			this.timelineVersion = this.timelinebackup.version;
			this.frenchCulture = new CultureInfo("fr-FR");

            this.saveUltraHDProjectDialog = new SaveFileDialog();
            this.saveUltraHDProjectDialog.DefaultExt = ResourceStrings.Get(35);
            this.saveUltraHDProjectDialog.Filter = "ultra HD Blu-ray project |*" + ResourceStrings.Get(35); 
            this.saveUltraHDProjectDialog.Title = ResourceStrings.Get(45);
            this.saveUltraHDProjectDialog.RestoreDirectory = true;
            this.saveUltraHDProjectDialog.CheckPathExists = true;

            this.saveBDProjectDialog = new SaveFileDialog();
            this.saveBDProjectDialog.DefaultExt = ResourceStrings.Get(49);
            this.saveBDProjectDialog.Filter = "Blu-ray project |*" + ResourceStrings.Get(49);
            this.saveBDProjectDialog.Title = ResourceStrings.Get(63);
            this.saveBDProjectDialog.RestoreDirectory = true;
            this.saveBDProjectDialog.CheckPathExists = true;
		}
	}
}
