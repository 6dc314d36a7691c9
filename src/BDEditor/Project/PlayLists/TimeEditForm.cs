using System;
using System.Windows.Forms;
using BDEditor.Utils;

namespace BDEditor.Project.PlayLists
{
    /// <summary>
    /// Modal editor for a time code (hh:mm:ss:ff at the given frame rate); for a play mark it also
    /// picks the play item the mark refers to.
    /// </summary>
    public class TimeEditForm : Form
    {
        private readonly TextBox m_time = new TextBox();
        private readonly ComboBox m_playItems = new ComboBox();
        private int m_frameRate;

        public string Time;

        public TimeEditForm()
        {
            Text = "Time";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(240, 110);
            m_time.SetBounds(10, 10, 220, 20);
            m_playItems.SetBounds(10, 40, 220, 20);
            m_playItems.DropDownStyle = ComboBoxStyle.DropDownList;
            Button ok = new Button { Text = "OK" };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.SetBounds(70, 75, 75, 25);
            cancel.SetBounds(155, 75, 75, 25);
            ok.Click += delegate
            {
                if (Times.CheckFrameStringFormat(m_time.Text, m_frameRate))
                {
                    Time = m_time.Text;
                    DialogResult = DialogResult.OK;
                }
            };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { m_time, m_playItems, ok, cancel });
        }

        /// <summary>
        /// Shows the editor filled with time; refToPI and playList fill the play item list when
        /// showPlayItems is set.
        /// </summary>
        public DialogResult ShowDialog(string time, int frameRate, int refToPI, PlayList playList, bool showPlayItems)
        {
            m_frameRate = frameRate;
            Time = time;
            m_time.Text = time;
            m_playItems.Items.Clear();
            if (showPlayItems && playList != null && playList.PlayItems != null)
            {
                for (int i = 0; i < playList.PlayItems.Length; i++)
                    m_playItems.Items.Add(playList.PlayItems[i].PlayItemID.ToString());
                if (refToPI >= 0 && refToPI < m_playItems.Items.Count)
                    m_playItems.SelectedIndex = refToPI;
            }
            m_playItems.Visible = m_playItems.Items.Count > 0;
            return ShowDialog();
        }

        /// <summary>
        /// Index of the chosen play item, -1 when none is chosen.
        /// </summary>
        public int GetRefToPI()
        {
            return m_playItems.SelectedIndex;
        }
    }
}
