/*
 * Describes a PES graphic stream, adding to GraphicInfo a file size, BDN source name and hash,
 * resolution, and start and end times in both drop-frame and non-drop-frame forms. Every string
 * field starts as an empty string and the size as 0, so getters return those rather than null
 * before they are set. Drop-frame times sit just below their non-drop partners in order (208/210,
 * 218/220). All values are read-only text with no conversion, except FileSize.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class PESInfo : GraphicInfo
    {
        private string m_bdnOriginal = "";
        private string m_bdnHash = "";
        private long m_fileSize = 0;
        private string m_startTime = "";
        private string m_endTime = "";
        private string m_startTimeDrop = "";
        private string m_endTimeDrop = "";

        private string m_resolution = "";

        /// <summary>
        /// Stored as a long starting at 0; the getter formats its digits with
        /// Utils.StringUtils.SepareteStr, and the setter's long.Parse throws on null or non-numeric
        /// text.
        /// </summary>
        [Description(""), DisplayName("File Size"), ReadOnly(true), CategoryAttribute("Asset"), PropertyOrder(60)]
        public string FileSize
        {
            get { return Utils.StringUtils.SepareteStr(m_fileSize.ToString()); }
            set { m_fileSize = long.Parse(value); }
        }

        [ReadOnly(true), DisplayName("BDNOriginal"), Category("Asset"), PropertyOrder(100)]
        public string BDNOriginal
        {
            get { return m_bdnOriginal; }
            set { m_bdnOriginal = value; }
        }

        [ReadOnly(true), DisplayName("BDNHash"), Category("Asset"), PropertyOrder(110)]
        public string BDNHash
        {
            get { return m_bdnHash; }
            set { m_bdnHash = value; }
        }
        /// <summary>
        /// Order 180 is also the number of the inherited Framerate in the same category.
        /// </summary>
        [Description(""), DisplayName("Resolution"), ReadOnly(true), CategoryAttribute("Properties"), PropertyOrder(180)]
        public string Resolution
        {
            get { return m_resolution; }
            set { m_resolution = value; }
        }

        #region "Start Time"
        [Description(""), DisplayName("Start Time (Drop Frame)"), ReadOnly(true), CategoryAttribute("Properties"), PropertyOrder(208)]
        public string StartTimeDrop
        {
            get { return m_startTimeDrop; }
            set { m_startTimeDrop = value; }
        }

        /// <summary>
        /// Hides GraphicInfo.StartTime: each class keeps its own m_startTime, so a value set
        /// through a GraphicInfo reference is not returned here, and the reverse also holds.
        /// </summary>
        [Description(""), DisplayName("Start Time (Non Drop Frame)"), ReadOnly(true), CategoryAttribute("Properties"), PropertyOrder(210)]
        public string StartTime
        {
            get { return m_startTime; }
            set { m_startTime = value; }
        }
        #endregion


        #region "end time"
        [Description(""), DisplayName("End Time (Drop Frame)"), ReadOnly(true), CategoryAttribute("Properties"), PropertyOrder(218)]
        public string EndTimeDrop
        {
            get { return m_endTimeDrop; }
            set { m_endTimeDrop = value; }
        }

        [Description(""), DisplayName("End Time (Non Drop Frame)"), ReadOnly(true), CategoryAttribute("Properties"), PropertyOrder(220)]
        public string EndTime
        {
            get { return m_endTime; }
            set { m_endTime = value; }
        }
        #endregion
    }
}
