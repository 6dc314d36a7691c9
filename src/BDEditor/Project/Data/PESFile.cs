/*
 * Language-tagged graphic file that also records two asset strings, shown read-only under the
 * Asset category in a property editor, while the parsed graphic details stay out of XML.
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
    public class PESFile : LangFile
    {
        private string _bdnOriginal;

        private string _bdnHash;

        /// <summary>
        /// XmlIgnore keeps this out of saved XML, so an object loaded from XML has it null.
        /// </summary>
        [XmlIgnore]
        public GraphicInfo PropertyInfo;

        /// <summary>
        /// ReadOnly lets a property grid show the value but blocks editing there; the setter still
        /// works from code and during XML loading.
        /// </summary>
        [ReadOnly(true)]
        [Category("Asset")]
        [PropertyOrder(100)]
        [DisplayName("BDNOriginal")]
        public string BDNOriginal
        {
            get
            {
                return _bdnOriginal;
            }
            set
            {
                _bdnOriginal = value;
            }
        }

        [PropertyOrder(110)]
        [DisplayName("BDNHash")]
        [ReadOnly(true)]
        [Category("Asset")]
        public string BDNHash
        {
            get
            {
                return _bdnHash;
            }
            set
            {
                _bdnHash = value;
            }
        }

        public PESFile()
        {
            // Starting both strings empty means a new object never returns null from these
            // properties unless null is assigned.
            _bdnOriginal = "";
            _bdnHash = "";
        }
    }
}
