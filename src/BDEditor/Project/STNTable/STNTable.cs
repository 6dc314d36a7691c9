/*
 * Holds the stream table of one play item as seven STNStream arrays, one per category, and builds,
 * edits, removes and displays their entries. New entries come in through the byte-coded Add
 * methods, which all append through AddStream and then fill the new last element's attributes. The
 * file-based overloads, FromClip and AddFromClip first read coding type, format, rate and audio
 * values from the MES file that MESManager names for each asset, then call those Add methods.
 * Removal rebuilds an array without the matched entries. ToTree renders the arrays into a WinForms
 * tree and resolves each stream's source file through the shared Project's playlists, sub-paths
 * and clips.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using BDEditor.Constants;
using BDEditor.Project.Clips;
using BDEditor.Project.Data;
using BDEditor.Project.Element;
using BDEditor.Project.PlayLists;
using Muxer.ObjectEditorAttributes;
using Muxer.TransportStream;
using MESManager;

namespace BDEditor.Project.STNTable
{
	/// <summary>
	/// Table element whose seven stream arrays appear read-only in a property grid, sorted by their
	/// PropertyOrder values 100 to 160; most helpers here treat a null array as empty rather than
	/// failing.
	/// </summary>
	[TypeConverter(typeof(PropertySorter))]
	public class STNTable : BBElement
	{
		/// <summary>
		/// Each array starts null and stays null until a setter, FromClip or an Add method assigns
		/// it; element order matters because GetNumberIn numbers enabled entries by position and
		/// MoveStreamUp/MoveStreamDown swap neighbours in place.
		/// </summary>
		private STNStream[] videoStreams;

		private STNStream[] audioStreams;

		private STNStream[] subtitleStreams;

		private STNStream[] menuStreams;

		private STNStream[] secAudioStreams;

		private STNStream[] secVideoStreams;

		private STNStream[] plusSubtitleStreams;

		/// <summary>
		/// Excluded from XML output, so it must be reassigned after loading; Clone shares this
		/// reference instead of copying it, and SetSTNStreamAttributes and RemoveStream use it
		/// without a null check, so it must be set before they are called.
		/// </summary>
		[XmlIgnore]
		public BBProject Project;

		/// <summary>
		/// Sets the language of the first entry whose main-clip or sub-clip PID equals pid, then
		/// stops, so later entries with the same PID keep their old language; a null or empty array
		/// or a zero pid changes nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetLanguage(STNStream[] streams, int pid, string language)
		{
			if (streams == null)
			{
				return;
			}
			if (streams.Length == 0)
			{
				return;
			}
			if (pid != 0)
			{
				for (int i = 0; i < streams.Length; i++)
				{
					if (streams[i].StreamPIDofmainClip == pid || streams[i].StreamPIDofsubClip == pid)
					{
						streams[i].Attr.Language = language;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Runs SetLanguage over six categories in turn; because each call stops at its own first
		/// match, one PID can update at most one entry per category, for example a video entry and
		/// an audio entry that share it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSTNStreamLanguage(long assetID, int PID, string newLanguage)
		{
			SetLanguage(videoStreams, PID, newLanguage);
			SetLanguage(audioStreams, PID, newLanguage);
			SetLanguage(subtitleStreams, PID, newLanguage);
			SetLanguage(menuStreams, PID, newLanguage);
			SetLanguage(secVideoStreams, PID, newLanguage);
			SetLanguage(secAudioStreams, PID, newLanguage);
		}

		/// <summary>
		/// Rewrites SubPathID on every Type2 or Type3 entry that points at oldSubPathID, not only
		/// the first; Type1 and Type4 entries keep their SubPathID even when it equals
		/// oldSubPathID.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReplaceSubPathID(STNStream[] streams, int oldSubPathID, int newSubPathID)
		{
			if (streams == null)
			{
				return;
			}
			for (int i = 0; i < streams.Length; i++)
			{
				if ((streams[i].EntryType == STNStreamType.Type2 || streams[i].EntryType == STNStreamType.Type3) && streams[i].SubPathID == oldSubPathID)
				{
					streams[i].SubPathID = newSubPathID;
				}
			}
		}

		/// <summary>
		/// Applies the renumbering to six arrays so that, for example, after sub-path 2 becomes
		/// sub-path 1, every Type2/Type3 entry with SubPathID 2 now reads 1 and GetStreamSource
		/// looks up the right SubPaths slot.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ChangeSubPathID(int oldSubPathID, int newSubPathID)
		{
			ReplaceSubPathID(videoStreams, oldSubPathID, newSubPathID);
			ReplaceSubPathID(audioStreams, oldSubPathID, newSubPathID);
			ReplaceSubPathID(subtitleStreams, oldSubPathID, newSubPathID);
			ReplaceSubPathID(menuStreams, oldSubPathID, newSubPathID);
			ReplaceSubPathID(secVideoStreams, oldSubPathID, newSubPathID);
			ReplaceSubPathID(secAudioStreams, oldSubPathID, newSubPathID);
		}

		/// <summary>
		/// Returns an empty string, so any display that calls ToString on the table itself shows no
		/// text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return "";
		}

		/// <summary>
		/// Tags the element with ElementType.STNTable; Clone copies this Type value onto its new
		/// table as well.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public STNTable()
		{
			base.Type = ElementType.STNTable;
		}

		/// <summary>
		/// Marked read-only for the property grid only; the public setter still stores the given
		/// array reference as it is, with no copy, so later edits to that array show up in the
		/// table.
		/// </summary>
		[DisplayName("Video")]
		[Category("Streams")]
		[Muxer.ObjectEditorAttributes.PropertyOrder(100)]
		[ReadOnly(true)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public STNStream[] Video
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return videoStreams;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				videoStreams = value;
			}
		}

		[DisplayName("Audio")]
		[Category("Streams")]
		[Muxer.ObjectEditorAttributes.PropertyOrder(110)]
		[ReadOnly(true)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public STNStream[] Audio
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return audioStreams;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				audioStreams = value;
			}
		}

		[DisplayName("Subtitles")]
		[Category("Streams")]
		[Muxer.ObjectEditorAttributes.PropertyOrder(120)]
		[ReadOnly(true)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public STNStream[] Subtitles
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return subtitleStreams;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				subtitleStreams = value;
			}
		}

		[DisplayName("Interactive Menu")]
		[Category("Streams")]
		[Muxer.ObjectEditorAttributes.PropertyOrder(130)]
		[ReadOnly(true)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public STNStream[] Menu
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return menuStreams;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				menuStreams = value;
			}
		}

		[DisplayName("Secondary Audio")]
		[Category("Streams")]
		[Muxer.ObjectEditorAttributes.PropertyOrder(140)]
		[ReadOnly(true)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public STNStream[] SecAudio
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return secAudioStreams;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				secAudioStreams = value;
			}
		}

		[DisplayName("Secondary Video")]
		[Category("Streams")]
		[Muxer.ObjectEditorAttributes.PropertyOrder(150)]
		[ReadOnly(true)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public STNStream[] SecVideo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return secVideoStreams;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				secVideoStreams = value;
			}
		}

		[DisplayName("Additional Subtitles")]
		[Category("Streams")]
		[Muxer.ObjectEditorAttributes.PropertyOrder(160)]
		[ReadOnly(true)]
		[TypeConverter(typeof(ArrayTypeConverter))]
		public STNStream[] PlusSubtitles
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return plusSubtitleStreams;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				plusSubtitleStreams = value;
			}
		}

		/// <summary>
		/// Appends one new entry and returns true, or returns false for entryType 0 and leaves the
		/// array as it was. Entry type 1 fills only the main-clip PID; type 2 fills sub-path ID,
		/// sub-clip entry ID and sub-clip PID; types 3 and 4 fill sub-path ID and main-clip PID.
		/// The array is replaced through ref by a copy one element longer, so the caller's field
		/// sees the growth and the new entry is always at Length - 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool AddStream(ref STNStream[] streams, byte entryType, int codingType, int pidOfMainClip, int subPathID, int subClipEntryID, int pidOfSubClip)
		{
			if (entryType == 0)
			{
				return false;
			}
			// A null category becomes an empty array first, so the first appended entry lands at
			// index 0.
			if (streams == null)
			{
				streams = new STNStream[0];
			}
			STNStream stream = null;
			if (entryType == 1)
			{
				stream = new STNStream
				{
					EntryType = (STNStreamType)entryType,
					StreamCodingType = (StreamCodingTypeType)codingType,
					StreamPIDofmainClip = pidOfMainClip
				};
			}
			if (entryType == 2)
			{
				STNStream subClipStream = new STNStream();
				subClipStream.EntryType = (STNStreamType)entryType;
				subClipStream.StreamCodingType = (StreamCodingTypeType)codingType;
				subClipStream.SubPathID = subPathID;
				subClipStream.SubClipEntryID = subClipEntryID;
				// A sub-clip PID of 0 falls back to the main-clip PID; for example pidOfMainClip
				// 4352 with pidOfSubClip 0 stores 4352, which is how the file-based
				// AddSecAudio/AddSecVideo give type 2 entries a PID.
				subClipStream.StreamPIDofsubClip = ((pidOfSubClip == 0) ? pidOfMainClip : pidOfSubClip);
				stream = subClipStream;
			}
			if (entryType == 3 || entryType == 4)
			{
				stream = new STNStream
				{
					EntryType = (STNStreamType)entryType,
					StreamCodingType = (StreamCodingTypeType)codingType,
					SubPathID = subPathID,
					StreamPIDofmainClip = pidOfMainClip
				};
			}
			// Every new entry is tagged as an STNStream element before it is stored.
			stream.Type = ElementType.STNStream;
			// Resize copies the old elements into a new array one longer; the callers then write
			// attributes to index Length - 1, relying on the new entry being there.
			Array.Resize(ref streams, streams.Length + 1);
			streams[streams.Length - 1] = stream;
			return true;
		}

		/// <summary>
		/// Appends a video entry, or with clearBeforeAdd first replaces the video array so the new
		/// entry is the only one; FromClip passes true, AddFromClip passes false so a dependent
		/// entry is added after the existing one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddVideo(byte entryType, int codingType, int streamPIDofMainClip, int subPathID, int subClipEntryID, int streamPIDofSubClip, int videoFormat, int frameRate, int clipID, bool clearBeforeAdd)
		{
			// Coding type 6 is stored as 36, both in the entry's StreamCodingType and in
			// Attr.StreamCodingType.
			if (codingType == 6)
			{
				codingType = 36;
			}
			if (clearBeforeAdd)
			{
				videoStreams = new STNStream[0];
			}
			AddStream(ref videoStreams, entryType, codingType, streamPIDofMainClip, subPathID, subClipEntryID, streamPIDofSubClip);
			// AddStream has just appended, so the last element is the new entry; coding type,
			// format, frame rate and ClipID are copied onto it.
			videoStreams[videoStreams.Length - 1].Attr.StreamCodingType = codingType;
			videoStreams[videoStreams.Length - 1].Attr.VideoFormat = videoFormat;
			videoStreams[videoStreams.Length - 1].Attr.FrameRate = frameRate;
			videoStreams[videoStreams.Length - 1].ClipID = clipID;
		}

		/// <summary>
		/// Appends an audio entry and fills its Attr with coding type, language, presentation type
		/// and sampling frequency; ClipID is stored so RemoveStreams can later match the entry by
		/// clip.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddAudio(byte entryType, int codingType, int streamPIDofMainClip, int subPathID, int subClipEntryID, int streamPIDofSubClip, string language, int presentationType, int samplingFreqeuncy, int clipID)
		{
			AddStream(ref audioStreams, entryType, codingType, streamPIDofMainClip, subPathID, subClipEntryID, streamPIDofSubClip);
			audioStreams[audioStreams.Length - 1].Attr.StreamCodingType = codingType;
			audioStreams[audioStreams.Length - 1].Attr.Language = language;
			audioStreams[audioStreams.Length - 1].Attr.AudioPresentationType = presentationType;
			audioStreams[audioStreams.Length - 1].Attr.SamplingFrequency = samplingFreqeuncy;
			audioStreams[audioStreams.Length - 1].ClipID = clipID;
		}

		/// <summary>
		/// Appends a subtitle entry carrying only coding type, language and ClipID; no format
		/// attributes are set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddPES(byte entryType, int codingType, int streamPIDofMainClip, int subPathID, int subClipEntryID, int streamPIDofSubClip, string language, int clipID)
		{
			AddStream(ref subtitleStreams, entryType, codingType, streamPIDofMainClip, subPathID, subClipEntryID, streamPIDofSubClip);
			subtitleStreams[subtitleStreams.Length - 1].Attr.StreamCodingType = codingType;
			subtitleStreams[subtitleStreams.Length - 1].Attr.Language = language;
			subtitleStreams[subtitleStreams.Length - 1].ClipID = clipID;
		}

		/// <summary>
		/// Appends an interactive menu entry; unlike the other Add methods, the attributes are
		/// written only when AddStream reports an append, so entryType 0 leaves the previous last
		/// menu entry untouched.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddIES(byte entryType, int codingType, int streamPIDofMainClip, int subPathID, int subClipEntryID, int streamPIDofSubClip, string language, int clipID)
		{
			if (AddStream(ref menuStreams, entryType, codingType, streamPIDofMainClip, subPathID, subClipEntryID, streamPIDofSubClip))
			{
				menuStreams[menuStreams.Length - 1].Attr.StreamCodingType = codingType;
				menuStreams[menuStreams.Length - 1].Attr.Language = language;
				menuStreams[menuStreams.Length - 1].ClipID = clipID;
			}
		}

		/// <summary>
		/// When secondary video already holds entries and entryType is 4, the last entry's coding
		/// type, PIDs, sub-path ID and sub-clip entry ID are overwritten in place instead of
		/// appending, so repeated type 4 calls keep updating one entry.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddSecVideo(byte entryType, int codingType, int streamPIDofMainClip, int subPathID, int subClipEntryID, int streamPIDofSubClip, int videoFormat, int frameRate, int clipID)
		{
			bool updated = false;
			if (secVideoStreams != null && secVideoStreams.Length >= 1 && entryType == 4)
			{
				updated = true;
				secVideoStreams[secVideoStreams.Length - 1].StreamCodingType = (StreamCodingTypeType)codingType;
				secVideoStreams[secVideoStreams.Length - 1].StreamPIDofmainClip = streamPIDofMainClip;
				secVideoStreams[secVideoStreams.Length - 1].SubPathID = subPathID;
				secVideoStreams[secVideoStreams.Length - 1].SubClipEntryID = subClipEntryID;
				secVideoStreams[secVideoStreams.Length - 1].StreamPIDofsubClip = streamPIDofSubClip;
			}
			// Any other case appends a new entry; in both paths the attributes and ClipID below go
			// onto the last element.
			if (!updated)
			{
				AddStream(ref secVideoStreams, entryType, codingType, streamPIDofMainClip, subPathID, subClipEntryID, streamPIDofSubClip);
			}
			secVideoStreams[secVideoStreams.Length - 1].Attr.StreamCodingType = codingType;
			secVideoStreams[secVideoStreams.Length - 1].Attr.VideoFormat = videoFormat;
			secVideoStreams[secVideoStreams.Length - 1].Attr.FrameRate = frameRate;
			secVideoStreams[secVideoStreams.Length - 1].ClipID = clipID;
		}

		/// <summary>
		/// Secondary-audio counterpart of AddAudio: appends an entry and fills the same four
		/// attributes plus ClipID on it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddSecAudio(byte entryType, int codingType, int streamPIDofMainClip, int subPathID, int subClipEntryID, int streamPIDofSubClip, string language, int presentationType, int samplingFreqeuncy, int clipID)
		{
			AddStream(ref secAudioStreams, entryType, codingType, streamPIDofMainClip, subPathID, subClipEntryID, streamPIDofSubClip);
			secAudioStreams[secAudioStreams.Length - 1].Attr.StreamCodingType = codingType;
			secAudioStreams[secAudioStreams.Length - 1].Attr.Language = language;
			secAudioStreams[secAudioStreams.Length - 1].Attr.AudioPresentationType = presentationType;
			secAudioStreams[secAudioStreams.Length - 1].Attr.SamplingFrequency = samplingFreqeuncy;
			secAudioStreams[secAudioStreams.Length - 1].ClipID = clipID;
		}

		/// <summary>
		/// Appends an additional-subtitle entry only; no Attr fields or ClipID are written here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddPlusSubtit(byte entryType, int codingType, int streamPIDofMainClip, int subPathID, int subClipEntryID, int streamPIDofSubClip)
		{
			AddStream(ref plusSubtitleStreams, entryType, codingType, streamPIDofMainClip, subPathID, subClipEntryID, streamPIDofSubClip);
		}

		/// <summary>
		/// Rebuilds the array with every entry that does not match and returns whether any entry
		/// was dropped. A match needs equal ClipID plus the PID field that the entry type uses:
		/// main-clip PID for Type1 and Type3, sub-clip PID for Type2; Type4 entries never match.
		/// For example, with clipID 3 and pid 4352, a Type2 entry of clip 3 whose sub-clip PID is
		/// 4352 is removed, and all such matches go, not only the first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool RemoveStreams(int clipID, int pid, ref STNStream[] streams)
		{
			if (streams == null)
			{
				return false;
			}
			bool result = false;
			STNStream[] array = new STNStream[0];
			for (int i = 0; i < streams.Length; i++)
			{
				bool matches = false;
				if (streams[i].ClipID == clipID)
				{
					if (streams[i].EntryType == STNStreamType.Type1 && streams[i].StreamPIDofmainClip == pid)
					{
						matches = true;
					}
					if (streams[i].EntryType == STNStreamType.Type2 && streams[i].StreamPIDofsubClip == pid)
					{
						matches = true;
					}
					if (streams[i].EntryType == STNStreamType.Type3 && streams[i].StreamPIDofmainClip == pid)
					{
						matches = true;
					}
				}
				if (!matches)
				{
					Array.Resize(ref array, array.Length + 1);
					array[array.Length - 1] = streams[i];
				}
				else
				{
					result = true;
				}
			}
			// The array is replaced through ref even when nothing matched, so the caller's field
			// then holds a new array with the same entries; a null array stays null and returns
			// false.
			streams = array;
			return result;
		}

		/// <summary>
		/// Removes every menu entry whose entry type, coding type, sub-path ID, sub-clip entry ID
		/// and sub-clip PID all equal the arguments; the main-clip PID is not part of the match, so
		/// entries differing only there are removed together.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteIES(byte entryType, int codingType, int streamPIDofMainClip, int subPathID, int subClipEntryID, int streamPIDofSubClip)
		{
			if (menuStreams != null)
			{
				STNStream[] array = new STNStream[0];
				for (int i = 0; i < menuStreams.Length; i++)
				{
					if ((int)menuStreams[i].EntryType != entryType || (int)menuStreams[i].StreamCodingType != codingType || menuStreams[i].SubPathID != subPathID || menuStreams[i].SubClipEntryID != subClipEntryID || menuStreams[i].StreamPIDofsubClip != streamPIDofSubClip)
					{
						Array.Resize(ref array, array.Length + 1);
						array[array.Length - 1] = menuStreams[i];
					}
				}
				menuStreams = array;
			}
		}

		/// <summary>
		/// Same rebuild for audio, matching on entry type, sub-path ID, sub-clip entry ID and
		/// sub-clip PID; neither coding type nor main-clip PID is compared.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteAudio(byte entryType, int streamPIDofMainClip, int subPathID, int subClipEntryID, int streamPIDofSubClip)
		{
			if (audioStreams != null)
			{
				STNStream[] array = new STNStream[0];
				for (int i = 0; i < audioStreams.Length; i++)
				{
					if ((int)audioStreams[i].EntryType != entryType || audioStreams[i].SubPathID != subPathID || audioStreams[i].SubClipEntryID != subClipEntryID || audioStreams[i].StreamPIDofsubClip != streamPIDofSubClip)
					{
						Array.Resize(ref array, array.Length + 1);
						array[array.Length - 1] = audioStreams[i];
					}
				}
				audioStreams = array;
			}
		}

		/// <summary>
		/// Drops every secondary audio entry of this clip and PID under the RemoveStreams matching
		/// rules; the removed/not-removed result is discarded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteSecAudio(int clipID, int pid)
		{
			RemoveStreams(clipID, pid, ref secAudioStreams);
		}

		/// <summary>
		/// Drops every secondary video entry of this clip and PID under the same rules, discarding
		/// the result.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteSecVideo(int clipID, int pid)
		{
			RemoveStreams(clipID, pid, ref secVideoStreams);
		}

		/// <summary>
		/// Swaps the given entry, found by reference, with its predecessor; the first entry or one
		/// not in the array leaves the order unchanged. Pass the table's own array, as the getters
		/// return it, to change the order GetNumber and the tree use.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MoveStreamUp(STNStream[] streams, STNStream stream)
		{
			for (int i = 0; i < streams.Length; i++)
			{
				if (streams[i] == stream && i != 0)
				{
					STNStream previous = streams[i - 1];
					streams[i - 1] = streams[i];
					streams[i] = previous;
					break;
				}
			}
		}

		/// <summary>
		/// Swaps the given entry with its successor; the last entry or one not found leaves the
		/// order unchanged, and only the first occurrence is moved.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MoveStreamDown(STNStream[] streams, STNStream stream)
		{
			for (int i = 0; i < streams.Length; i++)
			{
				if (streams[i] == stream && i != streams.Length - 1)
				{
					STNStream next = streams[i + 1];
					streams[i + 1] = streams[i];
					streams[i] = next;
					break;
				}
			}
		}

		/// <summary>
		/// Builds a tree label suffix: a fragment for the entry type, then a fragment for each
		/// StreamID category the PID falls into, then the source asset's file name. The out file is
		/// the asset behind that name, or null when Project, the play item, the clip or the asset
		/// can't be resolved, in which case only the fragments are returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetStreamSource(int pid, STNStreamType entryType, STNStream stream, out BBFile file)
		{
			string description = "";
			file = null;
			if (entryType == STNStreamType.Type1)
			{
				description += Strings.GetString(70066);
			}
			if (entryType == STNStreamType.Type2)
			{
				description += Strings.GetString(70124);
			}
			if (entryType == STNStreamType.Type3)
			{
				description += Strings.GetString(70208);
			}
			if (entryType == STNStreamType.Type4)
			{
				description += Strings.GetString(70272);
			}
			// These tests are independent, so a PID that satisfies more than one StreamID check
			// adds each matching fragment in this order.
			if (StreamID.IsPrimaryVideo(pid))
			{
				description += Strings.GetString(70336);
			}
			if (StreamID.IsPrimaryAudio(pid))
			{
				description += Strings.GetString(70356);
			}
			if (StreamID.IsPresentation(pid))
			{
				description += Strings.GetString(70376);
			}
			if (StreamID.IsInteractive(pid))
			{
				description += Strings.GetString(70404);
			}
			if (StreamID.IsSecondaryVideo(pid))
			{
				description += Strings.GetString(70422);
			}
			if (StreamID.IsSecondaryAudio(pid))
			{
				description += Strings.GetString(70462);
			}
			if (pid == StreamID.VideoDolbyVision)
			{
				description += Strings.GetString(70502);
			}
			string sourceName = "";
			if (Project != null)
			{
				// Finds the play item that owns this table; without it no clip can be resolved and
				// the name stays empty.
				PlayItem playItem = Project.PlayLists.GetPlayItemBySTNTable(this);
				if (playItem != null)
				{
					if (entryType == STNStreamType.Type1)
					{
						// Type1 streams come from the play item's own clip; ClipID is a string
						// parsed with int.Parse, which throws on non-numeric text.
						Clip clip = Project.Clips.GetClipByBDID(int.Parse(playItem.ClipID));
						if (clip != null)
						{
							ClipStream clipStream = clip.GetStreamByPID(pid);
							if (clipStream != null && clipStream.Asset != null)
							{
								sourceName = Path.GetFileName(clipStream.Asset.FileName);
								file = clipStream.Asset;
							}
						}
					}
					if (entryType == STNStreamType.Type2)
					{
						// Type2 streams come from the sub-path at stream.SubPathID, provided the
						// playlist has that many sub-paths.
						PlayList playList = Project.PlayLists.GetPlayListBySTNTable(this);
						if (playList != null && playList.SubPaths != null && playList.SubPaths.Length > stream.SubPathID)
						{
							SubPath subPath = playList.SubPaths[stream.SubPathID];
							if (subPath != null)
							{
								// The sub play item is taken at the same index as the play item
								// when it exists; for example play item 2 with three sub play
								// items uses index 2, while with one sub play item the branch
								// below uses the first.
								if (subPath.SubPlayItems.Length > playItem.PlayItemID)
								{
									SubPlayItem subPlayItem = subPath.SubPlayItems[playItem.PlayItemID];
									if (subPlayItem != null)
									{
										Clip subClip = Project.Clips.GetClipByBDID(int.Parse(subPlayItem.ClipID));
										if (subClip != null)
										{
											ClipStream subClipStream = subClip.GetStreamByPID(pid);
											if (subClipStream != null && subClipStream.Asset != null)
											{
												sourceName = Path.GetFileName(subClipStream.Asset.FileName);
												file = subClipStream.Asset;
											}
										}
									}
								}
								else if (subPath.SubPlayItems.Length != 0)
								{
									// Fallback for sub-paths with fewer sub play items than the
									// play item index: the first sub play item's clip is used.
									SubPlayItem firstSubPlayItem = subPath.SubPlayItems[0];
									if (firstSubPlayItem != null)
									{
										int clipID = int.Parse(firstSubPlayItem.ClipID);
										try
										{
											// SubClipEntryID counts from 1 into SubClips, so ID 2
											// reads SubClips[1]; 0 keeps the first sub play item's
											// own ClipID, and an index or parse failure is
											// swallowed and also keeps that ID.
											if (stream.SubClipEntryID > 0 && firstSubPlayItem.SubClips != null && firstSubPlayItem.SubClips.Length != 0)
											{
												clipID = int.Parse(firstSubPlayItem.SubClips[stream.SubClipEntryID - 1].ClipID);
											}
										}
										catch
										{
										}
										Clip firstClip = Project.Clips.GetClipByBDID(clipID);
										if (firstClip != null)
										{
											ClipStream firstClipStream = firstClip.GetStreamByPID(pid);
											if (firstClipStream != null && firstClipStream.Asset != null)
											{
												sourceName = Path.GetFileName(firstClipStream.Asset.FileName);
												file = firstClipStream.Asset;
											}
										}
									}
								}
							}
						}
					}
					// Type3 and Type4 streams pick the sub play item that GetSubPlayItem finds for
					// the play item's INTime, within the sub-path at stream.SubPathID.
					if (entryType == STNStreamType.Type3 || entryType == STNStreamType.Type4)
					{
						PlayList inMuxPlayList = Project.PlayLists.GetPlayListBySTNTable(this);
						if (inMuxPlayList != null && inMuxPlayList.SubPaths != null && inMuxPlayList.SubPaths.Length > stream.SubPathID)
						{
							SubPath inMuxSubPath = inMuxPlayList.SubPaths[stream.SubPathID];
							if (inMuxSubPath != null)
							{
								SubPlayItem inMuxSubPlayItem = inMuxSubPath.GetSubPlayItem(playItem.INTime);
								if (inMuxSubPlayItem != null)
								{
									Clip inMuxClip = Project.Clips.GetClipByBDID(int.Parse(inMuxSubPlayItem.ClipID));
									if (inMuxClip != null)
									{
										ClipStream inMuxClipStream = inMuxClip.GetStreamByPID(pid);
										if (inMuxClipStream != null && inMuxClipStream.Asset != null)
										{
											sourceName = Path.GetFileName(inMuxClipStream.Asset.FileName);
											file = inMuxClipStream.Asset;
										}
									}
								}
							}
						}
					}
				}
			}
			// The file name goes last; it is empty when nothing was resolved.
			description += sourceName;
			return description;
		}

		/// <summary>
		/// Fills a category node in two passes: enabled entries first, numbered from 1 in array
		/// order and checked, then disabled entries without numbers. A null array returns before
		/// anything, leaving the node's existing children in place. Each child's Tag holds its
		/// STNStream and its text ends with the GetStreamSource suffix.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StreamsToTree(TreeNode node, STNStream[] streams, int imageIndex, BBProject project, ContextMenuStrip contextMenu)
		{
			if (streams != null)
			{
				if (node.Nodes != null)
				{
					node.Nodes.Clear();
				}
				int number = 0;
				for (int i = 0; i < streams.Length; i++)
				{
					int pid = 0;
					// The displayed PID is the main-clip PID for Type1, Type3 and Type4 entries
					// and the sub-clip PID for Type2, matching the field AddStream fills for each
					// type.
					pid = ((streams[i].EntryType == STNStreamType.Type1 || streams[i].EntryType == STNStreamType.Type3 || streams[i].EntryType == STNStreamType.Type4) ? streams[i].StreamPIDofmainClip : streams[i].StreamPIDofsubClip);
					if (!streams[i].Enabled)
					{
						continue;
					}
					// Only enabled entries advance the number, the same count GetNumberIn uses;
					// for entries [enabled, disabled, enabled] the labels read 1 and 2 and the
					// disabled one is listed after them.
					number++;
					string text = number.ToString() + Strings.GetString(70548) + pid.ToString();
					// Primary audio, presentation and interactive PIDs use a label that also
					// includes the entry's Attr.Language.
					if (StreamID.IsPrimaryAudio(pid) || StreamID.IsPresentation(pid) || StreamID.IsInteractive(pid))
					{
						text = number + Strings.GetString(70568) + streams[i].Attr.Language + Strings.GetString(70576) + pid;
					}
					// The PID is appended again in a second notation using a format string taken
					// from Strings.
					text = text + Strings.GetString(70598) + pid.ToString(Strings.GetString(70610)) + Strings.GetString(2518);
					TreeNode treeNode = new TreeNode(text);
					treeNode.Tag = streams[i];
					BBFile file = null;
					treeNode.Text += GetStreamSource(pid, streams[i].EntryType, streams[i], out file);
					treeNode.ContextMenuStrip = contextMenu;
					treeNode.ImageIndex = imageIndex;
					treeNode.SelectedImageIndex = imageIndex;
					// Disabled entries were skipped above, so every first-pass node is checked,
					// and the parent gets checked as soon as one child is.
					if (streams[i].Enabled)
					{
						treeNode.Checked = true;
						if (!node.Checked)
						{
							node.Checked = true;
						}
					}
					node.Nodes.Add(treeNode);
				}
				// Second pass appends disabled entries unchecked and unnumbered, so they always
				// sit after all enabled ones.
				for (int i = 0; i < streams.Length; i++)
				{
					int pid = 0;
					pid = ((streams[i].EntryType == STNStreamType.Type1 || streams[i].EntryType == STNStreamType.Type3 || streams[i].EntryType == STNStreamType.Type4) ? streams[i].StreamPIDofmainClip : streams[i].StreamPIDofsubClip);
					if (streams[i].Enabled)
					{
						continue;
					}
					string text = Strings.GetString(70618) + pid.ToString();
					if (StreamID.IsPrimaryAudio(pid) || StreamID.IsPresentation(pid) || StreamID.IsInteractive(pid))
					{
						text = Strings.GetString(70654) + streams[i].Attr.Language + Strings.GetString(70576) + pid;
					}
					TreeNode treeNode = new TreeNode(text);
					treeNode.Tag = streams[i];
					BBFile file = null;
					treeNode.Text += GetStreamSource(pid, streams[i].EntryType, streams[i], out file);
					treeNode.ContextMenuStrip = contextMenu;
					treeNode.ImageIndex = imageIndex;
					treeNode.SelectedImageIndex = imageIndex;
					node.Nodes.Add(treeNode);
				}
			}
		}

		/// <summary>
		/// Clears the tree and adds six category nodes in fixed order, video, audio, subtitles,
		/// menu, secondary audio and secondary video, each with its own image index; additional
		/// subtitles are not shown. The context menu goes only to subtitle and menu children, and
		/// only under the condition checked below.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ToTree(TreeView tree, BBProject project, ContextMenuStrip contextMenu)
		{
			tree.Nodes.Clear();
			TreeNode treeNode = new TreeNode(Strings.GetString(70678));
			treeNode.ImageIndex = 0;
			treeNode.SelectedImageIndex = 0;
			StreamsToTree(treeNode, videoStreams, 0, project, null);
			tree.Nodes.Add(treeNode);
			TreeNode treeNode2 = new TreeNode(Strings.GetString(70708));
			treeNode2.ImageIndex = 4;
			treeNode2.SelectedImageIndex = 4;
			StreamsToTree(treeNode2, audioStreams, 4, project, null);
			tree.Nodes.Add(treeNode2);
			TreeNode treeNode3 = new TreeNode(Strings.GetString(70738));
			treeNode3.ImageIndex = 5;
			treeNode3.SelectedImageIndex = 5;
			ContextMenuStrip streamContextMenu = null;
			// The subtitle children get the context menu only when the last video entry's sub-clip
			// PID is VideoMVC_Primary, the PID AddFromClip gives the dependent stereo video entry
			// it appends.
			if (videoStreams != null && videoStreams.Length != 0 && videoStreams[videoStreams.Length - 1].StreamPIDofsubClip == StreamID.VideoMVC_Primary)
			{
				streamContextMenu = contextMenu;
			}
			StreamsToTree(treeNode3, subtitleStreams, 5, project, streamContextMenu);
			tree.Nodes.Add(treeNode3);
			TreeNode treeNode4 = new TreeNode(Strings.GetString(70768));
			treeNode4.ImageIndex = 6;
			treeNode4.SelectedImageIndex = 6;
			streamContextMenu = null;
			if (videoStreams != null && videoStreams.Length != 0 && videoStreams[videoStreams.Length - 1].StreamPIDofsubClip == StreamID.VideoMVC_Primary)
			{
				streamContextMenu = contextMenu;
			}
			StreamsToTree(treeNode4, menuStreams, 6, project, streamContextMenu);
			tree.Nodes.Add(treeNode4);
			TreeNode treeNode5 = new TreeNode(Strings.GetString(70812));
			treeNode5.ImageIndex = 8;
			treeNode5.SelectedImageIndex = 8;
			StreamsToTree(treeNode5, secAudioStreams, 8, project, null);
			tree.Nodes.Add(treeNode5);
			TreeNode treeNode6 = new TreeNode(Strings.GetString(70846));
			// The secondary video node gets a different label when its first entry is Type4.
			if (secVideoStreams != null && secVideoStreams.Length != 0 && secVideoStreams[0].EntryType == STNStreamType.Type4)
			{
				treeNode6.Text = Strings.GetString(70880);
			}
			treeNode6.ImageIndex = 7;
			treeNode6.SelectedImageIndex = 7;
			StreamsToTree(treeNode6, secVideoStreams, 7, project, null);
			tree.Nodes.Add(treeNode6);
		}

		/// <summary>
		/// Returns the 1-based position of the entry among enabled entries, or 0 when not found. A
		/// disabled entry gets the count of enabled entries before it: in [enabled, disabled] the
		/// disabled one returns 1, and a disabled first entry returns 0, the same as not found.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetNumberIn(STNStream[] streams, STNStream stream)
		{
			if (streams == null)
			{
				return 0;
			}
			int number = 0;
			for (int i = 0; i < streams.Length; i++)
			{
				if (streams[i].Enabled)
				{
					number++;
				}
				if (streams[i] == stream)
				{
					return number;
				}
			}
			return 0;
		}

		/// <summary>
		/// Searches video, audio, secondary video, subtitles, menu and secondary audio in that
		/// order and returns the first nonzero position; additional subtitles are not searched, and
		/// 0 means no category produced a number.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetNumber(STNStream stream)
		{
			int number = GetNumberIn(videoStreams, stream);
			if (number == 0)
			{
				number = GetNumberIn(audioStreams, stream);
			}
			if (number == 0)
			{
				number = GetNumberIn(secVideoStreams, stream);
			}
			if (number == 0)
			{
				number = GetNumberIn(subtitleStreams, stream);
			}
			if (number == 0)
			{
				number = GetNumberIn(menuStreams, stream);
			}
			if (number == 0)
			{
				number = GetNumberIn(secAudioStreams, stream);
			}
			return number;
		}

		/// <summary>
		/// Gives copy a new array holding STNStream.Clone of each source entry, so reordering or
		/// resizing the copy doesn't touch the source; a null source gives a null copy.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloneStreams(out STNStream[] copy, STNStream[] source)
		{
			if (source == null)
			{
				copy = null;
				return;
			}
			copy = new STNStream[0];
			for (int i = 0; i < source.Length; i++)
			{
				Array.Resize(ref copy, i + 1);
				copy[i] = source[i].Clone();
			}
		}

		/// <summary>
		/// Builds a new table with element-wise clones of all seven arrays and the same Type and
		/// ID; Project is shared, so the clone resolves sources against the same project.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public STNTable Clone()
		{
			STNTable table = new STNTable
			{
				Type = base.Type
			};
			STNStream[] streams;
			CloneStreams(out streams, audioStreams);
			table.Audio = streams;
			CloneStreams(out streams, videoStreams);
			table.Video = streams;
			CloneStreams(out streams, subtitleStreams);
			table.Subtitles = streams;
			CloneStreams(out streams, menuStreams);
			table.Menu = streams;
			CloneStreams(out streams, secAudioStreams);
			table.SecAudio = streams;
			CloneStreams(out streams, secVideoStreams);
			table.SecVideo = streams;
			CloneStreams(out streams, plusSubtitleStreams);
			table.PlusSubtitles = streams;
			table.ID = ID;
			table.Project = Project;
			return table;
		}

		/// <summary>
		/// Counts entries whose Enabled flag is set; null and empty arrays give 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetEnabledStreams(STNStream[] streams)
		{
			if (streams == null)
			{
				return 0;
			}
			if (streams.Length == 0)
			{
				return 0;
			}
			int count = 0;
			for (int i = 0; i < streams.Length; i++)
			{
				if (streams[i].Enabled)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Returns a new array of the enabled entries in their original order; the entries
		/// themselves are shared, not cloned. A null input returns null and an empty one a new
		/// empty array.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public STNStream[] GetEnabledStreamsArr(STNStream[] streams)
		{
			if (streams == null)
			{
				return null;
			}
			if (streams.Length == 0)
			{
				return new STNStream[0];
			}
			STNStream[] array = new STNStream[0];
			for (int i = 0; i < streams.Length; i++)
			{
				if (streams[i].Enabled)
				{
					Array.Resize(ref array, array.Length + 1);
					array[array.Length - 1] = streams[i];
				}
			}
			return array;
		}

		/// <summary>
		/// True as soon as one non-null Type1 menu entry is enabled; false for a null menu array or
		/// when none qualifies.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HasIGType1MuxedInClipEnabled()
		{
			if (Menu == null)
			{
				return false;
			}
			for (int i = 0; i < Menu.Length; i++)
			{
				if (Menu[i] != null && Menu[i].EntryType == STNStreamType.Type1 && Menu[i].Enabled)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Looks assetID up as both a video and an audio asset and refreshes, from that asset's MES
		/// file, the first video or audio entry carrying PID; an asset of neither kind changes
		/// nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSTNStreamAttributes(long assetID, int PID)
		{
			VideoFile video = Project.Assets.GetVideo(assetID);
			if (video != null && videoStreams != null)
			{
				SetVideoAttributes(videoStreams, PID, video);
			}
			AudioFile audio = Project.Assets.GetAudio(assetID);
			if (audio != null && audioStreams != null)
			{
				SetAudioAttributes(audioStreams, PID, audio);
			}
		}

		/// <summary>
		/// Appends, without clearing anything, the streams a sub-path's clip supplies, chosen by
		/// clip application type and sub-path type: Type5 clips add menu entries, Type4 clips add
		/// audio entries, Type1 or Type7 clips on matching sub-paths add secondary video and audio,
		/// and Type8 clips on a dependent stereo sub-path add a video entry. Several branches can
		/// apply to one call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddFromClip(Clip clip, SubPath subPath, PlayList playList)
		{
			if (clip.ApplicationType == ClipApplicationType.Type5 && clip.IES != null)
			{
				for (int i = 0; i < clip.IES.Length; i++)
				{
					// Each interactive stream becomes a type 2 menu entry with fixed coding type
					// 145, main-clip PID 0 and the clip's IES PID as sub-clip PID.
					AddIES(2, 145, 0, subPath.SubPathID, 0, clip.IES[i].PID, clip.IES[i].Language, clip.ClipID);
				}
			}
			if (clip.ApplicationType == ClipApplicationType.Type4 && clip.Audio != null)
			{
				for (int j = 0; j < clip.Audio.Length; j++)
				{
					// Without a project, an asset missing from disk, or a missing MES file, that
					// audio stream is skipped and the loop moves on.
					if (Project == null)
					{
						continue;
					}
					AudioFile audio = Project.Assets.GetAudio(clip.Audio[j].LinkDataID);
					if (audio == null || !File.Exists(audio.FileName))
					{
						continue;
					}
					string mesFileName = MESManager.MESManager.GetMESFileName(audio.FileName);
					if (!File.Exists(mesFileName))
					{
						continue;
					}
					MesReader mesReader = new MesReader(mesFileName);
					int codingType = mesReader.GetInt("stream_coding_type");
					int presentationType = mesReader.GetInt("audio_presentation_type");
					int samplingFrequency = mesReader.GetInt("sampling_frequency");
					// Files ending in .thd or .mlp, in any letter case, replace the MES
					// presentation type: thd_format_info 1 gives 1, 2 gives 3, and any other value
					// gives 6.
					if (Path.GetExtension(audio.FileName).ToLower() == ".thd" || Path.GetExtension(audio.FileName).ToLower() == ".mlp")
					{
						int thdFormatInfo = mesReader.GetInt("thd_format_info");
						presentationType = 6;
						if (thdFormatInfo == 1)
						{
							presentationType = 1;
						}
						if (thdFormatInfo == 2)
						{
							presentationType = 3;
						}
					}
					// For coding type 134 the sep_audio_type key is optional, a failed read
					// leaving 0: value 14 sets sampling frequency 12, and 13 sets 14 unless the
					// frequency is already 4.
					if (codingType == 134)
					{
						int sepAudioType = 0;
						try
						{
							sepAudioType = mesReader.GetInt("sep_audio_type");
						}
						catch
						{
						}
						if (sepAudioType == 14)
						{
							samplingFrequency = 12;
						}
						if (sepAudioType == 13 && samplingFrequency != 4)
						{
							samplingFrequency = 14;
						}
					}
					// For coding type 131 both keys are optional; the frequency becomes 14 only
					// when dolby_e_type is 1 and the null-block value is 0, which also happens if
					// the first read succeeds and the second throws.
					if (codingType == 131)
					{
						int dolbyEType = 0;
						int dolbyENullBlock = 0;
						try
						{
							dolbyEType = mesReader.GetInt("dolby_e_type");
							dolbyENullBlock = mesReader.GetInt("dolby_e_insert_null_block");
						}
						catch
						{
						}
						if (dolbyENullBlock == 0 && dolbyEType == 1)
						{
							samplingFrequency = 14;
						}
					}
					// The audio is appended as a type 2 entry on this sub-path with the clip's PID
					// as sub-clip PID and the values derived above.
					AddAudio(2, codingType, 0, subPath.SubPathID, 0, clip.Audio[j].PID, clip.Audio[j].Language, presentationType, samplingFrequency, clip.ClipID);
				}
			}
			if (subPath.SubPathType == SubPathType.In_mux_and_SyncSecondaryVideo || subPath.SubPathType == SubPathType.In_mux_SyncEnhanementVideo)
			{
				if (clip.ApplicationType == ClipApplicationType.Type1)
				{
					if (clip.SecVideo != null)
					{
						for (int k = 0; k < clip.SecVideo.Length; k++)
						{
							// Secondary streams go through the file-based overloads, which pick
							// entry type and sub-path from the playlist; the given subPath
							// overrides the sub-path index they find.
							AddSecVideo(clip.SecVideo[k].Asset.FileName, clip.SecVideo[k].PID, clip.ClipID, playList, subPath);
						}
					}
					if (clip.SecAudio != null)
					{
						for (int l = 0; l < clip.SecAudio.Length; l++)
						{
							AddSecAudio(clip.SecAudio[l].Asset.FileName, clip.SecAudio[l].PID, clip.SecAudio[l].Language, clip.ClipID, playList, subPath);
						}
					}
				}
			}
			if (subPath.SubPathType == SubPathType.Out_of_mux_and_AsyncSecondaryVideo || subPath.SubPathType == SubPathType.Out_of_mux_and_SyncElementaryStreams)
			{
				if (clip.ApplicationType == ClipApplicationType.Type7 || clip.ApplicationType == ClipApplicationType.Type1)
				{
					if (clip.SecVideo != null)
					{
						for (int m = 0; m < clip.SecVideo.Length; m++)
						{
							AddSecVideo(clip.SecVideo[m].Asset.FileName, clip.SecVideo[m].PID, clip.ClipID, playList, subPath);
						}
					}
					if (clip.SecAudio != null)
					{
						for (int n = 0; n < clip.SecAudio.Length; n++)
						{
							AddSecAudio(clip.SecAudio[n].Asset.FileName, clip.SecAudio[n].PID, clip.SecAudio[n].Language, clip.ClipID, playList, subPath);
						}
					}
				}
			}
			// For a Type8 clip on a dependent stereo video sub-path, a video entry is added only
			// when the clip video's MES file exists.
			if (subPath.SubPathType == SubPathType.MVC_Depended_Stereo_Video && clip.ApplicationType == ClipApplicationType.Type8)
			{
				string videoMesFileName = MESManager.MESManager.GetMESFileName(clip.Video.Asset.FileName);
				if (File.Exists(videoMesFileName))
				{
					MesReader videoReader = new MesReader(videoMesFileName);
					int videoCodingType = videoReader.GetInt("stream_coding_type");
					// Coding type 43 from the MES file is stored as 32.
					if (videoCodingType == 43)
					{
						videoCodingType = 32;
					}
					int videoFormat = videoReader.GetInt("video_format");
					int frameRate = videoReader.GetInt("frame_rate");
					// clearBeforeAdd is false, so the existing video entry stays and this type 2
					// entry with sub-clip PID VideoMVC_Primary becomes the last video element, the
					// one ToTree inspects.
					AddVideo(2, videoCodingType, 0, subPath.SubPathID, 0, StreamID.VideoMVC_Primary, videoFormat, frameRate, clip.ClipID, clearBeforeAdd: false);
				}
			}
		}

		/// <summary>
		/// Updates the first audio entry whose main-clip or sub-clip PID equals pid from the file's
		/// MES data: coding type on the entry and in Attr, language from the AudioFile,
		/// presentation type and sampling frequency. A missing MES file ends the search with
		/// nothing changed; a zero pid or empty array returns at once.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetAudioAttributes(STNStream[] streams, int pid, AudioFile audioFile)
		{
			if (streams == null)
			{
				return;
			}
			if (streams.Length == 0)
			{
				return;
			}
			if (pid == 0)
			{
				return;
			}
			for (int i = 0; i < streams.Length; i++)
			{
				if (streams[i].StreamPIDofmainClip != pid && streams[i].StreamPIDofsubClip != pid)
				{
					continue;
				}
				string mesFileName = MESManager.MESManager.GetMESFileName(audioFile.FileName);
				if (!File.Exists(mesFileName))
				{
					break;
				}
				MesReader mesReader = new MesReader(mesFileName);
				streams[i].StreamCodingType = (StreamCodingTypeType)mesReader.GetInt("stream_coding_type");
				streams[i].Attr.StreamCodingType = (int)streams[i].StreamCodingType;
				streams[i].Attr.Language = audioFile.Language;
				streams[i].Attr.AudioPresentationType = mesReader.GetInt("audio_presentation_type");
				streams[i].Attr.SamplingFrequency = mesReader.GetInt("sampling_frequency");
				// The same .thd/.mlp rule as when adding: thd_format_info 1 gives 1, 2 gives 3,
				// otherwise 6.
				if (Path.GetExtension(audioFile.FileName).ToLower() == ".thd" || Path.GetExtension(audioFile.FileName).ToLower() == ".mlp")
				{
					int thdFormatInfo = mesReader.GetInt("thd_format_info");
					streams[i].Attr.AudioPresentationType = 6;
					if (thdFormatInfo == 1)
					{
						streams[i].Attr.AudioPresentationType = 1;
					}
					if (thdFormatInfo == 2)
					{
						streams[i].Attr.AudioPresentationType = 3;
					}
				}
				mesReader = null;
				break;
			}
		}

		/// <summary>
		/// Updates the first video entry carrying pid from the file's MES data: coding type, video
		/// format and frame rate, plus extra fields for two coding types. A missing MES file ends
		/// the search with nothing changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetVideoAttributes(STNStream[] streams, int pid, VideoFile videoFile)
		{
			if (streams == null)
			{
				return;
			}
			if (streams.Length == 0)
			{
				return;
			}
			if (pid == 0)
			{
				return;
			}
			for (int i = 0; i < streams.Length; i++)
			{
				if (streams[i].StreamPIDofmainClip != pid && streams[i].StreamPIDofsubClip != pid)
				{
					continue;
				}
				string mesFileName = MESManager.MESManager.GetMESFileName(videoFile.FileName);
				if (!File.Exists(mesFileName))
				{
					break;
				}
				MesReader mesReader = new MesReader(mesFileName);
				streams[i].StreamCodingType = (StreamCodingTypeType)mesReader.GetInt("stream_coding_type");
				streams[i].Attr.StreamCodingType = (int)streams[i].StreamCodingType;
				streams[i].Attr.VideoFormat = mesReader.GetInt("video_format");
				streams[i].Attr.FrameRate = mesReader.GetInt("frame_rate");
				// Coding type 43 gets 32 offset sequences unless the optional
				// number_of_offset_sequences key is readable.
				if ((int)streams[i].StreamCodingType == 43)
				{
					streams[i].Attr.number_of_offset_sequences = 32;
					try
					{
						streams[i].Attr.number_of_offset_sequences = mesReader.GetInt("number_of_offset_sequences");
					}
					catch
					{
					}
				}
				// For x24, color_space 1 maps to 1 and 9 to 2, luminance_characteristic 16 gives
				// dynamic range type 1, and 1 or 14 give 0; other values leave the fields
				// unchanged, and a failed read skips the remaining reads in this block.
				if (streams[i].StreamCodingType == StreamCodingTypeType.x24)
				{
					try
					{
						int colorSpace = mesReader.GetInt("color_space");
						if (colorSpace == 1)
						{
							streams[i].Attr.color_space = 1;
						}
						if (colorSpace == 9)
						{
							streams[i].Attr.color_space = 2;
						}
						int luminance = mesReader.GetInt("luminance_characteristic");
						if (luminance == 16)
						{
							streams[i].Attr.dynamic_range_type = 1;
						}
						if (luminance == 1 || luminance == 14)
						{
							streams[i].Attr.dynamic_range_type = 0;
						}
					}
					catch
					{
					}
				}
				mesReader = null;
				break;
			}
		}

		/// <summary>
		/// Appends a type 1 audio entry with PID as main-clip PID, using values from the file's MES
		/// data adjusted by the same .thd/.mlp, 134 and 131 rules as AddFromClip; a missing file or
		/// MES file appends nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddAudio(string fileName, int PID, string language, int clipID)
		{
			if (File.Exists(fileName))
			{
				string mesFileName = MESManager.MESManager.GetMESFileName(fileName);
				if (File.Exists(mesFileName))
				{
					MesReader mesReader = new MesReader(mesFileName);
					int codingType = mesReader.GetInt("stream_coding_type");
					int presentationType = mesReader.GetInt("audio_presentation_type");
					int samplingFrequency = mesReader.GetInt("sampling_frequency");
					if (Path.GetExtension(fileName).ToLower() == ".thd" || Path.GetExtension(fileName).ToLower() == ".mlp")
					{
						int thdFormatInfo = mesReader.GetInt("thd_format_info");
						presentationType = 6;
						if (thdFormatInfo == 1)
						{
							presentationType = 1;
						}
						if (thdFormatInfo == 2)
						{
							presentationType = 3;
						}
					}
					if (codingType == 134)
					{
						int sepAudioType = 0;
						try
						{
							sepAudioType = mesReader.GetInt("sep_audio_type");
						}
						catch
						{
						}
						if (sepAudioType == 14)
						{
							samplingFrequency = 12;
						}
						if (sepAudioType == 13 && samplingFrequency != 4)
						{
							samplingFrequency = 14;
						}
					}
					if (codingType == 131)
					{
						int dolbyEType = 0;
						int dolbyENullBlock = 0;
						try
						{
							dolbyEType = mesReader.GetInt("dolby_e_type");
							dolbyENullBlock = mesReader.GetInt("dolby_e_insert_null_block");
						}
						catch
						{
						}
						if (dolbyENullBlock == 0 && dolbyEType == 1)
						{
							samplingFrequency = 14;
						}
					}
					AddAudio(1, codingType, PID, 0, 0, 0, language, presentationType, samplingFrequency, clipID);
				}
			}
		}

		/// <summary>
		/// Appends a secondary audio entry from the file's MES data, with the same audio
		/// adjustments as AddAudio, choosing entry type and sub-path from where the clip appears in
		/// the playlist; a missing file or MES file appends nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddSecAudio(string fileName, int PID, string language, int clipID, PlayList playList, SubPath subPath)
		{
			if (File.Exists(fileName))
			{
				string mesFileName = MESManager.MESManager.GetMESFileName(fileName);
				if (File.Exists(mesFileName))
				{
					MesReader mesReader = new MesReader(mesFileName);
					int codingType = mesReader.GetInt("stream_coding_type");
					// Coding type 33953 read from the MES file is stored as 161.
					if (codingType == 33953)
					{
						codingType = 161;
					}
					int presentationType = mesReader.GetInt("audio_presentation_type");
					int samplingFrequency = mesReader.GetInt("sampling_frequency");
					if (Path.GetExtension(fileName).ToLower() == ".thd" || Path.GetExtension(fileName).ToLower() == ".mlp")
					{
						int thdFormatInfo = mesReader.GetInt("thd_format_info");
						presentationType = 6;
						if (thdFormatInfo == 1)
						{
							presentationType = 1;
						}
						if (thdFormatInfo == 2)
						{
							presentationType = 3;
						}
					}
					if (codingType == 134)
					{
						int sepAudioType = 0;
						try
						{
							sepAudioType = mesReader.GetInt("sep_audio_type");
						}
						catch
						{
						}
						if (sepAudioType == 14)
						{
							samplingFrequency = 12;
						}
						if (sepAudioType == 13 && samplingFrequency != 4)
						{
							samplingFrequency = 14;
						}
					}
					if (codingType == 131)
					{
						int dolbyEType = 0;
						int dolbyENullBlock = 0;
						try
						{
							dolbyEType = mesReader.GetInt("dolby_e_type");
							dolbyENullBlock = mesReader.GetInt("dolby_e_insert_null_block");
						}
						catch
						{
						}
						if (dolbyENullBlock == 0 && dolbyEType == 1)
						{
							samplingFrequency = 14;
						}
					}
					mesReader = null;
					// Defaults to a type 1 entry on sub-path 0 when no sub-path lists the clip.
					byte entryType = 1;
					int subPathID = 0;
					if (playList.SubPaths != null)
					{
						for (int i = 0; i < playList.SubPaths.Length; i++)
						{
							// Every sub-path is scanned and a later match overrides an earlier
							// one, since break leaves only the inner loop. For example, clip 5
							// listed in sub-path 0 (in-mux) and sub-path 1 (out-of-mux) ends as
							// type 2 with sub-path 1, or with subPath.SubPathID when subPath is
							// given.
							if (playList.SubPaths[i].SubPathType == SubPathType.In_mux_and_SyncSecondaryVideo && playList.SubPaths[i].SubPlayItems != null)
							{
								for (int j = 0; j < playList.SubPaths[i].SubPlayItems.Length; j++)
								{
									if (int.Parse(playList.SubPaths[i].SubPlayItems[j].ClipID) == clipID)
									{
										entryType = 3;
										subPathID = i;
										if (subPath != null)
										{
											subPathID = subPath.SubPathID;
										}
										break;
									}
								}
							}
							// Sub-paths of neither out-of-mux type, or without sub play items,
							// skip the out-of-mux check.
							if ((playList.SubPaths[i].SubPathType != SubPathType.Out_of_mux_and_AsyncSecondaryVideo && playList.SubPaths[i].SubPathType != SubPathType.Out_of_mux_and_SyncElementaryStreams) || playList.SubPaths[i].SubPlayItems == null)
							{
								continue;
							}
							for (int k = 0; k < playList.SubPaths[i].SubPlayItems.Length; k++)
							{
								if (int.Parse(playList.SubPaths[i].SubPlayItems[k].ClipID) == clipID)
								{
									entryType = 2;
									subPathID = i;
									if (subPath != null)
									{
										subPathID = subPath.SubPathID;
									}
									break;
								}
							}
						}
					}
					// Sub-clip PID is passed as 0, so for type 2 AddStream copies PID into the
					// sub-clip PID, while types 1 and 3 keep it as main-clip PID.
					AddSecAudio(entryType, codingType, PID, subPathID, 0, 0, language, presentationType, samplingFrequency, clipID);
				}
			}
		}

		/// <summary>
		/// Appends or updates a secondary video entry from the file's MES data, with entry type and
		/// sub-path chosen from where the clip appears in the playlist; a missing file or MES file
		/// does nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddSecVideo(string fileName, int PID, int clipID, PlayList playList, SubPath subPath)
		{
			if (File.Exists(fileName))
			{
				string mesFileName = MESManager.MESManager.GetMESFileName(fileName);
				if (File.Exists(mesFileName))
				{
					MesReader mesReader = new MesReader(mesFileName);
					int codingType = mesReader.GetInt("stream_coding_type");
					int videoFormat = mesReader.GetInt("video_format");
					int frameRate = mesReader.GetInt("frame_rate");
					byte entryType = 1;
					int subPathID = 0;
					if (playList.SubPaths != null)
					{
						for (int i = 0; i < playList.SubPaths.Length; i++)
						{
							// Type 4 is chosen only when the coding type is 36 and the clip is
							// listed in an In_mux_SyncEnhanementVideo sub-path; the in-mux and
							// out-of-mux checks below run on the same and later sub-paths and can
							// override it.
							if (playList.SubPaths[i].SubPathType == SubPathType.In_mux_SyncEnhanementVideo && codingType == 36 && playList.SubPaths[i].SubPlayItems != null)
							{
								for (int j = 0; j < playList.SubPaths[i].SubPlayItems.Length; j++)
								{
									if (int.Parse(playList.SubPaths[i].SubPlayItems[j].ClipID) == clipID)
									{
										entryType = 4;
										subPathID = i;
										if (subPath != null)
										{
											subPathID = subPath.SubPathID;
										}
										break;
									}
								}
							}
							// A clip listed in an In_mux_and_SyncSecondaryVideo sub-path gives
							// type 3.
							if (playList.SubPaths[i].SubPathType == SubPathType.In_mux_and_SyncSecondaryVideo && playList.SubPaths[i].SubPlayItems != null)
							{
								for (int k = 0; k < playList.SubPaths[i].SubPlayItems.Length; k++)
								{
									if (int.Parse(playList.SubPaths[i].SubPlayItems[k].ClipID) == clipID)
									{
										entryType = 3;
										subPathID = i;
										if (subPath != null)
										{
											subPathID = subPath.SubPathID;
										}
										break;
									}
								}
							}
							// Out-of-mux sub-paths give type 2; other types, or no sub play items,
							// end this sub-path's checks.
							if ((playList.SubPaths[i].SubPathType != SubPathType.Out_of_mux_and_AsyncSecondaryVideo && playList.SubPaths[i].SubPathType != SubPathType.Out_of_mux_and_SyncElementaryStreams) || playList.SubPaths[i].SubPlayItems == null)
							{
								continue;
							}
							for (int l = 0; l < playList.SubPaths[i].SubPlayItems.Length; l++)
							{
								if (int.Parse(playList.SubPaths[i].SubPlayItems[l].ClipID) == clipID)
								{
									entryType = 2;
									subPathID = i;
									if (subPath != null)
									{
										subPathID = subPath.SubPathID;
									}
									break;
								}
							}
						}
					}
					// A resulting type 4 with existing secondary video overwrites the last entry
					// in the byte overload instead of appending.
					AddSecVideo(entryType, codingType, PID, subPathID, 0, 0, videoFormat, frameRate, clipID);
				}
			}
		}

		/// <summary>
		/// Rebuilds the table from one clip: the six categories other than additional subtitles
		/// become empty arrays, and a null clip leaves them so. Video is read from its MES file as
		/// the only type 1 entry with PID Video_Primary; audio goes through the file overload;
		/// subtitle and menu streams are added as type 1 entries with fixed coding types 144 and
		/// 145 when both the asset and its MES file exist.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FromClip(Clip clip, PlayList playList)
		{
			Video = new STNStream[0];
			Audio = new STNStream[0];
			Subtitles = new STNStream[0];
			Menu = new STNStream[0];
			SecVideo = new STNStream[0];
			SecAudio = new STNStream[0];
			if (clip == null)
			{
				return;
			}
			// The video entry is added only when the video asset and its MES file both exist;
			// otherwise the video array stays empty.
			if (clip.Video != null && File.Exists(clip.Video.Asset.FileName))
			{
				string mesFileName = MESManager.MESManager.GetMESFileName(clip.Video.Asset.FileName);
				if (File.Exists(mesFileName))
				{
					MesReader mesReader = new MesReader(mesFileName);
					int codingType = mesReader.GetInt("stream_coding_type");
					int videoFormat = mesReader.GetInt("video_format");
					int frameRate = mesReader.GetInt("frame_rate");
					AddVideo(1, codingType, StreamID.Video_Primary, 0, 0, 0, videoFormat, frameRate, clip.ClipID, clearBeforeAdd: true);
				}
			}
			if (clip.Audio != null)
			{
				for (int i = 0; i < clip.Audio.Length; i++)
				{
					AddAudio(clip.Audio[i].Asset.FileName, clip.Audio[i].PID, clip.Audio[i].Language, clip.ClipID);
				}
			}
			if (clip.PES != null)
			{
				for (int j = 0; j < clip.PES.Length; j++)
				{
					if (File.Exists(clip.PES[j].Asset.FileName) && File.Exists(MESManager.MESManager.GetMESFileName(clip.PES[j].Asset.FileName)))
					{
						AddPES(1, 144, clip.PES[j].PID, 0, 0, 0, clip.PES[j].Language, clip.ClipID);
					}
				}
			}
			// Without interactive streams the method ends here, leaving the menu array empty.
			if (clip.IES == null)
			{
				return;
			}
			for (int k = 0; k < clip.IES.Length; k++)
			{
				if (File.Exists(clip.IES[k].Asset.FileName) && File.Exists(MESManager.MESManager.GetMESFileName(clip.IES[k].Asset.FileName)))
				{
					AddIES(1, 145, clip.IES[k].PID, 0, 0, 0, clip.IES[k].Language, clip.ClipID);
				}
			}
		}

		/// <summary>
		/// Removes matching entries from every category and returns true when video, audio,
		/// subtitle or menu lost one. When the clip is still in the project, a hit in audio,
		/// subtitles or menu rebuilds that whole category from the clip's current asset list,
		/// dropping entries of other clips there, while a video hit leaves the video array empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool RemoveStream(int clipID, int PID)
		{
			bool result = false;
			if (RemoveStreams(clipID, PID, ref videoStreams))
			{
				Clip videoClip = Project.Clips.GetClipByBDID(clipID);
				if (videoClip != null)
				{
					videoStreams = new STNStream[0];
				}
				result = true;
			}
			if (RemoveStreams(clipID, PID, ref audioStreams))
			{
				Clip audioClip = Project.Clips.GetClipByBDID(clipID);
				if (audioClip != null)
				{
					audioStreams = new STNStream[0];
					// Audio is refilled with every clip audio whose asset is found, through the
					// file overload, so each refilled entry is type 1 with fresh MES values.
					for (int i = 0; i < audioClip.Audio.Length; i++)
					{
						AudioFile audio = Project.Assets.GetAudio(audioClip.Audio[i].LinkDataID);
						if (audio != null)
						{
							AddAudio(audio.FileName, audioClip.Audio[i].PID, audioClip.Audio[i].Language, clipID);
						}
					}
				}
				result = true;
			}
			if (RemoveStreams(clipID, PID, ref subtitleStreams))
			{
				Clip subtitleClip = Project.Clips.GetClipByBDID(clipID);
				if (subtitleClip != null)
				{
					subtitleStreams = new STNStream[0];
					for (int j = 0; j < subtitleClip.PES.Length; j++)
					{
						if (Project.Assets.GetPES(subtitleClip.PES[j].LinkDataID) != null)
						{
							AddPES(1, 144, subtitleClip.PES[j].PID, 0, 0, 0, subtitleClip.PES[j].Language, subtitleClip.ClipID);
						}
					}
				}
				result = true;
			}
			if (RemoveStreams(clipID, PID, ref menuStreams))
			{
				Clip menuClip = Project.Clips.GetClipByBDID(clipID);
				if (menuClip != null)
				{
					menuStreams = new STNStream[0];
					for (int k = 0; k < menuClip.IES.Length; k++)
					{
						// Menu entries are refilled only for Type1 clips with a known IES asset,
						// as type 1 entries with coding type 145.
						if (Project.Assets.GetIES(menuClip.IES[k].LinkDataID) != null && menuClip.ApplicationType == ClipApplicationType.Type1)
						{
							AddIES(1, 145, menuClip.IES[k].PID, 0, 0, 0, menuClip.IES[k].Language, menuClip.ClipID);
						}
					}
				}
				result = true;
			}
			// Removals here, in secondary audio, secondary video and additional subtitles, do not
			// affect the returned value.
			RemoveStreams(clipID, PID, ref secAudioStreams);
			RemoveStreams(clipID, PID, ref secVideoStreams);
			RemoveStreams(clipID, PID, ref plusSubtitleStreams);
			return result;
		}
	}
}
