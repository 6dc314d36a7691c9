using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace Muxer.Mom
{
    /// <summary>
    /// Class OutputFilesOptions for defining the output files
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class OutputFilesOptions : FilterablePropertyBase
    {
        private bool _Mes;

        /// <summary>
        /// OutputFilesOptions constructor
        /// </summary>
        public OutputFilesOptions()
        {
            // All three output files default to on. This value is used both when no settings file
            // exists and for a fresh object before deserialization overwrites it.
            _Mes = true;
            _Mom = true;
            _MomTxt = true;
        }

        /// <summary>
        /// output Mes file option
        /// </summary>
        // MesFile, MES file
        [
        PropertyOrder(10)
        ]
        public bool Mes
        {
            set { _Mes = value; }
            get { return _Mes; }
        }

        private bool _Mom;
        /// <summary>
        /// output Mom file option
        /// </summary>
        // MomFile, MOM file
        [
        PropertyOrder(20)
        ]
        public bool Mom
        {
            set { _Mom = value; }
            get { return _Mom; }
        }

        private bool _MomTxt;
        /// <summary>
        /// output Mom.txt file option
        /// </summary>
        [
        PropertyOrder(30),
        DisplayName("Mom.txt"),
        ]
        public bool MomTxt
        {
            // The display name differs from the property name. The XML element name stays MomTxt,
            // so renaming this property changes the saved format and breaks loading of existing
            // files.
            set { _MomTxt = value; }
            get { return _MomTxt; }
        }
    }
}
