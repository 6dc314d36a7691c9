/*
 * Parses one playback section record from a binary reader into a BlbPlayitem, then reports whether
 * any of its streams has an error or warning. The static Read creates a fresh instance, whose
 * constructor sets up empty private collections behind read-only views. The private Read then
 * consumes, in order, a 34-byte header, an optional block of extra angle clips, a 16-byte stream
 * table header and each stream entry, appending items in the order they appear. A zero length
 * field, a wrong clip tag or an unsupported stream coding aborts with a ReportableException
 * carrying h and e as text. The checking properties walk the filled lists.
 */
using System;
using System.Collections.ObjectModel;
using BriveVel;
using TelleRia;

namespace BlbObjects {
	/// <summary>Playback section</summary>
	internal class BlbPlayitem {
		/// <summary>Connection condition</summary>
		internal Blb.ConnectionCondition ConnectionCondition { get; private set; }
		/// <summary>AV clip in point on STC timeline, 45 kHz</summary>
		internal uint InTime { get; private set; }
		/// <summary>AV clip presentation end time on STC timeline, 45 kHz</summary>
		internal uint OutTime { get; private set; }
		/// <summary>User operation mask table</summary>
		internal ulong UOMaskTable { get; private set; }
		/// <summary>Whether to provide random access at IN point</summary>
		internal bool RandomAccessFlag { get; private set; }
		/// <summary>
		/// Values map straight from the still-mode byte; the cast in Read does no range check, so a
		/// byte of 3 or more yields a Mode value outside these three names.
		/// </summary>
		internal enum Mode {
			NoStill = 0,
			TimedStill = 1,
			UntimedStill = 2
		}
		/// <summary>Type of still frame</summary>
		internal Mode StillMode { get; private set; }
		/// <summary>Still frame duration</summary>
		internal uint StillTime { get; private set; }
		/// <summary>Whether the angles have different audio</summary>
		internal bool IsDifferentAudios { get; private set; }
		/// <summary>Whether the angle change is seamless</summary>
		internal bool IsSeamlessAngleChange { get; private set; }

		/// <summary>
		/// Only Read fills these collections; each is exposed through the matching
		/// ReadOnlyCollection property, so callers see the parsed items but cannot add or remove
		/// them.
		/// </summary>
		private readonly Collection<BlbPlayitemClip> angles;
		private readonly Collection<BlbPlayitemVideoStream> vidStreams;
		private readonly Collection<BlbPlayitemVideo2Stream> vid2Streams;
		private readonly Collection<BlbPlayitemAudioStream> audioStreams;
		private readonly Collection<BlbPlayitemAudio2Stream> audio2Streams;
		private readonly Collection<BlbPlayitemStream> pgStreams;
		private readonly Collection<BlbPlayitemIGStream> igStreams;
		private readonly Collection<BlbPlayitemStream> pgStreams2;

		/// <summary>Angle</summary>
		internal ReadOnlyCollection<BlbPlayitemClip> ListOfAngles { get; private set; }
		/// <summary>L-VIDEO stream</summary>
		internal ReadOnlyCollection<BlbPlayitemVideoStream> ListOfVidStreams { get; private set; }
		/// <summary>R-VIDEO stream</summary>
		internal ReadOnlyCollection<BlbPlayitemVideo2Stream> ListOfVid2Streams { get; private set; }
		/// <summary>Primary audio stream</summary>
		internal ReadOnlyCollection<BlbPlayitemAudioStream> ListOfAudioStreams { get; private set; }
		/// <summary>Secondary audio stream</summary>
		internal ReadOnlyCollection<BlbPlayitemAudio2Stream> ListOfAudio2Streams { get; private set; }
		/// <summary>PG or textST stream</summary>
		internal ReadOnlyCollection<BlbPlayitemStream> ListOfPGstreams { get; private set; }
		/// <summary>IG stream</summary>
		internal ReadOnlyCollection<BlbPlayitemIGStream> ListOfIGStreams { get; private set; }
		/// <summary>SecondaryPG or textST stream</summary>
		internal ReadOnlyCollection<BlbPlayitemStream> ListOfPGstreams2 { get; private set; }

