/*
 * Base project element serialized to XML. Identity, element kind and tree position are stored as
 * XML attributes, and the type checks classify an element by its ElementType.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace BDEditor.Project.Element
{
    [Serializable]
    [TypeConverter(typeof(Muxer.ObjectEditorAttributes.PropertySorter))]
    public class BBElement : BDEditor.Properties.FilterablePropertyBaseInfo
    {
        [XmlAttribute] public long              ID;
        [XmlAttribute] public ElementType       Type;
        [XmlAttribute] public int               Index;
        [XmlAttribute] public int               Level;
        [XmlAttribute] public bool              Expanded;

        /// <summary>
        /// Stores the three tree-position attributes in one call; nothing here validates the
        /// values.
        /// </summary>
        public void SavePosition(int index, int level, bool expanded)
        {
            this.Index = index;
            this.Level = level;
            this.Expanded = expanded;
        }

        /// <summary>
        /// Each Is* check accepts exactly two kinds, the independent and the muxed variant; for
        /// example VideoIndep and VideoMuxed both count as video, and any other type returns false.
        /// </summary>
        public bool IsVideo()
        {
            if (Type == ElementType.VideoIndep) return true;
            if (Type == ElementType.VideoMuxed) return true;

            return false;
        }

        public bool IsIES()
        {
            if (Type == ElementType.IESIndep) return true;
            if (Type == ElementType.IESMuxed) return true;

            return false;
        }

        public bool IsAudio()
        {
            if (Type == ElementType.AudioPriIndep) return true;
            if (Type == ElementType.AudioPriMuxed) return true;

            return false;
        }

        public bool IsPES()
        {
            if (Type == ElementType.PESIndep) return true;
            if (Type == ElementType.PESMuxed) return true;

            return false;
        }
    }
}
