/*
 * Marks a language-tagged file as audio and attaches parsed stream details that are not written to
 * XML.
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
    public class AudioFile : LangFile
    {
        /// <summary>
        /// XmlIgnore keeps this out of saved XML, so a loaded object has it null.
        /// </summary>
        [XmlIgnore]
        public LanguageBaseProper PropertyInfo;
    }
}
