/*
 * Holds the file and extension-substream details of one audio asset as strings. Each value sits
 * behind a read-only grid property in either the "Asset" or the "Extension substream" category,
 * with PropertyOrder values from 80 to 150. The class builds on LanguageBaseProper and names
 * PropertySorter as its type converter. Setters store values unchanged, and the constructor's only
 * work is to set the public field aaa to true.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;


namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class dtshd_express_info : LanguageBaseProper
    {
        string _Type;
        string _Path;
        string _Size;

        string _Ext_freq;
        string _Ext_ch;
        string _Type1;
        string _Format;

        string _Ch_arr;
        /// <summary>
        /// A public field rather than a property, so a property grid does not list it; the
        /// constructor sets it to true.
        /// </summary>
        public bool aaa;

        /// <summary>
        /// Type1 is the property shown as "Type" under Asset, while the property actually named
        /// Type appears further down as the Extension Assigment entry; keep the two apart when
        /// reading or setting them.
        /// </summary>
        [DisplayName("Type")]
        [ReadOnly(true)]
        [PropertyOrder(80)]
        [Category("Asset")]
        [Description("")]
        public string Type1
        {
            get { return _Type1; }
            set { _Type1 = value; }
        }

        [DisplayName("Format")]
        [ReadOnly(true)]
        [PropertyOrder(90)]
        [Category("Asset")]
        [Description("")]
        public string Format
        {
            get { return _Format; }
            set { _Format = value; }
        }

        [DisplayName("File Path")]
        [ReadOnly(true)]
        [Description("")]
        [PropertyOrder(100)]
        [Category("Asset")]
        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        [Description("")]
        [DisplayName("File Size")]
        [PropertyOrder(110)]
        [ReadOnly(true)]
        [Category("Asset")]
        public string Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

          /// <summary>
          /// Named Type but displayed as Extension Assigment in the Extension substream group, at
          /// order 120, just after the Asset entries end at 110.
          /// </summary>
          [Description("")]
        [DisplayName("Extension Assigment")]
        [ReadOnly(true)]
        [Category("Extension substream")]
        [PropertyOrder(120)]
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        [Category("Extension substream")]
        [DisplayName("Sampling Frequency (Extension Substream)")]
         [PropertyOrder(130)]
        [ReadOnly(true)]
        [Description("")]
        public string Ext_freq
        {
            get { return _Ext_freq; }
            set { _Ext_freq = value; }
         }

        [Category("Extension substream")]
        [ReadOnly(true)]
         [PropertyOrder(140)]
        [Description("")]
        [DisplayName("Number Of Channels (Extension Substream)")]
        public string Ext_ch
        {
            get { return _Ext_ch; }
            set { _Ext_ch = value; }
        }

         /// <summary>
         /// Ch_arr has the highest order here, 150; the mux subclass places its own entries at 180
         /// and 190, after it.
         /// </summary>
         [PropertyOrder(150)]
        [Description("")]
        [DisplayName("Channel Arrangement (Extension Substream)")]
        [ReadOnly(true)]
        [Category("Extension substream")]
        public string Ch_arr
        {
            get { return _Ch_arr; }
            set { _Ch_arr = value; }
        }

        
        
        
        
        /// <summary>
        /// Sets aaa to true, while every string field stays null until it is assigned.
        /// </summary>
        public dtshd_express_info()
        {
            aaa=true;
        }

    }
}
