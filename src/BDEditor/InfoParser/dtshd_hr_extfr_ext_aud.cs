/*
 * Holds descriptive fields of an audio asset and exposes them as categorized, read-only, ordered
 * properties for component-model display such as a property grid. The base class
 * dtshd_hr_extfr_ext_aud, derived from AudioInfoProper, carries its values in the groups
 * Properties, Asset, Extension substream and Extension Audio. The two _mux classes each add
 * properties labeled M2TS FileName and PID in M2TS, one on top of this base and one on top of
 * dtshd_hr_extfr_ext_aud96. No member computes, parses or checks anything: each property is a
 * direct get/set over one backing field, so whatever code fills an instance decides the content.
 * There is no required call order; unset strings stay null and an unset PID stays 0.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.IO;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
  /// <summary>
  /// PropertySorter is attached as this type's TypeConverter, so component-model consumers that ask
  /// the type for its properties go through it rather than the default converter.
  /// </summary>
  [TypeConverter(typeof(PropertySorter))]
  public class dtshd_hr_extfr_ext_aud_mux : dtshd_hr_extfr_ext_aud
  {
    /// <summary>
    /// Null until assigned, and M2TSFileName stores any value, including null or empty, unchanged.
    /// </summary>
    private string m2tsFileName;

    /// <summary>
    /// Stays 0 until set; the setter accepts any int, negative included, without a range check.
    /// </summary>
    private int pid;

    /// <summary>
    /// ReadOnly(true) only marks the property as read-only for designers such as a property grid;
    /// code can still assign it through the public setter. The order 180 lies between the base
    /// class's Size (110) and its lowest extension entry (214), so by number it follows the base
    /// Asset entries.
    /// </summary>
    [PropertyOrder(180)]
    [DisplayName("M2TS FileName")]
    [Category("Asset")]
    [Description("")]
    [ReadOnly(true)]
    public string M2TSFileName
    {
      // NoInlining keeps the JIT from inlining this accessor; it does not change the value
      // returned.
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return m2tsFileName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        m2tsFileName = value;
      }
    }

    [PropertyOrder(190)]
    [DisplayName("PID in M2TS")]
    [Description("")]
    [ReadOnly(true)]
    [Category("Asset")]
    public int PID
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return pid;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        pid = value;
      }
    }
  }

  /// <summary>
  /// Pure data holder with nineteen private string fields, each backing exactly one public
  /// property. Numeric-looking values such as size, frame count or channel count are kept as text,
  /// so any arithmetic or numeric comparison needs a conversion by the caller.
  /// </summary>
  [TypeConverter(typeof(PropertySorter))]
  public class dtshd_hr_extfr_ext_aud : AudioInfoProper
  {
    /// <summary>
    /// type backs the property Type, displayed as Extension Assigment, while type1 backs Type1,
    /// displayed as Type; they are two separate values.
    /// </summary>
    private string type;

    private string path;

    private string size;

    private string extFreq;

    private string extCh;

    private string chArr;

    private string chArrMask;

    private string frCnt;

    private string lfe;

    private string type1;

    private string format;

    private string extAud;

    private string extAudFormat;

    private string extAudCh2;

    private string extType;

    private string es;

    private string pcm;

    private string samples;

    private string frL;

    /// <summary>
    /// Declaration order does not follow the PropertyOrder numbers: PCM has 25, and LFE is declared
    /// after ES yet carries 60 against ES's 65.
    /// </summary>
    [DisplayName("PCM Resolution")]
    [Category("Properties")]
    [Description("")]
    [ReadOnly(true)]
    [PropertyOrder(25)]
    public string PCM
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return pcm;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        pcm = value;
      }
    }

    [PropertyOrder(65)]
    [DisplayName("ES Flag")]
    [Category("Properties")]
    [Description("")]
    [ReadOnly(true)]
    public string ES
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return es;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        es = value;
      }
    }

    [DisplayName("Low Frequency Effect Flag")]
    [Category("Properties")]
    [Description("")]
    [ReadOnly(true)]
    [PropertyOrder(60)]
    public string LFE
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return lfe;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        lfe = value;
      }
    }

    /// <summary>
    /// FR_cnt (70), Samples (71) and FR_l (72) take consecutive numbers, so by order they sit
    /// together at the end of the Properties category, after ES (65).
    /// </summary>
    [PropertyOrder(70)]
    [DisplayName("Frames Count")]
    [Category("Properties")]
    [Description("")]
    [ReadOnly(true)]
    public string FR_cnt
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return frCnt;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        frCnt = value;
      }
    }

    [PropertyOrder(71)]
    [DisplayName("Samples")]
    [Category("Properties")]
    [Description("")]
    [ReadOnly(true)]
    public string Samples
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return samples;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        samples = value;
      }
    }

    [Description("")]
    [Category("Properties")]
    [ReadOnly(true)]
    [DisplayName("Frame Lenght")]
    [PropertyOrder(72)]
    public string FR_l
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return frL;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        frL = value;
      }
    }

    /// <summary>
    /// Type1 (80), Format (90), Path (100) and Size (110) form the Asset category of this class;
    /// the _mux subclasses extend the same category with 180 and 190.
    /// </summary>
    [Description("")]
    [ReadOnly(true)]
    [PropertyOrder(80)]
    [Category("Asset")]
    [DisplayName("Type")]
    public string Type1
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return type1;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        type1 = value;
      }
    }

    [PropertyOrder(90)]
    [DisplayName("Format")]
    [Category("Asset")]
    [Description("")]
    [ReadOnly(true)]
    public string Format
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return format;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        format = value;
      }
    }

    /// <summary>
    /// Path and Size are plain strings; nothing here checks that the path exists or that the size
    /// matches the file.
    /// </summary>
    [DisplayName("File Path")]
    [ReadOnly(true)]
    [Category("Asset")]
    [Description("")]
    [PropertyOrder(100)]
    public string Path
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return path;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        path = value;
      }
    }

    [PropertyOrder(110)]
    [DisplayName("File Size")]
    [Category("Asset")]
    [Description("")]
    [ReadOnly(true)]
    public string Size
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return size;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        size = value;
      }
    }

    /// <summary>
    /// Type carries 220, higher than the Extension Audio entries 214 to 216. By number those
    /// entries therefore come first even though they are declared later.
    /// </summary>
    [PropertyOrder(220)]
    [DisplayName("Extension Assigment")]
    [Category("Extension substream")]
    [Description("")]
    [ReadOnly(true)]
    public string Type
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return type;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        type = value;
      }
    }

    [PropertyOrder(225)]
    [DisplayName("Extension type")]
    [Category("Extension substream")]
    [Description("")]
    [ReadOnly(true)]
    public string Ext_Type
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return extType;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        extType = value;
      }
    }

    [PropertyOrder(230)]
    [DisplayName("Sampling Frequency (Extension Substream)")]
    [Category("Extension substream")]
    [Description("")]
    [ReadOnly(true)]
    public string Ext_freq
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return extFreq;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        extFreq = value;
      }
    }

    [PropertyOrder(240)]
    [DisplayName("Number Of Channels (Extension Substream)")]
    [Category("Extension substream")]
    [Description("")]
    [ReadOnly(true)]
    public string Ext_ch
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return extCh;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        extCh = value;
      }
    }

    /// <summary>
    /// Ch_arr (250) and Ch_arr_mask (252) are stored separately; setting one never updates or
    /// validates the other.
    /// </summary>
    [PropertyOrder(250)]
    [DisplayName("Channel Arrangement (Extension Substream)")]
    [Category("Extension substream")]
    [Description("")]
    [ReadOnly(true)]
    public string Ch_arr
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return chArr;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        chArr = value;
      }
    }

    [PropertyOrder(252)]
    [DisplayName("Channel Arrangement Mask (Extension Substream)")]
    [Category("Extension substream")]
    [Description("")]
    [ReadOnly(true)]
    public string Ch_arr_mask
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return chArrMask;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        chArrMask = value;
      }
    }

    /// <summary>
    /// Ext_aud, Ext_aud_format and Ext_aud_ch2 are stored independently. Nothing here ties the
    /// format or channel count to the enable flag, so they can hold values whatever the flag
    /// contains.
    /// </summary>
    [PropertyOrder(214)]
    [DisplayName("Enable Extension Audio")]
    [Category("Extension Audio")]
    [Description("")]
    [ReadOnly(true)]
    public string Ext_aud
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return extAud;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        extAud = value;
      }
    }

    [PropertyOrder(215)]
    [DisplayName("Extension Audio Type")]
    [Category("Extension Audio")]
    [Description("")]
    [ReadOnly(true)]
    public string Ext_aud_format
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return extAudFormat;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        extAudFormat = value;
      }
    }

    [PropertyOrder(216)]
    [DisplayName("Number Of Channels (Extension Audio)")]
    [Category("Extension Audio")]
    [Description("")]
    [ReadOnly(true)]
    public string Ext_aud_ch2
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return extAudCh2;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        extAudCh2 = value;
      }
    }
  }

  /// <summary>
  /// Adds the same M2TS FileName and PID properties, with the same orders 180 and 190, on top of
  /// dtshd_hr_extfr_ext_aud96. The two _mux classes share no common type declaring these members,
  /// so code handling both must reach them through each class.
  /// </summary>
  [TypeConverter(typeof(PropertySorter))]
  public class dtshd_hr_extfr_ext_aud96_mux : dtshd_hr_extfr_ext_aud96
  {
    private string m2tsFileName;

    private int pid;

    [DisplayName("M2TS FileName")]
    [Category("Asset")]
    [Description("")]
    [ReadOnly(true)]
    [PropertyOrder(180)]
    public string M2TSFileName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return m2tsFileName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        m2tsFileName = value;
      }
    }

    /// <summary>
    /// This PID is a separate field from the one in dtshd_hr_extfr_ext_aud_mux; assigning either
    /// never affects the other.
    /// </summary>
    [PropertyOrder(190)]
    [DisplayName("PID in M2TS")]
    [Category("Asset")]
    [Description("")]
    [ReadOnly(true)]
    public int PID
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return pid;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        pid = value;
      }
    }
  }
}
