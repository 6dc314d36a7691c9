/*
 * Holds the description of one audio asset as plain strings, each exposed through a get/set
 * property that a property grid can show read-only. Every property has a display name, a category
 * ("Properties", "Asset" or "Extension Audio") and a PropertyOrder number, and the class names
 * PropertySorter as its type converter. No property parses, checks or derives anything: a setter
 * stores the string it is given and the getter returns it unchanged. The constructor is empty, so
 * callers fill the object through the setters.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;


namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class dts_extaud_96 : AudioInfoProper
    {

        /// <summary>
        /// Backing fields for the properties below, all null until a setter runs; Frames reads and
        /// writes _FR_cnt rather than a field of its own name.
        /// </summary>
        string _Type;
        string _Path;
        string _Format;
        string _Size;
        string _LFE;
        string _FR_cnt;
        string _Samples;
        string _FR_l;
        string _PCM;
        string _Ext_aud;
        string _Ext_aud_format;
        string _Ext_aud_ch;
        string _Ext_aud_fr;
        string _ES;
        

        /// <summary>
        /// ReadOnly(true) only stops editing in the grid, and code can still assign PCM through the
        /// setter, which is how values get in. At 25, its PropertyOrder is the lowest in the class.
        /// </summary>
        [ReadOnly(true)]
        [DisplayName("PCM Resolution")]
        [PropertyOrder(25)]
        [Category("Properties")]
        [Description("")]
        public string PCM { get { return _PCM; } set { _PCM = value; } }

        [ReadOnly(true)]
        [DisplayName("Low Frequency Effect Flag")]
        [Category("Properties")]
        [PropertyOrder(60)]
        [Description("")]
        public string LFE { get { return _LFE; } set { _LFE = value; } }

        [ReadOnly(true)]
        [Description("")]
        [DisplayName("ES Flag")]
        [PropertyOrder(65)]
        [Category("Properties")]
        public string ES { get { return _ES; } set { _ES = value; } }

        /// <summary>
        /// Samples is declared ahead of Frames yet has the larger PropertyOrder, 80 against 70, so
        /// the numbers and the declaration order do not agree; keep this in mind when adding
        /// entries.
        /// </summary>
        [Description("")]
        [ReadOnly(true)]
        [Category("Properties")]
        [DisplayName("Samples")]
        [PropertyOrder(80)]
        public string Samples { get { return _Samples; } set { _Samples = value; } }

        /// <summary>
        /// Exposed as Frames but backed by _FR_cnt, and displayed as Frames Count.
        /// </summary>
        [DisplayName("Frames Count")]
        [Description("")]
        [PropertyOrder(70)]
        [Category("Properties")]
        [ReadOnly(true)]
        public string Frames { get { return _FR_cnt; } set { _FR_cnt = value; } }

        [DisplayName("Frame Lenght")]
        [Category("Properties")]
        [PropertyOrder(90)]
        [ReadOnly(true)]
        [Description("")]
        public string FR_l { get { return _FR_l; } set { _FR_l = value; } }

        /// <summary>
        /// The Asset entries run from 100 to 130 in steps of ten, after the Properties group ends
        /// at 90.
        /// </summary>
        [ReadOnly(true)]
        [Category("Asset")]
        [PropertyOrder(100)]
        [DisplayName("Type")]
        [Description("")]
        public string Type { get { return _Type; } set { _Type = value; } }

        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(110)]
        [Category("Asset")]
        [DisplayName("Format")]
        public string Format { get { return _Format; } set { _Format = value; } }

        [ReadOnly(true)]
        [PropertyOrder(120)]
        [Description("")]
        [Category("Asset")]
        [DisplayName("File Path")]
        public string Path { get { return _Path; } set { _Path = value; } }

        [ReadOnly(true)]
        [DisplayName("File Size")]
        [Category("Asset")]
        [PropertyOrder(130)]
        [Description("")]
        public string Size { get { return _Size; } set { _Size = value; } }

         /// <summary>
         /// The four Extension Audio entries take 140 to 170, the highest numbers in the class, so
         /// a new entry meant to follow them needs a value above 170.
         /// </summary>
         [DisplayName("Enable Extension Audio")]
        [ReadOnly(true)]
        [Category("Extension Audio")]
        [Description("")]
         [PropertyOrder(140)]
        public string Ext_aud { get { return _Ext_aud; } set { _Ext_aud = value; } }

        [Category("Extension Audio")]
         [PropertyOrder(150)]
        [Description("")]
        [ReadOnly(true)]
        [DisplayName("Extension Audio Type")]
        public string Ext_aud_format { get { return _Ext_aud_format; } set { _Ext_aud_format = value; } }

        [DisplayName("Number Of Channels (Extension Audio)")]
        [ReadOnly(true)]
        [Description("")]
         [PropertyOrder(160)]
        [Category("Extension Audio")]
        public string Ext_aud_ch { get { return _Ext_aud_ch; } set { _Ext_aud_ch = value; } }

        [DisplayName("Sampling Frequency (Extension Audio)")]
        [ReadOnly(true)]
        [Description("")]
         [PropertyOrder(170)]
        [Category("Extension Audio")]
        public string Ext_aud_fr { get { return _Ext_aud_fr; } set { _Ext_aud_fr = value; } }
        

        /// <summary>
        /// Does nothing, so every property reads null until it is assigned; the code that builds
        /// this object has to set each field itself.
        /// </summary>
        public dts_extaud_96()
        {

        }

    }
}
