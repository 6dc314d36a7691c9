/*
 * Turns the editor project into a muxer project and writes a Blu-ray folder tree, and also lays
 * out the project's schema diagram. Compile clears or prepares the destination and builds a
 * MuxerProject. It sets the disc type and recording rate, adds clips, runs format constraint
 * checks, and fills titles and playlists. It then reorders clips so seamless predecessors come
 * first, writes content flags into the disc info entry, and validates seamless connections,
 * letting the user override a failure. It finally fills movie objects and Java data, muxes,
 * creates the BDMV and BACKUP directories, and writes ID.BDMV twice. AlignBDSchema is independent:
 * it places index titles, movie objects and playlists in three columns.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using BDEditor.Project.Clips;
using BDEditor.Project.PlayLists;
using BDEditor.Project.Index;
using BDEditor.Options;
using BDEditor.Constants;
using BDEditor.Utils;

using Muxer.Project;
using PlayList = BDEditor.Project.PlayLists.PlayList;
using PlayItem = BDEditor.Project.PlayLists.PlayItem;

namespace BDEditor.Project
{
	public partial class BBProject
	{
        /// <summary>
        /// Walks every playlist and checks each Seamless play item against the play item before it.
        /// The two clips must have the same number of primary audio streams and program sequences.
        /// Each video and audio stream must match the stream at the same sequence and position in
        /// the earlier clip. No primary audio in the earlier clip may be shorter than its video.
        /// The first mismatch is logged at level 3 in red and returns false. Any exception is
        /// logged as a parse error and the method then returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		bool isSeamlessCorrect(MuxerProject mProj, OnLogOutputEvent logCompilation)
		{
			try
			{
				for (int i = 0; i < this.PlayLists.PList.Length; i++)
				{
					PlayList pltmp = this.PlayLists.PList[i];

					if (pltmp.PlayItems != null)
					{
						for (int n = 0; n < pltmp.PlayItems.Length; n++)
						{
							PlayItem itemtmp = pltmp.PlayItems[n];

							if (itemtmp.ConnectionCondition == BDEditor.Project.PlayLists.ConnectionCondition.Seamless)
							{
								Muxer.Project.Clip clip2 = mProj.GetClipM2TSByID(uint.Parse(itemtmp.ClipID));

								// The first play item of a playlist has no predecessor, so it is
								// never checked even when marked Seamless.
								if (n > 0) //check two clips
								{
									Muxer.Project.Clip clip1 = mProj.GetClipM2TSByID(uint.Parse(pltmp.PlayItems[n - 1].ClipID));

									if (clip1 != null)
									{
										Muxer.ClipInfo.Clpi clpi1 = mProj.GetClipInfoByID(uint.Parse(pltmp.PlayItems[n - 1].ClipID));
										Muxer.ClipInfo.Clpi clpi2 = mProj.GetClipInfoByID(uint.Parse(pltmp.PlayItems[n].ClipID));

										if (clip2.primary_audio != null && clip1.primary_audio != null && clpi2.program_info != null && clpi1.program_info != null)
										{
											// Comparing the sequence counts first keeps the index
											// m valid for clpi1 in the loop below.
											if (clip2.primary_audio.Length != clip1.primary_audio.Length || clpi2.program_info.program_sequences.Length != clpi1.program_info.program_sequences.Length)//number of audio streams
											{
                                                logCompilation(3, LogError.SEAMLESS_AUDIONUMBER + " \"" + clip2.file_index.ToString() + "\"-\"" + clip1.file_index.ToString() + "\" in PlayList #" + this.PlayLists.PList[i].PlayListID.ToString(), 0xff, 0x0, 0x0, false, true);

												return false;
											}
											for (int m = 0; m < clpi2.program_info.program_sequences.Length; m++)
											{
												for (int k = 0; k < clpi2.program_info.program_sequences[m].streams.Length; k++)
												{
													// Streams are matched by position: stream k of
													// sequence m in the new clip is compared with stream
													// k of sequence m in the previous clip, on its PID
													// and seven coding fields.
													if (BDEditor.Constants.StreamID.IsVideo(clpi2.program_info.program_sequences[m].streams[k].stream_PID))
													{
														if (clpi2.program_info.program_sequences[m].streams[k].stream_PID != clpi1.program_info.program_sequences[m].streams[k].stream_PID
														|| clpi2.program_info.program_sequences[m].streams[k].stream_coding_info.video_format != clpi1.program_info.program_sequences[m].streams[k].stream_coding_info.video_format
														|| clpi2.program_info.program_sequences[m].streams[k].stream_coding_info.frame_rate != clpi1.program_info.program_sequences[m].streams[k].stream_coding_info.frame_rate
														|| clpi2.program_info.program_sequences[m].streams[k].stream_coding_info.aspect_ration != clpi1.program_info.program_sequences[m].streams[k].stream_coding_info.aspect_ration
														|| clpi2.program_info.program_sequences[m].streams[k].stream_coding_info.cc_flag != clpi1.program_info.program_sequences[m].streams[k].stream_coding_info.cc_flag
														|| clpi2.program_info.program_sequences[m].streams[k].stream_coding_info.cri_present_flag != clpi1.program_info.program_sequences[m].streams[k].stream_coding_info.cri_present_flag
														|| clpi2.program_info.program_sequences[m].streams[k].stream_coding_info.dynamic_range_type != clpi1.program_info.program_sequences[m].streams[k].stream_coding_info.dynamic_range_type
														|| clpi2.program_info.program_sequences[m].streams[k].stream_coding_info.color_space != clpi1.program_info.program_sequences[m].streams[k].stream_coding_info.color_space)
														{
															logCompilation(3, LogError.SEAMLESS_VIDEOPARAMS + " \"" + clip2.file_index.ToString() + "\"-\"" + clip1.file_index.ToString() + "\" in PlayList #" + this.PlayLists.PList[i].PlayListID.ToString(), 0xff, 0x0, 0x0, false, true);

															return false;
														}
													}
													// Audio streams are compared only on PID,
													// presentation type and sampling frequency.
													if (BDEditor.Constants.StreamID.IsAudio(clpi2.program_info.program_sequences[m].streams[k].stream_PID))
													{
														if (clpi2.program_info.program_sequences[m].streams[k].stream_PID != clpi1.program_info.program_sequences[m].streams[k].stream_PID
														|| clpi2.program_info.program_sequences[m].streams[k].stream_coding_info.audio_presentation_type != clpi1.program_info.program_sequences[m].streams[k].stream_coding_info.audio_presentation_type
														|| clpi2.program_info.program_sequences[m].streams[k].stream_coding_info.sampling_frequency != clpi1.program_info.program_sequences[m].streams[k].stream_coding_info.sampling_frequency)
														{
															logCompilation(3, LogError.SEAMLESS_AUDIOPARAMS + " \"" + clip2.file_index.ToString() + "\"-\"" + clip1.file_index.ToString() + "\" in PlayList #" + this.PlayLists.PList[i].PlayListID.ToString(), 0xff, 0x0, 0x0, false, true);

															return false;
														}
													}
												}
											}

											//check that the first audio stream of 2nd clip is not earlier then last video at the 1st clip
											if (clip1.primary_video != null)
											{
												for (int m = 0; m < clip1.primary_audio.Length; m++)
												{
													// Durations are compared in PTS units, per audio
													// stream of the earlier clip; audio that ends before
													// its video fails the connection.
													if (clip1.primary_audio[m].GetDurationPTS() < clip1.primary_video.GetDurationPTS())
													{
                                                        logCompilation(3, LogError.SEAMLESS_AUDIODUR + " " + clip1.primary_audio[m].PID.ToString() + " in file \"" + clip1.file_index.ToString() + "\" in PlayList #" + this.PlayLists.PList[i].PlayListID.ToString(), 0xff, 0x0, 0x0, false, true);

														return false;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
				// After logging, control falls through to return true, so a parse failure does not
				// block compilation by itself.
				logCompilation(3, LogError.SEAMLESS_PARSE, 0xff, 0x0, 0x0, false, true);
			}

			return true;
		}

        /// <summary>
        /// Moves clips so that any clip listed in another clip's PrevClipBDID sits before it. When
        /// a predecessor is found at a later index, it is swapped into position j, and scanning
        /// restarts at j + 1 through recursion. Example: with Clips [A, B], where A lists B's ID,
        /// B's index is 1, which is greater than 0. The entries swap to [B, A], and the recursive
        /// pass from 1 finds B at 0 and leaves it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		void reorderClipsForSeamless(MuxerProject muxerProject, int startIndex)
		{
			for (int j = startIndex; j < muxerProject.Clips.Length; j++)
			{
				if (muxerProject.Clips[j].PrevClipBDID != null && muxerProject.Clips[j].PrevClipBDID.Count > 0)
				{
					for (int n = 0; n < muxerProject.Clips[j].PrevClipBDID.Count; n++)
					{
						// A clip that lists its own ID as a predecessor is skipped, so it is never
						// swapped with itself.
						if (muxerProject.Clips[j].file_index != muxerProject.Clips[j].PrevClipBDID[n])
						{
							int index = muxerProject.GetClipIndexInListByID(muxerProject.Clips[j].PrevClipBDID[n]);

							// An index not greater than j leaves the order as it is.
							if (index > j)//exchange the previous clip with ths
							{
								Muxer.Project.Clip clptmp = muxerProject.Clips[index];
								Muxer.ClipInfo.Clpi clpitmp = muxerProject.ClipInfos[index];

								// Clips and ClipInfos are parallel arrays and are swapped
								// together, so both entries at an index still describe the same
								// clip.
								muxerProject.Clips[index] = muxerProject.Clips[j];
								muxerProject.ClipInfos[index] = muxerProject.ClipInfos[j];

								muxerProject.Clips[j] = clptmp;
								muxerProject.ClipInfos[j] = clpitmp;

								reorderClipsForSeamless(muxerProject, j + 1);
								return;
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// BDVersion is parsed as an integer; a non-numeric value throws into Compile's handler.
        /// Below 300, only the Full HD message is logged. From 300, UHDType 0 to 7 selects a
        /// recording rate and Disc_type and logs the matching message in green. Any other UHDType
        /// changes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		void fillAndShowBDTypeInfo(MuxerProject muxerProject, OnLogOutputEvent logCompilation)
		{
			if (int.Parse(this.ProjectInfo.BDVersion) < 300)
			{
				if (logCompilation != null)
					logCompilation(LogErrorLevel.Message, LogComMessage.FHDDisk, 0, 200, 0, false, true);
			}
			else
			{
				switch (this.ProjectInfo.UHDType)
				{
					case 0:
						muxerProject.TS_recording_rate = 8000000;
						muxerProject.Disc_type = 2;
						if (logCompilation != null)
							logCompilation(LogErrorLevel.Message, LogComMessage.UHD_SDR66, 0, 200, 0, false, true);
						break;
					// Types 1 and 2 share rate 10212500 and Disc_type 4 and differ only in the
					// logged message; types 4/5 and 6/7 likewise share their settings.
					case 1:
						muxerProject.TS_recording_rate = 10212500;
						muxerProject.Disc_type = 4;
						if (logCompilation != null)
							logCompilation(LogErrorLevel.Message, LogComMessage.UHD_HDR10, 0, 200, 0, false, true);
						break;
					case 2:
						muxerProject.TS_recording_rate = 10212500;
						muxerProject.Disc_type = 4;
						if (logCompilation != null)
							logCompilation(LogErrorLevel.Message, LogComMessage.UHD_HLG10, 0, 200, 0, false, true);
						break;
					case 3:
						muxerProject.TS_recording_rate = 10212500;
						muxerProject.Disc_type = 3;
						if (logCompilation != null)
							logCompilation(LogErrorLevel.Message, LogComMessage.UHD_SLHDR1, 0, 200, 0, false, true);
						break;
					case 4:
						muxerProject.TS_recording_rate = 13625000;
						muxerProject.Disc_type = 5;
						if (logCompilation != null)
							logCompilation(LogErrorLevel.Message, LogComMessage.UHD_HDRLIGHT, 0, 200, 0, false, true);
						break;
					case 5:
						muxerProject.TS_recording_rate = 13625000;
						muxerProject.Disc_type = 5;
						if (logCompilation != null)
							logCompilation(LogErrorLevel.Message, LogComMessage.UHD_HDRDOL, 0, 200, 0, false, true);
						break;
					case 6:
						muxerProject.TS_recording_rate = 15987500;
						muxerProject.Disc_type = 6;
						if (logCompilation != null)
							logCompilation(LogErrorLevel.Message, LogComMessage.UHD_HDRLIGHTDOL, 0, 200, 0, false, true);
						break;
					case 7:
						muxerProject.TS_recording_rate = 15987500;
						muxerProject.Disc_type = 6;
						if (logCompilation != null)
							logCompilation(LogErrorLevel.Message, LogComMessage.UHD_HDRLIGHTHDR10, 0, 200, 0, false, true);
						break;

				}
			}

			// This runs on both branches, so a pre-300 project stores whatever rate the new
			// MuxerProject already holds.
			ProjectInfo.TS_rec_rate = muxerProject.TS_recording_rate;
		}

        /// <summary>
        /// Returns true only after muxing and writing the folder tree. Returns false when the disc
        /// type is rejected, when playlists fail, when the user declines a seamless error, or on
        /// any exception. The first three of these also set AbortFlag. The steps are ordered: the
        /// disc type is set before clips are added, and clips are added before constraint checks.
        /// Playlists are filled before clips are reordered, and the reorder comes before muxing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public bool Compile(string destinationPath, OnLogOutputEvent logCompilation, ProgressBar progressBarTotal, ProgressBar progressBarLocal, Label statusLabel, int[] muxClips, BBOptions options)
		{
			try
			{
				AbortFlag = false;
				
				// A non-null muxClips re-muxes only those clips. Every other clip's "<ID>.mpls"
				// and "<ID>.m2ts" names go on an ignore list so ClearFolder keeps them. Example:
				// with clips 1, 2 and 3 and muxClips {2}, the list is 1.mpls, 1.m2ts, 3.mpls and
				// 3.m2ts. The temp subfolder is still cleared in full.
				if(muxClips != null)
				{
					string[] ignoressr = new string[] { };

					for (int i = 0; i < Clips.clips.Length; i++)
					{
						bool isInMuxClips = false;
						for (int j = 0; j < muxClips.Length; j++)
						{
							if (Clips.clips[i].ClipID == muxClips[j])
							{
								isInMuxClips = true;

								break;
							}
						}

						if (!isInMuxClips)
						{
							string mpls = Clips.clips[i].ClipID.ToString() + ".mpls";
							string m2ts = Clips.clips[i].ClipID.ToString() + ".m2ts";

							ignoressr = StringUtils.AddStr(ignoressr, mpls);
							ignoressr = StringUtils.AddStr(ignoressr, m2ts);
						}
					}

					if (Directory.Exists(destinationPath))
						FileUtils.ClearFolder(destinationPath, ignoressr);
					else
						Directory.CreateDirectory(destinationPath);

					if (Directory.Exists(destinationPath + @"\temp"))
						FileUtils.ClearFolder(destinationPath + @"\temp");
				}
				else
				{
					// With no clip list the whole destination is cleared.
					if (Directory.Exists(destinationPath))
						FileUtils.ClearFolder(destinationPath);
					else
						Directory.CreateDirectory(destinationPath);
				}

				MuxerProject muxerProject = new MuxerProject();
				muxerProject.ip = this.ip;
				muxerProject.hid = this.hid;

				bool isUHD = false;
				if (int.Parse(this.ProjectInfo.BDVersion) >= 300)
					isUHD = true;

				this.Clips.Present3D();

				// A true result aborts before any clip or playlist data reaches the muxer.
				if (breakFromUserBDTypeIncorrect())
				{
					AbortFlag = true;
					return false;
				}

				fillAndShowBDTypeInfo(muxerProject, logCompilation);

				// These handlers are attached before clips are added so they are in place for
				// everything the muxer does afterwards.
				muxerProject.OnBufferUnderflow = OnBufferUnderflow;
				muxerProject.OnUnrecognizedStream = OnUnrecognizedStream;
				muxerProject.OnWriteTSPack = OnWriteTSPack;

				fillClipsToMuxer(muxerProject, progressBarLocal, logCompilation, muxClips);

				// For UHD, the HEVC and AVC constraint logs depend on options, while the
				// MPEG-2/VC-1 check always runs; pre-UHD projects get only the MPEG-2 check.
				if (int.Parse(this.ProjectInfo.BDVersion) >= 300)
				{
					if (options.LogUHDConstraintsHevc)
						CheckUHDBDConstrainsHevc(muxerProject, logCompilation);
					if(options.LogUHDConstraintsAvc)
						CheckUHDBDConstrainsAvc(muxerProject, logCompilation);
					CheckUHDBDConstrainsM2V_VC1(muxerProject, logCompilation);
				}
				else
				{
					CheckBDConstrainsM2V(muxerProject, logCompilation);
				}
            checkPESSubtitles(muxerProject, logCompilation);


    fillTitlesIndex(muxerProject);
				byte content_exist_flag = 0;
				int HDR_content_exist_flags = 0;
				byte GPU_HDR_info = 0;
				// The three out values are filled here; content_exist_flag and
				// HDR_content_exist_flags are written into the disc info entry further down.
				if (!fillPlayListsToMuxer(muxerProject,out content_exist_flag,out HDR_content_exist_flags,out GPU_HDR_info,logCompilation))
				{
					AbortFlag = true;

					return false;
				}

				// reorderClipsForSeamless is run once per clip, each pass starting at index 0, so
				// chains of predecessors settle after repeated passes; for three clips that means
				// three passes.
				for (int i = 0; i < muxerProject.Clips.Length; i++)
				{
					reorderClipsForSeamless(muxerProject, 0);
				}

				if (int.Parse(this.ProjectInfo.BDVersion) >= 300 && muxerProject.IndexTable.ExtensionData != null)
				{
					for (int i = 0; i < muxerProject.IndexTable.ExtensionData.Entries.Length; i++)
					{
						// Only entries with ID1 0x03, ID2 0x01 and a non-null Disc_Info receive
						// the content flags.
						if (muxerProject.IndexTable.ExtensionData.Entries[i].ID1 == 0x03 && muxerProject.IndexTable.ExtensionData.Entries[i].ID2 == 0x01 && muxerProject.IndexTable.ExtensionData.Entries[i].Disc_Info != null)
						{
							muxerProject.IndexTable.ExtensionData.Entries[i].Disc_Info.uhd_content_exist_flag = content_exist_flag;
							muxerProject.IndexTable.ExtensionData.Entries[i].Disc_Info.HDR_content_exist_flags = HDR_content_exist_flags;
						}
						
					}
				}

				if (!isSeamlessCorrect(muxerProject, logCompilation))
				{
					// Any answer other than Yes aborts, while Yes continues muxing with the
					// mismatched connection.
					if (MessageBox.Show(MessageBoxText.SEAMLESSERR, "Error!", MessageBoxButtons.YesNo, MessageBoxIcon.Hand) != DialogResult.Yes)
					{
						AbortFlag = true;

						return false;
					}
				}

				fillMovieObjects(muxerProject, logCompilation);

				fillJava(muxerProject);

				try
				{
					// Only the first BBSPS3Info entry is saved, and only when it is active; any
					// exception is swallowed so it cannot stop compilation.
					if (this.ProjectSettings.BBSPS3Info != null && this.ProjectSettings.BBSPS3Info.Length > 0 && this.ProjectSettings.BBSPS3Info[0].Active)
					{
						this.ProjectSettings.BBSPS3Info[0].SaveToFile(destinationPath);
					}
				}
				catch { }

				statusLabel.Text = "Mux...";
				// DoEvents lets the status label repaint before the Mux call, which takes a long
				// time.
				Application.DoEvents();

			
				logCompilation(LogErrorLevel.Message, LogComMessage.CompDest, 0x0, 0x0, 0x0, false, true);
				logCompilation(LogErrorLevel.Message, LogComMessage.DestPath + destinationPath, 0x0, 0x0, 0x0, false, true);
				// The abort delegate is attached just before Mux so that OnMuxerAbort can stop the
				// mux while it runs.
				muxerProject.abortDelegate = new MuxerProject.OnAbortDelegate(OnMuxerAbort);
				muxerProject.Mux(destinationPath, progressBarTotal, progressBarLocal, logCompilation, options.LHighMuxThreads);

				// These paths join "BDMV" directly to destinationPath, so the destination is
				// expected to end with a path separator. Directories that already exist are left
				// as they are.
				if (!Directory.Exists(destinationPath + @"BDMV\PLAYLIST"))
					Directory.CreateDirectory(destinationPath + @"BDMV\PLAYLIST");
				if (!Directory.Exists(destinationPath + @"BDMV\STREAM"))
					Directory.CreateDirectory(destinationPath + @"BDMV\STREAM");
				if (!Directory.Exists(destinationPath + @"BDMV\CLIPINF"))
					Directory.CreateDirectory(destinationPath + @"BDMV\CLIPINF");
				if (!Directory.Exists(destinationPath + @"BDMV\JAR"))
					Directory.CreateDirectory(destinationPath + @"BDMV\JAR");
				if (!Directory.Exists(destinationPath + @"BDMV\BACKUP\PLAYLIST"))
					Directory.CreateDirectory(destinationPath + @"BDMV\BACKUP\PLAYLIST");
				if (!Directory.Exists(destinationPath + @"BDMV\BACKUP\CLIPINF"))
				{
					Directory.CreateDirectory(destinationPath + @"BDMV\BACKUP\CLIPINF");
				}
				if (!Directory.Exists(destinationPath + @"BDMV\BACKUP\STREAM"))
				{
					Directory.CreateDirectory(destinationPath + @"BDMV\BACKUP\STREAM");
				}
				if (!Directory.Exists(destinationPath + @"BDMV\BACKUP\JAR"))
				{
					Directory.CreateDirectory(destinationPath + @"BDMV\BACKUP\JAR");
				}
				if (!Directory.Exists(destinationPath + @"BDMV\BACKUP\META\DL"))
				{
					Directory.CreateDirectory(destinationPath + @"BDMV\BACKUP\META\DL");
				}

				// The same ID.BDMV is written to both BDMV and its BACKUP copy.
				createIDBDMV(destinationPath + @"BDMV\ID.BDMV");
				createIDBDMV(destinationPath + @"BDMV\BACKUP\ID.BDMV");
				logCompilation(LogErrorLevel.Message, LogComMessage.CompComplete, 0x0, 100, 0x0, false, true);
				return true;
			}
			catch (Exception ex)
			{
				// Exceptions from any step, including parsing BDVersion and muxing, end here with
				// the message logged in red; AbortFlag is not set on this path.
				logCompilation(LogErrorLevel.Error, LogError.CompCommonError + ex.Message, 255, 0, 0, true, true);

				return false;
			}
		}

        /// <summary>
        /// Clears the existing alignment, then places index titles in the first column at x 20,
        /// movie objects in the second column and playlists in the third. Each Align call returns
        /// the height it used, which advances deltaY. When a rough item count would push the layout
        /// past 32768, item height and gaps are shrunk to fit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public void AlignBDSchema()
		{
			this.ResetAlign();

			int beginXpos = 20;
			int beginYpos = 20;

			int heightItem = 100;
			int heightDelta = 50;
			int widthDelta = 50;

			int deltaY = 0;

			int maxNumberOfItems = 0;

			// Each later group is added only when its count exceeds the running total. Example: 5
			// titles give 5. Then 3 movie objects are not added, because 3 is not above 5. Next,
			// 10 playlists raise the total to 15, and 4 play items are not added.
			if (this.IndexFile != null && this.IndexFile.Titles != null)
				maxNumberOfItems = maxNumberOfItems + this.IndexFile.Titles.Length;
			if (this.MovieObjects != null && this.MovieObjects.Length > maxNumberOfItems)
				maxNumberOfItems = maxNumberOfItems + this.MovieObjects.Length;
			if (this.PlayLists != null && this.PlayLists.PList != null && this.PlayLists.PList.Length > maxNumberOfItems)
				maxNumberOfItems = maxNumberOfItems + this.PlayLists.PList.Length;

			int num = this.GetNumberOfPlayItems();
			if (num > maxNumberOfItems)
				maxNumberOfItems += num;

			// With the defaults, 15 items need 20 + 15 × 150 = 2270, so nothing changes. With 219
			// items the layout needs 32870, so heightItem becomes 32768 / 219 = 149, then 99 after
			// scaling, and both gaps become 49. An empty project gives 20, so the division is
			// never reached with zero.
			if ((beginYpos + (maxNumberOfItems * (heightItem + widthDelta))) > 32768) //increase align Y delta for many covers
			{
				heightItem = 32768 / maxNumberOfItems;
				heightItem = (int)(heightItem * 0.666);
				// Large counts are clamped: 1000 items give 32 scaled to 21, which is raised to 30
				// with gaps of 15.
				if (heightItem < 30)
					heightItem = 30;

				widthDelta = heightItem / 2;
				heightDelta = heightItem / 2;
			}

			if (this.IndexFile != null)
			{
				// A missing FirstPlay or TopMenu is created so that both always take a slot at the
				// top of the first column.
				if (this.IndexFile.FirstPlay == null)
					this.IndexFile.FirstPlay = new IndexTitle();
				deltaY = this.IndexFile.FirstPlay.Align(this, beginXpos, beginYpos, heightItem, heightDelta, widthDelta);

				// FirstPlay starts at beginYpos, so its returned height plus 20 gives the y where
				// TopMenu begins.
				deltaY += beginYpos;

				if (this.IndexFile.TopMenu == null)
					this.IndexFile.TopMenu = new IndexTitle();
				deltaY += this.IndexFile.TopMenu.Align(this, beginXpos, deltaY, heightItem, heightDelta, widthDelta);

				if (this.IndexFile.Titles != null)
				{
					for (int i = 0; i < this.IndexFile.Titles.Length; i++)
					{
						deltaY += this.IndexFile.Titles[i].Align(this, beginXpos, deltaY, heightItem, heightDelta, widthDelta);
					}
				}
			}

			if (this.MovieObjects != null)
			{
				// Movie objects start at the larger of the GetMaxLeftMovieObject value plus one
				// item and gap, and the y the index column has reached. Only movie objects not yet
				// aligned are placed.
				deltaY = System.Math.Max(GetMaxLeftMovieObject() + heightItem + widthDelta, deltaY);
				for (int i = 0; i < MovieObjects.Length; i++)
				{
					if (!MovieObjects[i].IsAligned())
					{
						// With the default gaps the column sits at x 20 + 50 + 50 = 120.
						deltaY += MovieObjects[i].Align(this, (beginXpos + heightDelta + widthDelta), deltaY, heightItem, heightDelta, widthDelta, false);
					}
				}
			}

			if (this.PlayLists != null && this.PlayLists.PList != null)
			{
				// Playlists restart from the GetMaxLeftPlayList value rather than from deltaY, at
				// x 220 with the defaults, and only playlists not yet aligned are placed.
				deltaY = GetMaxLeftPlayList() + heightItem + widthDelta;
				for (int i = 0; i < this.PlayLists.PList.Length; i++)
				{
					if (!this.PlayLists.PList[i].IsAligned())
					{
						deltaY += this.PlayLists.PList[i].Align(this, (beginXpos + (heightDelta * 2) + (widthDelta * 2)), deltaY, heightItem, heightDelta, widthDelta);
					}
				}
			}
		}
	}
}
