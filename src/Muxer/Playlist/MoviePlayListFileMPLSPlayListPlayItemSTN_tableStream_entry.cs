/*
 * Describes one stream entry that points either into the main clip or into a sub path, and
 * serializes it as a size-framed record. The type decides which reference fields the editor shows,
 * through DynamicPropertyFilter, and which ones Mux writes. Fields that don't belong to the
 * current type keep their values but are left out of the output.
 */
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Muxer.Playlist
{
	[TypeConverter(typeof(PropertySorter))]
	public class MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry : FilterablePropertyBase, IMuxer
	{
		/// <summary>
		/// The members are numbered 1 to 4, so the cast to byte in Mux writes the enum value
		/// directly as the type byte.
		/// </summary>
		public enum StreamEntryType
		{
			[Description("1")]
			set1 = 1,
			[Description("2")]
			set2,
			[Description("3")]
			set3,
			[Description("4")]
			set4
		}

		private StreamEntryType entryType;
		private byte refToSubPathId;
		private byte refToSubClipEntryId;
		private ushort refToStreamPidOfMainClip;
		private ushort refToStreamPidOfSubClip;
		[TypeConverter(typeof(EnumTypeConverter))]
		[PropertyOrder(10)]
		public StreamEntryType type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return entryType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				entryType = value;
			}
		}
		[PropertyOrder(20)]
		[DynamicPropertyFilter("type", "set2,set3")]
		public byte ref_to_SubPath_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return refToSubPathId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				refToSubPathId = value;
			}
		}
		[PropertyOrder(30)]
		[DynamicPropertyFilter("type", "set2")]
		public byte ref_to_subClip_entry_id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return refToSubClipEntryId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				refToSubClipEntryId = value;
			}
		}
		[DynamicPropertyFilter("type", "set1,set3")]
		[PropertyOrder(40)]
		public ushort ref_to_stream_PID_of_mainClip
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return refToStreamPidOfMainClip;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				refToStreamPidOfMainClip = value;
			}
		}
		[PropertyOrder(50)]
		[DynamicPropertyFilter("type", "set2")]
		public ushort ref_to_stream_PID_of_subClip
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return refToStreamPidOfSubClip;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				refToStreamPidOfSubClip = value;
			}
		}
		/// <summary>
		/// The ReserveSize and WriteSize calls take the same argument and bracket the body, so the
		/// frame covers everything written between them. Each branch fills to the same length after
		/// the type byte. set1 writes a 16-bit PID plus 6 fillers. set2 writes two 8-bit ids, a
		/// 16-bit PID and 4 fillers. set3 and set4 write one id, a 16-bit PID and 5 fillers. Each
		/// totals 8 bytes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Mux(MyBitWriter bw)
		{
			bw.ReserveSize(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(77940), (byte)1);
			bw.SetBits((byte)type, 8);
			// A type value outside 1 to 4 matches no branch and leaves only the type byte in the
			// frame.
			if (type == StreamEntryType.set1)
			{
				bw.SetBits(ref_to_stream_PID_of_mainClip, 16);
				bw.FillByByte(0, 6);
			}
			if (type == StreamEntryType.set2)
			{
				bw.SetBits(ref_to_SubPath_id, 8);
				bw.SetBits(ref_to_subClip_entry_id, 8);
				bw.SetBits(ref_to_stream_PID_of_subClip, 16);
				bw.FillByByte(0, 4);
			}
			if (type == StreamEntryType.set3 || type == StreamEntryType.set4)
			{
				bw.SetBits(ref_to_SubPath_id, 8);
				bw.SetBits(ref_to_stream_PID_of_mainClip, 16);
				bw.FillByByte(0, 5);
			}
			bw.WriteSize(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(77940));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry()
		{
			// New entries start as set1, so a fresh entry writes only the main-clip PID.
			entryType = StreamEntryType.set1;
		}
	}
}
