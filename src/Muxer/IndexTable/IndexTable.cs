/*
 * Models an index table as objects that a property editor can edit, that XmlSerializer can save
 * and load, and that can be muxed into a binary stream through MyBitWriter. IndexTableFile is the
 * root: its Mux writes a fixed header, then AppInfoBDMV, Indexes and, when present, ExtensionData,
 * each child writing its own block. Offsets to the Indexes and ExtensionData blocks are reserved
 * in the header before those blocks exist and are filled in by label once the writer reaches them,
 * so the labels and the call order must stay matched. The byte converters at the end turn numeric
 * codes into labelled drop-down choices in the editor and back.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections.Specialized;
using Muxer.Utils;
using Muxer.ObjectEditorAttributes;

namespace Muxer.IndexTable
{
    [TypeConverter(typeof(PropertySorter))]
    public class IndexTableFile : FilterablePropertyBase, IMuxer
    {
        /// <summary>
        /// Only a getter is exposed, and XmlSerializer skips get-only properties, so this tag never
        /// appears in the XML and every mux writes the field's initial value.
        /// </summary>
        string type_indicator_ = "INDX";
        [PropertyOrder(10)]
        public string type_indicator
        {
            get { return type_indicator_; }
        }

        string version_number_ = "0200";
        /// <summary>
        /// Used only by version_number; it marks the list as exclusive, so the editor offers "0100"
        /// and "0200" as the only choices instead of free text.
        /// </summary>
        private class VersionNumberTypeConverter : System.ComponentModel.StringConverter
        {
            public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext c) { return true; }
            public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext c) { return true; }
            public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext c)
            {
                StringCollection values_ = new StringCollection { "0100", "0200" };
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(values_);
            }
        }
        [PropertyOrder(20)]
        [TypeConverter(typeof(VersionNumberTypeConverter))]
        public string version_number
        {
            get { return version_number_; }
            set { version_number_ = value; }
        }

        IndexTableFileAppInfoBDMV AppInfoBDMV_ = new IndexTableFileAppInfoBDMV();
        [PropertyOrder(30)]
        public IndexTableFileAppInfoBDMV AppInfoBDMV
        {
            get { return AppInfoBDMV_; }
            set { AppInfoBDMV_ = value; }
        }

        IndexTableFileIndexes Indexes_ = new IndexTableFileIndexes();
        [PropertyOrder(40)]
        public IndexTableFileIndexes Indexes
        {
            get { return Indexes_; }
            set { Indexes_ = value; }
        }

        IndexTableFileExtensionData ExtensionData_ = new IndexTableFileExtensionData();
        [PropertyOrder(50)]
        public IndexTableFileExtensionData ExtensionData
        {
            get { return ExtensionData_; }
            set { ExtensionData_ = value; }
        }

        #region Load/Save Functions
        /// <summary>
        /// XmlIgnore keeps this field out of saved XML, so after LoadFromXML it is back to 0
        /// whatever it held when saved.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public int disc_type = 0;

        /// <summary>
        /// One serializer for the type is built once in the static initializer and shared by
        /// LoadFromXML and SaveToXML, avoiding a new one on each call.
        /// </summary>
        static XmlSerializer XMLSerializer_ = new XmlSerializer(typeof(IndexTableFile)); 
        public static IndexTableFile LoadFromXML(string fileName)
        {
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(fileName);
            // A null resolver stops the reader from fetching external DTDs or entities named in
            // the loaded file.
            reader.XmlResolver = null;
            IndexTableFile objectToSerialize = (IndexTableFile)XMLSerializer_.Deserialize(reader);
            reader.Close();
            return objectToSerialize;
        }
        public void SaveToXML(string fileName)
        {
            System.Xml.XmlWriterSettings WriteSettings = new System.Xml.XmlWriterSettings();
            WriteSettings.Indent = true;
            WriteSettings.IndentChars = "    ";
            // Unicode here is UTF-16 little-endian, so saved files are two bytes per character and
            // the XML declaration says utf-16.
            WriteSettings.Encoding = System.Text.Encoding.Unicode;
            System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(fileName, WriteSettings);
            XMLSerializer_.Serialize(writer, this);
            writer.Close();
        }

        #endregion
        /// <summary>
        /// If WriteASCIIString emits one byte per character, the header is 4 + 4 bytes of tag and
        /// version, two 4-byte offset slots and 24 zero bytes, so AppInfoBDMV starts at byte 40.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            #region MuxTo Buffer
            bw.WriteASCIIString(type_indicator);
            bw.WriteASCIIString(version_number);

            // The label strings here must equal the ones later passed to WriteAddress character
            // for character, including the different casing of "Indextable"; that match is what
            // pairs each slot with its block.
            bw.ReserveAddress("IndexTableFile Indexes Address", 4);
            bw.ReserveAddress("Indextable File ExtensionData Address", 4);

            bw.FillByByte(0, 24); //Reserved

            AppInfoBDMV_.Mux(bw);

            // Each WriteAddress comes just before the block its label names, with nothing written
            // in between, so the position it records is where that block begins; moving writes
            // between them would shift the stored offset.
            bw.WriteAddress("IndexTableFile Indexes Address");
            Indexes.Mux(bw);
            // When ExtensionData reports empty, its reserved slot never gets a WriteAddress call
            // and no extension block is written, so the slot keeps whatever MyBitWriter leaves in
            // an unfilled reservation.
            if (ExtensionData.IsEmpty) return;

            bw.WriteAddress("Indextable File ExtensionData Address");
            ExtensionData.Mux(bw);
            #endregion
        }
        /// <summary>
        /// A new writer is created for each call, so offsets and labels start afresh and a file can
        /// be muxed repeatedly from the same object.
        /// </summary>
        public void MuxToFile(string fileName)
        {
            MyBitWriter bw = new MyBitWriter();
            Mux(bw);
            bw.WriteToFile(fileName);
        }
    }

    [TypeConverter(typeof(PropertySorter))]
    public class IndexTableFileAppInfoBDMV : FilterablePropertyBase, IMuxer
    {
        ushort reserve_ = 0;
        [PropertyOrder(10)]
        public ushort reserve_for_future_use
        {
            get { return reserve_; }
            set { reserve_ = value; }
        }

        int initial_output_mode_preference_;
        [PropertyOrder(12)]
        public int Initial_output_mode_preference
        {
            get { return initial_output_mode_preference_; }
            set { initial_output_mode_preference_ = value; }
        }

        int ss_content_exist_flag_ = 0;
        [PropertyOrder(15)]
        public int SS_content_exist_flag
        {
            get { return ss_content_exist_flag_; }
            set { ss_content_exist_flag_ = value; }
        }

        byte[] content_provider_user_data_ = new byte[32];
        /// <summary>
        /// ReadOnly(true) stops the editor from changing the bytes in place; the setter still
        /// accepts a whole new array from code or from XML.
        /// </summary>
        [PropertyOrder(20), ReadOnly(true)]
        public byte[] content_provider_user_data
        {
            get { return content_provider_user_data_; }
            set {
                // Exactly 32 bytes are required because Mux copies the array byte for byte into a
                // block of fixed size; a null value fails on the Length check with a
                // NullReferenceException.
                if (value.Length != 32) throw new Exception("Provider Data must be 32 bytes.");
                content_provider_user_data_ = value;
            }
        }

        #region Mux
        /// <summary>
        /// The block body is one flag byte, one zero byte and 32 provider bytes, 34 bytes in all,
        /// framed by a 4-byte size slot that WriteSize fills once the body is written.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            bw.ReserveSize("IndexTableFile AppInfoBDMV", 4);

            // The three fields take one bit each and five zero bits follow, so together they fill
            // exactly the first byte; reserve_for_future_use is a ushort in the model but still
            // gets a single bit here.
            bw.SetBits(reserve_for_future_use, 1);
            bw.SetBits(Initial_output_mode_preference, 1);
            bw.SetBits(SS_content_exist_flag, 1);
            bw.SetBits(0, 5);

            bw.FillByByte(0, 1);

            foreach (byte b in content_provider_user_data)
            {
                bw.SetBits(b, 8);
            }

            bw.WriteSize("IndexTableFile AppInfoBDMV");
        }
        #endregion
    }

    [TypeConverter(typeof(PropertySorter))]
    public class IndexTableFileIndexes : FilterablePropertyBase, IMuxer
    {
        IndexTableFileIndexesFirstPlayback FirstPlayback_ = new IndexTableFileIndexesFirstPlayback();
        [PropertyOrder(10)]
        public IndexTableFileIndexesFirstPlayback FirstPlayback
        {
            get { return FirstPlayback_; }
            set { FirstPlayback_ = value; }
        }

        IndexTableFileIndexesTopMenu TopMenu_ = new IndexTableFileIndexesTopMenu();
        [PropertyOrder(20)]
        public IndexTableFileIndexesTopMenu TopMenu
        {
            get { return TopMenu_; }
            set { TopMenu_ = value; }
        }

        /// <summary>
        /// Starts as an empty array, so a new object muxes a title count of 0 and no title entries;
        /// assigning null makes Mux throw when it reads Length.
        /// </summary>
        IndexTableFileIndexesTitle[] Title_ = new IndexTableFileIndexesTitle[0];
        [PropertyOrder(30)]
        public IndexTableFileIndexesTitle[] Loop_Title
        {
            get { return Title_; }
            set { Title_ = value; }
        }

        #region Mux
        /// <summary>
        /// Children are written in the fixed order FirstPlayback, TopMenu, title count, titles, all
        /// inside one size-framed block labelled "Indexes".
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            bw.ReserveSize("Indexes", 4);

            FirstPlayback.Mux(bw);
            TopMenu.Mux(bw);

            // The count takes 16 bits and comes before the entries, so a reader learns how many
            // title records follow; with three titles it writes 3, then three entries.
            bw.SetBits(Loop_Title.Length, 16);
            foreach (IndexTableFileIndexesTitle title in Loop_Title)
            {
                title.Mux(bw);
            }

            bw.WriteSize("Indexes");
        }
        #endregion
    }

    /// <summary>
    /// Derives from ByteConverter so the property stays a byte, while the editor shows the two
    /// labelled strings and, being exclusive, allows only those.
    /// </summary>
    class ObjectTypeTypeConverter : System.ComponentModel.ByteConverter
    {
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext c) { return true; }
        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext c) { return true; }
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext c)
        {
            StringCollection v = new StringCollection { "1 - HDMV Object", "2 - BD-J Object" };
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(v);
        }
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext c, System.Globalization.CultureInfo culture, object value)
        {
            // A matching label becomes its byte, e.g. "2 - BD-J Object" gives 2; any other string
            // goes to ByteConverter, which parses plain digits such as "1" and fails on other
            // text.
            if (value.GetType().Name == "String")
            {
                switch ((string)value)
                {
                    case "1 - HDMV Object":
                        return (byte)1;
                    case "2 - BD-J Object":
                        return (byte)2;
                    default:
                        return base.ConvertFrom(c, culture, value);
                }
            }
            else return base.ConvertFrom(c, culture, value);
        }
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext c, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType.Name == "String")
            {
                // A string asked for as a string is returned unchanged; other values are matched on
                // their ToString text.
                if (value.GetType().Name == "String") return value;
                // The byte 1 prints as "1", giving "1 - HDMV Object"; a code with no label, such
                // as 5, is left to ByteConverter and shows as "5".
                switch (value.ToString())
                {
                    case "1":
                        return "1 - HDMV Object";
                    case "2":
                        return "2 - BD-J Object";
                    default:
                        return base.ConvertTo(c, culture, value, destinationType);
                }
            }
            else return base.ConvertTo(c, culture, value, destinationType);
        }
    }
    /// <summary>
    /// Offers codes 0, 2 and 3 with labels; code 1 has no label here, so it shows as a bare "1" and
    /// can't be picked from the list.
    /// </summary>
    class AccessTypeTypeConverter : System.ComponentModel.ByteConverter
    {
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext c) { return true; }
        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext c) { return true; }
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext c)
        {
            StringCollection v = new StringCollection { "0 - Video Only", "2 - 2D Only", "3 - 3D Only" };
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(v);
        }
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext c, System.Globalization.CultureInfo culture, object value)
        {
            // Works like the object-type converter: "3 - 3D Only" gives 3, while a label from
            // another converter, such as "1 - 2D Only", falls to ByteConverter and fails to parse.
            if (value.GetType().Name == "String")
            {
                switch ((string)value)
                {
                    case "0 - Video Only":
                        return (byte)0;
                    case "2 - 2D Only":
                        return (byte)2;
                    case "3 - 3D Only":
                        return (byte)3;
                    default:
                        return base.ConvertFrom(c, culture, value);
                }
            }
            else return base.ConvertFrom(c, culture, value);
        }
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext c, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType.Name == "String")
            {
                if (value.GetType().Name == "String") return value;
                switch (value.ToString())
                {
                    case "0":
                        return "0 - Video Only";
                    case "2":
                        return "2 - 2D Only";
                    case "3":
                        return "3 - 3D Only";
                    default:
                        return base.ConvertTo(c, culture, value, destinationType);
                }
            }
            else return base.ConvertTo(c, culture, value, destinationType);
        }
    }
    /// <summary>
    /// Unlike AccessTypeTypeConverter, the "2D Only" label here carries code 1, not 2, so the same
    /// words map to different bytes depending on which converter a property uses.
    /// </summary>
    class HDMVTypeConverter : System.ComponentModel.ByteConverter
    {
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext c) { return true; }
        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext c) { return true; }
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext c)
        {
            StringCollection v = new StringCollection { "0 - Video Only", "1 - 2D Only" };
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(v);
        }
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext c, System.Globalization.CultureInfo culture, object value)
        {
            // "1 - 2D Only" gives 1 and "0 - Video Only" gives 0; any other string, such as "2 -
            // 2D Only", is handed to ByteConverter.
            if (value.GetType().Name == "String")
            {
                switch ((string)value)
                {
                    case "0 - Video Only":
                        return (byte)0;
                    case "1 - 2D Only":
                        return (byte)1;
                    default:
                        return base.ConvertFrom(c, culture, value);
                }
            }
            else return base.ConvertFrom(c, culture, value);
        }
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext c, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType.Name == "String")
            {
                // Strings pass through unchanged so a value that is already a label isn't matched
                // again; bytes 0 and 1 get labels and any other byte is formatted by the base
                // class.
                if (value.GetType().Name == "String") return value;
                switch (value.ToString())
                {
                    case "0":
                        return "0 - Video Only";
                    case "1":
                        return "1 - 2D Only";
                    default:
                        return base.ConvertTo(c, culture, value, destinationType);
                }
            }
            else return base.ConvertTo(c, culture, value, destinationType);
        }
    }
    /// <summary>
    /// Limits the choice to codes 2 and 3, the same labels and codes AccessTypeTypeConverter uses
    /// for them, without its code 0.
    /// </summary>
    class BD_JTypeConverter : System.ComponentModel.ByteConverter
    {
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext c) { return true; }
        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext c) { return true; }
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext c)
        {
            StringCollection v = new StringCollection { "2 - 2D Only", "3 - 3D Only" };
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(v);
        }
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext c, System.Globalization.CultureInfo culture, object value)
        {
            if (value.GetType().Name == "String")
            {
                switch ((string)value)
                {
                    case "2 - 2D Only":
                        return (byte)2;
                    case "3 - 3D Only":
                        return (byte)3;
                    default:
                        return base.ConvertFrom(c, culture, value);
                }
            }
            else return base.ConvertFrom(c, culture, value);
        }
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext c, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType.Name == "String")
            {
                if (value.GetType().Name == "String") return value;
                // A stored byte 3 becomes "3 - 3D Only"; a byte 0 or 1 has no label here and shows
                // as its bare digit.
                switch (value.ToString())
                {
                    case "2":
                        return "2 - 2D Only";
                    case "3":
                        return "3 - 3D Only";
                    default:
                        return base.ConvertTo(c, culture, value, destinationType);
                }
            }
            else return base.ConvertTo(c, culture, value, destinationType);
        }
    }
}
