/*
 * A read-only property bag for the details of an mlp2 audio stream, with each value kept as a
 * string in a private backing field. The PropertySorter type converter, together with the
 * Category, PropertyOrder and DisplayName attributes, controls how a property grid groups, orders
 * and labels the values. ReadOnly(true) stops editing in the grid, while the public setters still
 * let code fill the fields in. Values with the suffixes 1 and 2 come in pairs that share a
 * category and have consecutive order numbers.
 */
using Muxer.ObjectEditorAttributes;
using System.ComponentModel;

namespace BDEditor.InfoParser;

/// <summary>
/// mlp2 infomation
/// </summary>
[TypeConverter(typeof(PropertySorter))]
public class mlp2_info : LanguageBaseProper
{
#pragma warning disable CS1591

    /// <summary>
    /// Order numbers step by ten from 10 to 70 here, so a new property can take an unused value
    /// such as 15 to sit between two existing ones.
    /// </summary>
    private string _Bitrate_1;
    [Category("Attribute")]
    [ReadOnly(true)]
    [PropertyOrder(10)]
    [DisplayName("Bitrate 1")]
    [Description("")]
    public string Bitrate_1
    {
        get => _Bitrate_1;
        set => _Bitrate_1 = value;
    }

    private string _Bitrate_2;
    [PropertyOrder(20)]
    [ReadOnly(true)]
    [DisplayName("Bitrate 2")]
    [Description("")]
    [Category("Attribute")]
    public string Bitrate_2
    {
        get => _Bitrate_2;
        set => _Bitrate_2 = value;
    }

    private string _Sampling_frequency1;
    [PropertyOrder(30)]
    [Category("Attribute")]
    [Description("")]
    [ReadOnly(true)]
    [DisplayName("Sampling frequency 1")]
    public string Sampling_frequency1
    {
        get => _Sampling_frequency1;
        set => _Sampling_frequency1 = value;
    }

    private string _Sampling_frequency2;
    [PropertyOrder(40)]
    [Category("Attribute")]
    [DisplayName("Sampling frequency 2")]
    [Description("")]
    [ReadOnly(true)]
    public string Sampling_frequency2
    {
        get => _Sampling_frequency2;
        set => _Sampling_frequency2 = value;
    }

    /// <summary>
    /// Declared before the quantization pair, whose orders of 60 and 70 put them after this
    /// property's 50 when sorted by PropertyOrder.
    /// </summary>
    private string _Channels;
    [PropertyOrder(50)]
    [ReadOnly(true)]
    [Description("")]
    [Category("Attribute")]
    [DisplayName("mlp channel assignmen")]
    public string Channels
    {
        get => _Channels;
        set => _Channels = value;
    }

    /// <summary>
    /// Shares order 75 with LFE, but it is the only property in the Properties category; all the
    /// others are in Attribute or Data.
    /// </summary>
    private string _Framerate;
    [PropertyOrder(75)]
    [ReadOnly(true)]
    [DisplayName("Frame Rate")]
    [Description("")]
    [Category("Properties")]
    public string Framerate
    {
        get => _Framerate;
        set => _Framerate = value;
    }

    private string _Duration;
    [Category("Attribute")]
    [PropertyOrder(80)]
    [DisplayName("Duration")]
    [Description("")]
    [ReadOnly(true)]
    public string Duration
    {
        get => _Duration;
        set => _Duration = value;
    }

    private string _Quantization1;
    [ReadOnly(true)]
    [PropertyOrder(60)]
    [DisplayName("Quantization 1")]
    [Category("Attribute")]
    [Description("")]
    public string Quantization1
    {
        get => _Quantization1;
        set => _Quantization1 = value;
    }

    private string _Quantization2;
    [Category("Attribute")]
    [PropertyOrder(70)]
    [DisplayName("Quantization 2")]
    [Description("")]
    [ReadOnly(true)]
    public string Quantization2
    {
        get => _Quantization2;
        set => _Quantization2 = value;
    }

    /// <summary>
    /// The Data category starts at order 100, above every Attribute value, and holds type, format,
    /// path and size.
    /// </summary>
    private string _Type;
    [PropertyOrder(100)]
    [ReadOnly(true)]
    [Description("")]
    [Category("Data")]
    [DisplayName("Type")]
    public string Type
    {
        get => _Type;
        set => _Type = value;
    }

    private string _Format;
    [Category("Data")]
    [PropertyOrder(105)]
    [DisplayName("Format")]
    [Description("")]
    [ReadOnly(true)]
    public string Format
    {
        get => _Format;
        set => _Format = value;
    }

    private string _Path;
    [Category("Data")]
    [PropertyOrder(110)]
    [Description("")]
    [ReadOnly(true)]
    [DisplayName("File path")]
    public string Path
    {
        get => _Path;
        set => _Path = value;
    }

    private string _Size;
    [PropertyOrder(120)]
    [DisplayName("Size")]
    [Description("")]
    [ReadOnly(true)]
    [Category("Data")]
    public string Size
    {
        get => _Size;
        set => _Size = value;
    }

    /// <summary>
    /// Backed by _mlp_LFE rather than a field named after the property. It shares order 75 with
    /// Framerate.
    /// </summary>
    private string _mlp_LFE;
    [ReadOnly(true)]
    [DisplayName("LFE")]
    [Category("Attribute")]
    [Description("")]
    [PropertyOrder(75)]
    public string LFE
    {
        get => _mlp_LFE;
        set => _mlp_LFE = value;
    }


    /// <summary>
    /// Declared last, yet ordered at 90, between Duration at 80 and the Data group at 100.
    /// </summary>
    private string _Frames;
    [DisplayName("Frame count")]
    [ReadOnly(true)]
    [PropertyOrder(90)]
    [Category("Attribute")]
    [Description("")]
    public string Frames
    {
        get => _Frames;
        set => _Frames = value;
    }

#pragma warning restore
}
