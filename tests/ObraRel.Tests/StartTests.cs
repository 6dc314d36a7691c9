using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ObraRel.Tests
{
    public class StartTests
    {
        [Fact]
        public void LicenceGateRefusesWithoutLicence()
        {
            var program = typeof(FormSTMMain).Assembly.GetType("ObraRel.Program", true);
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(program));
        }

        [Fact]
        public void WindowOpensAndLogLineReachesListAndLogFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var form = new FormSTMMain(new[] { Path.Combine(dir, "project.xml") });
            try
            {
                form.Show();
                Application.DoEvents();
                Assert.True(form.Controls["groupBox2"].Visible);
                Assert.True(form.Controls["groupBox2"].Controls["buttonCancel"].Visible);
                Assert.NotNull(form.Controls["groupBox2"].Controls["progressBar2"]);
                var list = (ListView)form.Controls["listView1"];
                Assert.Equal(4, list.SmallImageList.Images.Count);

                typeof(FormSTMMain).GetMethod("Log", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { 3, "start line", 255, 0, 0, true, true });

                Assert.Single(list.Items);
                Assert.EndsWith(": start line", list.Items[0].Text);
                Assert.Contains("[Error] ", File.ReadAllText(Path.Combine(dir, "log.txt")));
                Assert.Contains(": start line", File.ReadAllText(Path.Combine(dir, "log.txt")));
            }
            finally
            {
                form.Dispose();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void WrongDailyCodeAbortsSavesHidAndCloses()
        {
            var dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var hid = new Random().Next(1000000, 9999999);
            var form = new FormSTMMain(new[] { Path.Combine(dir, "db.xml"), Path.Combine(dir, "out"), "0", hid.ToString() });
            try
            {
                // Pumps the events itself: under Mono, Application.Run misses the quit that Abort
                // posts between its DoEvents loops.
                form.Show();
                var watch = Stopwatch.StartNew();
                while (!form.IsDisposed && watch.ElapsedMilliseconds < 20000)
                    Application.DoEvents();
                Assert.True(form.IsDisposed);
                using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\FormSTM\STM\mFormModel", true))
                {
                    Assert.Equal(hid, key.GetValue("LAst" + hid));
                    key.DeleteValue("LAst" + hid);
                }
                Assert.False(Directory.Exists(Path.Combine(dir, "out")));
            }
            finally
            {
                form.Dispose();
                Directory.Delete(dir, true);
            }
        }
    }
}
