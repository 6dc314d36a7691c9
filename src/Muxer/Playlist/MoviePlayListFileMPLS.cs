/*
 * Writes parts of a Blu-ray MPLS playlist through a shared MyBitWriter: sub-clip entries, playlist
 * marks and the extension-data block, along with property-grid containers for PiP metadata. Each
 * IMuxer type writes its fields in a fixed order, and container types call Mux on their children.
 * The extension-data writer has two layouts. One is a single-entry layout for PiP metadata alone.
 * The other first collects directory entries, writes the directory with reserved address and
 * length slots, then emits each data block aligned to four bytes and fills the reserved slots
 * afterwards. A slot reserved under a key must be reserved before the Write call that uses the
 * same key.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Muxer.Helper;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;


namespace Muxer.Playlist
{
  /// <summary>
  /// Sub-clip entry of a multi-clip sub-play-item; its codec identifier has no setter, so it only
  /// ever holds the value the constructor assigns.
  /// </summary>
  [TypeConverter(typeof(PropertySorter))]
  public class MoviePlayListFileMPLSPlayListSubPathSubPlayItemSelect_is_multi_Clip_entriesMulti_clip_entriesSubClip_entry : FilterablePropertyBase, IMuxer
	{
		#region Variables
		private string _Clip_Information_file_name;
		private string _Clip_codec_identifier;
		private byte _ref_to_STC_id;
		#endregion

		#region Properties
		[PropertyOrder(10)]
		public string Clip_Information_file_name
		{
			get { return _Clip_Information_file_name; }
			set { _Clip_Information_file_name = value; }
		}
		[PropertyOrder(20)]
		public string Clip_codec_identifier
		{
			get { return _Clip_codec_identifier; }
		}
		[PropertyOrder(30)]
		public byte ref_to_STC_id
		{
			get { return _ref_to_STC_id; }
			set { _ref_to_STC_id = value; }
		}
		#endregion

		/// <summary>
		/// Writes both strings as ASCII and then the STC id as one 8-bit field.
		/// </summary>
		public void Mux(MyBitWriter bw)
		{
			bw.WriteASCIIString(this.Clip_Information_file_name);
			bw.WriteASCIIString(this.Clip_codec_identifier);
			bw.SetBits(ref_to_STC_id, 8);
		}

		public MoviePlayListFileMPLSPlayListSubPathSubPlayItemSelect_is_multi_Clip_entriesMulti_clip_entriesSubClip_entry()
		{
			this.Clip_Information_file_name = Lang.Get("May001m");
			// Assigns the backing field directly, because the property is read-only.
			this._Clip_codec_identifier = Lang.Get("May002m");
		}
	}

	/// <summary>
	/// Holds the list of playlist marks and writes them as one length-prefixed section.
	/// </summary>
	[TypeConverter(typeof(PropertySorter))]
  public class MoviePlayListFileMPLSPlayListMark : FilterablePropertyBase, IMuxer
	{
		#region Variable
		private MoviePlayListFileMPLSPlayListMarkPL_Mark[] _PL_Mark;
		#endregion

		#region Properties
    [TypeConverter(typeof(ArrayTypeConverter)), XmlArrayItem("PL_Mark", IsNullable = false)]
    [PropertyOrder(10)]
		public MoviePlayListFileMPLSPlayListMarkPL_Mark[] Loop_PL_Mark
		{
			get { return _PL_Mark; }
			set { _PL_Mark = value; }
		}
		#endregion

		public void Mux(MyBitWriter bw)
		{
      // Reserves a 4-byte length slot that the matching WriteSize at the end fills in, once all
      // marks have been written.
      bw.ReserveSize(Lang.Get("May003m"), 4);
			// Writes the mark count as 16 bits. A default instance has an empty array, so it
			// writes a count of zero.
			bw.SetBits(this.Loop_PL_Mark.Length, 16);
			foreach (MoviePlayListFileMPLSPlayListMarkPL_Mark m in this.Loop_PL_Mark)
			{
				m.Mux(bw);
			}
      bw.WriteSize(Lang.Get("May003m"));
		}

		public MoviePlayListFileMPLSPlayListMark()
		{
			this._PL_Mark = new MoviePlayListFileMPLSPlayListMarkPL_Mark[0];
		}
	}

	/// <summary>
	/// One playlist mark, written as a fixed record.
	/// </summary>
	[TypeConverter(typeof(PropertySorter))]
	public class MoviePlayListFileMPLSPlayListMarkPL_Mark : FilterablePropertyBase, IMuxer
	{
		public enum MarkType
		{
			[Description("0x01 (Entry-mark)")]	mt01 = 0x01,
			[Description("0x02 (Link point)")]	mt02 = 0x02
		}

		#region Variables
		private MarkType _mark_type;
		private ushort _ref_to_PlayItem_id;
		private UInt32 _mark_time_stamp;
		private ushort _entry_ES_PID;
		private UInt32 _duration;
		#endregion

		#region Properties
		[TypeConverter(typeof(EnumTypeConverter)), PropertyOrder(10)]
		public MarkType mark_type
		{
			get { return _mark_type; }
			set { _mark_type = value; }
		}
		[PropertyOrder(20)]
		public ushort ref_to_PlayItem_id
		{
			get { return _ref_to_PlayItem_id; }
			set { _ref_to_PlayItem_id = value; }
		}
		[PropertyOrder(30)]
		public UInt32 mark_time_stamp
		{
			get { return _mark_time_stamp; }
			set { _mark_time_stamp = value; }
		}
		[PropertyOrder(40)]
		public ushort entry_ES_PID
		{
			get { return _entry_ES_PID; }
			set { _entry_ES_PID = value; }
		}
		[PropertyOrder(50)]
		public UInt32 duration
		{
			get { return this._duration; }
			set { _duration = value; }
		}
		#endregion

		/// <summary>
		/// One zero byte, then 8+16+32+16+32 bits, so each mark takes 14 bytes.
		/// </summary>
		public void Mux(MyBitWriter bw)
		{
			bw.FillByByte(0, 1);
			bw.SetBits((byte)mark_type, 8);
			bw.SetBits(ref_to_PlayItem_id, 16);
			bw.SetBits(mark_time_stamp, 32);
			bw.SetBits(entry_ES_PID, 16);
			bw.SetBits(duration, 32);
		}

		public MoviePlayListFileMPLSPlayListMarkPL_Mark()
		{
			this._mark_type = MarkType.mt01;
			// 0xFFFF is the default elementary-stream PID for a new mark.
			this._entry_ES_PID = 0xFFFF;
		}
	}

	/// <summary>
	/// Directory record for one extension-data block. pos_ext_data_length holds the writer position
	/// of a reserved length slot that is filled in later.
	/// </summary>
	[TypeConverter(typeof(PropertySorter)), XmlType("PlayListExtDataEntry")]
  public class ExtDataEntry
	{
		public int ID1;
		public int ID2;
		public int ext_data_start_address;
		public int ext_data_length;
		public int pos_ext_data_length;
	}

	/// <summary>
	/// Builds the playlist extension-data block from the optional PiP metadata, STN tables,
	/// sub-paths and static metadata.
	/// </summary>
	[TypeConverter(typeof(PropertySorter))]
  public class MoviePlayListFileMPLSExtensionData : FilterablePropertyBase
	{
		#region Variables
		/// <summary>
		/// Returns the recorded length-slot position of the first entry with both IDs, or 0 if no
		/// entry matches.
		/// </summary>
		private int WriteInPos(int ID1, int ID2)
		{
			for (int i = 0; i < DataEntries.Length; i++)
			{
				if (DataEntries[i].ID1 == ID1 && DataEntries[i].ID2 == ID2)
					return DataEntries[i].pos_ext_data_length;
			}
			return 0;
		}
		public ExtDataEntry[] DataEntries;
		private PipMetadata _primary_pip_metadata;
		private MoviePlayListFileMPLSPlayListSubPath[] _subPathes;
		private STN_table_SS[] _mpls_app_info_playlist_STN_table_SS;
		private StaticMetadata _staticMetadata;
		#endregion

		#region Functions
		/// <summary>
		/// An empty sub-path array counts as absent. A non-null STN array counts as present even
		/// when it is empty.
		/// </summary>
		public bool Present()
		{
			if (pip_metadata != null) return true;
			if (subPathes != null && subPathes.Length != 0) return true;
			if (STNTable != null) return true;
			if (staticMetadata != null) return true;
			return false;
		}

		public bool PresentSS()
		{
			if ((STNTable != null) && (this.STNTable.Length != 0)) return true;
			return false;
		}

		/// <summary>
		/// Static metadata is not checked here, so this answers true even when staticMetadata is
		/// set.
		/// </summary>
		public bool PiPOnly()
		{
			if ((pip_metadata != null) &&
				(subPathes == null) && (this.STNTable == null))
				return true;
			return false;
		}

		/// <summary>
		/// Adds a directory entry; its slot position stays 0 until Mux records it.
		/// </summary>
		void AddExtData(int ID1, int ID2, int length)
		{
			// DataEntries is cleared at the start of each general-layout Mux call, so entries
			// reflect only the current write.
			Array.Resize<ExtDataEntry>(ref DataEntries, DataEntries.Length + 1);
			DataEntries[DataEntries.Length - 1] = new ExtDataEntry();
			DataEntries[DataEntries.Length - 1].ID1 = ID1;
			DataEntries[DataEntries.Length - 1].ID2 = ID2;
			DataEntries[DataEntries.Length - 1].ext_data_length = length;
		}

		/// <summary>
		/// Measures sub-path size by writing the 16-bit count and every sub-path into a scratch
		/// writer, using the one-argument Mux overload.
		/// </summary>
		private int subPathLength()
		{
			MyBitWriter bw = new MyBitWriter();
			bw.SetBits(_subPathes.Length, 16);
			for (int k = 0; k < _subPathes.Length; k++) _subPathes[k].Mux(bw);
			return bw.Length;
		}

		/// <summary>
		/// Measures the combined STN table size by writing each table into a scratch writer with
		/// MuxSS(bw, false).
		/// </summary>
		private int STN_table_SSLength()
		{
			MyBitWriter bw = new MyBitWriter();
			for (int k = 0; k < STNTable.Length; k++) this.STNTable[k].MuxSS(bw, false);
			return bw.Length;
		}
		#endregion

		#region Properties
		[PropertyOrder(10)]
		public PipMetadata pip_metadata
		{
			get { return _primary_pip_metadata; }
			set { _primary_pip_metadata = value; }
		}
		[PropertyOrder(20)]
		public MoviePlayListFileMPLSPlayListSubPath[] subPathes
		{
			get { return _subPathes; }
			set { _subPathes = value; }
		}
		[PropertyOrder(30)]
		public STN_table_SS[] STNTable
		{
			get { return _mpls_app_info_playlist_STN_table_SS; }
			set { _mpls_app_info_playlist_STN_table_SS = value; }
		}
		[PropertyOrder(40)]
		public StaticMetadata staticMetadata
		{
			get { return _staticMetadata; }
			set { _staticMetadata = value; }
		}
		#endregion

		/// <summary>
		/// Writes nothing when Present() is false.
		/// </summary>
		public void Mux(MyBitWriter bw)
		{
			if (!Present()) return;
			if (PiPOnly())
			{
				// s1 is the negated start position, so bw.Length + s1 is the offset from the start
				// of this block, and addresses are written relative to it.
				int s1 = -bw.Length;
        bw.ReserveSize(Lang.Get("May004m"), 4);
        bw.ReserveAddress(Lang.Get("May005m"), 4);
				// Three zero bytes, then an entry count of 1.
				bw.FillByByte(0, 3);
				bw.SetBits(1, 8);

				byte[] buffer;
				buffer = _primary_pip_metadata.GetBuffer();
				// Pads an odd-length PiP buffer by one zero byte; for example, 7 bytes become 8.
				if (buffer.Length % 2 == 1)
				{
					byte[] buffer2 = new byte[buffer.Length + 1];
					Array.Copy(buffer, buffer2, buffer.Length);
					buffer = buffer2;
				}

				// Directory entry with IDs 1 and 1.
				bw.SetBits(1, 16);
				bw.SetBits(1, 16);
        bw.ReserveAddress(Lang.Get("May006m"), 4);
				bw.SetBits(buffer.Length, 32);
				// Both addresses are filled at the same position, since the single data block
				// follows the directory directly.
				bw.WriteAddress(Lang.Get("May005m"), s1);
				bw.WriteAddress(Lang.Get("May006m"), s1);
				bw.AddBuffer(buffer);
				bw.WriteSize(Lang.Get("May004m"));
			}
			else
			{
				int s1 = -bw.Length;
        bw.ReserveSize(Lang.Get("May007m"), 4);
        bw.ReserveAddress(Lang.Get("May005m"), 4);
				bw.SetBits(0, 24);
				// Phase one, which only collects directory entries and their lengths.
				this.DataEntries = new ExtDataEntry[0];
				if (pip_metadata != null)
				{
					byte[] hpip = _primary_pip_metadata.GetBuffer();
					// The extra 4 covers the 32-bit length prefix written ahead of the PiP buffer
					// further down.
					AddExtData(1, 1, hpip.Length + 4);
				}
				int posSTN = 0;
				if (_mpls_app_info_playlist_STN_table_SS != null)
				{
					posSTN = this.STN_table_SSLength();
					AddExtData(2, 1, posSTN);
				}
				if (subPathes != null)
				{
					// Sub-path length plus 4, rounded up to a multiple of 4; for example, 37 gives
					// 41 and then 44.
					int h81 = subPathLength() + 4;
					while ((h81 % 4) != 0) h81++;
					AddExtData(2, 2, h81);
				}
				if (staticMetadata != null)
				{
					int h85 = staticMetadata.GetBuffer().Length;
					AddExtData(3, 5, h85);
				}

				// Phase two writes the directory; each entry is two 16-bit IDs, a 4-byte address
				// slot and a 4-byte length field.
				bw.SetBits(DataEntries.Length, 8);
				for (int k = 0; k < DataEntries.Length; k++)
				{
					bw.SetBits(DataEntries[k].ID1, 16);
					bw.SetBits(DataEntries[k].ID2, 16);
          // The key suffix joins the two IDs as text; IDs 2 and 1 give "21".
          bw.ReserveAddress(Lang.Get("May008m") + DataEntries[k].ID1.ToString() + DataEntries[k].ID2.ToString(), 4);
					// PiP metadata (1,1) and static metadata (3,5) have lengths known in advance,
					// so they are written directly.
					if (((DataEntries[k].ID1 == 1) && (DataEntries[k].ID2 == 1)) ||
						((DataEntries[k].ID1 == 3) && (DataEntries[k].ID2 == 5)))
					{
						bw.SetBits(DataEntries[k].ext_data_length, 32);
					}
					else
					{
						// For other entries the length slot position is recorded, and WriteInPos
						// later overwrites it with the measured padded length.
						DataEntries[k].pos_ext_data_length = bw.Length;
						bw.ReserveSize(Lang.Get("May009m") + DataEntries[k].ID1.ToString() + DataEntries[k].ID2.ToString(), 4);
					}
				}

				// Points the data-start address at the first byte after the directory.
				bw.WriteAddress(Lang.Get("May005m"), s1);

				if (pip_metadata != null)
				{
					byte[] hpip = _primary_pip_metadata.GetBuffer();
					bw.WriteAddress(Lang.Get("May0010m"), s1);
					bw.SetBits(hpip.Length, 32);
					bw.AddBuffer(hpip);
				}

				while (((bw.Length + s1) % 4) != 0) bw.SetBits(0, 8);

        if (STNTable != null)
        {
          bw.WriteAddress(Lang.Get("May0011m"), s1);
          int lth = 0;
          for (int k = 0; k < STNTable.Length; k++)
          {
            // Each table is measured from its own start and padded to a multiple of 4; for
            // example, 10 bytes become 12.
            int s2 = bw.Length;
            STNTable[k].MuxSS(bw, true);
            int s3 = bw.Length - s2;
            while ((s3 % 4) != 0)
            {
              bw.SetBits(0, 8);
              s3 = bw.Length - s2;
            }
            bw.WriteSize(Lang.Get("May0012m"));
            lth += s3;
          }
          // Puts the sum of padded STN sizes into the (2,1) directory slot recorded in phase two.
          bw.WriteInPos(WriteInPos(2, 1), lth, 4);
        }

				while (((bw.Length + s1) % 4) != 0) bw.SetBits(0, 8);

				if (subPathes != null)
				{
          bw.WriteAddress(Lang.Get("May0013m"), s1);
          // The measured length starts at the reserved size slot, so it includes those 4 bytes and
          // the 16-bit count.
          int s4 = bw.Length;
          bw.ReserveSize(Lang.Get("May0014m"), 4);
					bw.SetBits(subPathes.Length, 16);
					foreach (MoviePlayListFileMPLSPlayListSubPath item in _subPathes)
					{
						// Uses the two-argument Mux overload, unlike the scratch measurement in
						// subPathLength.
						item.Mux(bw, true);
						bw.WriteSize(Lang.Get("May0015m"));
					}
					int lth = bw.Length - s4;
					while ((lth % 4) != 0)
					{
						bw.SetBits(0, 8);
						lth = bw.Length - s4;
					}
					bw.WriteSize(Lang.Get("May0014m"));

					// Puts the padded sub-path section length into the (2,2) directory slot.
					bw.WriteInPos(WriteInPos(2, 2), lth, 4);
				}

				while (((bw.Length + s1) % 4) != 0) bw.SetBits(0, 8);

				if (staticMetadata != null)
				{
					// Static metadata is written as its raw buffer with no length prefix, matching
					// the buffer length stored in its directory entry.
					byte[] hsm = staticMetadata.GetBuffer();
          bw.WriteAddress(Lang.Get("May0016m"), s1);
					bw.AddBuffer(hsm);
				}

        // Fills the outer size slot reserved at the start of the general layout.
        bw.WriteSize(Lang.Get("May007m"));
			}
		}

		public MoviePlayListFileMPLSExtensionData()
		{
			this.DataEntries = new ExtDataEntry[0];
		}
	}

	/// <summary>
	/// Editable fields of one PiP metadata point: a time stamp, a position and a scale.
	/// </summary>
	[TypeConverter(typeof(PropertySorter))]
  public class pip_metadata_entrie : FilterablePropertyBase
	{
		#region Variables
		private UInt32 _pip_metadata_time_stamp;
		private ushort _pip_horizontal_position;
		private ushort _pip_vertical_position;
		private byte _pip_scale;
		#endregion

		#region Properties
		[PropertyOrder(10)]
		public UInt32 pip_metadata_time_stamp
		{
			get { return _pip_metadata_time_stamp; }
			set { _pip_metadata_time_stamp = value; }
		}
		[PropertyOrder(20)]
		public ushort pip_horizontal_position
		{
			get { return _pip_horizontal_position; }
			set { _pip_horizontal_position = value; }
		}
		[PropertyOrder(30)]
		public ushort pip_vertical_position
		{
			get { return _pip_vertical_position; }
			set { _pip_vertical_position = value; }
		}
		[PropertyOrder(40)]
		public byte pip_scale
		{
			get { return _pip_scale; }
			set { _pip_scale = value; }
		}
		#endregion
	}

	/// <summary>
	/// Editable fields of one PiP metadata block, holding its own list of metadata points.
	/// </summary>
	[TypeConverter(typeof(PropertySorter))]
  public class metadata_block_entrie : FilterablePropertyBase
	{
		#region Variables
		private ushort _ref_to_PlayItem_id;
		private byte _ref_to_secondary_video_stream_id;
		private byte _pip_timeline_type;
		private bool _is_luma_key;
		private bool _trick_playing_flag;
		private byte _upper_limit_luma_key;
		private pip_metadata_entrie[] _pip_metadata_entries;
		#endregion

		#region Properties
		[PropertyOrder(10)]
		public ushort ref_to_PlayItem_id
		{
			get { return _ref_to_PlayItem_id; }
			set { _ref_to_PlayItem_id = value; }
		}
		[PropertyOrder(20)]
		public byte ref_to_secondary_video_stream_id
		{
			get { return _ref_to_secondary_video_stream_id; }
			set { _ref_to_secondary_video_stream_id = value; }
		}
		[PropertyOrder(30)]
		public byte pip_timeline_type
		{
			get { return _pip_timeline_type; }
			set { _pip_timeline_type = value; }
		}
		[PropertyOrder(40)]
		public bool is_luma_key
		{
			get { return _is_luma_key; }
			set { _is_luma_key = value; }
		}
		[PropertyOrder(50)]
		public bool trick_playing_flag
		{
			get { return _trick_playing_flag; }
			set { _trick_playing_flag = value; }
		}
		[PropertyOrder(60)]
		public byte upper_limit_luma_key
		{
			get { return _upper_limit_luma_key; }
			set { _upper_limit_luma_key = value; }
		}
		[PropertyOrder(70)]
		public pip_metadata_entrie[] pip_metadata_entries
		{
			get { return _pip_metadata_entries; }
			set { _pip_metadata_entries = value; }
		}
		#endregion
	}

}
