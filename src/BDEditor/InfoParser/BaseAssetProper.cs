/*
 * Root of the asset property classes here: an editable Name and a read-only IsMuxed flag, both in
 * the Asset category, from which the other classes derive directly or through LanguageBaseProper.
 */
using Muxer.ObjectEditorAttributes;
using System;
using System.ComponentModel;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    [Serializable]
    public class BaseAssetProper : BDEditor.Properties.FilterablePropertyBaseInfo
    {
        private bool m_isMuxed;
        private string m_Name;

        [Description(""), DisplayName("Name"), ReadOnly(false), CategoryAttribute("Asset"), PropertyOrder(10)]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        /// <summary>
        /// Returning false makes component-model property descriptors treat Name as never needing
        /// serialization; [Serializable] binary serialization still writes m_Name.
        /// </summary>
        private bool ShouldSerializeName()
        {
            return false;
        }
        [Description(""), DisplayName("IsMuxed"), ReadOnly(true), PropertyOrder(170), CategoryAttribute("Asset")]
        public bool IsMuxed
        {
            get { return m_isMuxed; }
            set { m_isMuxed = value; }
        }
    }


}
