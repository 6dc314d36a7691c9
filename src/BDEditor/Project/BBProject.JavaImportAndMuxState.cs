/*
 * Copies BD-J object, JAR, certificate and layout entries from a Scenarist authoring database into
 * the project's Java data. It also walks the index, movie-object, BD-J and playlist trees, either
 * to reset alignment on each element or to find one element by ID. Other methods pick asset names
 * that no asset already uses and turn muxed assets back into independent streams, refreshing
 * sizes, durations and linked clip streams from their sidecar files. The two stream builders each
 * append one streams_in_ps entry from MES attributes and finish with fillISRC, which supplies the
 * ISRC fields from the project settings.
 */
namespace BDEditor.Project
{
	using Constants;
	using Clips;
	using Data;
	using Element;
	using Events;
	using Index;
	using Java;
	using MOMParser;
	using Muxer.ClipInfo;
	using Muxer.Project;
	using PlayLists;
	using System;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using Utils;
	using Clip = BDEditor.Project.Clips.Clip;

	public partial class BBProject
	{
		/// <summary>
		/// Java and each of its arrays are created only when the first matching entry appears, so a
		/// database with no matching entries leaves Java as it was. Every accepted entry grows its
		/// array by one through Array.Resize and fills the new last slot, so new entries are
		/// appended after any existing ones.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void fillJava(Scenarist5.AuthoringDBFile.AuthoringDBFile scenarist)
		{
			// A missing level on the path to the BDJO list returns from the whole method, so the
			// JAR, certificate and layout blocks are then skipped as well.
			if (scenarist.Disc.BDJava_Block == null)
			{
				return;
			}
			if (scenarist.Disc.BDJava_Block.BDJObject_Block == null)
			{
				return;
			}
			if (scenarist.Disc.BDJava_Block.BDJObject_Block.BDJO == null)
			{
				return;
			}
			for (int i = 0; i < scenarist.Disc.BDJava_Block.BDJObject_Block.BDJO.Length; i++)
			{
				// Only the extension is lowercased before the comparison, so a path with an
				// upper-case extension still matches.
				if (System.IO.Path.GetExtension(scenarist.Disc.BDJava_Block.BDJObject_Block.BDJO[i].FilePath).ToLower() == StringDecoder.Get(1258))
				{
					if (Java == null)
					{
						Java = new JavaData();
					}
					if (Java.BDJObjects == null)
					{
						Java.BDJObjects = new BDJOFile[0];
					}
					// Resize makes the array one longer and the new object goes in the last slot:
					// with two objects already present, the length becomes 3 and the entry is
					// written at index 2.
					System.Array.Resize<BDJOFile>(ref Java.BDJObjects, Java.BDJObjects.Length + 1);
					Java.BDJObjects[Java.BDJObjects.Length - 1] = new BDJOFile();
					Java.BDJObjects[Java.BDJObjects.Length - 1].FileName = scenarist.Disc.BDJava_Block.BDJObject_Block.BDJO[i].FilePath;
					Java.BDJObjects[Java.BDJObjects.Length - 1].Folder = StringDecoder.Get(1232);
				}
			}
			// JAR entries are collected in the same way into JARFiles, each with the same fixed
			// folder string.
			if (scenarist.Disc.BDJava_Block.Jar_Block != null)
			{
				for (int j = 0; j < scenarist.Disc.BDJava_Block.Jar_Block.Jar.Length; j++)
				{
					if (System.IO.Path.GetExtension(scenarist.Disc.BDJava_Block.Jar_Block.Jar[j].FilePath).ToLower() == StringDecoder.Get(1468))
					{
						if (Java == null)
						{
							Java = new JavaData();
						}
						if (Java.JARFiles == null)
						{
							Java.JARFiles = new JavaFile[0];
						}
						System.Array.Resize<JavaFile>(ref Java.JARFiles, Java.JARFiles.Length + 1);
						Java.JARFiles[Java.JARFiles.Length - 1] = new JavaFile();
						Java.JARFiles[Java.JARFiles.Length - 1].FileName = scenarist.Disc.BDJava_Block.Jar_Block.Jar[j].FilePath;
						Java.JARFiles[Java.JARFiles.Length - 1].Folder = StringDecoder.Get(1170);
					}
				}
			}
			// Certificates are walked twice. Each pass adds one MetaFiles entry for every non-null
			// path, with a different folder per pass, so each certificate ends up in MetaFiles
			// twice.
			if (scenarist.Disc.Certificate_Block != null && scenarist.Disc.Certificate_Block.Certificate != null)
			{
				for (int k = 0; k < scenarist.Disc.Certificate_Block.Certificate.Length; k++)
				{
					if (scenarist.Disc.Certificate_Block.Certificate[k].FilePath != null)
					{
						if (Java == null)
						{
							Java = new JavaData();
						}
						if (Java.MetaFiles == null)
						{
							Java.MetaFiles = new JavaFile[0];
						}
						System.Array.Resize<JavaFile>(ref Java.MetaFiles, Java.MetaFiles.Length + 1);
						Java.MetaFiles[Java.MetaFiles.Length - 1] = new JavaFile();
						Java.MetaFiles[Java.MetaFiles.Length - 1].FileName = scenarist.Disc.Certificate_Block.Certificate[k].FilePath;
						Java.MetaFiles[Java.MetaFiles.Length - 1].Folder = StringDecoder.Get(64972);
					}
				}
				// This second pass differs from the first only in the folder string it assigns.
				for (int l = 0; l < scenarist.Disc.Certificate_Block.Certificate.Length; l++)
				{
					if (scenarist.Disc.Certificate_Block.Certificate[l].FilePath != null)
					{
						if (Java == null)
						{
							Java = new JavaData();
						}
						if (Java.MetaFiles == null)
						{
							Java.MetaFiles = new JavaFile[0];
						}
						System.Array.Resize<JavaFile>(ref Java.MetaFiles, Java.MetaFiles.Length + 1);
						Java.MetaFiles[Java.MetaFiles.Length - 1] = new JavaFile();
						Java.MetaFiles[Java.MetaFiles.Length - 1].FileName = scenarist.Disc.Certificate_Block.Certificate[l].FilePath;
						Java.MetaFiles[Java.MetaFiles.Length - 1].Folder = StringDecoder.Get(65002);
					}
				}
			}
			if (scenarist.Disc.Layout_Block != null && scenarist.Disc.Layout_Block.Contents != null && scenarist.Disc.Layout_Block.Contents.Files != null)
			{
				for (int m = 0; m < scenarist.Disc.Layout_Block.Contents.Files.Length; m++)
				{
					// Layout files are skipped when their extension matches the BDJO or JAR
					// extension above, so those files are not listed again as meta files. A file
					// with no VPFilename is also skipped.
					if (scenarist.Disc.Layout_Block.Contents.Files[m].FilePath != null && System.IO.Path.GetExtension(scenarist.Disc.Layout_Block.Contents.Files[m].FilePath).ToLower() != StringDecoder.Get(1258) && System.IO.Path.GetExtension(scenarist.Disc.Layout_Block.Contents.Files[m].FilePath).ToLower() != StringDecoder.Get(1468) && scenarist.Disc.Layout_Block.Contents.Files[m].VPFilename != null)
					{
						if (Java == null)
						{
							Java = new JavaData();
						}
						if (Java.MetaFiles == null)
						{
							Java.MetaFiles = new JavaFile[0];
						}
						System.Array.Resize<JavaFile>(ref Java.MetaFiles, Java.MetaFiles.Length + 1);
						Java.MetaFiles[Java.MetaFiles.Length - 1] = new JavaFile();
						Java.MetaFiles[Java.MetaFiles.Length - 1].FileName = scenarist.Disc.Layout_Block.Contents.Files[m].FilePath;
						// The folder is built from a fixed prefix plus VPFilename, and the next
						// line cuts it down to its directory part.
						Java.MetaFiles[Java.MetaFiles.Length - 1].Folder = StringDecoder.Get(1032) + scenarist.Disc.Layout_Block.Contents.Files[m].VPFilename;
						// The length passed is the full length minus the length of the file name.
						// For example, "dir/sub/file.bin" (16 characters) has the file name
						// "file.bin" (8 characters), so the target length is 8, which keeps
						// "dir/sub/".
						StringUtils.SetLength(Java.MetaFiles[Java.MetaFiles.Length - 1].Folder, out Java.MetaFiles[Java.MetaFiles.Length - 1].Folder, Java.MetaFiles[Java.MetaFiles.Length - 1].Folder.Length - System.IO.Path.GetFileName(Java.MetaFiles[Java.MetaFiles.Length - 1].Folder).Length);
					}
				}
			}
		}

