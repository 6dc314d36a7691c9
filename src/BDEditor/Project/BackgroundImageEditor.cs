/*
 * Paints a small preview of a bitmap property value inside a property grid cell, and draws a red
 * cross when the value is null. GetPaintValueSupported turns the preview on, and GetEditStyle
 * reports a modal editor whenever a descriptor context is given.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Drawing;
using System.Windows.Forms;

namespace BDEditor.Project
{
    public class BackgroundImageEditor : System.Drawing.Design.UITypeEditor
    {
        #region UITypeEditor members

        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            
            // The scratch bitmap is one pixel smaller than the cell and is drawn at a one-pixel
            // offset, so a 20x14 cell gets a 19x13 image.
            Bitmap bmp = new Bitmap(e.Bounds.Width - 1, e.Bounds.Height - 1);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.White);
            if (e.Value != null)
            {
                // The cast assumes the property holds a Bitmap, which is scaled to fit one pixel
                // inside the scratch bitmap.
                g.DrawImage((Bitmap)e.Value, new Rectangle(0, 0, e.Bounds.Width-2, e.Bounds.Height-2));
                e.Graphics.DrawImage(bmp, e.Bounds.Left + 1, e.Bounds.Top + 1);
            }
            else
            {
                g.DrawLine(new Pen(Color.Red), 0, 0, bmp.Width - 1, bmp.Height - 1);
                g.DrawLine(new Pen(Color.Red), bmp.Width - 1, 0, 0, bmp.Height - 1);
                e.Graphics.DrawImage(bmp, e.Bounds.Left + 1, e.Bounds.Top + 1);
            }
        }
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            return null; 
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            if (context != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return base.GetEditStyle(context);
        }

        #endregion
    }
}
