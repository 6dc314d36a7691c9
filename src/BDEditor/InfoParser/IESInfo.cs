/*
 * IES graphic properties: adds a file size and hides the two inherited durations from the grid.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class IESInfo:GraphicInfo
    {
        private long m_fileSize;

        private string m_duration;

        private string m_durationPTS;

        [Description(""), DisplayName("File Size"), ReadOnly(true), CategoryAttribute("Asset"), PropertyOrder(60)]
        public string FileSize
        {
            get { return Utils.StringUtils.SepareteStr(m_fileSize.ToString()); }
            // long.Parse throws on null, non-numeric or out-of-range text, leaving the previous
            // size in place.
            set { m_fileSize = long.Parse(value); }
        }

        /// <summary>
        /// Redeclares the non-virtual base property with its own field, so a value set through a
        /// GraphicInfo reference lands in the base field instead of this one.
        /// </summary>
        [Browsable(false)]
        public string Duration
        {
            get { return m_duration; }
            set { m_duration = value; }
        }

        [Browsable(false)]
        public string DurationPTS
        {
            get { return m_durationPTS; }
            set { m_durationPTS = value; }
        }
    }
}