		/// <summary>
		/// Visits the same elements as GetVLElement and in the same order: first play, top menu,
		/// titles, movie objects, BD-J objects, then each playlist with its play items, sub paths
		/// and sub play items. It calls ResetAlign on every element found.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetAlign()
		{
			if (IndexFile != null)
			{
				if (IndexFile.FirstPlay != null)
				{
					IndexFile.FirstPlay.ResetAlign();
				}
				if (IndexFile.TopMenu != null)
				{
					IndexFile.TopMenu.ResetAlign();
				}
				if (IndexFile.Titles != null)
				{
					for (int i = 0; i < IndexFile.Titles.Length; i++)
					{
						IndexFile.Titles[i].ResetAlign();
					}
				}
			}
			if (MovieObjects != null)
			{
				for (int j = 0; j < MovieObjects.Length; j++)
				{
					MovieObjects[j].ResetAlign();
				}
			}
			if (Java != null && Java.BDJObjects != null)
			{
				for (int k = 0; k < Java.BDJObjects.Length; k++)
				{
					Java.BDJObjects[k].ResetAlign();
				}
			}
			// Playlists are the last group, so returning here skips nothing else.
			if (PlayLists == null || PlayLists.PList == null)
			{
				return;
			}
			for (int l = 0; l < PlayLists.PList.Length; l++)
			{
				PlayLists.PList[l].ResetAlign();
				if (PlayLists.PList[l].PlayItems != null)
				{
					for (int m = 0; m < PlayLists.PList[l].PlayItems.Length; m++)
					{
						PlayLists.PList[l].PlayItems[m].ResetAlign();
					}
				}
				// A playlist without sub paths still had its play items reset above before the
				// loop moves on.
				if (PlayLists.PList[l].SubPaths == null)
				{
					continue;
				}
				for (int n = 0; n < PlayLists.PList[l].SubPaths.Length; n++)
				{
					PlayLists.PList[l].SubPaths[n].ResetAlign();
					if (PlayLists.PList[l].SubPaths[n].SubPlayItems == null)
					{
						continue;
					}
					for (int o = 0; o < PlayLists.PList[l].SubPaths[n].SubPlayItems.Length; o++)
					{
						PlayLists.PList[l].SubPaths[n].SubPlayItems[o].ResetAlign();
					}
				}
			}
		}

