using System.Drawing;
using System.Windows.Forms;

namespace ObraRel
{
    /// <summary>
    /// Progress window shown over the main window while a package is exported.
    /// </summary>
    public class FormProgress : Form
    {
        public ProgressBar progressBarCurrent;

        public FormProgress()
        {
            this.progressBarCurrent = new ProgressBar();
            this.progressBarCurrent.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBarCurrent.Location = new Point(12, 12);
            this.progressBarCurrent.Name = "progressBarCurrent";
            this.progressBarCurrent.Size = new Size(360, 23);
            this.ClientSize = new Size(384, 47);
            this.Controls.Add(this.progressBarCurrent);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "FormProgress";
            this.Text = "Progress";
        }

        /// <summary>
        /// Lite mode: the current bar alone, in a window that offers no close button.
        /// </summary>
        public void SetLiteMode()
        {
            this.ControlBox = false;
            this.progressBarCurrent.Style = ProgressBarStyle.Continuous;
        }
    }
}
