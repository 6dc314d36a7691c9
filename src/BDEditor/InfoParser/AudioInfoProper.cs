/*
 * Holds an audio asset's read-only details (bit rate, sampling frequency, channel count and
 * layout, frame rate and two durations) as plain strings in the Properties category, alongside the
 * Language, Name and IsMuxed it inherits. Values are set from outside and returned unchanged;
 * nothing here parses or checks them.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class AudioInfoProper : LanguageBaseProper
    {
        [Description(""), CategoryAttribute("Properties"), DisplayName("Bit Rate"), ReadOnly(true), PropertyOrder(10)]
        public string Bitrate
        {
            get;
            set;
        }

        [ReadOnly(true), DisplayName("Sampling Frequency"), Description(""), PropertyOrder(20), CategoryAttribute("Properties")]
        public string Frequency
        {
            get;
            set;
        }

        /// <summary>
        /// Shown as "Number Of Channels"; the channel layout is the separate Channels string.
        /// </summary>
        [Description(""), CategoryAttribute("Properties"), DisplayName("Number Of Channels"), ReadOnly(true), PropertyOrder(30)]
        public string System
        {
            get;
            set;
        }

        [Description(""), ReadOnly(true), DisplayName("Channels Arrangement"), PropertyOrder(50), CategoryAttribute("Properties")]
        public string Channels
        {
            get;
            set;
        }
        /// <summary>
        /// Declared after Channels, but its PropertyOrder of 35 puts it between Number Of Channels
        /// (30) and Duration (40).
        /// </summary>
        [Description(""), ReadOnly(true), DisplayName("Frame Rate"), PropertyOrder(35), CategoryAttribute("Properties")]
        public string Framerate
        {
            get;
            set;
        }

        [Description(""), DisplayName("Duration (Non Drop Frame)"), ReadOnly(true), PropertyOrder(40), CategoryAttribute("Properties")]
        public string Duration
        {
            get;
            set;
        }

        /// <summary>
        /// The non-drop and drop-frame durations are independent strings, and nothing keeps them in
        /// step.
        /// </summary>
        [Description(""), DisplayName("Duration (Drop Frame)"), ReadOnly(true), PropertyOrder(44), CategoryAttribute("Properties")]
        public string DurationDrop
        {
            get;
            set;
        }
    }
}
