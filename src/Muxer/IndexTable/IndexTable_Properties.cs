/*
 * Models the index-table entries for first playback, top menu and titles, plus an optional
 * extension-data block, as editable objects, and serializes them through MyBitWriter. Each entry's
 * Mux writes a 2-bit object type and reserved bits. It then hands off to either an HDMV object or
 * a BD-J object, chosen by whether the type equals 1. The PropertySorter, PropertyOrder and
 * DynamicPropertyFilter attributes drive how the editor orders fields and which playback object it
 * shows for the current type. Extension data is written in two passes: first a header of ID pairs
 * with reserved address slots, then the payloads whose addresses fill those slots, with the block
 * length written last.
 */
using System;
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace Muxer.IndexTable
{
    /// <summary>
    /// HDMV playback object: Mux emits 2 bits of type, 14 zero bits and a 16-bit movie-object
    /// reference, 32 bits in all, followed by the reserved trailer.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class HDMV : FilterablePropertyBase, IMuxer
    {
        /// <summary>
        /// Protected so the read-only subclass can return it without going through its overridden
        /// setter; defaults to 1.
        /// </summary>
        protected byte HDMV_typeField = 1;
        [PropertyOrder(10), TypeConverter(typeof(HDMVTypeConverter))]
        public virtual byte HDMV_type
        {
            get { return HDMV_typeField; }
            set { HDMV_typeField = value; }
        }
        //zero : 14 bits
        ushort mobj_id_refField;
        [PropertyOrder(20)]
        public ushort mobj_id_ref
        {
            get { return mobj_id_refField; }
            set { mobj_id_refField = value; }
        }

        //reserved : 4 bytes
        public void Mux(MyBitWriter bw)
        {
            bw.SetBits(HDMV_typeField, 2);
            bw.SetBits(0, 14);
            bw.SetBits(mobj_id_ref, 16);
            bw.FillByByte(0, 4);
        }

    }
    /// <summary>
    /// Used by the top menu. The ReadOnly attribute locks the field in the editor and the setter
    /// discards any assignment, so HDMV_type keeps its field value of 1 unless the field itself is
    /// changed.
    /// </summary>
    public class HDMVReadOnlyType : HDMV
    {
         [ReadOnly(true)]
        public override byte HDMV_type
        {
             get { return HDMV_typeField; }
             set { }
         }
    }

    /// <summary>
    /// BD-J counterpart of HDMV: 2 bits of type, 14 zero bits, the ASCII file name, then 8 zero
    /// bits; the type defaults to 3.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class Bdjo : FilterablePropertyBase, IMuxer
    {
        protected byte BD_J_typeField = 3;
        [PropertyOrder(10), TypeConverter(typeof(BD_JTypeConverter))]
        public virtual byte BD_J_type
        {
            get { return BD_J_typeField; }
            set { BD_J_typeField = value; }
        }
        //zero : 14 bits
        string bdjo_file_nameField = "MENU0";
        [PropertyOrder(20)]
        public string bdjo_file_name
        {
            get { return bdjo_file_nameField; }
            set
            {
                // Only the length is checked, so any 5 characters pass. A wrong length throws
                // before the field is assigned, leaving the previous name in place.
                if (value.Length != 5)
                    throw new Exception("BD-J file name must be 5 symbols");
                bdjo_file_nameField = value;
            }
        }
        //reserved : 8 bits
        public void Mux(MyBitWriter bw)
        {
            bw.SetBits(BD_J_type, 2);
            bw.SetBits(0, 14);
            bw.WriteASCIIString(bdjo_file_name);
            bw.SetBits(0, 8);
        }

    }
    /// <summary>
    /// Same lock as HDMVReadOnlyType, keeping BD_J_type at its field value of 3.
    /// </summary>
    public class BdjoReadOnlyType : Bdjo
    {
        [ReadOnly(true)]
        public override byte BD_J_type
        {
            get { return BD_J_typeField; }
            set { }
        }
    }
    /// <summary>
    /// First-playback entry. When muxed, type 1 selects the HDMV object, and any other value, such
    /// as 0 or 3, selects the BD-J object.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class IndexTableFileIndexesFirstPlayback : FilterablePropertyBase, IMuxer
    {

        private byte FirstPlayback_object_typeField = 1;
        private HDMV HDMV_Title_playbackField;
        private Bdjo BD_J_Title_playbackField;

        [PropertyOrder(10)]
        [TypeConverter(typeof(ObjectTypeTypeConverter))]
        public byte FirstPlayback_object_type
        {
            get { return FirstPlayback_object_typeField; }
            set { FirstPlayback_object_typeField = value; }
        }

        /// <summary>
        /// Filter value "1" matches the comparison in Mux, so the editor shows the HDMV object for
        /// the type that writes it.
        /// </summary>
        [PropertyOrder(20)]
        [DynamicPropertyFilter("FirstPlayback_object_type", "1")]
        public HDMV HDMV_Title_playback
        {
            get { return HDMV_Title_playbackField; }
            set { HDMV_Title_playbackField = value; }
        }
        [PropertyOrder(30)]
        [DynamicPropertyFilter("FirstPlayback_object_type", "2")]
        public Bdjo BD_J_Title_playback
        {
            get { return BD_J_Title_playbackField; }
            set { BD_J_Title_playbackField = value; }
        }

        public void Mux(MyBitWriter bw)
        {
            bw.SetBits(FirstPlayback_object_type, 2);
            // 2 + 30 bits make a 32-bit prefix before the chosen playback object.
            bw.SetBits(0, 30);
            if (FirstPlayback_object_type == 1)
                HDMV_Title_playback.Mux(bw);
            else
                BD_J_Title_playback.Mux(bw);
        }

        /// <summary>
        /// Both objects are created up front so either branch of Mux has an object to write by
        /// default, whichever type is picked later.
        /// </summary>
        public IndexTableFileIndexesFirstPlayback()
        {
            HDMV_Title_playback = new HDMV();
            BD_J_Title_playback = new Bdjo();
        }
    }
    /// <summary>
    /// Top-menu entry: same layout and type check as first playback, but it holds the read-only
    /// variants so the inner type cannot be edited.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class IndexTableFileIndexesTopMenu : FilterablePropertyBase, IMuxer
    {
        private byte TopMenu_object_typeField = 1;
        private HDMVReadOnlyType HDMV_Title_playbackField;
        private BdjoReadOnlyType BD_J_Title_playbackField;

        [PropertyOrder(10)]
        [TypeConverter(typeof(ObjectTypeTypeConverter))]
        public byte TopMenu_object_type
        {
            get { return TopMenu_object_typeField; }
            set { TopMenu_object_typeField = value; }
        }

        [PropertyOrder(20)]
        [DynamicPropertyFilter("TopMenu_object_type", "1")]
        public HDMVReadOnlyType HDMV_Title_playback
        {
            get { return HDMV_Title_playbackField; }
            set { HDMV_Title_playbackField = value; }
        }
        [PropertyOrder(30)]
        [DynamicPropertyFilter("TopMenu_object_type", "2")]
        public BdjoReadOnlyType BD_J_Title_playback
        {
            get { return BD_J_Title_playbackField; }
            set { BD_J_Title_playbackField = value; }
        }

        public void Mux(MyBitWriter bw)
        {
            bw.SetBits(TopMenu_object_type, 2);
            bw.SetBits(0, 30);
            if (TopMenu_object_type == 1)
                HDMV_Title_playback.Mux(bw);
            else
                BD_J_Title_playback.Mux(bw);
        }

        public IndexTableFileIndexesTopMenu()
        {
            HDMV_Title_playback = new HDMVReadOnlyType();
            BD_J_Title_playback = new BdjoReadOnlyType();
        }
    }
    /// <summary>
    /// Title entry: adds a 2-bit access type, defaulting to 0, after the object type.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class IndexTableFileIndexesTitle : FilterablePropertyBase, IMuxer
    {
        private byte Title_object_typeField = 1;
        private byte Title_access_typeField = 0;
        private HDMV HDMV_Title_playbackField;
        private Bdjo BD_J_Title_playbackField;

        [PropertyOrder(10)]
        [TypeConverter(typeof(ObjectTypeTypeConverter))]
        public byte Title_object_type
        {
            get { return Title_object_typeField; }
            set { Title_object_typeField = value; }
        }
        [PropertyOrder(20)]
        [TypeConverter(typeof(AccessTypeTypeConverter))]
        public byte Title_access_type
        {
            get { return Title_access_typeField; }
            set { Title_access_typeField = value; }
        }

        [PropertyOrder(30)]
        [DynamicPropertyFilter("Title_object_type", "1")]
        public HDMV HDMV_Title_playback
        {
            get { return HDMV_Title_playbackField; }
            set { HDMV_Title_playbackField = value; }
        }
        [PropertyOrder(40)]
        [DynamicPropertyFilter("Title_object_type", "2")]
        public Bdjo BD_J_Title_playback
        {
            get { return BD_J_Title_playbackField; }
            set { BD_J_Title_playbackField = value; }
        }

        public void Mux(MyBitWriter bw)
        {
            bw.SetBits(Title_object_type, 2);
            bw.SetBits(Title_access_type, 2);
            // 2 + 2 + 28 keeps the prefix at 32 bits, the same width as the other entries.
            bw.SetBits(0, 28);	// reserved
            if (Title_object_type == 1)
                HDMV_Title_playback.Mux(bw);
            else
                BD_J_Title_playback.Mux(bw);
        }

        public IndexTableFileIndexesTitle()
        {
            HDMV_Title_playback = new HDMV();
            BD_J_Title_playback = new Bdjo();
        }
    }

    /// <summary>
    /// Payload source for extension entry 3/1, held in a field the editor does not list. ToArray
    /// builds its own writer and lays out 32 + 4 + 3 + 1 + 16 + 40 = 96 bits, giving a 12-byte
    /// buffer.
    /// </summary>
    public class ExtensionDataDisc_Info
    {
        public int length;
        public byte disc_type;
        public byte uhd_content_exist_flag;
        public int HDR_content_exist_flags;

    

        public byte [] ToArray()
        {
            MyBitWriter b = new MyBitWriter();
            b.SetBits(length, 32); //length
            b.SetBits(disc_type, 4);
            b.SetBits(0, 3);
            b.SetBits(uhd_content_exist_flag, 1);
            b.SetBits(HDR_content_exist_flags, 16);
            b.SetBits(0, 40);
            byte[] result;
            b.GetResultBuffer(out result);
            return result;
        }
    }

    /// <summary>
    /// Extension-data block: a count and a list of ID1/ID2 headers, followed by each entry's
    /// payload.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class IndexTableFileExtensionData : FilterablePropertyBase, IMuxer
    {
        ExtensionDataEntry[] EntriesField = new ExtensionDataEntry[0];
        [PropertyOrder(10)]
        public ExtensionDataEntry[] Entries
        {
            get { return EntriesField; }
            set { EntriesField = value; }
        }

        public bool IsEmpty
        {
            // Null and zero-length arrays both count as empty, and in that case Mux emits nothing,
            // not even the length field.
            get { return Entries == null || Entries.Length == 0; }
        }

        public void Mux(MyBitWriter bw)
        {
            if (IsEmpty)
                return;
            // The writer length at the start of the block, negated. It is passed to every
            // WriteAddress call here so all filled addresses share one base.
            int position = -bw.Length;
            // This 4-byte slot is filled by WriteSize only after every payload has been appended.
            bw.ReserveSize("Extension Data Length", 4);
            bw.ReserveAddress("Extension Data Header", 4);
            bw.SetBits(0, 24);
            // The entry count takes 8 bits after 24 zero bits. Each entry's Mux then writes its
            // IDs, reserves a named 4-byte address slot and writes its data length.
            bw.SetBits(Entries.Length, 8);
            foreach (ExtensionDataEntry entry in Entries)
                entry.Mux(bw);
            // Filled after all entry headers and before any payload, so this address corresponds
            // to the start of the payload area.
            bw.WriteAddress("Extension Data Header", position);
            foreach (ExtensionDataEntry entry in Entries)
            {
                // For ID 3/1 the payload is rebuilt from Disc_Info when present; the header pass
                // rebuilt it the same way, so the length already written in the header matches
                // this Data.
                if (entry.ID1 ==3 && entry.ID2==1)
                {
                    if (entry.Disc_Info != null)
                        entry.Data = entry.Disc_Info.ToArray();		
                }
                // The name must be built exactly as in ExtensionDataEntry.Mux to reach the slot
                // reserved there. It is filled just before AddBuffer, so it marks where this
                // entry's data begins.
                bw.WriteAddress("Extension Data ID1/ID2 "+entry.ID1.ToString()+"_"+entry.ID2.ToString(), position);
                bw.AddBuffer(entry.Data);
            }
            bw.WriteSize("Extension Data Length");
        }
    }
    /// <summary>
    /// Header record for one extension payload: 16-bit ID1, 16-bit ID2, a reserved 4-byte address
    /// slot and a 32-bit data length. The data itself is appended later by
    /// IndexTableFileExtensionData.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class ExtensionDataEntry : FilterablePropertyBase, IMuxer
    {
        ushort ID1Field;
        [PropertyOrder(10)]
        public ushort ID1
        {
            get { return ID1Field; }
            set { ID1Field = value; }
        }
        ushort ID2Field;
        [PropertyOrder(20)]
        public ushort ID2
        {
            get { return ID2Field; }
            set { ID2Field = value; }
        }
        byte[] DataField = new byte[0];
        [PropertyOrder(30)]
        public byte[] Data
        {
            get { return DataField; }
            set { DataField = value; }
        }

        /// <summary>
        /// A public field rather than a property, so the editor's property list does not include
        /// it. When it is set on entry 3/1, it replaces Data at mux time.
        /// </summary>
        public ExtensionDataDisc_Info Disc_Info;

        public void Mux(MyBitWriter bw)
        {
            bw.SetBits(ID1, 16);
            bw.SetBits(ID2, 16);
            bw.ReserveAddress("Extension Data ID1/ID2 " + ID1.ToString() + "_" + ID2.ToString(), 4);
            // Data must be non-null here; for ID 3/1 it is first rebuilt from Disc_Info when present.
            if (ID1 == 3 && ID2 == 1 && Disc_Info != null)
                Data = Disc_Info.ToArray();
            bw.SetBits(Data.Length, 32);
        }
    }

}
