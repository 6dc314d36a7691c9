/*
 * Describes one media asset file as a BBFolder subtype. Timing values, the M2TS file name and the
 * PID are plain public fields. Name, file name, size and the muxed flag are exposed as read-only
 * grid properties under the Asset category.
 */
using System;
using System.ComponentModel;
using BDEditor.Project.Element;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.Project.Data
{
    [Serializable]
    [TypeConverter(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class BBFile : BBFolder
    {
        public long         Duration;
        public long         StartTime;
        public string       M2TSFileName;
        public int          PID;
        private string      m_fileName;
        private string      m_name;
        private bool        m_isMuxed;
        private long        m_fileSize;

        /// <summary>
        /// Returns an empty string, so any list or tree that falls back on ToString for its text
        /// shows this object with a blank label.
        /// </summary>
        public override string ToString() { return ""; }

        /// <summary>
        /// ReadOnly(true) only blocks editing in the property grid; code can still assign through
        /// the setter.
        /// </summary>
        [ReadOnly(true)]
        [Category("Asset")]
        [DisplayName("Name")]
        [PropertyOrder(10)]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        [ReadOnly(true)]
        [Category("Asset")]
        [DisplayName("FileName")]
        [PropertyOrder(20)]
        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        [DisplayName("File Size")]
        [ReadOnly(true)]
        [Category("Asset")]
        [PropertyOrder(30)]
        public long FileSize
        {
            get { return m_fileSize; }
            set { m_fileSize = value; }
        }

        [ReadOnly(true)]
        [Category("Asset")]
        [PropertyOrder(40)]
        [DisplayName("IsMuxed")]
        public bool IsMuxed
        {
            get { return m_isMuxed; }
            set { m_isMuxed = value; }
        }
    }
}
