/*
 * Holds eleven on/off key flags and packs them into a single 32-bit field. Each property backs one
 * flag. Mux writes them one bit each in property order, starting with VK_PLAY, then fills the
 * remaining 21 bits with zeros.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.BDJO
{
	/// <summary>
	/// PropertyOrder values 10 to 110 follow the same sequence as the bits Mux writes, so the
	/// property ordering and the packed layout line up.
	/// </summary>
	[TypeConverter(typeof(PropertySorter))]
	public class KeyInterestTable : FilterablePropertyBase, IMuxer
	{
		/// <summary>
		/// Backs the first bit Mux writes; each later flag takes the next bit in declaration order.
		/// </summary>
		private bool _vkPlay;

		private bool _vkStop;

		private bool _vkFastFwd;

		private bool _vkRewind;

		private bool _vkTrackNext;

		private bool _vkTrackPrev;

		private bool _vkPause;

		private bool _vkStillOff;

		/// <summary>
		/// The three enable/disable flags take the top three bits of the second byte, after the
		/// eight playback keys fill the first byte.
		/// </summary>
		private bool _vkSecondaryAudioEnableDisable;

		private bool _vkSecondaryVideoEnableDisable;

		private bool _vkPgTextstEnableDisable;

		[PropertyOrder(10)]
		public bool VK_PLAY
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _vkPlay;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_vkPlay = value;
			}
		}

		[PropertyOrder(20)]
		public bool VK_STOP
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _vkStop;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_vkStop = value;
			}
		}

		[PropertyOrder(30)]
		public bool VK_FAST_FWD
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _vkFastFwd;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_vkFastFwd = value;
			}
		}

		[PropertyOrder(40)]
		public bool VK_REWIND
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _vkRewind;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_vkRewind = value;
			}
		}

		[PropertyOrder(50)]
		public bool VK_TRACK_NEXT
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _vkTrackNext;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_vkTrackNext = value;
			}
		}

		[PropertyOrder(60)]
		public bool VK_TRACK_PREV
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _vkTrackPrev;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_vkTrackPrev = value;
			}
		}

		[PropertyOrder(70)]
		public bool VK_PAUSE
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _vkPause;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_vkPause = value;
			}
		}

		[PropertyOrder(80)]
		public bool VK_STILL_OFF
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _vkStillOff;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_vkStillOff = value;
			}
		}

		[PropertyOrder(90)]
		public bool VK_SECONDARY_AUDIO_ENABLE_DISABLE
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _vkSecondaryAudioEnableDisable;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_vkSecondaryAudioEnableDisable = value;
			}
		}

		[PropertyOrder(100)]
		public bool VK_SECONDARY_VIDEO_ENABLE_DISABLE
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _vkSecondaryVideoEnableDisable;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_vkSecondaryVideoEnableDisable = value;
			}
		}

		[PropertyOrder(110)]
		public bool VK_PG_TEXTST_ENABLE_DISABLE
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _vkPgTextstEnableDisable;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_vkPgTextstEnableDisable = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Mux(MyBitWriter bw)
		{
			// Each flag becomes one bit, 1 for true and 0 for false; the order of these calls is
			// the bit layout, so reordering them changes the output.
			bw.SetBits(VK_PLAY ? 1 : 0, 1);
			bw.SetBits(VK_STOP ? 1 : 0, 1);
			bw.SetBits(VK_FAST_FWD ? 1 : 0, 1);
			bw.SetBits(VK_REWIND ? 1 : 0, 1);
			bw.SetBits(VK_TRACK_NEXT ? 1 : 0, 1);
			bw.SetBits(VK_TRACK_PREV ? 1 : 0, 1);
			bw.SetBits(VK_PAUSE ? 1 : 0, 1);
			bw.SetBits(VK_STILL_OFF ? 1 : 0, 1);
			bw.SetBits(VK_SECONDARY_AUDIO_ENABLE_DISABLE ? 1 : 0, 1);
			bw.SetBits(VK_SECONDARY_VIDEO_ENABLE_DISABLE ? 1 : 0, 1);
			bw.SetBits(VK_PG_TEXTST_ENABLE_DISABLE ? 1 : 0, 1);
			// 11 flag bits plus 21 zero bits make exactly 32; with only VK_PLAY and VK_PAUSE set,
			// the first byte is 10000010 and the other three bytes are zero.
			bw.SetBits(0L, 21);
		}

		/// <summary>
		/// No setup is needed: every flag defaults to false, so a fresh table writes 32 zero bits.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public KeyInterestTable()
		{
		}
	}
}
