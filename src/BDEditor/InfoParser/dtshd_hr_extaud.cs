/*
 * Holds a description of an audio stream asset as properties meant for a property grid. Every
 * value is a preformatted string except PID, which is an int. Each property is marked read-only,
 * grouped by Category and given a PropertyOrder number. The two base classes carry the same
 * stream, asset and extension-audio fields, and the second adds an extension sampling frequency.
 * They do not inherit from each other, so a change to a shared field must be made in both. The two
 * mux subclasses add a transport-stream file name and PID.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    /// <summary>
    /// Attaching PropertySorter as the TypeConverter makes a PropertyGrid get this class's property
    /// list through that converter instead of the default one.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_hr_extaud : AudioInfoProper
    {
        /// <summary>
        /// ReadOnly(true) only stops editing in the grid. The public setter still lets code assign
        /// the value, so whoever fills these strings owns their formatting.
        /// </summary>
        [DisplayName("PCM Resolution")]
        [ReadOnly(true)]
        [Category("Properties")]
        [PropertyOrder(25)]
        [Description("")]
        public string PCM { get; set; }

        [ReadOnly(true)]
        [DisplayName("ES Flag")]
        [PropertyOrder(65)]
        [Category("Properties")]
        [Description("")]
        public string ES { get; set; }

        /// <summary>
        /// LFE is declared after ES, but its order of 60 ranks it before ES at 65. The
        /// PropertyOrder numbers decide placement, not the declaration order.
        /// </summary>
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(60)]
        [Category("Properties")]
        [DisplayName("Low Frequency Effect Flag")]
        public string LFE { get; set; }

        [Description("")]
        [DisplayName("Frames Count")]
        [Category("Properties")]
        [ReadOnly(true)]
        [PropertyOrder(70)]
        public string FR_cnt { get; set; }

        [DisplayName("Samples")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(71)]
        [Category("Properties")]
        public string Samples { get; set; }

        [Description("")]
        [ReadOnly(true)]
        [DisplayName("Frame Lenght")]
        [PropertyOrder(72)]
        [Category("Properties")]
        public string FR_l { get; set; }

        /// <summary>
        /// Asset entries use orders 80 to 110, and extension-audio entries start at 214. A new
        /// field should take a number inside the range of its own Category.
        /// </summary>
        [PropertyOrder(80)]
        [DisplayName("Type")]
        [ReadOnly(true)]
        [Category("Asset")]
        [Description("")]
        public string Type1 { get; set; }

        [Description("")]
        [Category("Asset")]
        [PropertyOrder(90)]
        [ReadOnly(true)]
        [DisplayName("Format")]
        public string Format { get; set; }

        [PropertyOrder(100)]
        [Category("Asset")]
        [DisplayName("File Path")]
        [Description("")]
        [ReadOnly(true)]
        public string Path { get; set; }

        [ReadOnly(true)]
        [Category("Asset")]
        [DisplayName("File Size")]
        [PropertyOrder(110)]
        [Description("")]
        public string Size { get; set; }

        [Category("Extension Audio")]
        [DisplayName("Enable Extension Audio")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(214)]
        public string Ext_aud { get; set; }

        [Description("")]
        [ReadOnly(true)]
        [PropertyOrder(215)]
        [Category("Extension Audio")]
        [DisplayName("Extension Audio Type")]
        public string Ext_aud_format { get; set; }

        [Category("Extension Audio")]
        [PropertyOrder(216)]
        [Description("")]
        [ReadOnly(true)]
        [DisplayName("Number Of Channels (Extension Audio)")]
        public string Ext_aud_ch2 { get; set; }
    }

    /// <summary>
    /// Adds the M2TS file name at order 180 and the PID at 190. These numbers place both entries
    /// after File Size (110) and before the extension-audio block (214).
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_hr_extaud96_mux : dtshd_hr_extaud96
    {
        [DisplayName("M2TS FileName")]
        [Category("Asset")]
        [Description("")]
        [ReadOnly(true)]
        [PropertyOrder(180)]
        public string M2TSFileName { get; set; }

        /// <summary>
        /// PID is the only non-string value here, so it reads as 0 until something assigns it.
        /// </summary>
        [PropertyOrder(190)]
        [Description("")]
        [Category("Asset")]
        [ReadOnly(true)]
        [DisplayName("PID in M2TS")]
        public int PID { get; set; }
    }

    /// <summary>
    /// Repeats all thirteen fields of dtshd_hr_extaud with the same display names, categories and
    /// order numbers, and adds one more, Ext_aud_fr2. It derives from AudioInfoProper directly, so
    /// none of these members are shared with dtshd_hr_extaud.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_hr_extaud96 : AudioInfoProper
    {
        [Category("Properties")]
        [PropertyOrder(25)]
        [ReadOnly(true)]
        [DisplayName("PCM Resolution")]
        [Description("")]
        public string PCM { get; set; }

        [Category("Properties")]
        [PropertyOrder(65)]
        [DisplayName("ES Flag")]
        [Description("")]
        [ReadOnly(true)]
        public string ES { get; set; }

        [Description("")]
        [ReadOnly(true)]
        [PropertyOrder(60)]
        [Category("Properties")]
        [DisplayName("Low Frequency Effect Flag")]
        public string LFE { get; set; }

        [Category("Properties")]
        [Description("")]
        [ReadOnly(true)]
        [DisplayName("Frames Count")]
        [PropertyOrder(70)]
        public string FR_cnt { get; set; }

        [Category("Properties")]
        [Description("")]
        [PropertyOrder(71)]
        [ReadOnly(true)]
        [DisplayName("Samples")]
        public string Samples { get; set; }

        [Description("")]
        [DisplayName("Frame Lenght")]
        [Category("Properties")]
        [ReadOnly(true)]
        [PropertyOrder(72)]
        public string FR_l { get; set; }

        [DisplayName("Type")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(80)]
        [Category("Asset")]
        public string Type1 { get; set; }

        [DisplayName("Format")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(90)]
        [Category("Asset")]
        public string Format { get; set; }

        [DisplayName("File Path")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(100)]
        [Category("Asset")]
        public string Path { get; set; }

        [DisplayName("File Size")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(110)]
        [Category("Asset")]
        public string Size { get; set; }

        [ReadOnly(true)]
        [PropertyOrder(214)]
        [DisplayName("Enable Extension Audio")]
        [Category("Extension Audio")]
        [Description("")]
        public string Ext_aud { get; set; }

        [ReadOnly(true)]
        [Category("Extension Audio")]
        [Description("")]
        [PropertyOrder(215)]
        [DisplayName("Extension Audio Type")]
        public string Ext_aud_format { get; set; }

        [ReadOnly(true)]
        [Category("Extension Audio")]
        [PropertyOrder(216)]
        [DisplayName("Number Of Channels (Extension Audio)")]
        [Description("")]
        public string Ext_aud_ch2 { get; set; }

        /// <summary>
        /// Order 217 follows the extension channel count at 216, so this is the last entry in the
        /// Extension Audio group.
        /// </summary>
        [Description("")]
        [ReadOnly(true)]
        [DisplayName("Sampling Frequency (Extension Audio)")]
        [PropertyOrder(217)]
        [Category("Extension Audio")]
        public string Ext_aud_fr2 { get; set; }
    }

    /// <summary>
    /// Adds the same two members as dtshd_hr_extaud96_mux with the same order numbers, 180 and 190,
    /// so both mux types lay out their file name and PID entries alike.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_ma_extfr_ext_aud_mux : dtshd_ma_extfr_ext_aud
    {
        [Description("")]
        [Category("Asset")]
        [ReadOnly(true)]
        [PropertyOrder(180)]
        [DisplayName("M2TS FileName")]
        public string M2TSFileName { get; set; }

        [PropertyOrder(190)]
        [Category("Asset")]
        [ReadOnly(true)]
        [Description("")]
        [DisplayName("PID in M2TS")]
        public int PID { get; set; }
    }
}
