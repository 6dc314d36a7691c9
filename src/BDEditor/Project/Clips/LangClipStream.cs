/*
 * Extends a clip stream with a language code that is edited through a modal picker in the property
 * grid. Choosing a language in the picker also writes it to the stream's audio or PES asset in the
 * project, so the stream and its asset change together. Clone and ToClipStreamIES copy the
 * stream's values, language included, into new objects attached to the same project.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml.Serialization;
using BDEditor.Project.Data;
using Muxer.ObjectEditorAttributes;
using BDEditor.Project.Element;
using BDEditor.Utils;

namespace BDEditor.Project.Clips
{
    [Serializable, TypeConverter(typeof(PropertySorter))]
    public class LangClipStream : ClipStream
    {
        #region LanguageEditing
        private string m_language;

        [Description(""), DisplayName("Language"), ReadOnly(false), PropertyOrder(70),
            Editor(typeof(ObjectIDEditor), typeof(UITypeEditor)), Category("Stream Properties")]
        public string Language
        {
            get { return m_language; }
            set { m_language = value; }
        }

        private bool ShouldSerializeLanguage()
        {
            return false;
        }
        /// <summary>
        /// Hides ClipStream.Clone rather than overriding it, so the copy produced depends on the
        /// static type: called through a ClipStream reference, it returns a plain ClipStream
        /// without Language.
        /// </summary>
        public LangClipStream Clone()
        {
            //Create a new Stream element with properties copied over
            LangClipStream retVal = new LangClipStream()
            {
                Asset = Asset,
                Cut = Cut,
                DurationPTS = DurationPTS,
                EmptyStream = EmptyStream,
                ID = ID,
                Language = Language,
                LinkDataID = LinkDataID,
                Name = Name,
                Offset = Offset,
                PID = PID
            };
            retVal.SetProject(GetProject());
            retVal.Type = Type;
            return retVal;
        }

        /// <summary>
        /// Modal editor for Language, which the property grid uses through the Editor attribute.
        /// </summary>
        public class ObjectIDEditor : UITypeEditor
        {
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                //Fill with options
                LanguageSelectionForm form = new LanguageSelectionForm();
                // The dialog starts from the current value; on cancel, value stays as it was and
                // is passed on unchanged.
                if (form.ShowDialog((string)value) == DialogResult.OK)
                {
                    value = form.Language;

                    //Set asset language as well
                    if (context.Instance is ClipStream)
                    {
                        ClipStream clipStream = (ClipStream)context.Instance;

                        // The asset is looked up by Asset.ID, first as audio and, only when that
                        // finds nothing, as PES; without a project or an asset, only the property
                        // itself changes.
                        if ((clipStream.GetProject() != null) && (clipStream.Asset != null))
                        {
                            AudioFile audio = clipStream.GetProject().Assets.GetAudio(clipStream.Asset.ID);
                            if (audio != null)
                            {
                                audio.Language = form.Language;
                            }
                            else
                            {
                                PESFile PES = clipStream.GetProject().Assets.GetPES(clipStream.Asset.ID);
                                if (PES != null)
                                {
                                    PES.Language = form.Language;
                                }
                            }
                        }
                    }
                }
                // UITypeEditor.EditValue returns the value it is given, so this hands back either
                // the chosen language or the unchanged one.
                return base.EditValue(context, provider, value);
            }

            /// <summary>
            /// Modal whenever a context is supplied, which makes the grid show a button that opens
            /// the dialog; otherwise the base style applies.
            /// </summary>
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                if (context != null)
                    return UITypeEditorEditStyle.Modal;
                else
                    return base.GetEditStyle(context);
            }
        }
        #endregion
        /// <summary>
        /// Builds the IES variant with the same values; because ClipStreamIES hides DurationPTS,
        /// the initializer's DurationPTS goes into that type's own field.
        /// </summary>
        public ClipStreamIES ToClipStreamIES()
        {
            //Create a new Stream element with properties copied over
            ClipStreamIES retVal = new ClipStreamIES()
            {
                Asset = Asset,
                Cut = Cut,
                DurationPTS = DurationPTS,
                EmptyStream = EmptyStream,
                ID = ID,
                Language = Language,
                LinkDataID = LinkDataID,
                Name = Name,
                Offset = Offset,
                PID = PID
            };
            retVal.SetProject(GetProject());
            retVal.Type = Type;
            return retVal;
        }
    }
}
