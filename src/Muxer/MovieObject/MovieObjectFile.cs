/*
 * Models a movie object file as an editable object tree that can be loaded from and saved to XML,
 * and muxed into its binary form. MovieObjectFile owns one MovieObjectFileMovieObjects list, and
 * each MovieObjectFileMovieObjectsMovieObject in it holds terminal-info flags and an array of
 * navigation commands. Mux walks this tree top-down, and each level appends its own fields to one
 * shared MyBitWriter, so the order of calls is the binary field order. MuxToFile is the entry
 * point for binary output: it muxes into a fresh writer, then writes that writer to disk.
 */
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;


namespace Muxer.MovieObject
{
    [TypeConverter(typeof(PropertySorter))]
    public class MovieObjectFile : FilterablePropertyBase, IMuxer
    {
        /// <summary>
        /// Set to "MOBJ" in the constructor and has no setter, so it never changes after
        /// construction.
        /// </summary>
        string _type_indicator;
        string _version_number;
        MovieObjectFileMovieObjects _MovieObjects;
        MovieObjectFileExtensionData _ExtensionData;

        /// <summary>
        /// Starts with version "0200" and empty child objects, so a new file can be muxed or saved
        /// without further setup.
        /// </summary>
        public MovieObjectFile()
        {
            _type_indicator = "MOBJ";
            _version_number = "0200";
            _MovieObjects = new MovieObjectFileMovieObjects();
            _ExtensionData = new MovieObjectFileExtensionData();

        }

        /// <summary>
        /// XmlSerializer only handles public read/write properties, so this read-only value is
        /// skipped on save and load and stays "MOBJ".
        /// </summary>
        [PropertyOrder(10)]
        public string type_indicator
        {
            get { return _type_indicator; }
        }

