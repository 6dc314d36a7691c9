/*
 * Reads, writes and edits BD-J object files. BDJO holds one object as a tree of section objects.
 * Parse fills that tree in place from a binary file through a BitStream. Mux writes it back
 * through a MyBitWriter: after a 9-byte header it reserves six 4-byte section addresses and
 * patches each one as its section is written. The same tree also round-trips to XML through one
 * static XmlSerializer, so every public read/write property becomes part of the XML form.
 * TerminalInfo is the one section whose bit layout is written here; its Mux and parseTerminalInfo
 * mirror each other field for field.
 */
using BitStream = BDEditor.BitStream;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.ComponentModel.Design;
using System.Linq.Expressions;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Muxer.ClipInfo;
using System.Dynamic;
using System.Windows.Forms;
using FormsKeys = System.Windows.Forms.Keys;
using System.Runtime.CompilerServices;



namespace Muxer.BDJO {
    /// <summary>
    /// Root of a BD-J object, with one property per section in file order. Each property is backed
    /// by a private auto-property, which XmlSerializer skips, so the XML form carries only the
    /// public names.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class BDJO : FilterablePropertyBase, Muxer.ObjectEditorAttributes.IMuxer {

        /// <summary>
        /// The numeric values 0 and 1 never reach the file. Mux maps them to the four ASCII
        /// characters after the header, and Parse maps those characters back.
        /// </summary>
        public enum BDJOVERSION {
            [Description("0200 (Blu-ray 2D or 3D)")]
            BDJO0200 = 0,
            [Description("0300 (Blu-ray UHD/4K)")]
            BDJO0300 = 1
        }

        private BDJOVERSION bDJOVersion { get; set; }

        [PropertyOrder(1)]
        public BDJOVERSION BDJOVersion {
            get { return bDJOVersion; }
            set { bDJOVersion = value; }
        }


        private uint _file_index { get; set; }

        [PropertyOrder(5)]
        public uint file_index {
            get { return _file_index; }
            set { _file_index = value; }
        }


        private TerminalInfo terminalInfo { get; set; }

        [PropertyOrder(10)]
        public TerminalInfo TerminalInfo {
            get { return terminalInfo; }
            set { terminalInfo = value; }
        }


        private AppCacheInfo appCacheInfo { get; set; }

        [PropertyOrder(20)]
        public AppCacheInfo AppCacheInfo {
            get { return appCacheInfo; }
            set { appCacheInfo = value; }
        }


        private TableOfAccessiblePlayLists tableOfAccessiblePlayLists { get; set; }

        [PropertyOrder(30)]
        public TableOfAccessiblePlayLists TableOfAccessiblePlayLists {
            get { return tableOfAccessiblePlayLists; }
            set { tableOfAccessiblePlayLists = value; }
        }


        private ApplicationManagementTable applicationManagementTable { get; set; }

        [PropertyOrder(40)]
        public ApplicationManagementTable ApplicationManagementTable {
            get { return applicationManagementTable; }
            set { applicationManagementTable = value; }
        }


        private KeyInterestTable keyInterestTable { get; set; }

        [PropertyOrder(50)]
        public KeyInterestTable KeyInterestTable {
            get { return keyInterestTable; }
            set { keyInterestTable = value; }
        }


        /// <summary>
        /// Written as ASCII text after a 16-bit length prefix, and read back from the
        /// FileAccessInfo section by Parse.
        /// </summary>
        private string fileAccessInfo_directory_paths { get; set; }

        [PropertyOrder(60)]
        public string FileAccessInfo_directory_paths {
            get { return fileAccessInfo_directory_paths; }
            set { fileAccessInfo_directory_paths = value; }
        }

