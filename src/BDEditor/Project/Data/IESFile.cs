/*
 * Language-tagged graphic file whose parsed graphic details are held in memory only and never
 * written to XML.
 */
using BDEditor.InfoParser;
using Muxer.ObjectEditorAttributes;
using BDEditor.Utils;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BDEditor.Project.Data
{
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public class IESFile : LangFile
    {
        [XmlIgnore]
        public GraphicInfo PropertyInfo;
    }
}
