/*
 * Models several structures as editable objects and serializes each one into a bit stream through
 * MyBitWriter. Each class keeps private fields behind properties whose PropertyOrder values set
 * their display order, and some string setters enforce an exact length. Every Mux writes the
 * fields in a fixed order with fixed bit widths, padding with zero bits. The list holders
 * (AppCacheInfo, TableOfAccessiblePlayLists, ApplicationManagementTable) call ReserveSize, then
 * write a count, the items and some reserved bits, and then call WriteSize with the same key.
 * MTApplication hands the last part of its output to ApplicationDescriptor.Mux.
 */
#region ï«„ÌÕﬂ«Çì«Ç›çûÇﬁ
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Runtime.CompilerServices;

using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
#endregion

namespace Muxer.BDJO
{
    #region ÉNÉâÉXÅXAppCacheInfoEntry
    /// <summary>
    /// AppCacheInfoEntry
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class AppCacheInfoEntry : FilterablePropertyBase, IMuxer
    {
        #region ïœêîêÈåæ
        /// <summary>
        /// entry_type
        /// </summary>
        private byte entryType;

        /// <summary>
        /// ref_to_name
        /// </summary>
        private string refToName;

        /// <summary>
        /// language_code
        /// </summary>
        private string languageCode;
        #endregion


        /// <summary>
        /// AppCacheInfoEntry
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppCacheInfoEntry()
        {
            // The constructor sets the backing field directly and skips the setter. "00000" has
            // five characters, so a new entry already meets the rule that ref_to_name's setter
            // enforces.
            refToName = "00000";
            // "???" has three characters, which matches the length that language_code's setter
            // requires.
            languageCode = "???";
        }


        #region ÉvÉçÉpÉeÉB
        /// <summary>
        /// entry_type
        /// </summary>
        [PropertyOrder(10)]
        public byte entry_type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return entryType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Any byte is accepted here, and Mux writes it as a full 8-bit field.
                entryType = value;
            }
        }


        /// <summary>
        /// ref_to_name
        /// </summary>
        [PropertyOrder(20)]
        public string ref_to_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return refToName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only the length is checked, not the content, so a value such as "ab-12" is
                // accepted. A null value fails when Length is read, before this check can throw
                // its own exception.
                if (value.Length != 5)
                {
                    // With this constructor, the first argument becomes the exception's ParamName
                    // and the second becomes its Message.
                    throw new ArgumentOutOfRangeException("Incorrect number of characters", "The length must be five.");
                }

                else
                {
                    refToName = value;
                }
            }
        }


        /// <summary>
        /// language_code;
        /// </summary>
        [PropertyOrder(30)]
        public string language_code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return languageCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This is the same rule as ref_to_name but with three characters: "eng" passes and
                // "en" throws. A null value fails when Length is read.
                if (value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("Incorrect number of characters", "The length must be three.");
                }

                else
                {
                    languageCode = value;
                }
            }
        }
        #endregion


        #region Mux
        /// <summary>
        /// Mux
        /// </summary>
        /// <param name="bw">MyBitWriter</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Mux(MyBitWriter bw)
        {
            // The fields are written in this order: an 8-bit entry type, the name, the language
            // code, and then 24 zero bits after the strings. Changing the order changes the output
            // layout.
            bw.SetBits(entry_type, 8);
            bw.WriteASCIIString(ref_to_name);
            bw.WriteASCIIString(language_code);
            bw.SetBits(0L, 24);
        }
        #endregion
    }
    #endregion




    #region ÉNÉâÉXÅXAppCacheInfo
    /// <summary>
    /// AppCacheInfo
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class AppCacheInfo : FilterablePropertyBase, IMuxer
    {
        #region ïœêîêÈåæ
        /// <summary>
        /// entrys
        /// </summary>
        private AppCacheInfoEntry[] entries;
        #endregion


        /// <summary>
        /// AppCacheInfo
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppCacheInfo()
        {
            // Starting with an empty array means Mux writes a count of 0 and no entries, instead
            // of failing on a null array.
            entries = new AppCacheInfoEntry[0];
        }


        #region ÉvÉçÉpÉeÉB
        /// <summary>
        /// entrys
        /// </summary>
        [PropertyOrder(10)]
        public AppCacheInfoEntry[] entrys
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return entries;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The array is stored as given, with no check. If it is null, Mux throws when it
                // reads entrys.Length.
                entries = value;
            }
        }
        #endregion


        #region Mux
        /// <summary>
        /// Mux
        /// </summary>
        /// <param name="bw">MyBitWriter</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Mux(MyBitWriter bw)
        {
            // ReserveSize here and WriteSize at the end use the same key string, "AppCacheInfo".
            // Keep the two keys identical, and keep every write for this structure between the two
            // calls.
            bw.ReserveSize("AppCacheInfo", 4);

            // The entry count gets 8 bits, so only counts up to 255 fit that width. It is followed
            // by 8 zero bits.
            bw.SetBits(entrys.Length, 8);
            bw.SetBits(0L, 8);

            // Entries are written in array order, each one through its own Mux. A null element
            // throws here.
            foreach (AppCacheInfoEntry i in entrys)
            {
                i.Mux(bw);
            }

            bw.WriteSize("AppCacheInfo");
        }
        #endregion
    }
    #endregion




    #region ÉNÉâÉXÅXTableOfAccessiblePlayLists
    /// <summary>
    /// TableOfAccessiblePlayLists
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class TableOfAccessiblePlayLists : FilterablePropertyBase, IMuxer
    {
        #region ïœêîêÈåæ
        /// <summary>
        /// access_to_all_flag
        /// </summary>
        private bool accessToAllFlag;

        /// <summary>
        /// autostart_first_PlayList_flag
        /// </summary>
        private bool autostartFirstPlayListFlag;

        /// <summary>
        /// PlayList_file_names
        /// </summary>
        private string[] playListFileNames;
        #endregion


        /// <summary>
        /// TableOfAccessiblePlayLists
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableOfAccessiblePlayLists()
        {
            // Starts as an empty array, so Mux writes a count of 0 and no names.
            playListFileNames = new string[0];
        }


        #region ÉvÉçÉpÉeÉB
        /// <summary>
        /// access_to_all_flag
        /// </summary>
        [PropertyOrder(10)]
        public bool access_to_all_flag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return accessToAllFlag;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Mux writes this flag as a single bit: 1 for true, 0 for false.
                accessToAllFlag = value;
            }
        }


        /// <summary>
        /// autostart_first_PlayList_flag
        /// </summary>
        [PropertyOrder(20)]
        public bool autostart_first_PlayList_flag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return autostartFirstPlayListFlag;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                autostartFirstPlayListFlag = value;
            }
        }


        /// <summary>
        /// IsDigit
        /// </summary>
        /// <param name="c">Char</param>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDigit(char c)
        {
            // Only the ASCII characters '0' to '9' count as digits here. Other Unicode digits,
            // which char.IsDigit would accept, return false.
            if (c == '0') {return true;}
            if (c == '1') {return true;}
            if (c == '2') {return true;}
            if (c == '3') {return true;}
            if (c == '4') {return true;}
            if (c == '5') {return true;}
            if (c == '6') {return true;}
            if (c == '7') {return true;}
            if (c == '8') {return true;}
            if (c == '9') {return true;}

            return false;
        }


        /// <summary>
        /// IsDigit
        /// </summary>
        /// <param name="c">string</param>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDigit(string c)
        {
            // Checks exactly indexes 0 to 4 and ignores any characters after them. A string
            // shorter than five characters throws IndexOutOfRangeException. The setter only calls
            // this on strings that are exactly five characters long.
            if (!IsDigit(c[0])) { return false;}
            if (!IsDigit(c[1])) { return false;}
            if (!IsDigit(c[2])) { return false;}
            if (!IsDigit(c[3])) { return false;}
            if (!IsDigit(c[4])) { return false;}

            return true;
        }


        /// <summary>
        /// PlayList_file_names
        /// </summary>
        [PropertyOrder(30)]
        public string[] PlayList_file_names
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return playListFileNames;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The array is stored first and then rewritten in place. The caller's array object
                // is therefore changed too, and it stays assigned even if an element later throws
                // partway through the loop.
                playListFileNames = value;
                if (playListFileNames != null)
                {
                    for(int i = 0;i<playListFileNames.Length;i ++)
                    {
                        // Null and empty elements are left unchanged.
                        if (playListFileNames[i] != null && playListFileNames[i] != "")
                        {
                            // When the length is not five, the element is parsed as an integer and
                            // formatted with at least five digits. For example, "12" becomes
                            // "00012", and "123456" stays "123456" because D5 sets a minimum
                            // width, not a maximum. Text that is not a number, such as "abc",
                            // makes int.Parse throw a FormatException out of the setter.
                            if(playListFileNames[i].Length!= 5)
                            {
                                playListFileNames[i] = int.Parse(playListFileNames[i]).ToString("D5");
                            }
                            else
                            {
                                // A five-character string made only of digits, such as "00042", is
                                // kept as it is. Any other five-character string is converted as
                                // described below.
                                try
                                {
                                    if (!IsDigit(playListFileNames[i]))
                                    {
                                        int number = ((Byte)(playListFileNames[i][1]) << 24)
                                                      | ((Byte)(playListFileNames[i][2]) << 16)
                                                      | ((Byte)(playListFileNames[i][3]) << 8)
                                                      | (Byte)(playListFileNames[i][4]);
                                        playListFileNames[i] = number.ToString("D5");
                                    }
                                }
                                catch
                                {
                                    // This is the same packing as in the try branch: characters 1
                                    // to 4, high byte first, then formatted with D5.
                                    int number = ((Byte)(playListFileNames[i][1]) << 24)
                                                  | ((Byte)(playListFileNames[i][2]) << 16)
                                                  | ((Byte)(playListFileNames[i][3]) << 8)
                                                  | (Byte)(playListFileNames[i][4]);
                                    playListFileNames[i] = number.ToString("D5");
                                }
                            }
                        }
                    }
                }

            }
        }
        #endregion


        #region Mux
        /// <summary>
        /// Mux
        /// </summary>
        /// <param name="bw">MyBitWriter</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Mux(MyBitWriter bw)
        {
            // This uses the same ReserveSize and WriteSize pairing as AppCacheInfo, with the key
            // "TableOfAccessiblePlayLists" in both calls.
            bw.ReserveSize("TableOfAccessiblePlayLists", 4);

            // The header fills 32 bits: an 11-bit name count (up to 2047 fits that width), the two
            // flags at one bit each, and 19 zero bits.
            bw.SetBits(PlayList_file_names.Length, 11);
            bw.SetBits(access_to_all_flag ? 1 : 0, 1);
            bw.SetBits(autostart_first_PlayList_flag ? 1 : 0, 1);
            bw.SetBits(0L, 19);

            // Each name is written as ASCII and followed by 8 zero bits. The setter's formatting
            // is what gives the names their five-digit form.
            foreach (string i in PlayList_file_names)
            {
                bw.WriteASCIIString(i);
                bw.SetBits(0L, 8);
            }

            bw.WriteSize("TableOfAccessiblePlayLists");
        }
        #endregion
    }
    #endregion




    #region ÉNÉâÉXÅXMTApplication
    /// <summary>
    /// MTApplication
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class MTApplication : FilterablePropertyBase, IMuxer
    {
        #region ïœêîêÈåæ
        /// <summary>
        /// application_control_code
        /// </summary>
        private byte applicationControlCode;

        /// <summary>
        /// application_type
        /// </summary>
        private byte applicationType;

        /// <summary>
        /// xlet_organization_id
        /// </summary>
        private uint xletOrganizationId;

        /// <summary>
        /// application_id
        /// </summary>
        private ushort applicationId;

        /// <summary>
        /// application_descriptor
        /// </summary>
        private ApplicationDescriptor applicationDescriptor;
        #endregion


        /// <summary>
        /// MTApplication
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MTApplication()
        {
            // The defaults make a usable record: control code 1, type 1, and a new descriptor.
            // Without the descriptor, Mux would fail when it calls application_descriptor.Mux.
            applicationControlCode = 1;
            applicationType = 1;
            applicationDescriptor = new ApplicationDescriptor();
        }


        #region ÉvÉçÉpÉeÉB
        /// <summary>
        /// application_control_code
        /// </summary>
        [PropertyOrder(10)]
        public byte application_control_code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return applicationControlCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                applicationControlCode = value;
            }
        }


        /// <summary>
        /// application_type
        /// </summary>
        [PropertyOrder(20)]
        public byte application_type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return applicationType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Mux writes only a 4-bit field for this value, so only 0 to 15 fit that width
                // even though the property accepts any byte.
                applicationType = value;
            }
        }


        /// <summary>
        /// xlet_organization_id
        /// </summary>
        [PropertyOrder(30)]
        public uint xlet_organization_id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return xletOrganizationId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                xletOrganizationId = value;
            }
        }


        /// <summary>
        /// application_id
        /// </summary>
        [PropertyOrder(40)]
        public ushort application_id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return applicationId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                applicationId = value;
            }
        }


        /// <summary>
        /// application_descriptor
        /// </summary>
        [PropertyOrder(50)]
        public ApplicationDescriptor application_descriptor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return applicationDescriptor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Accepts null without a check. Mux then throws when it calls Mux on the
                // descriptor.
                applicationDescriptor = value;
            }
        }
        #endregion


        #region Mux
        /// <summary>
        /// Mux
        /// </summary>
        /// <param name="bw">MyBitWriter</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Mux(MyBitWriter bw)
        {
            // Writes 64 bits before the descriptor: an 8-bit control code, a 4-bit type, 4 zero
            // bits, a 32-bit organization id and a 16-bit application id. The descriptor's own
            // output follows directly after these bits.
            bw.SetBits(application_control_code, 8);
            bw.SetBits(application_type, 4);
            bw.SetBits(0L, 4);
            bw.SetBits(xlet_organization_id, 32);
            bw.SetBits(application_id, 16);
            application_descriptor.Mux(bw);
        }
        #endregion
    }
    #endregion




    #region ÉNÉâÉXÅXApplicationManagementTable
    /// <summary>
    /// ApplicationManagementTable
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class ApplicationManagementTable : FilterablePropertyBase, IMuxer
    {
        #region ïœêîêÈåæ
        /// <summary>
        /// applications
        /// </summary>
        private MTApplication[] mtApplications;
        #endregion


        /// <summary>
        /// ApplicationManagementTable
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ApplicationManagementTable()
        {
            // Starts as an empty array, so a new table muxes as a count of 0 with no applications.
            mtApplications = new MTApplication[0];
        }


        #region ÉvÉçÉpÉeÉB
        /// <summary>
        /// applications
        /// </summary>
        [PropertyOrder(10)]
        public MTApplication[] applications
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mtApplications;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mtApplications = value;
            }
        }
        #endregion


        #region Mux
        /// <summary>
        /// Mux
        /// </summary>
        /// <param name="bw">MyBitWriter</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Mux(MyBitWriter bw)
        {
            // This is the same size pairing as the other tables, with the key
            // "ApplicationManagementTable" in both calls. The applications are written between the
            // two calls.
            bw.ReserveSize("ApplicationManagementTable", 4);

            // The application count gets 8 bits, followed by 8 zero bits, and then each
            // application is written in array order.
            bw.SetBits(applications.Length, 8);
            bw.SetBits(0L, 8);


            foreach (MTApplication i in applications)
            {
                i.Mux(bw);
            }

            bw.WriteSize("ApplicationManagementTable");
        }
        #endregion
    }
    #endregion




    #region ÉNÉâÉXÅXApplicationProfile
    /// <summary>
    /// ApplicationProfile
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class ApplicationProfile : FilterablePropertyBase, IMuxer
    {
        #region ïœêîêÈåæ
        /// <summary>
        /// application_profile
        /// </summary>
        private ushort applicationProfile;

        /// <summary>
        /// version_major
        /// </summary>
        private byte versionMajor;

        /// <summary>
        /// version_minor
        /// </summary>
        private byte versionMinor;

        /// <summary>
        /// version_micro
        /// </summary>
        private byte versionMicro;
        #endregion


        /// <summary>
        /// ApplicationProfile
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ApplicationProfile()
        {
            // The defaults are profile 5 and major version 1. version_minor and version_micro keep
            // their default value of 0.
            applicationProfile = 5;
            versionMajor = 1;
        }


        #region ÉvÉçÉpÉeÉB
        /// <summary>
        /// application_profile
        /// </summary>
        [PropertyOrder(10)]
        public ushort application_profile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return applicationProfile;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                applicationProfile = value;
            }
        }


        /// <summary>
        /// version_major
        /// </summary>
        [PropertyOrder(20)]
        public byte version_major
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return versionMajor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                versionMajor = value;
            }
        }


        /// <summary>
        /// version_minor
        /// </summary>
        [PropertyOrder(30)]
        public byte version_minor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return versionMinor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                versionMinor = value;
            }
        }


        /// <summary>
        /// version_micro
        /// </summary>
        [PropertyOrder(40)]
        public byte version_micro
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return versionMicro;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                versionMicro = value;
            }
        }
        #endregion


        #region Mux
        /// <summary>
        /// Mux
        /// </summary>
        /// <param name="bw">MyBitWriter</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Mux(MyBitWriter bw)
        {
            // Always writes a fixed 48 bits: a 16-bit profile, three 8-bit version parts and 8
            // zero bits. Because the size never changes, there is no size slot here.
            bw.SetBits(application_profile, 16);
            bw.SetBits(version_major, 8);
            bw.SetBits(version_minor, 8);
            bw.SetBits(version_micro, 8);
            bw.SetBits(0L, 8);
        }
        #endregion
    }
    #endregion




    #region ÉNÉâÉXÅXApplicationNameBytes
    /// <summary>
    /// ApplicationNameBytes
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class ApplicationNameBytes : FilterablePropertyBase, IMuxer
    {
        #region ïœêîêÈåæ
        /// <summary>
        /// application_language_code
        /// </summary>
        private string applicationLanguageCode;

        /// <summary>
        /// application_name
        /// </summary>
        private string applicationName;
        #endregion


        /// <summary>
        /// ApplicationNameBytes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ApplicationNameBytes()
        {
            // "???" meets the three-character rule of the setter. The empty name makes Mux write a
            // length of 0 followed by an empty string.
            applicationLanguageCode = "???";
            applicationName = "";
        }


        #region ÉvÉçÉpÉeÉB
        /// <summary>
        /// application_language_code
        /// </summary>
        [PropertyOrder(10)]
        public string application_language_code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return applicationLanguageCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This is the same three-character check as AppCacheInfoEntry.language_code: "jpn"
                // passes and "ja" throws.
                if (value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("Incorrect number of characters", "The length must be three.");
                }

                else
                {
                    applicationLanguageCode = value;
                }
            }
        }


        /// <summary>
        /// application_name
        /// </summary>
        [PropertyOrder(20)]
        public string application_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return applicationName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Stored without a check. A null name makes Mux throw at Length, and only lengths
                // up to 255 fit the 8-bit prefix.
                applicationName = value;
            }
        }
        #endregion


        #region Mux
        /// <summary>
        /// Mux
        /// </summary>
        /// <param name="bw">MyBitWriter</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Mux(MyBitWriter bw)
        {
            // The language code is written first, then the name's length as 8 bits, then the name
            // itself. The prefix comes from String.Length, so it counts characters.
            bw.WriteASCIIString(application_language_code);
            bw.SetBits(application_name.Length, 8);
            bw.WriteASCIIString(application_name);
        }
        #endregion
    }
    #endregion
}
