using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using Muxer.ObjectEditorAttributes;

namespace Muxer.Mom
{
    /// <summary>
    /// Class Options for mom settings 
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(PropertySorter))]
    public class Options : FilterablePropertyBase, IXmlSerializable
    {
        #region Private members

        /// <summary>
        /// OutputFilesOptions member for the OutputFilesOptions property
        /// </summary>
        private OutputFilesOptions m_OutputFilesOptions;

        /// <summary>
        /// M2VOptions member for the M2VOptions property
        /// </summary>
        public M2VOptions m_M2VOptions;

        /// <summary>
        /// HEVCOptions member for the HEVCOptions property
        /// </summary>
        public HEVCOptions m_HEVCOptions;

        /// <summary>
        /// AVCOptions member for the AVCOptions property
        /// </summary>
        public AVCOptions m_AVCOptions;

        /// <summary>
        /// VC1Options member for the VC1Options property
        /// </summary>
        private VC1Options m_VC1Options;

        /// <summary>
        /// AC3Options member for the AC3Options property
        /// </summary>
        private AC3Options m_AC3Options;

        /// <summary>
        /// EC3Options member for the EC3Options property
        /// </summary>
        private EC3Options m_EC3Options;

        /// <summary>
        /// MLPOptions member for the MLPOptions property
        /// </summary>
        private MLPOptions m_MLPOptions;

        /// <summary>
        /// DTSOptions member for the DTSOptions property
        /// </summary>
        private DTSOptions m_DTSOptions;

        /// <summary>
        /// WAVOptions member for the WAVOptions property
        /// </summary>
        private WAVOptions m_WAVOptions;
        #endregion

        #region Serializer members

        /// <summary>
        /// Root xml serializer
        /// </summary>
        public static XmlSerializer xmlSerializer =
            new XmlSerializer(typeof(Options));

        /// <summary>
        /// Serializer
        /// </summary>
        public static XmlSerializer xmlOutputSerializer =
            new XmlSerializer(typeof(OutputFilesOptions),
            new XmlRootAttribute("OutputFilesOptions"));

        /// <summary>
        /// Serializer
        /// </summary>
        public static XmlSerializer xmlM2VSerializer =
            new XmlSerializer(typeof(M2VOptions),
            new XmlRootAttribute("M2VOptions"));

        /// <summary>
        /// Serializer
        /// </summary>
        public static XmlSerializer xmlHEVCSerializer =
            new XmlSerializer(typeof(HEVCOptions),
            new XmlRootAttribute("HEVCOptions"));

        /// <summary>
        /// Serializer
        /// </summary>
        public static XmlSerializer xmlAVCSerializer =
            new XmlSerializer(typeof(AVCOptions),
            new XmlRootAttribute("AVCOptions"));

        /// <summary>
        /// Serializer
        /// </summary>
        public static XmlSerializer xmlVC1Serializer =
            new XmlSerializer(typeof(VC1Options),
            new XmlRootAttribute("VC1Options"));

        /// <summary>
        /// Serializer
        /// </summary>
        public static XmlSerializer xmlAC3Serializer =
            new XmlSerializer(typeof(AC3Options),
            new XmlRootAttribute("AC3Options"));

        /// <summary>
        /// Serializer
        /// </summary>
        public static XmlSerializer xmlEC3Serializer =
            new XmlSerializer(typeof(EC3Options),
            new XmlRootAttribute("EC3Options"));

        /// <summary>
        /// Serializer
        /// </summary>
        public static XmlSerializer xmlMLPSerializer =
            new XmlSerializer(typeof(MLPOptions),
            new XmlRootAttribute("MLPOptions"));

        /// <summary>
        /// Serializer
        /// </summary>
        public static XmlSerializer xmlDTSSerializer =
            new XmlSerializer(typeof(DTSOptions),
            new XmlRootAttribute("DTSOptions"));

        /// <summary>
        /// Serializer
        /// </summary>
        public static XmlSerializer xmlWAVSerializer =
            new XmlSerializer(typeof(WAVOptions),
            new XmlRootAttribute("WAVOptions"));
        #endregion

        #region Constructor

        /// <summary>
        /// Options constructor, creates all format options with their defaults
        /// </summary>
        public Options()
        {
            // Every format option is created here so that no property is null. WriteXml serializes
            // each one unconditionally, and a file without settings still saves a complete
            // document.
            m_OutputFilesOptions = new OutputFilesOptions();
            m_M2VOptions = new M2VOptions();
            m_HEVCOptions = new HEVCOptions();
            m_AVCOptions = new AVCOptions();
            m_VC1Options = new VC1Options();
            m_AC3Options = new AC3Options();
            m_EC3Options = new EC3Options();
            m_MLPOptions = new MLPOptions();
            m_DTSOptions = new DTSOptions();
            m_WAVOptions = new WAVOptions();
        }
        #endregion

        #region Properties

        ///<valuesrc>OutputFilesOptions member</valuesrc>
        // OutputFilesOptions, Output
        [PropertyOrder(10), XmlElement,
        DisplayName("Output"),
        Description("Output files formats.")]
        public OutputFilesOptions OutputFilesOptions
        {
            // The setter accepts null without checking. A null value would then reach WriteXml and
            // the serializer during Save.
            set { m_OutputFilesOptions = value; }
            get { return m_OutputFilesOptions; }
        }

        /// <summary>
        /// M2VOptions member
        /// </summary>
        // M2VOption, M2V
        [PropertyOrder(20), XmlElement,
        DisplayName("M2V"),
        Description("Options for M2V format.")]
        public M2VOptions M2VOptions
        {
            set { m_M2VOptions = value; }
            get { return m_M2VOptions; }
        }

        /// <summary>
        /// HEVCOptions member
        /// </summary>
        // HEVCOption, HEVC
        [PropertyOrder(25), XmlElement,
        DisplayName("HEVC"),
        Description("Options for HEVC format.")]
        public HEVCOptions HEVCOptions
        {
            set { m_HEVCOptions = value; }
            get { return m_HEVCOptions; }
        }

        /// <summary>
        /// AVCOptions member
        /// </summary>
        // AVCOption, AVC
        [PropertyOrder(30), XmlElement,
        DisplayName("AVC"),
        Description("Options for AVC format.")]
        public AVCOptions AVCOptions
        {
            set { m_AVCOptions = value; }
            get { return m_AVCOptions; }
        }

        /// <summary>
        /// VC1Options member
        /// </summary>
        // VC1Option, VC
        [PropertyOrder(40), XmlElement,
        DisplayName("VC1"),
        Description("Options for VC1 format.")]
        public VC1Options VC1Options
        {
            set { m_VC1Options = value; }
            get { return m_VC1Options; }
        }

        /// <summary>
        /// AC3Options member
        /// </summary>
        // AC3Option, AC3
        [PropertyOrder(50), XmlElement,
        DisplayName("AC3"),
        Description("Options for AC3 format.")]
        public AC3Options AC3Options
        {
            // AC3 and EC3 share the order value 50, so their relative position in the property
            // editor depends on how PropertySorter breaks ties.
            set { m_AC3Options = value; }
            get { return m_AC3Options; }
        }

        /// <summary>
        /// EC3Options member
        /// </summary>
        // EC3Option, EC3
        [PropertyOrder(50), XmlElement,
        DisplayName("EC3"),
        Description("Options for EC3 format.")]
        public EC3Options EC3Options
        {
            set { m_EC3Options = value; }
            get { return m_EC3Options; }
        }

        /// <summary>
        /// MLPOptions member
        /// </summary>
        // MLPOption, MLP
        [PropertyOrder(60), XmlElement,
        DisplayName("MLP"),
        Description("Options for MLP format.")]
        public MLPOptions MLPOptions
        {
            set { m_MLPOptions = value; }
            get { return m_MLPOptions; }
        }

        /// <summary>
        /// DTSOptions member
        /// </summary>
        // DTSOption, DTS
        [PropertyOrder(70), XmlElement,
        DisplayName("DTS"),
        Description("Options for DTS format.")]
        public DTSOptions DTSOptions
        {
            set { m_DTSOptions = value; }
            get { return m_DTSOptions; }
        }

        /// <summary>
        /// WAVOptions member
        /// </summary>
        // WAVOption, WAV
        [PropertyOrder(80), XmlElement,
        DisplayName("WAV"),
        Description("Options for WAV format.")]
        public WAVOptions WAVOptions
        {
            set { m_WAVOptions = value; }
            get { return m_WAVOptions; }
        }
        #endregion

        #region public member functions

        /// <summary>
        /// Method to serialize the settings class
        /// all nested descendant properties that are instances of object get
        /// serialized too
        /// </summary>
        /// <param name="writer">an XmlWriter object that the elements are written to</param>
        public void WriteXml(XmlWriter writer)
        {
            // Mapping the empty prefix to the empty namespace stops each nested serializer from
            // writing xmlns:xsi and xmlns:xsd onto every format element.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            // The outer serializer has already written the Options start and end tags around this
            // call. WriteXml only writes the ten child elements, each under the root name given to
            // its serializer.
            xmlOutputSerializer.Serialize(writer, OutputFilesOptions, ns);
            xmlM2VSerializer.Serialize(writer, M2VOptions, ns);
            xmlHEVCSerializer.Serialize(writer, HEVCOptions, ns);
            xmlAVCSerializer.Serialize(writer, AVCOptions, ns);
            xmlVC1Serializer.Serialize(writer, VC1Options, ns);
            xmlAC3Serializer.Serialize(writer, AC3Options, ns);
            xmlEC3Serializer.Serialize(writer, EC3Options, ns);
            xmlMLPSerializer.Serialize(writer, MLPOptions, ns);
            xmlDTSSerializer.Serialize(writer, DTSOptions, ns);
            xmlWAVSerializer.Serialize(writer, WAVOptions, ns);
        }

        /// <summary>
        /// Method to deserialize the settings class
        /// </summary>
        /// <param name="reader">an XmlReader that is used to read XML of the settings class instance</param>
        public void ReadXml(XmlReader reader)
        {
            // Steps past the Options start tag, so the reader sits on the first format element.
            // Each Deserialize call then consumes one whole element and leaves the reader on the
            // next sibling.
            reader.ReadStartElement();

            // The order here must match the order WriteXml writes in. Each serializer expects its
            // own root name at the reader's position, and a reordered, missing or extra element
            // makes Deserialize throw.
            OutputFilesOptions = (OutputFilesOptions)xmlOutputSerializer.Deserialize(reader);
            M2VOptions = (M2VOptions)xmlM2VSerializer.Deserialize(reader);
            HEVCOptions = (HEVCOptions)xmlHEVCSerializer.Deserialize(reader);
            AVCOptions = (AVCOptions)xmlAVCSerializer.Deserialize(reader);
            VC1Options = (VC1Options)xmlVC1Serializer.Deserialize(reader);
            AC3Options = (AC3Options)xmlAC3Serializer.Deserialize(reader);
            EC3Options = (EC3Options)xmlEC3Serializer.Deserialize(reader);
            MLPOptions = (MLPOptions)xmlMLPSerializer.Deserialize(reader);
            DTSOptions = (DTSOptions)xmlDTSSerializer.Deserialize(reader);
            WAVOptions = (WAVOptions)xmlWAVSerializer.Deserialize(reader);
	
            // Consumes the Options end tag. This leaves the outer XmlSerializer's reader
            // positioned after this object, as IXmlSerializable requires.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Returning null is the value IXmlSerializable expects when no schema is supplied. The
        /// serializer then relies solely on ReadXml and WriteXml.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }
        #endregion

        #region Utility members

        /// <summary>
        /// file name of the settings class serialized to string and written to the
        /// file, DeltaPackager.xml file is in the same folder as the DeltaPackager*.exe files
        /// </summary>
        /// <returns>the file name of the serialized settings class</returns>
        private static string fileName()
        {
            // The path is built from the executable's folder rather than the working directory.
            // This keeps the same file in use however the program is launched, but that folder
            // must be writable for Save to succeed.
            return Path.GetDirectoryName(Application.ExecutablePath) +
                "\\DeltaPackager.xml";
        }

        /// <summary>
        /// Static method to load settings class from the settings file containing 
        /// the settings data
        /// if file doesn't exist it creates an instance of Options with defaults
        /// </summary>
        /// <returns>a Options object loaded with settings data</returns>
        public static Options Load()
        {
            string mFileName = fileName();

            // A missing file is not an error. The caller gets the constructor defaults, and
            // nothing is written until Save is called.
            if (File.Exists(mFileName))
                return LoadFromXML(mFileName);
            else
                return new Options();
        }

        /// <summary>
        /// Static method to deserialize an instance of the Options class from the a file
        /// </summary>
        /// <param name="fileName">File from which to deserialize an instance</param>
        /// <returns>An instance of class Options</returns>
        private static Options LoadFromXML(string fileName)
        {
            // Clearing the resolver stops the reader from fetching external DTDs or entities named
            // in the file.
            XmlTextReader r = new XmlTextReader(fileName);
            r.XmlResolver = null;
            // This call runs ReadXml on a new Options instance. That instance already holds
            // constructor defaults, and every property is then replaced by the deserialized value.
            Options readValues = (Options)xmlSerializer.Deserialize(r);
            // Close is skipped if Deserialize throws, so a malformed file leaves the file handle
            // open until the reader is finalized.
            r.Close();
            return readValues;
        }

        /// <summary>
        /// writes the serialization of the settings class instance to a string and that
        /// string to a file. It throws an exception if the XML document is invalid
        /// </summary>
        public void Save()
        {
            SaveToXML(Options.fileName());
        }

        /// <summary>
        /// Serialize a Options instance to a file
        /// </summary>
        ///<param name="fileName">file to serialize to</param>
        private void SaveToXML(string fileName)
        {
            // Write to xml file with serializer
            XmlWriterSettings ws = new XmlWriterSettings();
            ws.Indent = true;
            ws.IndentChars = "  ";
            // Encoding.Unicode writes UTF-16 with a byte order mark, and the XML declaration
            // records that encoding. LoadFromXML relies on XmlTextReader detecting it from the
            // file.
            ws.Encoding = System.Text.Encoding.Unicode;

            // XmlWriter.Create overwrites any existing file. If serialization throws before Close,
            // the file may be left truncated and the writer unclosed.
            XmlWriter w = XmlWriter.Create(fileName, ws);

            // Serializing this instance calls WriteXml for the body. The root element name comes
            // from the type, so it is Options.
            xmlSerializer.Serialize(w, this);
            w.Close();
        }
        #endregion
    }
}
