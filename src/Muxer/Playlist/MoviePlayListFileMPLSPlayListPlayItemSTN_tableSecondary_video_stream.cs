/*
 * Extends the shared stream-table loop entry for a secondary video stream with two id lists,
 * secondary audio and PiP PG references, which Mux writes after the base fields in that order.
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
	public class MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream : MoviePlayListFileMPLSPlayListPlayItemSTN_tableLoop, IMuxer
	{
		private byte[] secondaryAudioStreamIdRefs;
		private byte[] pipPgStreamIdRefs;
		[TypeConverter(typeof(ArrayTypeConverter))]
		[PropertyOrder(30)]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		public byte[] secondary_audio_stream_id_ref
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return secondaryAudioStreamIdRefs;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				secondaryAudioStreamIdRefs = value;
			}
		}
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ArrayTypeConverter))]
		[PropertyOrder(40)]
		public byte[] PiP_PG_stream_id_ref
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return pipPgStreamIdRefs;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				pipPgStreamIdRefs = value;
			}
		}
		/// <summary>
		/// Each list is written the same way: an 8-bit count, one zero filler via FillByByte, one
		/// byte per id, and one extra filler when the count is odd, so ids plus padding stay an
		/// even number of bytes. Example: two audio ids and one PG id give count 2, filler, 2 ids,
		/// then count 1, filler, 1 id, filler.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Mux(MyBitWriter bw)
		{
			base.Mux(bw);
			bw.SetBits(secondary_audio_stream_id_ref.Length, 8);
			bw.FillByByte(0, 1);
			byte[] array = secondary_audio_stream_id_ref;
			foreach (byte b in array)
			{
				bw.SetBits(b, 8);
			}
			if (secondary_audio_stream_id_ref.Length % 2 == 1)
			{
				bw.FillByByte(0, 1);
			}
			bw.SetBits(PiP_PG_stream_id_ref.Length, 8);
			bw.FillByByte(0, 1);
			byte[] array2 = PiP_PG_stream_id_ref;
			foreach (byte b2 in array2)
			{
				bw.SetBits(b2, 8);
			}
			if (PiP_PG_stream_id_ref.Length % 2 == 1)
			{
				bw.FillByByte(0, 1);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream()
		{
			// Empty arrays let Mux run without null checks, writing a zero count and a filler for
			// each list.
			secondaryAudioStreamIdRefs = new byte[0];
			pipPgStreamIdRefs = new byte[0];
		}
	}
}
