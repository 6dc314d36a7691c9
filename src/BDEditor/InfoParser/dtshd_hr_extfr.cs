/*
 * Holds the description of one audio asset together with its extension substream, each value a
 * string behind a read-only property that a property grid can list. Entries fall into three
 * categories: "Properties" (orders 25 to 72), "Asset" (80 to 110) and "Extension substream" (120,
 * then 225 to 260). The class names PropertySorter as its type converter. Setters store whatever
 * they are given and the constructor leaves every field null, so callers fill the object field by
 * field.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;


namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_hr_extfr : AudioInfoProper
    {

        /// <summary>
        /// One backing field per property; as in dtshd_express_info, _Type and _Type1 hold separate
        /// values shown under different labels.
        /// </summary>
        string _Type;
        string _Path;
        string _Format;
        string _Size;
        string _LFE;
        string _Ext_freq;
        string _Ext_ch;
        string _FR_cnt;
        string _Samples;
        string _FR_l;
        string _Ch_arr;
        string _Ch_arr_mask;
        string _PCM;
        string _ES;
        string _Type1;
        string _Ext_Type;

        [ReadOnly(true)]
        [Description("")]
        [DisplayName("PCM Resolution")]
        [PropertyOrder(25)]
        [Category("Properties")]
        public string PCM { get { return _PCM; } set { _PCM = value; } }

        [PropertyOrder(65)]
        [Category("Properties")]
        [Description("")]
        [ReadOnly(true)]
        [DisplayName("ES Flag")]
        public string ES { get { return _ES; } set { _ES = value; } }

        [DisplayName("Low Frequency Effect Flag")]
        [ReadOnly(true)]
        [PropertyOrder(60)]
        [Category("Properties")]
        [Description("")]
        public string LFE { get { return _LFE; } set { _LFE = value; } }

        /// <summary>
        /// Frames Count, Samples and Frame Lenght sit at consecutive orders 70, 71 and 72, so
        /// nothing can be placed between them without renumbering.
        /// </summary>
        [PropertyOrder(70)]
        [Category("Properties")]
        [Description("")]
        [ReadOnly(true)]
        [DisplayName("Frames Count")]
        public string FR_cnt { get { return _FR_cnt; } set { _FR_cnt = value; } }

        [Description("")]
        [Category("Properties")]
        [DisplayName("Samples")]
        [PropertyOrder(71)]
        [ReadOnly(true)]
        public string Samples { get { return _Samples; } set { _Samples = value; } }

        [Category("Properties")]
        [DisplayName("Frame Lenght")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(72)]
        public string FR_l { get { return _FR_l; } set { _FR_l = value; } }

        /// <summary>
        /// Type1 is shown as "Type" in Asset, while the property named Type is the Extension
        /// Assigment entry at 120.
        /// </summary>
        [DisplayName("Type")]
        [ReadOnly(true)]
        [Category("Asset")]
        [Description("")]
        [PropertyOrder(80)]
        public string Type1 { get { return _Type1; } set { _Type1 = value; } }

        [DisplayName("Format")]
        [Description("")]
        [ReadOnly(true)]
        [PropertyOrder(90)]
        [Category("Asset")]
        public string Format { get { return _Format; } set { _Format = value; } }

        [Category("Asset")]
        [PropertyOrder(100)]
        [ReadOnly(true)]
        [DisplayName("File Path")]
        [Description("")]
        public string Path { get { return _Path; } set { _Path = value; } }

        [ReadOnly(true)]
        [Description("")]
        [DisplayName("File Size")]
        [Category("Asset")]
        [PropertyOrder(110)]
        public string Size { get { return _Size; } set { _Size = value; } }

        [ReadOnly(true)]
        [DisplayName("Extension Assigment")]
        [Description("")]
        [Category("Extension substream")]
        [PropertyOrder(120)]
        public string Type { get { return _Type; } set { _Type = value; } }

        /// <summary>
        /// The jump from 120 to 225 leaves room that the mux subclass uses: it puts M2TS FileName
        /// and PID at 180 and 190, though in the Asset category.
        /// </summary>
        [DisplayName("Extension type")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(225)]
        [Category("Extension substream")]
        public string Ext_Type { get { return _Ext_Type; } set { _Ext_Type = value; } }

        [PropertyOrder(230)]
        [Category("Extension substream")]
        [ReadOnly(true)]
        [DisplayName("Sampling Frequency (Extension Substream)")]
        [Description("")]
        public string Ext_freq { get { return _Ext_freq; } set { _Ext_freq = value; } }

        [ReadOnly(true)]
        [Description("")]
        [Category("Extension substream")]
        [DisplayName("Number Of Channels (Extension Substream)")]
        [PropertyOrder(240)]
        public string Ext_ch { get { return _Ext_ch; } set { _Ext_ch = value; } }

        [PropertyOrder(250)]
        [ReadOnly(true)]
        [DisplayName("Channel Arrangement (Extension Substream)")]
        [Category("Extension substream")]
        [Description("")]
        public string Ch_arr { get { return _Ch_arr; } set { _Ch_arr = value; } }

        /// <summary>
        /// Ch_arr_mask is the last entry, at 260, so a new extension-substream field meant to
        /// follow it needs a larger number.
        /// </summary>
        [ReadOnly(true)]
        [Description("")]
        [DisplayName("Channel Arrangement Mask (Extension Substream)")]
        [Category("Extension substream")]
        [PropertyOrder(260)]
        public string Ch_arr_mask { get { return _Ch_arr_mask; } set { _Ch_arr_mask = value; } }
        
        

        /// <summary>
        /// Empty, so every string property reads null until a caller assigns it.
        /// </summary>
        public dtshd_hr_extfr()
        {
            
        }

    }
}