		/// <summary>
		/// Runs a linear search in a fixed order and returns the first element whose ID equals the
		/// argument, so a duplicated ID resolves to the element searched earliest. Null is returned
		/// when nothing matches.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public VLElement GetVLElement(long ID)
		{
			if (IndexFile != null)
			{
				if (IndexFile.FirstPlay != null && IndexFile.FirstPlay.ID == ID)
				{
					return IndexFile.FirstPlay;
				}
				if (IndexFile.TopMenu != null && IndexFile.TopMenu.ID == ID)
				{
					return IndexFile.TopMenu;
				}
				if (IndexFile.Titles != null)
				{
					for (int i = 0; i < IndexFile.Titles.Length; i++)
					{
						if (IndexFile.Titles[i].ID == ID)
						{
							return IndexFile.Titles[i];
						}
					}
				}
			}
			if (MovieObjects != null)
			{
				for (int j = 0; j < MovieObjects.Length; j++)
				{
					if (MovieObjects[j].ID == ID)
					{
						return MovieObjects[j];
					}
				}
			}
			if (Java != null && Java.BDJObjects != null)
			{
				// The BD-J lookup is left to Java.GetObject. A null result falls through to the
				// playlist search instead of ending it.
				BDJOFile bdjObject = Java.GetObject(ID);
				if (bdjObject != null)
				{
					return bdjObject;
				}
			}
			if (PlayLists == null || PlayLists.PList == null)
			{
				return null;
			}
			// Each playlist is compared first, then its play items, then each sub path followed by
			// that sub path's sub play items.
			for (int k = 0; k < PlayLists.PList.Length; k++)
			{
				if (PlayLists.PList[k].ID == ID)
				{
					return PlayLists.PList[k];
				}
				if (PlayLists.PList[k].PlayItems != null)
				{
					for (int l = 0; l < PlayLists.PList[k].PlayItems.Length; l++)
					{
						if (PlayLists.PList[k].PlayItems[l].ID == ID)
						{
							return PlayLists.PList[k].PlayItems[l];
						}
					}
				}
				if (PlayLists.PList[k].SubPaths == null)
				{
					continue;
				}
				for (int m = 0; m < PlayLists.PList[k].SubPaths.Length; m++)
				{
					if (PlayLists.PList[k].SubPaths[m].ID == ID)
					{
						return PlayLists.PList[k].SubPaths[m];
					}
					if (PlayLists.PList[k].SubPaths[m].SubPlayItems == null)
					{
						continue;
					}
					for (int n = 0; n < PlayLists.PList[k].SubPaths[m].SubPlayItems.Length; n++)
					{
						if (PlayLists.PList[k].SubPaths[m].SubPlayItems[n].ID == ID)
						{
							return PlayLists.PList[k].SubPaths[m].SubPlayItems[n];
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Searches the Video, Audio, PES and IES lists in that order and returns the Name of the
		/// first hit. It returns "" when Assets is null or no list holds the name, and GetAssetName
		/// treats that value as "name is free".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string getByName(string name)
		{
			if (Assets == null)
			{
				return "";
			}
			BBFile byName = Assets.GetByName(name, Assets.Video);
			if (byName != null)
			{
				return byName.Name;
			}
			byName = Assets.GetByName(name, Assets.Audio);
			if (byName != null)
			{
				return byName.Name;
			}
			byName = Assets.GetByName(name, Assets.PES);
			if (byName != null)
			{
				return byName.Name;
			}
			byName = Assets.GetByName(name, Assets.IES);
			if (byName != null)
			{
				return byName.Name;
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetAssetName(string fileName)
		{
			// Only the file name is compared, so files with the same name in different directories
			// collide.
			string text = System.IO.Path.GetFileName(fileName);
			// The suffix is appended again for as long as any asset list still reports a match. If
			// the bare name and the name plus one suffix are both taken, the result carries the
			// suffix twice.
			while (getByName(text) != "")
			{
				text += StringDecoder.Get(2576);
			}
			return text;
		}

		/// <summary>
		/// For each asset of each kind that is marked muxed, this clears the mux flag and M2TS name
		/// and sets the matching independent element type. It then re-reads the file size and the
		/// duration from the asset's MES or MOM sidecar and pushes the new values into the clip
		/// streams whose LinkDataID equals the asset ID. Assets is read directly, so it must be set
		/// before this is called.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void setAllToNonMuxed(Events.OnLogOutputEvent addLog)
		{
			if (Assets.Video != null)
			{
				for (int i = 0; i < Assets.Video.Length; i++)
				{
					if (!Assets.Video[i].IsMuxed)
					{
						continue;
					}
					Assets.Video[i].IsMuxed = false;
					Assets.Video[i].M2TSFileName = "";
					Assets.Video[i].Type = ElementType.VideoIndep;
					Assets.Video[i].FileSize = FileUtils.FileSize(Assets.Video[i].FileName);
					Assets.Video[i].Duration = Times.GetMesDurationVideo(MESManager.MESManager.GetMESFileName(Assets.Video[i].FileName));
					// Video assets are matched by scanning every clip rather than by
					// GetClipByDataID, and only clips of application type Type1 or Type8 are
					// considered.
					if (Clips == null || Clips.clips == null)
					{
						continue;
					}
					for (int j = 0; j < Clips.clips.Length; j++)
					{
						if (Clips.clips[j].ApplicationType != ClipApplicationType.Type1 && Clips.clips[j].ApplicationType != ClipApplicationType.Type8)
						{
							continue;
						}
						// A primary-video match updates the duration of both the clip and its
						// video stream.
						if (Clips.clips[j].Video != null && Clips.clips[j].Video.LinkDataID == Assets.Video[i].ID)
						{
							Clips.clips[j].DurationPTS = Assets.Video[i].Duration;
							if (Clips.clips[j].Video != null)
							{
								Clips.clips[j].Video.DurationPTS = Assets.Video[i].Duration;
							}
							// This break leaves the clip loop, so a video asset updates at most
							// one clip through its primary video.
							break;
						}
						if (Clips.clips[j].SecVideo == null)
						{
							continue;
						}
						for (int k = 0; k < Clips.clips[j].SecVideo.Length; k++)
						{
							if (Clips.clips[j].SecVideo[k].LinkDataID == Assets.Video[i].ID)
							{
								if (Clips.clips[j].SecVideo[k] != null)
								{
									Clips.clips[j].SecVideo[k].DurationPTS = Assets.Video[i].Duration;
								}
								// This break leaves only the secondary-video loop, so the scan
								// goes on to later clips after a secondary-video match.
								break;
							}
						}
					}
				}
			}
			if (Assets.Audio != null)
			{
				for (int l = 0; l < Assets.Audio.Length; l++)
				{
					if (!Assets.Audio[l].IsMuxed)
					{
						continue;
					}
					Assets.Audio[l].IsMuxed = false;
					Assets.Audio[l].M2TSFileName = "";
					Assets.Audio[l].Type = ElementType.AudioPriIndep;
					Assets.Audio[l].FileSize = FileUtils.FileSize(Assets.Audio[l].FileName);
					Assets.Audio[l].Duration = Times.GetMesDuration(MESManager.MESManager.GetMESFileName(Assets.Audio[l].FileName));
					// Audio is looked up with GetClipByDataID, so only that one clip is updated.
					// Within it, every primary and secondary audio stream linked to the asset
					// receives the new duration, because there is no break.
					Clip clipByDataID = Clips.GetClipByDataID(Assets.Audio[l].ID);
					if (clipByDataID == null)
					{
						continue;
					}
					if (clipByDataID.Audio != null)
					{
						for (int m = 0; m < clipByDataID.Audio.Length; m++)
						{
							if (clipByDataID.Audio[m].LinkDataID == Assets.Audio[l].ID)
							{
								clipByDataID.Audio[m].DurationPTS = Assets.Audio[l].Duration;
							}
						}
					}
					if (clipByDataID.SecAudio == null)
					{
						continue;
					}
					for (int n = 0; n < clipByDataID.SecAudio.Length; n++)
					{
						if (clipByDataID.SecAudio[n].LinkDataID == Assets.Audio[l].ID)
						{
							clipByDataID.SecAudio[n].DurationPTS = Assets.Audio[l].Duration;
						}
					}
				}
			}
			if (Assets.PES != null)
			{
				for (int pesIndex = 0; pesIndex < Assets.PES.Length; pesIndex++)
				{
					if (!Assets.PES[pesIndex].IsMuxed)
					{
						continue;
					}
					Assets.PES[pesIndex].IsMuxed = false;
					Assets.PES[pesIndex].M2TSFileName = "";
					Assets.PES[pesIndex].Type = ElementType.PESIndep;
					Assets.PES[pesIndex].FileSize = FileUtils.FileSize(Assets.PES[pesIndex].FileName);
					// The PES duration comes from the asset's MOM file, and its start time is
					// reset to 0.
					GraphicMOM graphicMOM = new GraphicMOM(MESManager.MESManager.GetMOMFileName(Assets.PES[pesIndex].FileName));
					Assets.PES[pesIndex].Duration = graphicMOM.GetDurationPTS();
					Assets.PES[pesIndex].StartTime = 0L;
					// Two side files, named after the asset file plus a decoded suffix, are
					// deleted when they exist.
					if (File.Exists(Assets.PES[pesIndex].FileName + StringDecoder.Get(1074)))
					{
						File.Delete(Assets.PES[pesIndex].FileName + StringDecoder.Get(1074));
					}
					if (File.Exists(Assets.PES[pesIndex].FileName + StringDecoder.Get(65046)))
					{
						File.Delete(Assets.PES[pesIndex].FileName + StringDecoder.Get(65046));
					}
					Clip clipByDataID2 = Clips.GetClipByDataID(Assets.PES[pesIndex].ID);
					if (clipByDataID2 == null)
					{
						continue;
					}
					// Linked PES streams in the clip receive both the new duration and an offset
					// of 0.
					for (int pesStream = 0; pesStream < clipByDataID2.PES.Length; pesStream++)
					{
						if (clipByDataID2.PES[pesStream].LinkDataID == Assets.PES[pesIndex].ID)
						{
							clipByDataID2.PES[pesStream].DurationPTS = Assets.PES[pesIndex].Duration;
							clipByDataID2.PES[pesStream].Offset = Assets.PES[pesIndex].StartTime;
						}
					}
				}
			}
			if (Assets.IES != null)
			{
				for (int iesIndex = 0; iesIndex < Assets.IES.Length; iesIndex++)
				{
					if (!Assets.IES[iesIndex].IsMuxed)
					{
						continue;
					}
					Assets.IES[iesIndex].IsMuxed = false;
					Assets.IES[iesIndex].M2TSFileName = "";
					Assets.IES[iesIndex].Type = ElementType.IESIndep;
					Assets.IES[iesIndex].FileSize = FileUtils.FileSize(Assets.IES[iesIndex].FileName);
					GraphicMOM graphicMOM2 = new GraphicMOM(MESManager.MESManager.GetMOMFileName(Assets.IES[iesIndex].FileName));
					Assets.IES[iesIndex].Duration = graphicMOM2.GetDurationPTS();
					// A zero duration read from the MOM file is replaced by the fixed value 3750.
					if (Assets.IES[iesIndex].Duration == 0L)
					{
						Assets.IES[iesIndex].Duration = 3750L;
					}
					Assets.IES[iesIndex].StartTime = 0L;
					// Only one of the two side files removed for PES assets is deleted for IES
					// assets.
					if (File.Exists(Assets.IES[iesIndex].FileName + StringDecoder.Get(1074)))
					{
						File.Delete(Assets.IES[iesIndex].FileName + StringDecoder.Get(1074));
					}
					Clip clipByDataID3 = Clips.GetClipByDataID(Assets.IES[iesIndex].ID);
					if (clipByDataID3 == null)
					{
						continue;
					}
					// Linked IES streams receive only the reset offset; their duration is left
					// unchanged.
					for (int iesStream = 0; iesStream < clipByDataID3.IES.Length; iesStream++)
					{
						if (clipByDataID3.IES[iesStream].LinkDataID == Assets.IES[iesIndex].ID)
						{
							clipByDataID3.IES[iesStream].Offset = Assets.IES[iesIndex].StartTime;
						}
					}
				}
			}
		}

		/// <summary>
		/// Replaces str.isrc with a new ISRC built from the project settings. Each field that
		/// equals "" falls back to a decoded default, and the country code and recording year share
		/// the same default. A null setting is not replaced.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void fillISRC(StreamCodingInfo str)
		{
			str.isrc = new ISRC();
			str.isrc.copyright_holder = ProjectSettings.CopyrightHolder;
			if (str.isrc.copyright_holder == "")
			{
				str.isrc.copyright_holder = StringDecoder.Get(202);
			}
			str.isrc.country_code = ProjectSettings.CountryCode;
			if (str.isrc.country_code == "")
			{
				str.isrc.country_code = StringDecoder.Get(182);
			}
			str.isrc.recording_number = ProjectSettings.RecordingNumber;
			if (str.isrc.recording_number == "")
			{
				str.isrc.recording_number = StringDecoder.Get(788);
			}
			str.isrc.recording_year = ProjectSettings.RecordingYear;
			if (str.isrc.recording_year == "")
			{
				str.isrc.recording_year = StringDecoder.Get(182);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private streams_in_ps[] fillVideoStreamInClipProgramSeq(streams_in_ps[] streams, int PID, string MESFileName)
		{
			System.Array.Resize<streams_in_ps>(ref streams, streams.Length + 1);
			streams[streams.Length - 1] = new streams_in_ps();
			streams[streams.Length - 1].stream_PID = (ushort)PID;
			Muxer.TransportStream.MesReader mesReader = new Muxer.TransportStream.MesReader(MESFileName);
			streams[streams.Length - 1].stream_coding_info = new StreamCodingInfo();
			streams[streams.Length - 1].stream_coding_info.stream_coding_type = (StreamCodingInfo.StreamCodingType)mesReader.GetInt(StringDecoder.Get(802));
			// A coding type of 43 read from the MES file is stored as x20, which also makes the
			// x20 branch below apply.
			if (streams[streams.Length - 1].stream_coding_info.stream_coding_type == (StreamCodingInfo.StreamCodingType)43)
			{
				streams[streams.Length - 1].stream_coding_info.stream_coding_type = StreamCodingInfo.StreamCodingType.x20;
			}
			streams[streams.Length - 1].stream_coding_info.video_format = (StreamCodingInfo.VideoFormat)mesReader.GetInt(StringDecoder.Get(820));
			streams[streams.Length - 1].stream_coding_info.frame_rate = (StreamCodingInfo.FrameRate)mesReader.GetInt(StringDecoder.Get(232));
			streams[streams.Length - 1].stream_coding_info.aspect_ration = (StreamCodingInfo.AspectRatio)mesReader.GetInt(StringDecoder.Get(848));
			// For x20, any failure reading the offset-sequence count is swallowed, leaving that
			// field at its existing value.
			if (streams[streams.Length - 1].stream_coding_info.stream_coding_type == StreamCodingInfo.StreamCodingType.x20)
			{
				try
				{
					streams[streams.Length - 1].stream_coding_info.number_of_offset_sequences = mesReader.GetInt(StringDecoder.Get(65062));
				}
				catch
				{
				}
			}
			// For x24, a color value of 1 maps to color space 1 and 9 maps to 2; any other value
			// leaves color_space unchanged. A transfer value of 16 gives dynamic range type 1,
			// while 1 or 14 gives 0.
			if (streams[streams.Length - 1].stream_coding_info.stream_coding_type == StreamCodingInfo.StreamCodingType.x24)
			{
				int colorValue = mesReader.GetInt(StringDecoder.Get(14944));
				if (colorValue == 1)
				{
					streams[streams.Length - 1].stream_coding_info.color_space = 1;
				}
				if (colorValue == 9)
				{
					streams[streams.Length - 1].stream_coding_info.color_space = 2;
				}
				int transferValue = mesReader.GetInt(StringDecoder.Get(14980));
				if (transferValue == 16)
				{
					streams[streams.Length - 1].stream_coding_info.dynamic_range_type = 1;
				}
				if (transferValue == 1 || transferValue == 14)
				{
					streams[streams.Length - 1].stream_coding_info.dynamic_range_type = 0;
				}
				// The Dolby Vision PID overrides whatever dynamic range type the transfer value
				// produced.
				if (PID == BDEditor.Constants.StreamID.VideoDolbyVision)
				{
					streams[streams.Length - 1].stream_coding_info.dynamic_range_type = 2;
				}
				// The HDR10plus flag is read only when its attribute exists and is 0 otherwise.
				int hdr10PlusFlag = 0;
				if (mesReader.Exists(StringDecoder.Get(65118)))
				{
					hdr10PlusFlag = mesReader.GetInt(StringDecoder.Get(65118));
				}
				streams[streams.Length - 1].stream_coding_info.HDR10plus_present_flag = hdr10PlusFlag;
			}
			// ISRC data is filled last, after every coding field has been set.
			fillISRC(streams[streams.Length - 1].stream_coding_info);
			mesReader = null;
			return streams;
		}

		/// <summary>
		/// Grows the array the same way as the video builder, so the returned array must replace
		/// the caller's. The MES file name is derived from fileName, and the language code is
		/// copied as given.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private streams_in_ps[] fillAudioStreamInClipProgramSeq(streams_in_ps[] streams, int PID, string fileName, string language, Muxer.Project.OnLogOutputEvent addLog)
		{
			System.Array.Resize<streams_in_ps>(ref streams, streams.Length + 1);
			streams[streams.Length - 1] = new streams_in_ps();
			streams[streams.Length - 1].stream_PID = (ushort)PID;
			Muxer.TransportStream.MesReader mesReader = new Muxer.TransportStream.MesReader(MESManager.MESManager.GetMESFileName(fileName));
			streams[streams.Length - 1].stream_coding_info = new StreamCodingInfo();
			streams[streams.Length - 1].stream_coding_info.stream_coding_type = (StreamCodingInfo.StreamCodingType)mesReader.GetInt(StringDecoder.Get(802));
			streams[streams.Length - 1].stream_coding_info.audio_presentation_type = (StreamCodingInfo.AudioPresentationType)mesReader.GetInt(StringDecoder.Get(876));
			streams[streams.Length - 1].stream_coding_info.sampling_frequency = (StreamCodingInfo.SamplingFrequency)mesReader.GetInt(StringDecoder.Get(926));
			streams[streams.Length - 1].stream_coding_info.audio_language_code = language;
			// For two specific extensions, the presentation type read above is overwritten. It
			// defaults to apt6, with code 1 mapping to apt1 and code 2 to apt3.
			if (System.IO.Path.GetExtension(fileName).ToLower() == StringDecoder.Get(994) || System.IO.Path.GetExtension(fileName).ToLower() == StringDecoder.Get(1038))
			{
				int presentationCode = mesReader.GetInt(StringDecoder.Get(1006));
				streams[streams.Length - 1].stream_coding_info.audio_presentation_type = StreamCodingInfo.AudioPresentationType.apt6;
				if (presentationCode == 1)
				{
					streams[streams.Length - 1].stream_coding_info.audio_presentation_type = StreamCodingInfo.AudioPresentationType.apt1;
				}
				if (presentationCode == 2)
				{
					streams[streams.Length - 1].stream_coding_info.audio_presentation_type = StreamCodingInfo.AudioPresentationType.apt3;
				}
			}
			// For x86, a format code of 14 gives sf12 and 13 gives sf14. When format 13 comes with
			// frequency code 4, the later check wins and the result is sf4.
			if (streams[streams.Length - 1].stream_coding_info.stream_coding_type == StreamCodingInfo.StreamCodingType.x86)
			{
				int formatCode = 0;
				int frequencyCode = 0;
				// A failed read is swallowed and leaves the codes at 0, which changes nothing
				// below. If the first read fails, the frequency code is never read.
				try
				{
					formatCode = mesReader.GetInt(StringDecoder.Get(966));
					frequencyCode = mesReader.GetInt(StringDecoder.Get(926));
				}
				catch
				{
				}
				if (formatCode == 14)
				{
					streams[streams.Length - 1].stream_coding_info.sampling_frequency = StreamCodingInfo.SamplingFrequency.sf12;
				}
				if (formatCode == 13)
				{
					streams[streams.Length - 1].stream_coding_info.sampling_frequency = StreamCodingInfo.SamplingFrequency.sf14;
				}
				if (formatCode == 13 && frequencyCode == 4)
				{
					streams[streams.Length - 1].stream_coding_info.sampling_frequency = StreamCodingInfo.SamplingFrequency.sf4;
				}
			}
			if (streams[streams.Length - 1].stream_coding_info.stream_coding_type == StreamCodingInfo.StreamCodingType.x83)
			{
				int firstValue = 0;
				int secondValue = 0;
				// If the first read succeeds with 1 and the second fails, secondValue stays 0 and
				// sf14 is still set. If the first read fails, firstValue stays 0 and nothing
				// changes.
				try
				{
					firstValue = mesReader.GetInt(StringDecoder.Get(65158));
					secondValue = mesReader.GetInt(StringDecoder.Get(65218));
				}
				catch
				{
				}
				if (secondValue == 0 && firstValue == 1)
				{
					streams[streams.Length - 1].stream_coding_info.sampling_frequency = StreamCodingInfo.SamplingFrequency.sf14;
				}
			}
			// The && order means this attribute is read only for x80 streams, and the warning is
			// logged only when the value is 0 and a logger was supplied.
			if (streams[streams.Length - 1].stream_coding_info.stream_coding_type == StreamCodingInfo.StreamCodingType.x80 && mesReader.GetInt(StringDecoder.Get(65232)) == 0 && addLog != null)
			{
				addLog(0, LogComMessage.WARN_WAVCHANASSIG + fileName, 255, 0, 0, false, true);
			}
			fillISRC(streams[streams.Length - 1].stream_coding_info);
			mesReader = null;
			return streams;
		}
	}
}
