/*
 * A WinForms panel that stands for one VLElement on the structure editor canvas, showing the
 * element's text and letting the user drag it. The constructor links the panel and the element to
 * each other and hooks the mouse handlers. A left press starts a move, each mouse move shifts the
 * panel and writes its position plus the parent's scroll offsets back to the element, and the
 * release ends the move. SetPositions copies the element's bounds in, and setting Width picks the
 * font size used to paint the text.
 */
using BDEditor.Project;
using System.Drawing;
using System;
using System.Windows.Forms;

namespace BDEditor.StructureEditor
{
    public class STPanel : Panel
    {
        private string STText = "";
        private int DefaultFontSize = 7;
        public VLElement BaseElement = null;
        public BBProject Project = null;
        public mainForm form;

        public override string Text {
            get { return STText; }
            set { STText = value;
                if (tip1 != null){ tip1.RemoveAll(); tip1.SetToolTip(this, value); } }
        }
        /// <summary>
        /// Hides the base Width with new, so only code holding an STPanel reference, such as
        /// SetPositions, updates the font size. Widths of exactly 80, 120 or 170, or of 250 and
        /// above, match no branch and keep the previous size; 100 gives 7 and 200 gives 9.
        /// </summary>
        public new int Width { 
            get { return base.Width; }
            set { base.Width = value;
                if (Width > 50 && Width < 80)
                    DefaultFontSize = 6;
                else if (Width > 80 && Width < 120)
                    DefaultFontSize = 7;
                else if (Width > 120 && Width < 170)
                    DefaultFontSize = 8;
                else if (Width > 170 && Width < 250)
                    DefaultFontSize = 9;
                else if (Width <= 50)
                    DefaultFontSize = 5;
            }
        }

        /// <summary>
        /// Entering move mode saves the back colour in fillc, darkens the panel and raises
        /// OnSelect. Leaving move mode restores the saved colour.
        /// </summary>
        Boolean IsMoving { get { return moving; } set { moving = value; if (value) { fillc = this.BackColor; this.BackColor = SystemColors.ControlDark; Select(); } else this.BackColor = fillc; } }

        bool moving;
        int X, Y;

        private void STPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {               
                IsMoving = true;
                // The press point is in panel coordinates. Because the panel follows the cursor,
                // each later offset from this point is the shift since the last move.
                X = e.X;
                Y = e.Y;
            }
            if (e.Button == MouseButtons.Right)
            {
                Select();
            }
        }

        private void STPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                IsMoving = false;

            if (isDragged)
            {
                isDragged = false;
            }
        }

        int oldcx, oldcy, oldx, oldy;
        Boolean isDragged = false;

        private void STPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMoving)
            {
                Panel panel = (Panel)Parent;
                int dx = e.X - X;
                int dy = e.Y - Y;
                // The first move of a drag stores the start positions of both the panel and the
                // element.
                if (!isDragged)
                {
                    oldx = Left;
                    oldy = Top;
                    oldcx = BaseElement.Left;
                    oldcy = BaseElement.Top;
                    isDragged = true;
                }
                Left += dx;
                Top += dy;
                // The element keeps canvas coordinates, so the parent's scroll offsets are added:
                // Left 30 with a horizontal scroll of 100 stores 130.
                BaseElement.Left = Left + panel.HorizontalScroll.Value;
                BaseElement.Top = Top + panel.VerticalScroll.Value;
                this.Parent.Refresh();
            }
            // The tooltip is created lazily on the first mouse move. Until then the Text setter
            // only stores the text.
            if (tip1 == null)
            {
                tip1 = new ToolTip();
                tip1.RemoveAll();
                tip1.SetToolTip(this, STText);
            }
        }

        public delegate void OnSelectEvent(STPanel panelView);
        public OnSelectEvent OnSelect;
        ToolTip tip1;

        private void STPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Does not focus the control; it only notifies the OnSelect subscriber, if there is one.
        /// </summary>
        public void Select()
        {
            if (OnSelect != null)
                OnSelect(this);
        }
        public void Deselect()
        {
            this.Refresh();
        }

        public STPanel(VLElement BaseElement, BBProject Project,mainForm form)
        {
            this.BaseElement = BaseElement;
            this.Project = Project;
            this.form = form;
            this.Tag = BaseElement;
            // Tag and SetPanel let code reach the element from the panel and the panel from the
            // element.
            BaseElement.SetPanel(this);

            this.MouseDown += STPanel_MouseDown;
            this.MouseUp += STPanel_MouseUp;
            this.MouseMove += STPanel_MouseMove;
            fillc = this.BackColor;
            this.BackgroundImageLayout = ImageLayout.Stretch;
        }


        public void SetPositions(VLElement element)
        {
            this.Top = element.Top;
            this.Left = element.Left;
            Width = element.Width;
            this.Height = element.Height;
        }

        Color fillc;

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
            // Draws the text over the background at x 2 and y at half the font size, using integer
            // division, so a size of 7 gives a y of 3.
            pevent.Graphics.DrawString(STText, new Font(FontFamily.GenericSansSerif,DefaultFontSize), Brushes.Black, 2, DefaultFontSize/2);
        }
    }
}
