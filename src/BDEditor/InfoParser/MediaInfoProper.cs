/*
 * Read-only property bags for media asset details: one for a video stream, one for an mlp1_info
 * audio stream, and two _mux subclasses that add where the stream sits inside an M2TS file. Every
 * class is tagged with the PropertySorter type converter, and every property carries Category,
 * DisplayName and PropertyOrder attributes, so a property editor groups the values under those
 * headings and is given a sort number for each. The classes only store text; nothing here parses
 * media or fills them in. The caller sets each value through the public setters, and any value
 * never set stays null.
 */
using Muxer.ObjectEditorAttributes;
using System;
using System.ComponentModel;
using System.IO;

namespace BDEditor.InfoParser
{
    /// <summary>
    /// Splits its values into two categories: stream details under "Properties" with orders 10 to
    /// 125, and file details under "Asset" with orders 230 to 260. The high Asset numbers mean
    /// that, when sorted by order, they come after every stream property.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class VideoInfoProper : BaseAssetProper
    {
        #region Attributes
        /// <summary>
        /// Every field is a string, even sizes, rates and times. The class does no conversion or
        /// checking, so the caller must format numbers and timecodes before assigning them.
        /// </summary>
        private string video_format;
        private string hsize;
        private string vsize;
        private string aspect_ratio;
        private string bitrate;
        private string framerate;
        /// <summary>
        /// The DisplayName attributes tell these apart: duration1 is shown as "Duration (Real
        /// Time)" and duration2 as plain "Duration". The class sets no link between them.
        /// </summary>
        private string duration1;
        private string duration2;
        /// <summary>
        /// Start and end times come as drop-frame and non-drop-frame pairs. The casing of the field
        /// names differs within each pair, so match by suffix, not by spelling.
        /// </summary>
        private string datastartNDF;
        private string dataStartDF;
        private string dataendNDF;
        private string dataEndDF;
        private string profile;
        private string level;
        private string progr_int;
        /// <summary>
        /// Holds the value exposed by the VT property. The field's capitalised name does not change
        /// its role as a private backing store.
        /// </summary>
        private string VideoType;
        private string type;
        private string format;
        private string path;
        private string size;
        /// <summary>
        /// Backs DurationFrames. It is declared last but displayed at order 87, right after the two
        /// duration values.
        /// </summary>
        private string dfr;
        #endregion

        /// <summary>
        /// ReadOnlyAttribute only tells designers and property grids not to let the user edit the
        /// value. The setter stays public, so code can still assign it. The same holds for every
        /// property in this document.
        /// </summary>
        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Video Format"),
        PropertyOrder(10)]
        public string Video_format
        {
            get
            {
                return video_format;
            }
            set
            {
                video_format = value;
            }
        }
        
        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Horizontal Size"),
        PropertyOrder(20)]
        public string H_size
        {
            get
            {
                return hsize;
            }
            set
            {
                hsize = value;
            }
        }

        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Vertical Size"),
        PropertyOrder(30)]
        public string V_size
        {
            get
            {
                return vsize;
            }
            set
            {
                vsize = value;
            }
        }

        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Aspect ratio"),
        PropertyOrder(40)]
        public string Aspect_ratio
        {
            get
            {
                return aspect_ratio;
            }
            set
            {
                aspect_ratio = value;
            }
        }

        /// <summary>
        /// Orders jump from 40 to 60 here, so a new property placed between Aspect_ratio and
        /// Bitrate can take 50 without renumbering the others.
        /// </summary>
        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Bit Rate"),
        PropertyOrder(60)]
        public string Bitrate
        {
            get
            {
                return bitrate;
            }
            set
            {
                bitrate = value;
            }
        }

        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Frame Rate"),
        PropertyOrder(70)]
        public string Frame_rate
        {
            get
            {
                return framerate;
            }
            set
            {
                framerate = value;
            }
        }

        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Duration (Real Time)"),
        PropertyOrder(80)]
        public string Duration1
        {
            get
            {
                return duration1;
            }
            set
            {
                duration1 = value;
            }
        }

        /// <summary>
        /// Order 85 puts this between Duration1 (80) and DurationFrames (87), so all three duration
        /// views sit together when sorted.
        /// </summary>
        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Duration"),
        PropertyOrder(85)]
        public string Duration2
        {
            get
            {
                return duration2;
            }
            set
            {
                duration2 = value;
            }
        }

        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Duration (Frames)"),
        PropertyOrder(87)]
        public string DurationFrames
        {
            get
            {
                return dfr;
            }
            set
            {
                dfr = value;
            }
        }

        /// <summary>
        /// Start times list drop-frame first (90) and then non-drop-frame (100). The end times
        /// follow the same pattern by number (110 and 120), even though they are declared in the
        /// opposite order below.
        /// </summary>
        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Data Start Time (Drop Frame)"),
        PropertyOrder(90)]
        public string Data_Start_DF
        {
            get
            {
                return dataStartDF;
            }
            set
            {
                dataStartDF = value;
            }
        }

        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Data Start Time (Non Drop Frame)"),
        PropertyOrder(100)]
        public string Data_start_NDF
        {
            get
            {
                return datastartNDF;
            }
            set
            {
                datastartNDF = value;
            }
        }

        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Data End Time (Non Drop Frame)"),
        PropertyOrder(120)]
        public string Data_End_NDF
        {
            get
            {
                return dataendNDF;
            }
            set
            {
                dataendNDF = value;
            }
        }

        /// <summary>
        /// Order 110 is lower than the 120 on Data_End_NDF declared just above. Any ordering by
        /// these numbers therefore shows this drop-frame end time before the non-drop-frame one,
        /// whatever the declaration order.
        /// </summary>
        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Data End Time (Drop Frame)"),
        PropertyOrder(110)]
        public string Data_End_DF
        {
            get
            {
                return dataEndDF;
            }
            set
            {
                dataEndDF = value;
            }
        }

        /// <summary>
        /// Profile, Level, Progr_int and VT use 122 to 125 to fit after the data end times (120)
        /// and before the Asset group (230). A new stream property must fit into that range or
        /// renumber its neighbours.
        /// </summary>
        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Profile"),
        PropertyOrder(122)]
        public string Profile
        {
            get
            {
                return profile;
            }
            set
            {
                profile = value;
            }
        }

        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Level"),
        PropertyOrder(123)]
        public string Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Progressive/Interlaced"),
        PropertyOrder(124)]
        public string Progr_int
        {
            get
            {
                return progr_int;
            }
            set
            {
                progr_int = value;
            }
        }

        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Video Type"),
        PropertyOrder(125)]
        public string VT
        {
            get
            {
                return VideoType;
            }
            set
            {
                VideoType = value;
            }
        }

        /// <summary>
        /// Type, Format, Path and Size reappear with the same names in mlp1_info, but there they
        /// sit under "Data" with orders 105 to 130. Code that reads these by name works on both
        /// classes.
        /// </summary>
        [ReadOnly(true)]
        [Category("Asset"),
        Description(""),
        DisplayName("Type"),
        PropertyOrder(230)]
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        [ReadOnly(true)]
        [Category("Asset"),
        Description(""),
        DisplayName("Format"),
        PropertyOrder(240)]
        public string Format
        {
            get
            {
                return format;
            }
            set
            {
                format = value;
            }
        }

        [ReadOnly(true)]
        [Category("Asset"),
        Description(""),
        DisplayName("File path"),
        PropertyOrder(250)]
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        [ReadOnly(true)]
        [Category("Asset"),
        Description(""),
        DisplayName("Size"),
        PropertyOrder(260)]
        public string Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }
    }

    /// <summary>
    /// Adds the stream's location within an M2TS file to everything mlp1_info carries. Its two
    /// properties go under "Asset", a category the base class does not use, so they show as a
    /// separate group.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class mlp1_info_mux : mlp1_info
    {
        private string filename;
        /// <summary>
        /// An int, so it reads 0 until assigned rather than null like the string values. No range
        /// is enforced.
        /// </summary>
        private int pid;

        [ReadOnly(true)]
        [Category("Asset"),
        Description(""),
        DisplayName("M2TS FileName"),
        PropertyOrder(180)]
        public string M2TSFileName
        {
            get
            {
                return filename;
            }
            set
            {
                filename = value;
            }
        }

        /// <summary>
        /// Returns whatever number was last assigned. Nothing here checks that it matches a stream
        /// actually present in the file named by M2TSFileName.
        /// </summary>
        [ReadOnly(true)]
        [Category("Asset"),
        Description(""),
        DisplayName("PID in M2TS"),
        PropertyOrder(190)]
        public int PID
        {
            get
            {
                return pid;
            }
            set
            {
                pid = value;
            }
        }
    }

    /// <summary>
    /// Audio stream details in three groups: decoder channel settings, LFE flags, duration and
    /// frame count under "Attribute" (10 to 100); one frame rate under "Properties" (85); and file
    /// details under "Data" (105 to 130). The language-related members, if any, come from
    /// LanguageBaseProper and are not declared here.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class mlp1_info : LanguageBaseProper
    {
        /// <summary>
        /// All strings and null until set. The class only stores what the caller provides and does
        /// not derive one value from another.
        /// </summary>
        private string Sampling_f;
        private string ch2mod;
        private string ch6mod;
        private string ch8mod;
        private string ch8ass;
        private string lfe6;
        private string lfe8;
        private string duration;
        private string frames;
        private string type;
        private string format;
        private string path;
        private string size;
        /// <summary>
        /// Declared after size, but shown at order 40 between Ch6_mod (30) and Ch8_mod (50). This
        /// keeps the 6-channel modifier and assignment next to each other.
        /// </summary>
        private string ch6ass;
        /// <summary>
        /// Backs Framerate, the only property of this class placed under "Properties" rather than
        /// "Attribute" or "Data".
        /// </summary>
        private string fr;

        [ReadOnly(true)]
        [Category("Attribute"),
        Description(""),
        DisplayName("Sampling frequency"),
        PropertyOrder(10)]
        public string Sampling_frequency
        {
            get
            {
                return Sampling_f;
            }
            set
            {
                Sampling_f = value;
            }
        }

        [ReadOnly(true)]
        [Category("Attribute"),
        Description(""),
        DisplayName("2ch decoder channel modifier"),
        PropertyOrder(20)]
        public string Ch2_mod
        {
            get
            {
                return ch2mod;
            }
            set
            {
                ch2mod = value;
            }
        }

        [ReadOnly(true)]
        [Category("Attribute"),
        Description(""),
        DisplayName("6ch decoder channel modifier"),
        PropertyOrder(30)]
        public string Ch6_mod
        {
            get
            {
                return ch6mod;
            }
            set
            {
                ch6mod = value;
            }
        }

        /// <summary>
        /// The 6-channel and 8-channel pairs follow the same pattern: modifier first, then
        /// assignment, with orders 30/40 and 50/60. The LFE flags follow at 70 and 80.
        /// </summary>
        [ReadOnly(true)]
        [Category("Attribute"),
        Description(""),
        DisplayName("6ch decoder channel assigment"),
        PropertyOrder(40)]
        public string Ch6_ass
        {
            get
            {
                return ch6ass;
            }
            set
            {
                ch6ass = value;
            }
        }

        [ReadOnly(true)]
        [Category("Attribute"),
        Description(""),
        DisplayName("8ch decoder channel modifier"),
        PropertyOrder(50)]
        public string Ch8_mod
        {
            get
            {
                return ch8mod;
            }
            set
            {
                ch8mod = value;
            }
        }

        [ReadOnly(true)]
        [Category("Attribute"),
        Description(""),
        DisplayName("8ch decoder channel assigment"),
        PropertyOrder(60)]
        public string Ch8_ass
        {
            get
            {
                return ch8ass;
            }
            set
            {
                ch8ass = value;
            }
        }

        [ReadOnly(true)]
        [Category("Attribute"),
        Description(""),
        DisplayName("6ch LFE"),
        PropertyOrder(70)]
        public string LFE6
        {
            get
            {
                return lfe6;
            }
            set
            {
                lfe6 = value;
            }
        }

        [ReadOnly(true)]
        [Category("Attribute"),
        Description(""),
        DisplayName("8ch LFE"),
        PropertyOrder(80)]
        public string LFE8
        {
            get
            {
                return lfe8;
            }
            set
            {
                lfe8 = value;
            }
        }

        /// <summary>
        /// Its order of 85 falls between LFE8 (80) and Duration (90). However, because its category
        /// differs, a category-grouped view shows it apart from those neighbours.
        /// </summary>
        [ReadOnly(true)]
        [Category("Properties"),
        Description(""),
        DisplayName("Frame Rate"),
        PropertyOrder(85)]
        public string Framerate
        {
            get
            {
                return fr;
            }
            set
            {
                fr = value;
            }
        }

        [ReadOnly(true)]
        [Category("Attribute"),
        Description(""),
        DisplayName("Duration"),
        PropertyOrder(90)]
        public string Duration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;
            }
        }

        [ReadOnly(true)]
        [Category("Attribute"),
        Description(""),
        DisplayName("Frames"),
        PropertyOrder(100)]
        public string Frames
        {
            get
            {
                return frames;
            }
            set
            {
                frames = value;
            }
        }

        /// <summary>
        /// Begins the "Data" group. Its orders 105 to 130 are below the 180 and 190 used by the
        /// _mux subclasses, so the file details sort ahead of the M2TS location properties.
        /// </summary>
        [ReadOnly(true)]
        [Category("Data"),
        Description(""),
        DisplayName("Type"),
        PropertyOrder(105)]
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        [ReadOnly(true)]
        [Category("Data"),
        Description(""),
        DisplayName("Format"),
        PropertyOrder(110)]
        public string Format
        {
            get
            {
                return format;
            }
            set
            {
                format = value;
            }
        }

        [ReadOnly(true)]
        [Category("Data"),
        Description(""),
        DisplayName("File path"),
        PropertyOrder(120)]
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        [ReadOnly(true)]
        [Category("Data"),
        Description(""),
        DisplayName("Size"),
        PropertyOrder(130)]
        public string Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }
    }

    /// <summary>
    /// Mirrors mlp1_info_mux for mlp2_info, with the same member names, category and orders 180 and
    /// 190. Code that sets M2TSFileName and PID can treat both _mux classes alike by name, though
    /// they share no common type here.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class mlp2_info_mux:mlp2_info
    {
        private string filename;
        private int pid;

        [ReadOnly(true)]
        [Category("Asset"),
        Description(""),
        DisplayName("M2TS FileName"),
        PropertyOrder(180)]
        public string M2TSFileName
        {
            get
            {
                return filename;
            }
            set
            {
                filename = value;
            }
        }

        /// <summary>
        /// Like the mlp1_info_mux version, it is an int that starts at 0 and accepts any value
        /// without checking.
        /// </summary>
        [ReadOnly(true)]
        [Category("Asset"),
        Description(""),
        DisplayName("PID in M2TS"),
        PropertyOrder(190)]
        public int PID
        {
            get
            {
                return pid;
            }
            set
            {
                pid = value;
            }
        }
    }
}
