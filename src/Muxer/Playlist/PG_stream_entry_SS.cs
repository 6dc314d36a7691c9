/*
 * Models a presentation-graphics stream entry with stereoscopic and additional top and bottom
 * entries, and serializes it through Mux once the caller has filled it in. Two header bytes carry
 * an offset reference and four flag bits. Each of the flags is_SS_PG, is_top_AS_PG and
 * is_bottom_AS_PG then decides whether its nested stream entries and offset reference follow. The
 * blocks are written in the order SS, top, bottom, and PropertyOrder sorts the editor fields the
 * same way.
 */
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
namespace Muxer.Playlist
{
	[TypeConverter(typeof(PropertySorter))]
	public class PG_stream_entry_SS : MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream
	{
		/// <summary>
		/// Backing fields. All four nested stream entries start as null and are dereferenced only
		/// when their flag is 1.
		/// </summary>
		private byte pgOffsetSequenceIdRef;
		private byte dialogRegionOffsetValidFlag;
		private byte isSsPg;
		private byte isTopAsPg;
		private byte isBottomAsPg;
		private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry leftEyeEntry;
		private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry rightEyeEntry;
		private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry topEntry;
		private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry bottomEntry;
		private byte ssPgOffsetSequenceIdRef;
		private byte topAsPgOffsetSequenceIdRef;
		private byte bottomAsPgOffsetSequenceIdRef;
		[TypeConverter(typeof(ArrayTypeConverter))]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[PropertyOrder(10)]
		public byte PG_offset_sequence_id_ref
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return pgOffsetSequenceIdRef;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				pgOffsetSequenceIdRef = value;
			}
		}
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[PropertyOrder(20)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public byte dialog_region_offset_valid_flag
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return dialogRegionOffsetValidFlag;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				dialogRegionOffsetValidFlag = value;
			}
		}
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ArrayTypeConverter))]
		[PropertyOrder(30)]
		public byte is_SS_PG
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isSsPg;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isSsPg = value;
			}
		}
		[PropertyOrder(40)]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public byte is_top_AS_PG
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isTopAsPg;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isTopAsPg = value;
			}
		}
		[PropertyOrder(50)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		public byte is_bottom_AS_PG
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isBottomAsPg;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isBottomAsPg = value;
			}
		}
		[PropertyOrder(60)]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Left_eye_PG
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return leftEyeEntry;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				leftEyeEntry = value;
			}
		}
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ArrayTypeConverter))]
		[PropertyOrder(70)]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Right_eye_PG
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return rightEyeEntry;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				rightEyeEntry = value;
			}
		}
		/// <summary>
		/// Orders 73 and 76 place the top and bottom entries between the right-eye entry at 70 and
		/// the SS offset reference at 80.
		/// </summary>
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[PropertyOrder(73)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Top_PG
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return topEntry;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				topEntry = value;
			}
		}
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ArrayTypeConverter))]
		[PropertyOrder(76)]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Bottom_PG
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bottomEntry;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bottomEntry = value;
			}
		}
		[PropertyOrder(80)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		public byte SS_PG_offset_sequence_id_ref
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ssPgOffsetSequenceIdRef;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ssPgOffsetSequenceIdRef = value;
			}
		}
		[TypeConverter(typeof(ArrayTypeConverter))]
		[PropertyOrder(90)]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		public byte top_AS_PG_offset_sequence_id_ref
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return topAsPgOffsetSequenceIdRef;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				topAsPgOffsetSequenceIdRef = value;
			}
		}
		[TypeConverter(typeof(ArrayTypeConverter))]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[PropertyOrder(100)]
		public byte bottom_AS_PG_offset_sequence_id_ref
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bottomAsPgOffsetSequenceIdRef;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bottomAsPgOffsetSequenceIdRef = value;
			}
		}
		/// <summary>
		/// Header layout in bits: 8 offset reference, then 4 zero bits and the four 1-bit flags
		/// (dialog region, SS, top, bottom), which fill the second byte. Example with is_SS_PG and
		/// is_bottom_AS_PG set to 1: two header bytes, the left and right entries, a zero byte and
		/// the SS reference, then the bottom entry, a zero byte and the bottom reference. The top
		/// block is skipped.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Mux(MyBitWriter bw)
		{
			// PG_offset_sequence_id_ref is written as stored here, with no caller flag that zeroes
			// it as the IG entry has.
			bw.SetBits(PG_offset_sequence_id_ref, 8);
			bw.SetBits(0L, 4);
			bw.SetBits(dialog_region_offset_valid_flag, 1);
			bw.SetBits(is_SS_PG, 1);
			bw.SetBits(is_top_AS_PG, 1);
			bw.SetBits(is_bottom_AS_PG, 1);
			// Only the exact value 1 triggers a block. Left is written before right, and both must
			// be assigned, or the call throws a NullReferenceException.
			if (is_SS_PG == 1)
			{
				stream_entry_for_Left_eye_PG.Mux(bw);
				stream_entry_for_Right_eye_PG.Mux(bw);
				// A zero byte precedes each block's offset reference, so every block ends with two
				// bytes after its stream entries.
				bw.SetBits(0L, 8);
				bw.SetBits(SS_PG_offset_sequence_id_ref, 8);
			}
			// The top and bottom blocks are independent of the SS block and of each other, so any
			// mix of the three flags is written.
			if (is_top_AS_PG == 1)
			{
				stream_entry_for_Top_PG.Mux(bw);
				bw.SetBits(0L, 8);
				bw.SetBits(top_AS_PG_offset_sequence_id_ref, 8);
			}
			if (is_bottom_AS_PG == 1)
			{
				stream_entry_for_Bottom_PG.Mux(bw);
				bw.SetBits(0L, 8);
				bw.SetBits(bottom_AS_PG_offset_sequence_id_ref, 8);
			}
		}
		/// <summary>
		/// Leaves every nested entry null, so the three block flags must stay 0 until the matching
		/// entries are assigned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PG_stream_entry_SS()
		{
		}
	}
}
