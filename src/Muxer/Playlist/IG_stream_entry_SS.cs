/*
 * Models one interactive-graphics stream entry with stereoscopic extensions for a playlist's
 * stream table, and serializes it through Mux. The PropertySorter converter orders the properties
 * in an editor by their PropertyOrder values. Mux writes a fixed four-byte header from the scalar
 * fields. Only when is_SS_IG equals 1 does it append the two nested stream entries and a second
 * offset reference. The caller's flag replaces both offset references with zero.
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
	public class IG_stream_entry_SS : MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream
	{
		/// <summary>
		/// Backing fields. The two stream entry references start as null, and Mux reads them only
		/// on the is_SS_IG path.
		/// </summary>
		private byte igOffsetSequenceIdRef;
		private byte igPlaneOffsetDirectionFlag;
		private byte igPlaneOffsetValue;
		private byte isSsIg;
		private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry leftEyeEntry;
		private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry rightEyeEntry;
		private byte ssIgOffsetSequenceIdRef;
		[TypeConverter(typeof(ArrayTypeConverter))]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[PropertyOrder(10)]
		public byte IG_offset_sequence_id_ref
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return igOffsetSequenceIdRef;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				igOffsetSequenceIdRef = value;
			}
		}
		[TypeConverter(typeof(ArrayTypeConverter))]
		[PropertyOrder(20)]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		public byte IG_Plane_offset_direction_during_BB_video_flag
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return igPlaneOffsetDirectionFlag;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				igPlaneOffsetDirectionFlag = value;
			}
		}
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ArrayTypeConverter))]
		[PropertyOrder(30)]
		public byte IG_Plane_offset_value_during_BB_video
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return igPlaneOffsetValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				igPlaneOffsetValue = value;
			}
		}
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[PropertyOrder(40)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public byte is_SS_IG
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isSsIg;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isSsIg = value;
			}
		}
		[PropertyOrder(50)]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Left_eye_IG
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
		[PropertyOrder(60)]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry stream_entry_for_Right_eye_IG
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
		[PropertyOrder(70)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		public byte SS_IG_offset_sequence_id_ref
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ssIgOffsetSequenceIdRef;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ssIgOffsetSequenceIdRef = value;
			}
		}
		/// <summary>
		/// Header layout in bits: 8 offset reference, 1 direction flag, 7 offset value, 8 plus 7
		/// zero bits, and 1 is_SS_IG, for 32 bits or four bytes. When
		/// Fixed_offset_during_PopUp_flag is exactly 1, zero bytes are written in place of the
		/// stored offset references; any other flag value writes the stored ones.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Mux(MyBitWriter bw, byte Fixed_offset_during_PopUp_flag)
		{
			if (Fixed_offset_during_PopUp_flag == 1)
			{
				bw.SetBits(0L, 8);
			}
			else
			{
				bw.SetBits(IG_offset_sequence_id_ref, 8);
			}
			bw.SetBits(IG_Plane_offset_direction_during_BB_video_flag, 1);
			bw.SetBits(IG_Plane_offset_value_during_BB_video, 7);
			// These fifteen zero bits fill the gap so that is_SS_IG lands as the last bit of the
			// fourth byte.
			bw.SetBits(0L, 8);
			bw.SetBits(0L, 7);
			bw.SetBits(is_SS_IG, 1);
			// Only the value 1 adds the extension. With 0 the record ends after the header, and
			// both eye entries may stay null.
			if (is_SS_IG == 1)
			{
				// The left eye is written before the right eye. Both must be assigned, or this
				// call throws a NullReferenceException.
				stream_entry_for_Left_eye_IG.Mux(bw);
				stream_entry_for_Right_eye_IG.Mux(bw);
				if (Fixed_offset_during_PopUp_flag == 1)
				{
					bw.SetBits(0L, 8);
				}
				else
				{
					bw.SetBits(SS_IG_offset_sequence_id_ref, 8);
				}
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IG_stream_entry_SS()
		{
		}
	}
}
