using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
namespace Muxer.BDN
{
    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [XmlType(AnonymousType = true)]
    public enum BDNDescriptionEventsType
    {
        Graphic,
        Text,
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "2.0.50727.42")]
    public enum BDNDescriptionFormatFrameRate
    {
        [XmlEnum("23.976")]
        Item23976,
        [XmlEnum("24")]
        Item24,
        [XmlEnum("25")]
        Item25,
        [XmlEnum("29.97")]
        Item2997,
        [XmlEnum("50")]
        Item50,
        [XmlEnum("59.94")]
        Item5994,
        [XmlEnum("60")]
        Item60,
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [XmlType(AnonymousType = true)]
    public enum BDNDescriptionFormatVideoFormat
    {
        [XmlEnum("480i")]
        Item480i,
        [XmlEnum("480p")]
        Item480p,
        [XmlEnum("576i")]
        Item576i,
        [XmlEnum("720p")]
        Item720p,
        [XmlEnum("1080i")]
        Item1080i,
        [XmlEnum("1080p")]
        Item1080p,
        [XmlEnum("2160p")]
        Item2160p,
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "2.0.50727.42")]
    public enum BDNEffectAnchor
    {
        Start,
        start,
        START,
        End,
        end,
        END,
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "2.0.50727.42")]
    public enum BDNEffectColorFactorColorMode
    {
        RGB,
        YCrCb,
        rgb,
        ycrcb,
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "2.0.50727.42")]
    public enum BDNEffectFadeFadeType
    {
        FadeIn,
        FADEIN,
        Fadein,
        fadein,
        FadeOut,
        FADEOUT,
        Fadeout,
        fadeout,
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [XmlType(AnonymousType = true)]
    public enum BDNEffectType
    {
        Fade,
        Color,
        Crop,
        Position,
        fade,
        color,
        crop,
        position,
        FADE,
        COLOR,
        CROP,
        POSITION,
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "2.0.50727.42")]
    public enum BDNEventGraphicType
    {
        PNG,
        png,
        Png,
        TIFF,
        Tiff,
        tiff,
        TIF,
        Tif,
        tif,
        BMP,
        Bmp,
        bmp,
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [XmlType(AnonymousType = true)]
    public enum BDNEventInlineEffectAnchor
    {
        Start,
        start,
        START,
        End,
        end,
        END,
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [XmlType(AnonymousType = true)]
    public enum BDNEventInlineEffectColorFactorColorMode
    {
        RGB,
        YCrCb,
        rgb,
        ycrcb,
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [XmlType(AnonymousType = true)]
    public enum BDNEventInlineEffectFadeFadeType
    {
        FadeIn,
        FADEIN,
        Fadein,
        fadein,
        FadeOut,
        FADEOUT,
        Fadeout,
        fadeout,
    }

    [Serializable]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [XmlType(AnonymousType = true)]
    public enum BDNEventInlineEffectType
    {
        Fade,
        Color,
        Crop,
        Position,
        fade,
        color,
        crop,
        position,
        FADE,
        COLOR,
        CROP,
        POSITION,
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "2.0.50727.42")]
    public enum BDNPaletteColorMode
    {
        RGB,
        YCrCb,
    }
}