        /// <summary>
        /// Makes an editor offer exactly "0100" and "0200" and refuse other text. The
        /// version_number setter itself still accepts any string.
        /// </summary>
        class VersionNumberTypeConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new TypeConverter.StandardValuesCollection(
                    new System.Collections.Specialized.StringCollection { "0100", "0200" }
                    );
            }

        }

        [PropertyOrder(20)]
        [TypeConverter(typeof(VersionNumberTypeConverter))]
        public string version_number
        {
            get { return _version_number; }
            set { _version_number = value; }
        }

        /// <summary>
        /// Muxed directly after the file header. Its length field is filled in only after all of
        /// its objects are written.
        /// </summary>
        [PropertyOrder(30)]
        public MovieObjectFileMovieObjects MovieObjects
        {
            get { return _MovieObjects; }
            set { _MovieObjects = value; }
        }

        /// <summary>
        /// Hidden from the property grid. It is never passed to the writer by Mux.
        /// </summary>
        [PropertyOrder(40)]
        [Browsable(false)]
        public MovieObjectFileExtensionData ExtensionData
        {
            get { return _ExtensionData; }
            set { _ExtensionData = value; }
        }


        /// <summary>
        /// Built once and shared by LoadFromXML and SaveToXML, because creating an XmlSerializer
        /// for a type is costly.
        /// </summary>
        static XmlSerializer Serializer = new XmlSerializer(typeof(MovieObjectFile));
        public static MovieObjectFile LoadFromXML(string fileName)
        {
            // DTD processing is prohibited and no resolver is set, so an input containing a DTD
            // throws and no external resources are fetched.
            XmlReader tReader = new XmlTextReader(fileName) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };

            MovieObjectFile temp = (MovieObjectFile)Serializer.Deserialize(tReader);
            tReader.Close();

            return temp;
        }

        public void SaveToXML(string fileName)
        {
            XmlWriterSettings t = new XmlWriterSettings();
            t.Indent = true;
            t.IndentChars = "\t";
            // Encoding.Unicode writes UTF-16 little-endian, and the XML declaration states that
            // encoding.
            t.Encoding = System.Text.Encoding.Unicode;

            XmlWriter tWriter = XmlWriter.Create(fileName, t);

            Serializer.Serialize(tWriter, this);

            tWriter.Close();
        }
        /// <summary>
        /// Writes the header in order: the 4-character type, the 4-character version, a reserved
        /// 4-wide slot keyed "ExtensionData_start_address", and 28 zero fill units. The movie
        /// object list follows.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            //type_indicator
            bw.WriteASCIIString(type_indicator);
            //version_number
            bw.WriteASCIIString(version_number);
            //ExtensionData_start_address
            bw.ReserveAddress("ExtensionData_start_address", 4);
            //reserved
            bw.FillByByte(0, 28);

            //MovieObjects
            MovieObjects.Mux(bw);
        }

        /// <summary>
        /// The whole file is assembled in memory before anything is written to fileName.
        /// </summary>
        public void MuxToFile(string fileName)
        {
            MyBitWriter wr = new MyBitWriter();
            Mux(wr);
            wr.WriteToFile(fileName);
        }
    }

    [TypeConverter(typeof(PropertySorter))]
    public class MovieObjectFileMovieObjects : FilterablePropertyBase,IMuxer
    {


        MovieObjectFileMovieObjectsMovieObject[] _Loop_MovieObject;
        [PropertyOrder(10)]
        public MovieObjectFileMovieObjectsMovieObject[] Loop_MovieObject
        {
            get { return _Loop_MovieObject; }
            set { _Loop_MovieObject = value; }
        }

        /// <summary>
        /// An empty array, not null, so XML round-trips and muxing work when there are no objects.
        /// </summary>
        public MovieObjectFileMovieObjects()
        {
            _Loop_MovieObject = new MovieObjectFileMovieObjectsMovieObject[0];
        }

        /// <summary>
        /// Reserves the length slot first, then writes the object data, then fills the slot. A null
        /// array is muxed as a count of 0 with no objects.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            //length
            bw.ReserveSize("MovieObjects_length", 4);

            //reserved
            bw.FillByByte(0, 4);

            //number_of_MovieObjects
            bw.SetBits(Loop_MovieObject != null ? Loop_MovieObject.Length : 0, 16);

            if (Loop_MovieObject != null)
                foreach (MovieObjectFileMovieObjectsMovieObject i in Loop_MovieObject)
                {
                    i.Mux(bw);
                }

            // Must run after every object is muxed so the length covers them. The key must match
            // the ReserveSize call above.
            bw.WriteSize("MovieObjects_length");

        }
    }

    [TypeConverter(typeof(PropertySorter))]
    public class MovieObjectFileMovieObjectsMovieObject : FilterablePropertyBase, IMuxer
    {
        MovieObjectFileMovieObjectsMovieObjectTerminalInfo _TerminalInfo;
        MovieObjectFileMovieObjectsMovieObjectCommand[] _navigation_command;

        public MovieObjectFileMovieObjectsMovieObject()
        {
            _TerminalInfo = new MovieObjectFileMovieObjectsMovieObjectTerminalInfo();
            _navigation_command = new MovieObjectFileMovieObjectsMovieObjectCommand[0];
        }

        [PropertyOrder(10)]
        public MovieObjectFileMovieObjectsMovieObjectTerminalInfo TerminalInfo
        {
            get { return _TerminalInfo; }
            set { _TerminalInfo = value; }
        }

        [PropertyOrder(20)]
        public MovieObjectFileMovieObjectsMovieObjectCommand[] Loop_navigation_command
        {
            get { return _navigation_command; }
            set { _navigation_command = value; }
        }

        /// <summary>
        /// Writes the 16-bit terminal info, then a 16-bit command count, then each command. The
        /// command array must be non-null; the constructor starts it empty.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            TerminalInfo.Mux(bw);

            bw.SetBits(Loop_navigation_command.Length, 16);
            foreach (MovieObjectFileMovieObjectsMovieObjectCommand i in Loop_navigation_command)
            {
                i.Mux(bw);
            }

        }
    }

    [TypeConverter(typeof(PropertySorter))]
    public class MovieObjectFileMovieObjectsMovieObjectTerminalInfo : FilterablePropertyBase, IMuxer
    {
        bool _resume_intention_flag;
        bool _menu_call_mask;
        bool _title_search_mask;

        [PropertyOrder(10)]
        public bool resume_intention_flag
        {
            get { return _resume_intention_flag; }
            set { _resume_intention_flag = value; }
        }

        [PropertyOrder(20)]
        public bool menu_call_mask
        {
            get { return _menu_call_mask; }
            set { _menu_call_mask = value; }
        }

        [PropertyOrder(30)]
        public bool title_search_mask
        {
            get { return _title_search_mask; }
            set { _title_search_mask = value; }
        }

        /// <summary>
        /// Three flag bits plus 13 reserved bits fill 16 bits. For example, with only
        /// menu_call_mask set the bits are 0, 1, 0, followed by thirteen zeros.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            //resume_intention_flag
            bw.SetBits(resume_intention_flag ? 1 : 0, 1);
            //menu_call_mask
            bw.SetBits(menu_call_mask ? 1 : 0, 1);
            //title_search_mask 
            bw.SetBits(title_search_mask ? 1 : 0, 1);
            //reserved
            bw.SetBits(0, 13);
        }
    }

    [TypeConverter(typeof(PropertySorter))]
    public class MovieObjectFileMovieObjectsMovieObjectCommand : FilterablePropertyBase, IMuxer
    {
        uint _operation_code;
        uint _destination_operand;
        uint _source_operand;
        [PropertyOrder(10)]
        public uint operation_code
        {
            get { return _operation_code; }
            set { _operation_code = value; }
        }

        [PropertyOrder(20)]
        public uint destination_operand
        {
            get { return _destination_operand; }
            set { _destination_operand = value; }
        }

        [PropertyOrder(30)]
        public uint source_operand
        {
            get { return _source_operand; }
            set { _source_operand = value; }
        }

        /// <summary>
        /// Each command is a fixed 96 bits (12 bytes): three full 32-bit words in opcode,
        /// destination, source order.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            bw.SetBits(operation_code, 32);
            bw.SetBits(destination_operand, 32);
            bw.SetBits(source_operand, 32);
        }
    }

    /// <summary>
    /// Has no members, so it serializes as an empty XML element.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class MovieObjectFileExtensionData : FilterablePropertyBase
    {
    }


}