		/// <summary>
		/// These six return 1 whatever was parsed.
		/// </summary>
		internal uint CountOfStreamPIDs1 { get { return 1u; } }
		internal uint CountOfStreamPIDs2 { get { return 1u; } }
		internal uint CountOfStreamPIDs3 { get { return 1u; } }
		internal uint CountOfStreamPIDs4 { get { return 1u; } }
		internal uint CountOfStreamPIDs5 { get { return 1u; } }
		internal uint CountOfStreamPIDs6 { get { return 1u; } }
		/// <summary>
		/// Grows with the primary PG list only; for example, 2 primary and 1 secondary PG entry
		/// give 3, since ListOfPGstreams2 is not counted.
		/// </summary>
		internal uint CountOfStreamPIDs7 { get { return (uint)(1 + ListOfPGstreams.Count); } }
		#region reading
		/// <summary>
		/// Each ReadOnlyCollection wraps its backing collection rather than copying it, so items
		/// added later by Read show up through the public lists.
		/// </summary>
		private BlbPlayitem() {
			angles = new Collection<BlbPlayitemClip>();
			ListOfAngles = new ReadOnlyCollection<BlbPlayitemClip>(angles);
			vidStreams = new Collection<BlbPlayitemVideoStream>();
			ListOfVidStreams = new ReadOnlyCollection<BlbPlayitemVideoStream>(vidStreams);
			vid2Streams = new Collection<BlbPlayitemVideo2Stream>();
			ListOfVid2Streams = new ReadOnlyCollection<BlbPlayitemVideo2Stream>(vid2Streams);
			audioStreams = new Collection<BlbPlayitemAudioStream>();
			ListOfAudioStreams = new ReadOnlyCollection<BlbPlayitemAudioStream>(audioStreams);
			audio2Streams = new Collection<BlbPlayitemAudio2Stream>();
			ListOfAudio2Streams = new ReadOnlyCollection<BlbPlayitemAudio2Stream>(audio2Streams);
			pgStreams = new Collection<BlbPlayitemStream>();
			ListOfPGstreams = new ReadOnlyCollection<BlbPlayitemStream>(pgStreams);
			igStreams = new Collection<BlbPlayitemIGStream>();
			ListOfIGStreams = new ReadOnlyCollection<BlbPlayitemIGStream>(igStreams);
			pgStreams2 = new Collection<BlbPlayitemStream>();
			ListOfPGstreams2 = new ReadOnlyCollection<BlbPlayitemStream>(pgStreams2);
		}
		/// <summary>Read from file</summary>
		/// <returns>Playlist section information</returns>
		/// <exception cref="BriveVel.ReportableException">Reading error</exception>
		private BlbPlayitem Read(IBigReader c, int e, int h) {
			// The text forms of h and e are passed as the two arguments of every
			// ReportableException thrown below.
			string i = h.ToString(), m = e.ToString();
			// The header read next takes exactly 34 bytes: length 2, clip name 5, tag 4, reserved
			// 1, flags 1, STC id 1, in and out times 4 each, mask 8, flags 1, still mode 1, still
			// time 2.
			c.Fill(34u);
			// A zero value in this length field rejects the record before anything else is read.
			if (c.ReadUInt16() == 0) {
				throw new BriveVel.ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(118806), i, m, null);
			}
			// The five-character clip name is turned into the clip id used for the first angle.
			int clipId = Blb.ParsePrefix(c.ReadString(5u));
			byte tag0 = c.ReadByte();
			byte tag1 = c.ReadByte();
			byte tag2 = c.ReadByte();
			byte tag3 = c.ReadByte();
			// The four tag bytes must spell M2TS in this order; any other value rejects the
			// record.
			if (tag0 != (byte)'M' || tag1 != (byte)'2' || tag2 != (byte)'T' || tag3 != (byte)'S') {
				throw new BriveVel.ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(118848), i, m, null);
			}
			// Reserved byte, skipped so the following fields stay at their positions.
			c.ReadByte();
			// Bit 4 marks a multi-angle section and the low four bits hold the connection
			// condition; for example, 0x15 gives multi-angle with condition 5.
			byte flags = c.ReadByte();
			bool isMultiAngle = ((flags >> 4) & 1) != 0;
			ConnectionCondition = (Blb.ConnectionCondition)(flags & 15);
			uint refToStcId = c.ReadByte();
			InTime = c.ReadUInt32();
			OutTime = c.ReadUInt32();
			UOMaskTable = c.ReadUInt64();
			flags = c.ReadByte();
			// Only the top bit of this byte is used; the other seven are ignored.
			RandomAccessFlag = ((flags >> 7) & 1) != 0;
			StillMode = (BlbPlayitem.Mode)c.ReadByte();
			StillTime = c.ReadUInt16();
			// The clip named in the header is always added first, so a completed Read leaves
			// ListOfAngles with at least one entry.
			angles.Add(new BlbPlayitemClip(clipId, refToStcId));
			// The angle block is read only when the multi-angle bit was set; otherwise
			// IsDifferentAudios and IsSeamlessAngleChange stay false.
			if (isMultiAngle) {
				c.Fill(4u);
				// The count includes the first angle, so a count of 3 reads two more clips, and a
				// count of 0 or 1 reads none.
				byte angleCount = c.ReadByte();
				flags = c.ReadByte();
				// Bit 1 sets the different-audio flag and bit 0 the seamless-change flag.
				IsDifferentAudios = ((flags >> 1) & 1) != 0;
				IsSeamlessAngleChange = (flags & 1) != 0;
				for (int angle = 1; angle < angleCount; angle++) {
					angles.Add(BlbPlayitemClip.Instance(c, e));
				}
			}
			// The stream table header takes 16 bytes: length 2, reserved 2, seven count bytes,
			// then five reserved bytes.
			c.Fill(16u);
			if (c.ReadUInt16() == 0) {
				throw new BriveVel.ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(118890), i, m, null);
			}
			// Two reserved bytes skipped before the counts.
			c.ReadByte();
			c.ReadByte();
			// The counts come in the order video, audio, PG, IG, secondary audio, secondary video,
			// secondary PG, but the loops below read video, audio, all PG, IG, secondary audio,
			// then secondary video; reordering the loops would hand entries to the wrong parser.
			byte videoCount = c.ReadByte();
			byte audioCount = c.ReadByte();
			byte pgCount = c.ReadByte();
			byte igCount = c.ReadByte();
			byte audio2Count = c.ReadByte();
			byte video2Count = c.ReadByte();
			byte pg2Count = c.ReadByte();
			// Five reserved bytes that end the 16-byte header.
			c.ReadByte();
			c.ReadByte();
			c.ReadByte();
			c.ReadByte();
			c.ReadByte();
			// Each entry starts with stream info whose coding picks the parser; the continue
			// inside the switch moves on to the next loop pass.
			for (int num2 = 0; num2 < videoCount; num2++) {
				BlbPlayitemStream.StreamInfo streamInfo = BlbPlayitemStream.ReadStreamInfo(c);
				switch (streamInfo.Coding) {
				case Blb.StreamCoding.Mpeg2:
				case Blb.StreamCoding.Mpeg4:
				case Blb.StreamCoding.HEVC:
				case Blb.StreamCoding.VC1:
					vidStreams.Add(BlbPlayitemVideoStream.Read(c, streamInfo));
					continue;
				default:
					throw new BriveVel.ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(118932), i, m, null);
				}
			}
			// Primary audio accepts the same eleven codings as secondary audio further down; any
			// other coding throws.
			for (int num3 = 0; num3 < audioCount; num3++) {
				BlbPlayitemStream.StreamInfo streamInfo2 = BlbPlayitemStream.ReadStreamInfo(c);
				switch (streamInfo2.Coding) {
				default:
					throw new BriveVel.ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(118932), i, m, null);
				case Blb.StreamCoding.LPCM:
				case Blb.StreamCoding.AC3:
				case Blb.StreamCoding.DTS:
				case Blb.StreamCoding.DolbyLossless:
				case Blb.StreamCoding.DolbyDigitalPlus:
				case Blb.StreamCoding.DTSHD:
				case Blb.StreamCoding.DTSHDXLL:
				case Blb.StreamCoding.DRA:
				case Blb.StreamCoding.DRAExtension:
				case Blb.StreamCoding.DolbyDigitalPlus2:
				case Blb.StreamCoding.DTSHD2:
					audioStreams.Add(BlbPlayitemAudioStream.ReadAudio(c, streamInfo2));
					continue;
				}
			}
			// Primary and secondary PG entries are read as one run of pgCount + pg2Count entries,
			// each of either PG or text coding.
			for (int num4 = 0; num4 < pgCount + pg2Count; num4++) {
				BlbPlayitemStream.StreamInfo streamInfo3 = BlbPlayitemStream.ReadStreamInfo(c);
				BlbPlayitemStream blbPlayitemStream;
				switch (streamInfo3.Coding) {
				default:
					throw new BriveVel.ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(118932), i, m, null);
				case Blb.StreamCoding.PG:
					blbPlayitemStream = BlbPlayitemPGStream.ReadPG(c, streamInfo3);
					break;
				case Blb.StreamCoding.Text:
					blbPlayitemStream = BlbPlayitemTextStream.ReadText(c, streamInfo3);
					break;
				}
				// The first pgCount entries go to the primary list and the rest to the secondary
				// one; with pgCount 2 and pg2Count 1, entries 0 and 1 are primary and entry 2 is
				// secondary.
				if (num4 < pgCount) {
					pgStreams.Add(blbPlayitemStream);
				}
				else {
					pgStreams2.Add(blbPlayitemStream);
				}
			}
			// Only IG coding is accepted here.
			for (int num5 = 0; num5 < igCount; num5++) {
				BlbPlayitemStream.StreamInfo streamInfo4 = BlbPlayitemStream.ReadStreamInfo(c);
				switch (streamInfo4.Coding) {
				case Blb.StreamCoding.IG:
					igStreams.Add(BlbPlayitemIGStream.ReadIG(c, streamInfo4));
					break;
				default:
					throw new BriveVel.ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(118932), i, m, null);
				}
			}
			// Secondary audio uses its own reader but the same coding list as primary audio.
			for (int num6 = 0; num6 < audio2Count; num6++) {
				BlbPlayitemStream.StreamInfo streamInfo5 = BlbPlayitemStream.ReadStreamInfo(c);
				switch (streamInfo5.Coding) {
				default:
					throw new BriveVel.ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(118932), i, m, null);
				case Blb.StreamCoding.LPCM:
				case Blb.StreamCoding.AC3:
				case Blb.StreamCoding.DTS:
				case Blb.StreamCoding.DolbyLossless:
				case Blb.StreamCoding.DolbyDigitalPlus:
				case Blb.StreamCoding.DTSHD:
				case Blb.StreamCoding.DTSHDXLL:
				case Blb.StreamCoding.DRA:
				case Blb.StreamCoding.DRAExtension:
				case Blb.StreamCoding.DolbyDigitalPlus2:
				case Blb.StreamCoding.DTSHD2:
					audio2Streams.Add(BlbPlayitemAudio2Stream.ReadAudio2(c, streamInfo5));
					continue;
				}
			}
			// Secondary video accepts the same four codings as primary video.
			for (int num7 = 0; num7 < video2Count; num7++) {
				BlbPlayitemStream.StreamInfo streamInfo6 = BlbPlayitemStream.ReadStreamInfo(c);
				switch (streamInfo6.Coding) {
				case Blb.StreamCoding.Mpeg2:
				case Blb.StreamCoding.Mpeg4:
				case Blb.StreamCoding.HEVC:
				case Blb.StreamCoding.VC1:
					vid2Streams.Add(BlbPlayitemVideo2Stream.Read2(c, streamInfo6));
					continue;
				default:
					throw new BriveVel.ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(118932), i, m, null);
				}
			}
			// Returns the instance itself so the static Read can create and fill it in one
			// expression.
			return this;
		}
		/// <summary>Read from file</summary>
		/// <returns>Playlist section information</returns>
		/// <exception cref="BriveVel.ReportableException">Reading error</exception>
		internal static BlbPlayitem Read(IBigReader c, int e, int h, bool unused = false) => new BlbPlayitem().Read(c, e, h);
		#endregion reading
		#region for checking
		/// <summary>
		/// Stops at the first stream that reports an error, checking video, secondary video, audio,
		/// secondary audio, PG, IG, then secondary PG; with all lists empty it is false.
		/// </summary>
		internal bool HasStreamError {
			get {
				foreach (var x in ListOfVidStreams) if (x.HasError()) return true;
				foreach (var x in ListOfVid2Streams) if (x.HasError()) return true;
				foreach (var x in ListOfAudioStreams) if (x.HasError()) return true;
				foreach (var x in ListOfAudio2Streams) if (x.HasError()) return true;
				foreach (var x in ListOfPGstreams) if (x.HasError()) return true;
				foreach (var x in ListOfIGStreams) if (x.HasError()) return true;
				foreach (var x in ListOfPGstreams2) if (x.HasError()) return true;
				return false;
			}
		}
		/// <summary>
		/// Same walk and order as HasStreamError, but each stream is asked for a warning instead of
		/// an error.
		/// </summary>
		internal bool HasStreamWarning {
			get {
				foreach (var x in ListOfVidStreams) if (x.HasWarning()) return true;
				foreach (var x in ListOfVid2Streams) if (x.HasWarning()) return true;
				foreach (var x in ListOfAudioStreams) if (x.HasWarning()) return true;
				foreach (var x in ListOfAudio2Streams) if (x.HasWarning()) return true;
				foreach (var x in ListOfPGstreams) if (x.HasWarning()) return true;
				foreach (var x in ListOfIGStreams) if (x.HasWarning()) return true;
				foreach (var x in ListOfPGstreams2) if (x.HasWarning()) return true;
				return false;
			}
		}
		#endregion for checking
	}
}
