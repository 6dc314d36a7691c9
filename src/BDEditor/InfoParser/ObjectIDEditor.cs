/*
 * Language editor for the property grid: it asks for modal editing and opens a
 * LanguageSelectionForm seeded with the current value, returning the form's Language on OK.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace BDEditor.InfoParser
{
    public class ObjectIDEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            LanguageSelectionForm lsf = new LanguageSelectionForm();
            // The cast lets null through but throws for any value that is not a string.
            if (lsf.ShowDialog((string)value) == System.Windows.Forms.DialogResult.OK)
            {
                value = lsf.Language;
            }
            // The base UITypeEditor returns value as given, so a cancelled dialog keeps the
            // original value.
            return base.EditValue(context, provider, value);
        }


        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return base.GetEditStyle(context);
        }
    }
}
