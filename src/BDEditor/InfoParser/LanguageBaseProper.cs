/*
 * Adds an editable Language, shown first in Properties at order 5 and edited through
 * ObjectIDEditor.
 */
using Muxer.ObjectEditorAttributes;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    [Serializable]
    public class LanguageBaseProper : BaseAssetProper
    {
        private string m_language;

        [Description(""), DisplayName("Language"), ReadOnly(false), PropertyOrder(5), CategoryAttribute("Properties"), Editor(typeof(ObjectIDEditor), typeof(UITypeEditor))]
        public string Language
        {
            get { return m_language; }
            set { m_language = value; }
        }

        /// <summary>
        /// Read by the component model like ShouldSerializeName in the base; false means Language
        /// never counts as needing serialization there.
        /// </summary>
        private bool ShouldSerializeLanguage()
        {
            return false;
        }

    }


}
