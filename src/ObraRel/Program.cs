/*
 * Starts the WinForms application: it sets visual-style defaults, then validates the license
 * through the provider named on Program, which throws on failure, then runs FormSTMMain with the
 * command-line arguments.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ObraRel
{
    [LicenseProviderAttribute(typeof(ThinAppLicenseProvider))]
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] c)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            LicenseManager.Validate(typeof(Program));

            Application.Run(new FormSTMMain(c));
        }
    }
}