        /// <summary>
        /// Built once for the BDJO type and shared by LoadFromXML and both SaveToXML overloads, so
        /// the serializer's type analysis is done only once.
        /// </summary>
        private static XmlSerializer ser = new XmlSerializer(typeof(BDJO));

        
        /// <summary>
        /// Every section starts as a non-null object. Mux needs this because it calls each
        /// section's Mux without a null check, and Parse needs it because it fills these objects in
        /// place. The path starts empty, so Mux writes a zero length for it.
        /// </summary>
        public BDJO() {
            terminalInfo = new TerminalInfo();
            appCacheInfo = new AppCacheInfo();
            tableOfAccessiblePlayLists = new TableOfAccessiblePlayLists();
            applicationManagementTable = new ApplicationManagementTable();
            keyInterestTable = new KeyInterestTable();
            fileAccessInfo_directory_paths = "";
        }

        
        /// <summary>
        /// Builds a BDJO from XML such as SaveToXML produces, skipping any DTD instead of
        /// processing it. XmlSerializer runs the constructor first, so an element missing from the
        /// XML leaves the constructor default in place.
        /// </summary>
        public static BDJO LoadFromXML(string fileName) {
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(fileName);
            reader.DtdProcessing = System.Xml.DtdProcessing.Ignore;

            BDJO o = (BDJO)ser.Deserialize(reader);
            reader.Close();
            return o;
        }

        
        /// <summary>
        /// Writes the tree as indented UTF-16 XML, three spaces per level, creating or replacing
        /// the file.
        /// </summary>
        public void SaveToXML(string fileName) {
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "   ";
            settings.Encoding = Encoding.Unicode;
            System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(fileName, settings);
            ser.Serialize(writer, this);
            writer.Close();
        }

        
        /// <summary>
        /// Gives the same output as the file overload, written into the caller's stream.
        /// CloseOutput keeps its default of false, so closing the writer flushes the XML but leaves
        /// the stream open.
        /// </summary>
        public void SaveToXML(MemoryStream stream) {
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "   ";
            settings.Encoding = Encoding.Unicode;
            System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream, settings);
            ser.Serialize(writer, this);
            writer.Close();
        }

        
        /// <summary>
        /// Lays out the file in one pass: header, six 4-byte address slots, the zero fill, then the
        /// sections in slot order. Each WriteAddress sits directly before its section's Mux, so the
        /// slot gets the position where that section begins. Moving a WriteAddress after its Mux,
        /// or reordering the sections, would point the address at the wrong data.
        /// </summary>
        public void Mux(MyBitWriter bw) {
            bw.WriteASCIIString("BD.SE");

            // Only these two enum values write a version, and these four characters are what Parse
            // compares against.
            if (this.BDJOVersion == BDJOVERSION.BDJO0200) {
                bw.WriteASCIIString("0200");
            }

            if (this.BDJOVersion == BDJOVERSION.BDJO0300) {
                bw.WriteASCIIString("0300");
            }

            // Each key pairs a slot with its WriteAddress call below. The slots are written in the
            // order Parse reads the six 32-bit addresses.
            bw.ReserveAddress("TerminalInfoAddress", 4);
            bw.ReserveAddress("AppCacheInfoAddress", 4);
            bw.ReserveAddress("TableOfAccessiblePlayLists_startAddress", 4);
            bw.ReserveAddress("ApplicationManagementTable_startAddress", 4);
            bw.ReserveAddress("KeyInterestTable_startAddress", 4);
            bw.ReserveAddress("FileAccessInfoTable_startAddress", 4);

            // Parse never reads this fill; it seeks straight to each address.
            bw.FillByByte(0, 16);

            bw.WriteAddress("TerminalInfoAddress");
            TerminalInfo.Mux(bw);
            bw.WriteAddress("AppCacheInfoAddress");
            AppCacheInfo.Mux(bw);
            bw.WriteAddress("TableOfAccessiblePlayLists_startAddress");
            TableOfAccessiblePlayLists.Mux(bw);
            bw.WriteAddress("ApplicationManagementTable_startAddress");
            ApplicationManagementTable.Mux(bw);
            bw.WriteAddress("KeyInterestTable_startAddress");
            KeyInterestTable.Mux(bw);
            bw.WriteAddress("FileAccessInfoTable_startAddress");

            // pos marks where the FileAccessInfo section starts, so the odd test counts only this
            // section. If Length counts bytes, a 3-character path gives 2 + 3 = 5, which is odd,
            // so one zero byte follows to make 6. A 4-character path gives 6 and needs no pad.
            int pos = bw.Length;
            bw.SetBits(FileAccessInfo_directory_paths.Length, 16);
            bw.WriteASCIIString(FileAccessInfo_directory_paths);
            if ((bw.Length - pos) % 2 != 0) {
                bw.SetBits(0, 8);
            }
        }

        
        /// <summary>
        /// Builds the whole file in memory through Mux and writes it only afterwards, so every
        /// address slot is already patched before anything reaches the disk.
        /// </summary>
        public void MuxToFile(string fileName) {
            MyBitWriter bw = new MyBitWriter();
            Mux(bw);
            bw.WriteToFile(fileName);
        }

        
        /// <summary>
        /// Fills this instance from a binary file. It reads the whole file into memory, then the
        /// header, the version and six 32-bit section addresses, and parses each section whose
        /// address is non-zero by seeking to that offset. A zero address leaves that section as it
        /// was, so a reused instance keeps earlier values for absent sections. FileShare.None makes
        /// the open fail while another handle holds the file.
        /// </summary>
        public void Parse(string bdjoFileName) {
            var fs = new System.IO.FileStream(bdjoFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
            var data = new byte[fs.Length];
            fs.Read(data, 0, (int)fs.Length);
            fs.Close();
            fs = null;

            var bs = new BitStream.BitStream(data, data.Length, 0);

            var header = new char[5];
            for (int i = 0; i < 5; i++) {
                header[i] = (char)bs.GetBits(8);
            }

            var version = new char[4];
            for (int i = 0; i < 4; i++) {
                version[i] = (char)bs.GetBits(8);
            }
            // Any other version text leaves BDJOVersion at its current value. The 5-byte header is
            // read but never checked.
            if (new string(version) == "0200") {
                BDJOVersion = BDJOVERSION.BDJO0200;
            }
            if (new string(version) == "0300") {
                BDJOVersion = BDJOVERSION.BDJO0300;
            }

            // Each address is a byte offset from the start of the file and is passed to
            // SetByteIndex; zero marks a section as absent.
            var TerminalInfoAddress = (uint)bs.GetBits(32);
            var AppCacheInfoAddress = (uint)bs.GetBits(32);
            var TableOfAccessiblePlayListsAddress = (uint)bs.GetBits(32);
            var ApplicationManagementTableAddress = (uint)bs.GetBits(32);
            var KeyInterestTableAddress = (uint)bs.GetBits(32);
            var FileAccessInfoAddress = (uint)bs.GetBits(32);
            
            if (TerminalInfoAddress > 0) {
                bs.SetByteIndex((int)TerminalInfoAddress);
                parseTerminalInfo(bs, this.TerminalInfo);
            }

            if (AppCacheInfoAddress > 0) {
                bs.SetByteIndex((int)AppCacheInfoAddress);
                parseAppCacheInfo(bs, this.AppCacheInfo);
            }
            
            if (TableOfAccessiblePlayListsAddress > 0) {
                bs.SetByteIndex((int)TableOfAccessiblePlayListsAddress);
                parseTableOfAccessiblePlayLists(bs, this.TableOfAccessiblePlayLists);
            }

            if (ApplicationManagementTableAddress > 0) {
                bs.SetByteIndex((int)ApplicationManagementTableAddress);
                parseApplicationManagementTable(bs, this.ApplicationManagementTable);
            }

            if (KeyInterestTableAddress > 0) {
                bs.SetByteIndex((int)KeyInterestTableAddress);
                parseKeyInterestTable(bs, this.KeyInterestTable);
            }

            // The pad byte Mux may write after the path is not read here. Nothing after it is
            // parsed, so skipping it has no effect.
            if (FileAccessInfoAddress > 0) {
                bs.SetByteIndex((int)FileAccessInfoAddress);
                string txt = "";
                // FileAccessInfo_Table()
                parseString(bs, ref txt);
                this.FileAccessInfo_directory_paths = txt;
            }
            
        }

        
        /// <summary>
        /// Follows the order TerminalInfo.Mux writes. A 32-bit length is read and discarded, then
        /// five 8-bit characters, then 14 bits of fields and 26 reserved bits, 5 bytes in all.
        /// Exactly five characters are always assigned, so the font name setter's check passes. The
        /// 2-bit mode always matches an OutputMode member; the 4-bit rate is cast even if FrameRate
        /// has no member for that value.
        /// </summary>
        private void parseTerminalInfo(BitStream.BitStream bs, TerminalInfo ti) {
            var length = bs.GetBits(32);
            string default_font_file_name = "";
            for (int i = 0; i < 5; i++) {
                default_font_file_name += ((char)bs.GetBits(8)).ToString();
            }
            ti.default_font_file_name = default_font_file_name;
            ti.initial_HAVi_configuration_id = (byte)bs.GetBits(4);
            ti.menu_call_mask = bs.GetBits(1) == 1;
            ti.Title_search_mask = bs.GetBits(1) == 1;
            ti.mouse_supported = bs.GetBits(1) == 1;
            ti.mouse_interest = bs.GetBits(1) == 1;
            ti.initial_output_mode = (TerminalInfo.OutputMode)bs.GetBits(2);
            ti.initial_frame_rate = (StreamCodingInfo.FrameRate)bs.GetBits(4);

            var reserved2 = bs.GetBits(26);
        }

        
        /// <summary>
        /// Replaces the entry array with a new one sized by an 8-bit count, from 0 to 255. Each
        /// entry is 12 bytes: a type byte, a five-character name, a three-character language code
        /// and 24 reserved bits. The 32-bit length is read past and does not bound the loop.
        /// </summary>
        private void parseAppCacheInfo(BitStream.BitStream bs, AppCacheInfo ti) {
            var length = bs.GetBits(32);
            ti.entrys = new AppCacheInfoEntry[bs.GetBits(8)];
            var reserved1 = bs.GetBits(8);
            for (int i = 0; i < ti.entrys.Length; i++) {
                ti.entrys[i] = new AppCacheInfoEntry();
                ti.entrys[i].entry_type = (byte)bs.GetBits(8);
                string ref_to_name = "";
                for (int n = 0; n < 5; n++) {
                    ref_to_name += ((char)bs.GetBits(8)).ToString();
                }
                ti.entrys[i].ref_to_name = ref_to_name;
                string language_code = "";
                for (int n = 0; n < 3; n++) {
                    language_code += ((char)bs.GetBits(8)).ToString();
                }
                ti.entrys[i].language_code = language_code;
                var reserved2 = bs.GetBits(24);
            }
        }

        
        /// <summary>
        /// The 11-bit count allows 0 to 2047 names; together with the two flags and 19 reserved
        /// bits it fills one 32-bit word. Each name takes 6 bytes, five characters plus a reserved
        /// byte. The array is assigned only after every name has been read.
        /// </summary>
        private void parseTableOfAccessiblePlayLists(BitStream.BitStream bs, TableOfAccessiblePlayLists ti) {
            var length = bs.GetBits(32);
            string[] PlayList_file_names = new string[bs.GetBits(11)];
            ti.access_to_all_flag = bs.GetBits(1) == 1;
            ti.autostart_first_PlayList_flag = bs.GetBits(1) == 1;
            var reserved2 = bs.GetBits(19);
            for (int i = 0; i < PlayList_file_names.Length; i++) {
                PlayList_file_names[i] = "";
                for (int n = 0; n < 5; n++) {
                    PlayList_file_names[i] += ((char)bs.GetBits(8)).ToString();
                }
                var reserved3 = bs.GetBits(8);
            }
            ti.PlayList_file_names = PlayList_file_names;
        }

        
        /// <summary>
        /// Each application is read from a byte position computed from the previous application,
        /// not from where the last read stopped. Bytes this code does not consume, such as a
        /// trailing pad, therefore do not shift the next application.
        /// </summary>
        private void parseApplicationManagementTable(BitStream.BitStream bs, ApplicationManagementTable ti) {
            var length = bs.GetBits(32);
            ti.applications = new MTApplication[bs.GetBits(8)];
            var reserved1 = bs.GetBits(8);
            // The byte index just past the count and its reserved byte, where the first
            // application starts.
            var applicationInfoStartPosition = bs.GetByteIndex();
            
            for (int i = 0; i < ti.applications.Length; i++) {
                // Seeking here makes each pass depend only on the 32-bit value read below, not on
                // how many bytes the descriptor fields before it consumed.
                bs.SetByteIndex(applicationInfoStartPosition);
                ti.applications[i] = new MTApplication();
                ti.applications[i].application_control_code = (byte)bs.GetBits(8);
                ti.applications[i].application_type = (byte)bs.GetBits(4);
                var reserved2 = bs.GetBits(4);
                ti.applications[i].xlet_organization_id = (uint)bs.GetBits(32);
                ti.applications[i].application_id = (ushort)bs.GetBits(16);
                ti.applications[i].application_descriptor = new ApplicationDescriptor();
                ti.applications[i].application_descriptor.descriptor_tag = (byte)bs.GetBits(8);
                // Read but not used; the 32-bit value after it is what locates the next
                // application.
                var application_descriptor_length = bs.GetBits(8);
                var application_descriptor_endposition = (uint)bs.GetBits(32);
                // 14 is the byte count from the application's start to the end of this 32-bit
                // value: 8 bytes of application fields, the tag, the 8-bit length, and the 4 bytes
                // of the value itself. With the start at 100 and the value at 60, the next
                // application starts at 174.
                applicationInfoStartPosition += 14 + (int)application_descriptor_endposition;
                var reserved3 = bs.GetBits(32);
                // A 4-bit count, so 0 to 15 profiles. Each profile is 6 bytes: a 16-bit profile,
                // three version bytes and a reserved byte.
                ti.applications[i].application_descriptor.Application_profiles = new ApplicationProfile[bs.GetBits(4)];
                var reserved4 = bs.GetBits(12);
                for (int n = 0; n < ti.applications[i].application_descriptor.Application_profiles.Length; n++) {
                    ti.applications[i].application_descriptor.Application_profiles[n] = new ApplicationProfile();
                    ti.applications[i].application_descriptor.Application_profiles[n].application_profile = (ushort)bs.GetBits(16);
                    ti.applications[i].application_descriptor.Application_profiles[n].version_major = (byte)bs.GetBits(8);
                    ti.applications[i].application_descriptor.Application_profiles[n].version_minor = (byte)bs.GetBits(8);
                    ti.applications[i].application_descriptor.Application_profiles[n].version_micro = (byte)bs.GetBits(8);
                    var reserved5 = bs.GetBits(8);
                }
                ti.applications[i].application_descriptor.application_priority = (byte)bs.GetBits(8);
                ti.applications[i].application_descriptor.application_binding = (byte)bs.GetBits(2);
                ti.applications[i].application_descriptor.visibility = (byte)bs.GetBits(2);
                var reserved6 = bs.GetBits(4);
                // The total byte size of all name records. The copy keeps the original value for
                // the padding test, because the loop counts the working value down.
                var application_name_length = (int)bs.GetBits(16);
                var temp_application_name_length = application_name_length;

                // Each record costs 4 bytes plus its name size: three language characters, a size
                // byte and the name. A total of 13 holding records of sizes 5 and 0 goes 13, 4, 0.
                // A remainder below 3, including a negative one, ends the loop, and since each
                // pass removes at least 4 the loop always ends.
                while(application_name_length >= 3) {
                    var cur_Bytepos = bs.GetByteIndex();

                    // The array grows by one element per record through Array.Resize, starting
                    // empty when no record has been stored yet.
                    if (ti.applications[i].application_descriptor.Application_name_bytes == null) {
                        ti.applications[i].application_descriptor.Application_name_bytes = new ApplicationNameBytes[0];
                    }
                    var newAppNameArr = ti.applications[i].application_descriptor.Application_name_bytes;
                    Array.Resize(ref newAppNameArr, newAppNameArr.Length + 1);
                    newAppNameArr[newAppNameArr.Length - 1] = new ApplicationNameBytes();
                    string application_language_code = "";
                    application_language_code += ((char)bs.GetBits(8)).ToString();
                    application_language_code += ((char)bs.GetBits(8)).ToString();
                    application_language_code += ((char)bs.GetBits(8)).ToString();
                    newAppNameArr[newAppNameArr.Length - 1].application_language_code = application_language_code;
                    var application_name_size = (byte)bs.GetBits(8);
                    newAppNameArr[newAppNameArr.Length - 1].application_name = "";
                    for (int n = 0; n < application_name_size; n++) {
                        newAppNameArr[newAppNameArr.Length - 1].application_name += ((char)bs.GetBits(8)).ToString();
                    }
                    ti.applications[i].application_descriptor.Application_name_bytes = newAppNameArr;
                    application_name_length -= 4 + application_name_size;
                }

                // Skips one pad byte when the total name size is odd, so the 16-bit length and the
                // names together take an even number of bytes.
                if (temp_application_name_length % 2 != 0) {
                    bs.GetBits(8);
                }
                // A zero length leaves the string as the new MTApplication holds it.
                var application_icon_locator_length = (int)bs.GetBits(8);
                if (application_icon_locator_length > 0) {
                    ti.applications[i].application_descriptor.application_icon_locator = "";
                    for (int n = 0; n < application_icon_locator_length; n++) {
                        ti.applications[i].application_descriptor.application_icon_locator += ((char)bs.GetBits(8)).ToString();
                    }
                }
                // The length byte plus the characters must come to an even count. A 4-character
                // locator is 5 bytes, so one pad byte is skipped; a 3-character one is 4 bytes and
                // needs none. The next three strings follow the same rule.
                if ((application_icon_locator_length + 1) % 2 != 0) {
                    bs.GetBits(8);
                }
                ti.applications[i].application_descriptor.application_icon_flags = (ushort)bs.GetBits(16);
                var base_directory_length = (byte)bs.GetBits(8);
                if(base_directory_length > 0) {
                    ti.applications[i].application_descriptor.base_directory = "";
                    for (int n = 0; n < base_directory_length; n++) {
                        ti.applications[i].application_descriptor.base_directory += ((char)bs.GetBits(8)).ToString();
                    }
                }
                if ((base_directory_length + 1) % 2 != 0) {
                    bs.GetBits(8);
                }
                var classpath_extension_length = (byte)bs.GetBits(8);
                if (classpath_extension_length > 0) {
                    ti.applications[i].application_descriptor.classpath_extension = "";
                    for (int n = 0; n < classpath_extension_length; n++) {
                        ti.applications[i].application_descriptor.classpath_extension += ((char)bs.GetBits(8)).ToString();
                    }
                }
                if ((classpath_extension_length + 1) % 2 != 0) {
                    bs.GetBits(8);
                }
                var initial_class_name_length = (byte)bs.GetBits(8);
                if (initial_class_name_length > 0) {
                    ti.applications[i].application_descriptor.initial_class_name = "";
                    for (int n = 0; n < initial_class_name_length; n++) {
                        ti.applications[i].application_descriptor.initial_class_name += ((char)bs.GetBits(8)).ToString();
                    }
                }
                if ((initial_class_name_length + 1) % 2 != 0) {
                    bs.GetBits(8);
                }
                // The total byte size of all parameters. Each parameter is a length byte plus that
                // many characters and is appended as one string. Each pass removes at least one
                // byte, so the loop ends. No pad byte is read afterwards; the seek at the next
                // pass covers that.
                int parameter_length = (byte)bs.GetBits(8);
                while(parameter_length > 0) {
                    var param_len = (int)bs.GetBits(8);
                    if (ti.applications[i].application_descriptor.parameter_bytes == null) {
                        ti.applications[i].application_descriptor.parameter_bytes = new string[0];
                    }
                    var newparambytes = ti.applications[i].application_descriptor.parameter_bytes;
                    Array.Resize(ref newparambytes, newparambytes.Length + 1);
                    newparambytes[newparambytes.Length - 1] = "";
                    for (int n = 0; n < param_len; n++) {
                        newparambytes[newparambytes.Length - 1] += ((char)bs.GetBits(8)).ToString();
                    }
                    ti.applications[i].application_descriptor.parameter_bytes = newparambytes;
                    parameter_length -= 1 + param_len;
                }
            }
        }

        /// <summary>
        /// Reads the eleven key flags from the first 32 bits at the table address, with no length
        /// field before them. It then seeks back to where it began, so the stream position on
        /// return equals the position on entry.
        /// </summary>
        private void parseKeyInterestTable(BitStream.BitStream bs, KeyInterestTable ki) {
            var tablestartPos = bs.GetByteIndex();
            ki.VK_PLAY = bs.GetBits(1) == 1;
            ki.VK_STOP = bs.GetBits(1) == 1;
            ki.VK_FAST_FWD = bs.GetBits(1) == 1;
            ki.VK_REWIND = bs.GetBits(1) == 1;
            ki.VK_TRACK_NEXT = bs.GetBits(1) == 1;
            ki.VK_TRACK_PREV = bs.GetBits(1) == 1;
            ki.VK_PAUSE = bs.GetBits(1) == 1;
            ki.VK_STILL_OFF = bs.GetBits(1) == 1;
            ki.VK_SECONDARY_AUDIO_ENABLE_DISABLE = bs.GetBits(1) == 1;
            ki.VK_SECONDARY_VIDEO_ENABLE_DISABLE = bs.GetBits(1) == 1;
            ki.VK_PG_TEXTST_ENABLE_DISABLE = bs.GetBits(1) == 1;
            var reserved1 = bs.GetBits(21);
            bs.SetByteIndex(tablestartPos);
        }

        /// <summary>
        /// Reads a 16-bit length, then that many 8-bit characters, each byte becoming the char of
        /// the same value. txt is reset first, so a zero length leaves it empty.
        /// </summary>
        private void parseString(BitStream.BitStream bs, ref string txt) {
            var fileAccessInfo_path_length = (int)bs.GetBits(16);
            txt = "";
            for (int i = 0; i < fileAccessInfo_path_length; i++) {
                txt += ((char)bs.GetBits(8)).ToString();
            }
        }
        
    }

    
    /// <summary>
    /// The terminal settings section. Its Mux writes the layout that parseTerminalInfo reads, and
    /// its public properties wrap private auto-properties, so XmlSerializer sees only the public
    /// names.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class TerminalInfo : FilterablePropertyBase, Muxer.ObjectEditorAttributes.IMuxer {
        /// <summary>
        /// Stored in a 2-bit field, so these four members cover every value the field can hold.
        /// </summary>
        public enum OutputMode {
            [Description("0 (2D Output Mode is used for this BD-J Object)")]
            om2D = 0,
            [Description("1 (Previous Output Mode is preserved)")]
            omPrev = 1,
            [Description("2 (Stereoscopic Output Mode is preferred for this BD-J Object)")]
            omStereo = 2,
            [Description("3 (Reserved for future use )")]
            omReserved = 3
        }

        private string _default_font_file_name { get; set; }

        [PropertyOrder(10)]
        public string default_font_file_name {
            get { return _default_font_file_name; }
            // Anything other than exactly five characters is rejected, because Parse reads this
            // field back as exactly five characters.
            set {
                if (value.Length != 5) {
                    throw new ArgumentOutOfRangeException("wert", "Längenfehler");
                }
                _default_font_file_name = value;
            }
        }

        private byte initial_HAVi_configuration_id_w { get; set; }

        [PropertyOrder(20)]
        public byte initial_HAVi_configuration_id {
            get { return initial_HAVi_configuration_id_w; }
            set { initial_HAVi_configuration_id_w = value; }
        }

        private bool _menu_call_mask { get; set; }

        [PropertyOrder(30)]
        public bool menu_call_mask {
            get { return _menu_call_mask; }
            set { _menu_call_mask = value; }
        }

        private bool _Title_search_mask { get; set; }

        [PropertyOrder(40)]
        public bool Title_search_mask {
            get { return _Title_search_mask; }
            set { _Title_search_mask = value; }
        }

        private bool _mouse_supported { get; set; }

        [PropertyOrder(50)]
        public bool mouse_supported {
            get { return _mouse_supported; }
            set { _mouse_supported = value; }
        }

        private bool _mouse_interest { get; set; }

        [PropertyOrder(60)]
        public bool mouse_interest {
            get { return _mouse_interest; }
            set { _mouse_interest = value; }
        }

        private OutputMode _initial_output_mode { get; set; }

        [PropertyOrder(70)]
        public OutputMode initial_output_mode {
            get { return _initial_output_mode; }
            set { _initial_output_mode = value; }
        }

        private StreamCodingInfo.FrameRate _initial_frame_rate { get; set; }

        [PropertyOrder(80)]
        public StreamCodingInfo.FrameRate initial_frame_rate {
            get { return _initial_frame_rate; }
            set { _initial_frame_rate = value; }
        }


        
        /// <summary>
        /// The defaults go to the backing members directly; the five-character font name would also
        /// meet the setter's rule.
        /// </summary>
        public TerminalInfo() {
            _default_font_file_name = "00003";
            initial_HAVi_configuration_id_w = 0;
            _initial_output_mode = OutputMode.om2D;
            _initial_frame_rate = StreamCodingInfo.FrameRate.fr23_97;
        }

        
        /// <summary>
        /// The 4-byte slot reserved here and completed by WriteSize lines up with the 32-bit length
        /// that parseTerminalInfo skips. After the five font characters come 14 bits of fields and
        /// 26 zero bits, 40 bits that end the section on a byte boundary. Changing a field width
        /// means changing the zero-bit count and parseTerminalInfo together.
        /// </summary>
        public void Mux(MyBitWriter bw) {
            bw.ReserveSize("TerminalInfoAddress", 4);

            bw.WriteASCIIString(_default_font_file_name);
            bw.SetBits(initial_HAVi_configuration_id_w, 4);
            bw.SetBits(_menu_call_mask ? 1 : 0, 1);
            bw.SetBits(_Title_search_mask ? 1 : 0, 1);
            bw.SetBits(_mouse_supported ? 1 : 0, 1);
            bw.SetBits(_mouse_interest ? 1 : 0, 1);
            bw.SetBits((int)_initial_output_mode, 2);
            bw.SetBits((int)_initial_frame_rate, 4);
            bw.SetBits(0, 26);

            bw.WriteSize("TerminalInfoAddress");
        }
       
    }

    

}
