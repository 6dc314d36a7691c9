using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using BDEditor;
using Microsoft.Win32;
using Xunit;

namespace ObraRel.Tests
{
    // Map files of one stream and the package export from the program's own start: the form shown
    // with its arguments, as Program.Main shows it after a granted licence; the form's start timer
    // reads the arguments.
    public class FormJobTests
    {
        static readonly string Code = (DateTime.Today.Month * DateTime.Today.Day * 769).ToString();

        static string TempFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "formjob-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Shows the form and pumps its events until it closes: under Mono, Application.Run may miss the
        // quit that the form posts between its DoEvents loops. user, if given, ticks as the user.
        static void Run(FormSTMMain form, EventHandler user = null)
        {
            var timer = new Timer { Interval = 100 };
            if (user != null)
                timer.Tick += user;
            timer.Start();
            try
            {
                form.Show();
                var watch = Stopwatch.StartNew();
                while (!form.IsDisposed && watch.ElapsedMilliseconds < 60000)
                    Application.DoEvents();
                Assert.True(form.IsDisposed);
            }
            finally
            {
                timer.Dispose();
                form.Dispose();
            }
        }

        [Fact]
        public void MapFilesForOneStreamReachTheCache()
        {
            string dir = TempFolder();
            try
            {
                string file = Path.Combine(dir, "avc.264");
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "streams", "avc.264"), file);
                MESManager.MESManager.TempDir = Path.Combine(dir, "cache");

                Run(new FormSTMMain(new[] { file, Code, "4242" }));

                string mom = MESManager.MESManager.GetMOMFileName(file);
                Assert.True(File.Exists(mom));
                Assert.True(File.Exists(MESManager.MESManager.GetMESFileName(file)));
                byte[] bytes = File.ReadAllBytes(mom);
                Assert.Equal(16, (bytes.Length - 7) / 25);
                Assert.Equal(131070, ((long)bytes[7 + 19] << 32) | BitConverter.ToUInt32(bytes, 7 + 20));
            }
            finally
            {
                MESManager.MESManager.TempDir = null;
                Directory.Delete(dir, true);
            }
        }

        // Refused: an .xml input, or a wrong day's code; the program ends, leaving no map or log file.
        [Theory]
        [InlineData("db.xml", true)]
        [InlineData("avc.264", false)]
        public void ARefusedLineEndsWithoutOutput(string name, bool rightCode)
        {
            string dir = TempFolder();
            try
            {
                string file = Path.Combine(dir, name);
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "streams", "avc.264"), file);
                MESManager.MESManager.TempDir = Path.Combine(dir, "cache");

                Run(new FormSTMMain(new[] { file, rightCode ? Code : "0", "4243" }));

                Assert.False(File.Exists(MESManager.MESManager.GetMOMFileName(file)));
                Assert.Equal(new[] { file }, Directory.GetFileSystemEntries(dir));
            }
            finally
            {
                MESManager.MESManager.TempDir = null;
                Directory.Delete(dir, true);
                using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\FormSTM\STM\mFormModel", true))
                    key?.DeleteValue("LAst4243", false);
            }
        }

        [Fact]
        public void DiscMasterPackageFromTheConfirmedDialog()
        {
            string dir = TempFolder();
            try
            {
                string disc = Path.Combine(dir, "disc"), package = Path.Combine(dir, "package");
                string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "disc");
                foreach (string name in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                {
                    string copy = disc + name.Substring(source.Length);
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(name, copy);
                }
                Directory.CreateDirectory(package);
                bool confirmed = false;

                // The user: fills the dialog's volume label and clicks OK, then acknowledges the message box.
                Run(new FormSTMMain(new[] { "encrypt", Code, "4242", disc, package }), (s, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        var dialog = open as FormBDCMF;
                        if (dialog != null && open.Visible && !confirmed)
                        {
                            confirmed = true;
                            dialog.textBox_volume.Text = "1316";
                            ((Button)dialog.AcceptButton).PerformClick();
                        }
                        else if (dialog == null && open.Modal && open.Visible)
                            open.Close();
                    }
                });

                Assert.True(confirmed);
                FileInfo[] files = new DirectoryInfo(package).GetFiles("*", SearchOption.AllDirectories);
                FileInfo image = files.OrderByDescending(f => f.Length).First();
                string hash;
                using (SHA1 sha1 = SHA1.Create())
                    hash = BitConverter.ToString(sha1.ComputeHash(File.ReadAllBytes(image.FullName))).Replace("-", "");
                Assert.Contains(files, f => f.Length < 1000000 && File.ReadAllText(f.FullName).Contains("<promiselist") && File.ReadAllText(f.FullName).Contains(hash));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
