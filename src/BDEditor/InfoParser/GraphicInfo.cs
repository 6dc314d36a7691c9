/*
 * Describes a graphic stream asset: file name and type under Asset, and frame rate, duration,
 * real-time duration and start time under Properties, all read-only strings added to the inherited
 * Language. Each property is a plain get/set over its own field with no conversion. None of them
 * is virtual, so when a subclass redeclares one with its own field, which value a caller reads
 * depends on the reference type it uses.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    [Serializable]
    public class GraphicInfo : LanguageBaseProper
    {
        private string m_fileName;
        private string m_type;
        private string m_durationPTS;
        private string m_startTime;
        private string m_language;

        [CategoryAttribute("Asset"), ReadOnly(true), DisplayName("FileName"), Description(""), PropertyOrder(40)]
        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        [CategoryAttribute("Asset"), Description(""), DisplayName("Type"), ReadOnly(true), PropertyOrder(50)]
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        private string _framerate;
        [ReadOnly(true), DisplayName("Frame Rate"), Description(""), CategoryAttribute("Properties"), PropertyOrder(180)]
        public string Framerate
        {
            get { return _framerate; }
            set { _framerate = value; }
        }

        #region "duration"
        private string _duration;
        [Description(""), DisplayName("Duration"), ReadOnly(true), CategoryAttribute("Properties"), PropertyOrder(190)]
        public string Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }
        #endregion

        /// <summary>
        /// The plain and real-time durations are separate strings with separate fields; neither is
        /// computed from the other.
        /// </summary>
        [Description(""), DisplayName("Duration (Real time)"), ReadOnly(true), CategoryAttribute("Properties"), PropertyOrder(200)]
        public string DurationPTS
        {
            get { return m_durationPTS; }
            set { m_durationPTS = value; }
        }

        /// <summary>
        /// PESInfo redeclares StartTime with its own field, so a value set through a PESInfo
        /// reference is not seen through a GraphicInfo reference.
        /// </summary>
        [Description(""), DisplayName("Start Time"), ReadOnly(true), CategoryAttribute("Properties"), PropertyOrder(210)]
        public string StartTime
        {
            get { return m_startTime; }
            set { m_startTime = value; }
        }
    }
}
