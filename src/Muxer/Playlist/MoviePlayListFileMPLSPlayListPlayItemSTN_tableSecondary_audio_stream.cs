/*
 * Extends the shared stream-table loop entry for a secondary audio stream with a list of
 * referenced primary audio stream ids, which Mux writes after the base fields.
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
	public class MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_audio_stream : MoviePlayListFileMPLSPlayListPlayItemSTN_tableLoop
	{
		private byte[] primaryAudioStreamIdRefs;
		[TypeConverter(typeof(ArrayTypeConverter))]
		[PropertyOrder(30)]
		[Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
		public byte[] primary_audio_stream_id_ref
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return primaryAudioStreamIdRefs;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				primaryAudioStreamIdRefs = value;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Mux(MyBitWriter bw)
		{
			base.Mux(bw);
			bw.SetBits(primary_audio_stream_id_ref.Length, 8);
			bw.FillByByte(0, 1);
			byte[] array = primary_audio_stream_id_ref;
			foreach (byte b in array)
			{
				bw.SetBits(b, 8);
			}
			// An odd id count gets one more filler, so the ids plus padding take an even number of
			// bytes: 3 ids get a pad and 4 do not. The default empty array writes a zero count and
			// no ids.
			if (primary_audio_stream_id_ref.Length % 2 == 1)
			{
				bw.FillByByte(0, 1);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_audio_stream()
		{
			primaryAudioStreamIdRefs = new byte[0];
		}
	}
}
