using BDEditor.InfoParser;
using BDEditor.Properties;
using BDEditor.Utils;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BDEditor.Project.Data
{
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public class AudioFile : LangFile
    {
        /// <summary>
        /// Runtime property view only; excluded from the saved XML.
        /// </summary>
        [XmlIgnore]
        public LanguageBaseProper PropertyInfo;
    }
}
