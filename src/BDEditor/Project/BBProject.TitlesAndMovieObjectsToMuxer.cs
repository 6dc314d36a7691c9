/*
 * Builds the muxer project's index table and movie object file from the project's index titles and
 * movie objects, and checks the muxer clips' video and subtitle files. fillTitlesIndex maps first
 * play, top menu and each title to an HDMV or BD-J entry, and adds a disc info extension entry
 * when the disc type is nonzero. fillMovieObjects creates one muxer movie object per project movie
 * object and hands each to fillMovieObjectVisibleTitle. That method compiles the script, logs
 * warnings, and on errors edits the script and calls itself again. The check methods pass each
 * clip's primary video file to a constraints checker, or compare subtitle frame rates and
 * timestamps against the video and log warnings.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Muxer.BdcCompiler;
using Muxer.Project;
using Muxer.IndexTable;
using Muxer.MovieObject;
using BDEditor.Project.Index;
using BDEditor.Utils;
using BDEditor.MOMParser;
using BDEditor.Constants;

namespace BDEditor.Project
{
    /// <summary>
    /// Summary description for Project.
    /// </summary>
    public partial class BBProject
    {
		#region Normal Stream Creation
        /// <summary>
        /// Compiles the index table.
        /// </summary>
        /// <param name="muxerProject"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void fillTitlesIndex(MuxerProject muxerProject)
        {
            // A new index table replaces any table already on the muxer project, so every field
            // below starts from its default.
            muxerProject.IndexTable = new IndexTableFile();
            // Pads the version on the left with zeros to at least four characters, so "200"
            // becomes "0200"; a longer string is kept as it is.
            muxerProject.IndexTable.version_number = ProjectInfo.BDVersion.PadLeft(4, '0');

            byte[] providerData = StringUtils.StringToBytes(IndexFile.ContentProviderData);
            // The provider data is forced to exactly 32 bytes: longer data is cut off and shorter
            // data is padded with zero bytes, so 5 bytes gain 27 zeros.
            Array.Resize<byte>(ref providerData, 32);
            muxerProject.IndexTable.AppInfoBDMV.content_provider_user_data = providerData;

            // A missing first play entry is replaced by a default IndexTitle, and that default is
            // stored back into the project's IndexFile.
            if (IndexFile.FirstPlay == null)
                IndexFile.FirstPlay = new IndexTitle();
            
            // The index table marks movie objects with object type 1 and BD-J objects with type 2;
            // an entry whose object type is neither gets no playback fields set.
            if (IndexFile.FirstPlay.ObjectType == ObjectType.MovieObject)
            {
                muxerProject.IndexTable.Indexes.FirstPlayback.FirstPlayback_object_type = 1;
                muxerProject.IndexTable.Indexes.FirstPlayback.HDMV_Title_playback = new HDMV();
                muxerProject.IndexTable.Indexes.FirstPlayback.HDMV_Title_playback.HDMV_type = (byte)IndexFile.FirstPlay.PlaybackType;
                // The object number becomes the movie object id reference, cast to ushort.
                muxerProject.IndexTable.Indexes.FirstPlayback.HDMV_Title_playback.mobj_id_ref = (ushort)IndexFile.FirstPlay.Object;
            }
            if (IndexFile.FirstPlay.ObjectType == ObjectType.JavaObject)
            {
                muxerProject.IndexTable.Indexes.FirstPlayback.FirstPlayback_object_type = 2;
                muxerProject.IndexTable.Indexes.FirstPlayback.BD_J_Title_playback = new Bdjo();
                // The BD-J type is the playback type plus 2, so playback type 0 gives BD-J type 2.
                // The object number is written as a five digit file name, so 12 becomes "00012".
                muxerProject.IndexTable.Indexes.FirstPlayback.BD_J_Title_playback.BD_J_type = (byte)((int)IndexFile.FirstPlay.PlaybackType + 2);
                muxerProject.IndexTable.Indexes.FirstPlayback.BD_J_Title_playback.bdjo_file_name = IndexFile.FirstPlay.Object.ToString("00000");
            }

            if (IndexFile.TopMenu == null)
                IndexFile.TopMenu = new IndexTitle();

            if (IndexFile.TopMenu.ObjectType == ObjectType.MovieObject)
            {
                muxerProject.IndexTable.Indexes.TopMenu.TopMenu_object_type = 1;
                // The top menu uses the read-only HDMV and BD-J types, unlike first play and the
                // titles.
                muxerProject.IndexTable.Indexes.TopMenu.HDMV_Title_playback = new HDMVReadOnlyType();
                muxerProject.IndexTable.Indexes.TopMenu.HDMV_Title_playback.HDMV_type = (byte)IndexFile.TopMenu.PlaybackType;
                muxerProject.IndexTable.Indexes.TopMenu.HDMV_Title_playback.mobj_id_ref = (ushort)IndexFile.TopMenu.Object;
            }
            if (IndexFile.TopMenu.ObjectType == ObjectType.JavaObject)
            {
                muxerProject.IndexTable.Indexes.TopMenu.TopMenu_object_type = 2;
                muxerProject.IndexTable.Indexes.TopMenu.BD_J_Title_playback = new BdjoReadOnlyType();
                muxerProject.IndexTable.Indexes.TopMenu.BD_J_Title_playback.BD_J_type = (byte)((int)IndexFile.TopMenu.PlaybackType + 2);
                muxerProject.IndexTable.Indexes.TopMenu.BD_J_Title_playback.bdjo_file_name = IndexFile.TopMenu.Object.ToString("00000");
            }

            // When Titles is null, Loop_Title keeps its default value and no titles are written.
            if (IndexFile.Titles != null)
            {
                muxerProject.IndexTable.Indexes.Loop_Title = new IndexTableFileIndexesTitle[IndexFile.Titles.Length];

                for (int i = 0; i < IndexFile.Titles.Length; i++)
                {
                    // Each title gets an entry even when its object type matches neither branch,
                    // so the array length always equals Titles.Length. Every entry of Titles must
                    // be non-null here.
                    muxerProject.IndexTable.Indexes.Loop_Title[i] = new IndexTableFileIndexesTitle();

                    if (IndexFile.Titles[i].ObjectType == ObjectType.MovieObject)
                    {
                        muxerProject.IndexTable.Indexes.Loop_Title[i].Title_object_type = 1;
                        muxerProject.IndexTable.Indexes.Loop_Title[i].HDMV_Title_playback = new HDMV();
                        muxerProject.IndexTable.Indexes.Loop_Title[i].HDMV_Title_playback.HDMV_type = (byte)IndexFile.Titles[i].PlaybackType;
                        // The access flag is copied in both branches, so it is only set for movie
                        // and BD-J titles.
                        muxerProject.IndexTable.Indexes.Loop_Title[i].Title_access_type = (byte)IndexFile.Titles[i].AccessFlag;
                        muxerProject.IndexTable.Indexes.Loop_Title[i].HDMV_Title_playback.mobj_id_ref = (ushort)IndexFile.Titles[i].Object;
                    }

                    if (IndexFile.Titles[i].ObjectType == ObjectType.JavaObject)
                    {
                        muxerProject.IndexTable.Indexes.Loop_Title[i].Title_object_type = 2;
                        muxerProject.IndexTable.Indexes.Loop_Title[i].BD_J_Title_playback = new Bdjo();
                        muxerProject.IndexTable.Indexes.Loop_Title[i].BD_J_Title_playback.BD_J_type = (byte)((int)IndexFile.Titles[i].PlaybackType + 2);
                        muxerProject.IndexTable.Indexes.Loop_Title[i].Title_access_type = (byte)IndexFile.Titles[i].AccessFlag;
                        muxerProject.IndexTable.Indexes.Loop_Title[i].BD_J_Title_playback.bdjo_file_name = IndexFile.Titles[i].Object.ToString("00000");
                    }
                }
            }

            // A nonzero disc type adds exactly one extension entry; with disc type 0,
            // ExtensionData is left unset.
            if (muxerProject.Disc_type != 0)
            {
                muxerProject.IndexTable.ExtensionData = new IndexTableFileExtensionData();
                muxerProject.IndexTable.ExtensionData.Entries = new ExtensionDataEntry[1];
                muxerProject.IndexTable.ExtensionData.Entries[0] = new ExtensionDataEntry();
                muxerProject.IndexTable.ExtensionData.Entries[0].ID1 = 0x03;
                muxerProject.IndexTable.ExtensionData.Entries[0].ID2 = 0x01;
                muxerProject.IndexTable.ExtensionData.Entries[0].Disc_Info = new ExtensionDataDisc_Info();
                muxerProject.IndexTable.ExtensionData.Entries[0].Disc_Info.length = 8;
                muxerProject.IndexTable.ExtensionData.Entries[0].Disc_Info.disc_type = (byte)muxerProject.Disc_type;
                muxerProject.IndexTable.ExtensionData.Entries[0].Disc_Info.uhd_content_exist_flag = 0x01;
                muxerProject.IndexTable.ExtensionData.Entries[0].Disc_Info.HDR_content_exist_flags = 0x00;
                // Data is built from Disc_Info only after all of its fields have been set above.
                muxerProject.IndexTable.ExtensionData.Entries[0].Data = muxerProject.IndexTable.ExtensionData.Entries[0].Disc_Info.ToArray();
            }

        }

        /// <summary>
        /// Filles the movieobjects.
        /// </summary>
        /// <param name="MO"></param>
        /// <param name="cmd"></param>
        /// <param name="projectMO"></param>
        /// <param name="logCompilation"></param>
        /// <param name="MOBDID"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void fillMovieObjectVisibleTitle(MovieObjectFileMovieObjectsMovieObject MO, string cmd, MovieObject projectMO, OnLogOutputEvent logCompilation, int MOBDID)
        {
            // Each flag is true only for the named setting: Suspended for resume intention, and
            // Disabled for menu call and title search.
            MO.TerminalInfo.resume_intention_flag = projectMO.ResumeIntention == MOResumeFlags.Suspended;
            MO.TerminalInfo.menu_call_mask = projectMO.MenuCall == MOFlags.Disabled;
            MO.TerminalInfo.title_search_mask = projectMO.TitleSearch == MOFlags.Disabled;

			string returnCommand;
			List<HDMVCompiler.CompileError> errors = null;
			// The compiler returns a flat array with three words per command and reports warnings
			// and errors in one list.
			uint[] hdmv = HDMVCompiler.Compile(cmd, HDMVCompiler.CompilationType.MovieObject, out errors, out returnCommand, GetCompilerNames());
			List<HDMVCompiler.CompileError> compilerErrors = new List<HDMVCompiler.CompileError>();
			// Warnings are logged with the movie object number and the error position. All other
			// entries are kept for the recovery step below.
			for (int i = 0; i < errors.Count; i++)
			{
				if (errors [i].Warning == true)
					logCompilation (0, "Movie Object " + MOBDID.ToString () + ": " + errors [i].Position + ": " + errors [i].Message, 0, 0, 0, false, true);
				else
					compilerErrors.Add (errors [i]);
			}

			// From here on, errors holds only real errors, so a script with only warnings still
			// produces commands.
			errors = compilerErrors;

			if (errors.Count == 0) {
				// Each command takes three words in the order opcode, destination, source. For
				// example, 9 words give 3 commands, and any words beyond a multiple of three are
				// ignored.
				MO.Loop_navigation_command = new MovieObjectFileMovieObjectsMovieObjectCommand[hdmv.Length / 3];
				for (int i = 0; i < hdmv.Length/3; i++) {
					MO.Loop_navigation_command [i] = new MovieObjectFileMovieObjectsMovieObjectCommand ();
					MO.Loop_navigation_command [i].operation_code = hdmv [i * 3];
					MO.Loop_navigation_command [i].destination_operand = hdmv [i * 3 + 1];
					MO.Loop_navigation_command [i].source_operand = hdmv [i * 3 + 2];
				}
			} else {
				
				// Recovery: the script is edited at an error position and compiled again by a
				// recursive call. If no branch leads to a recursive call, Loop_navigation_command
				// stays unset.
				int index = 0;
				string subString = "";
				bool commentary = false;

				for (int i = 0; i < errors.Count; i++) {

					// This error is recognized only by its exact message text.
					if (errors [i].Message == "expected CMDParser.IValueObject, got CMDParser.Call (Call)") {
						if (logCompilation != null)
							logCompilation (HighestLogLevel.Error, Constants.LogError.CMDErrorObject + MOBDID.ToString () + ": " + errors [i].Message + " has been commented", 200, 0, 0, true, false);
						
						// Everything from the error position up to the next ';' is taken, without
						// the ';' itself. If no ';' follows, the rest of the script is taken.
						index = cmd.IndexOf (";", errors [i].Position + 1);
						if (index < 0)
							index = cmd.Length;
						// Turns the end index into a length. With the error at 10 and the next ';'
						// at 25, the 15 characters from 10 to 24 are taken.
						index -= errors [i].Position;
						subString = cmd.Substring (errors [i].Position, index);

						commentary = false;

						// Only text that starts with "//" is removed. Replace removes every
						// occurrence of that text in the script, not only the one at the error
						// position. Otherwise the loop goes on to the next error.
						if (subString.IndexOf ("//") == 0) {
							cmd = cmd.Replace (subString, "");
							commentary = true;
						}
						
						if (commentary) {
							// Compiles the edited script again; the fresh error list has positions
							// that match the edited text.
							fillMovieObjectVisibleTitle (MO, cmd, projectMO, logCompilation, MOBDID);
							return;
						}
					} else {
						
						if (logCompilation != null)
							logCompilation (HighestLogLevel.Error, Constants.LogError.CMDErrorObject + MOBDID.ToString () + ": " + errors [i].Message + ", line has been omitted", 200, 0, 0, true, false);
						
						// The text for any other error is taken the same way as above: from the
						// error position up to, but not including, the next ';'.
						index = cmd.IndexOf (";", errors [i].Position + 1);
						if (index < 0)
							index = cmd.Length;
						index -= errors [i].Position;
						subString = cmd.Substring (errors [i].Position, index);
						
						commentary = false;

						if (subString == "call $w5;") {
							cmd = cmd.Replace (subString, "mov $r1,$r1");
							commentary = true;
						}
						if (subString == "call $w6;") {
							cmd = cmd.Replace (subString, "mov $r0,$r0");
							commentary = true;
						}

						// If neither replacement applied, every occurrence of the taken text in
						// the script becomes "nop;".
						if (!commentary) {
							cmd = cmd.Replace (subString, "nop;");
						}

						// The loop stops after this recursive call, because the later positions
						// in errors still point into the text before the edit. The recursive call
						// handles the remaining errors and fills the commands.
						fillMovieObjectVisibleTitle (MO, cmd, projectMO, logCompilation, MOBDID);
						return;
					}
				}
			}			
        }

        /// <summary>
        /// Fills the movie objects.
        /// </summary>
        /// <param name="muxerProject"></param>
        /// <param name="logCompilation"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void fillMovieObjects(MuxerProject muxerProject, OnLogOutputEvent logCompilation)
        {
			// When the project has no movie objects, the muxer project's MovieObject is left
			// unchanged.
			if (MovieObjects != null) 
			{
				muxerProject.MovieObject = new MovieObjectFile ();
				muxerProject.MovieObject.version_number = ProjectInfo.BDVersion.PadLeft(4, '0');
				muxerProject.MovieObject.MovieObjects = new MovieObjectFileMovieObjects ();
				muxerProject.MovieObject.MovieObjects.Loop_MovieObject = new MovieObjectFileMovieObjectsMovieObject[MovieObjects.Length];
				for (int i = 0; i < MovieObjects.Length; i++) {
					muxerProject.MovieObject.MovieObjects.Loop_MovieObject [i] = new MovieObjectFileMovieObjectsMovieObject ();
					// The array index is passed as the movie object number, so log messages name
					// movie objects by their position in MovieObjects.
					fillMovieObjectVisibleTitle (muxerProject.MovieObject.MovieObjects.Loop_MovieObject [i], MovieObjects [i].Commands, MovieObjects [i], logCompilation, i);
				}
			}
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckUHDBDConstrainsHevc (MuxerProject muxerProject, OnLogOutputEvent logCompilation)
		{
			// Does nothing when there are no clips. Clips without a primary video are skipped, and
			// each primary video file is passed to the HEVC constraints check.
			if (muxerProject.Clips == null)
				return;

			for (int i = 0; i < muxerProject.Clips.Length; i++) {
				if (muxerProject.Clips [i].primary_video != null) {
					BDUHDConstraints.CheckHDVideoFile (muxerProject.Clips [i].primary_video.file_name, logCompilation);
				}
			}			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckUHDBDConstrainsAvc (MuxerProject muxerProject, OnLogOutputEvent logCompilation)
		{
			// Does nothing when there are no clips. Each clip's primary video file is passed to
			// the legacy HD video check.
			if (muxerProject.Clips == null)
				return;

			for (int i = 0; i < muxerProject.Clips.Length; i++) {
				if (muxerProject.Clips [i].primary_video != null) {
					BDUHDConstraints.CheckLegacyHDVideoFile (muxerProject.Clips [i].primary_video.file_name, logCompilation);
				}
			}			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckUHDBDConstrainsM2V_VC1 (MuxerProject muxerProject, OnLogOutputEvent logCompilation)
		{
			// Does nothing when there are no clips. Each clip's primary video file is passed to
			// CheckHDAudioFileInMenu.
			if (muxerProject.Clips == null)
				return;

			for (int i = 0; i < muxerProject.Clips.Length; i++) {
				if (muxerProject.Clips [i].primary_video != null) {
					BDUHDConstraints.CheckHDAudioFileInMenu (muxerProject.Clips [i].primary_video.file_name, logCompilation);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckBDConstrainsM2V (MuxerProject muxerProject, OnLogOutputEvent logCompilation)
		{
			// Does nothing when there are no clips. Each clip's primary video file is passed to
			// the BD constraints check with the flag set to true.
			if (muxerProject.Clips == null)
				return;

			for (int i = 0; i < muxerProject.Clips.Length; i++) {
				if (muxerProject.Clips [i].primary_video != null) {
					BDConstraints.CheckHDVideoFile (muxerProject.Clips [i].primary_video.file_name, true, logCompilation);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void checkPESSubtitles(MuxerProject muxerProject, OnLogOutputEvent logCompilation)
		{
			// Any exception ends the whole check and is logged once, so clips after the failing
			// one are not checked.
			try
			{
				if (muxerProject.Clips == null)
					return;

				for (int i = 0; i < muxerProject.Clips.Length; i++)
				{
					if (muxerProject.Clips[i].primary_video != null)
						if (muxerProject.Clips[i].presentation_graphics != null)
						{
							// The video frame rate is read once per clip and compared with each
							// subtitle stream of that clip.
							int FRMeS = FileUtils.GetMESFrameRate(muxerProject.Clips[i].primary_video.file_name);
							
							for (int j = 0; j < muxerProject.Clips[i].presentation_graphics.Length; j++)
							{
								int FRPES = FileUtils.GetFrameRateIES(muxerProject.Clips[i].presentation_graphics[j].file_name);

								// A frame rate mismatch is only logged as a warning, and the
								// timestamp check below still runs.
								if (FRMeS != FRPES)
									logCompilation(LogComCode.Warning, Constants.LogComMessage.WARN_PESFRAMERATE + ": Elementary stream [" + FRPES +
										"], Transport stream [" + FRMeS + "]: " + Path.GetFileName(muxerProject.Clips[i].primary_video.file_name) + " with " +
										Path.GetFileName(muxerProject.Clips[i].presentation_graphics[j].file_name) + " on clip " + muxerProject.Clips[i].file_index.ToString("00000"), 255, 0, 0, false, true);


								// Both MOM files are loaded: the video one supplies the reference
								// timestamps, and the subtitle one supplies the item offsets and
								// PTS values.
								GraphicMOM mom_v = new GraphicMOM(MESManager.MESManager.GetMOMFileName(muxerProject.Clips[i].primary_video.file_name));
								GraphicMOM mom_pres = new GraphicMOM(MESManager.MESManager.GetMOMFileName(muxerProject.Clips[i].presentation_graphics[j].file_name));
								FileStream fs = new FileStream(muxerProject.Clips[i].presentation_graphics[j].file_name, FileMode.Open, FileAccess.Read);

								for (int k = 0; k < mom_pres.MOMItems.Length; k++)
								{
									// Seeks to the item's offset in the subtitle file and reads
									// its first byte. Only items whose first byte equals 0x16 are
									// checked.
									fs.Position = mom_pres.MOMItems[k].Offset;
									int versionPCS = fs.ReadByte();
									
									if (versionPCS == 0x16)
									{
										// Ticks per frame at the 90 kHz clock, 90000 × divisor ÷
										// multiplier. For example, a divisor of 1 and a multiplier
										// of 25 give 3600 ticks.
										double pts60 = ((double)(90000L * TimeUtils.FrameRateDivisor(FRPES)) / (double)TimeUtils.FrameRateMultiplier(FRPES));
										long PCSTimestamp = (long)Math.Round(mom_pres.MOMItems[k].PTS / pts60);
										long controlTimestamp = mom_v.GetNearestPTS(mom_pres.MOMItems[k].PTS);

										// A subtitle PTS more than 10 ticks away from the nearest
										// video PTS is reported. The break stops at the first such
										// item, so each subtitle file gives at most one warning.
										if (Math.Abs(mom_pres.MOMItems[k].PTS - controlTimestamp) > 10)
										{
											logCompilation(LogComCode.Warning, ": " + Constants.LogComMessage.WARN_PESPTSGRID + mom_pres.MOMItems[k].PTS.ToString()
												+ " with " + Path.GetFileName(muxerProject.Clips[i].presentation_graphics[j].file_name) + " on clip " + muxerProject.Clips[i].file_index.ToString("00000"), 255, 0, 0, false, true);
											break;
										}
									}
							
								}
								// The stream is closed once all items of this subtitle file have
								// been read.
								fs.Close();
								fs = null;
							}
						}
				}
			}
			catch (Exception ex)
			{
				// The message names this method through reflection. NoInlining keeps
				// GetCurrentMethod reporting this method rather than a caller.
				logCompilation(LogComCode.Error, Constants.LogComMessage.ERROR + ": " + MethodBase.GetCurrentMethod().Name + "->" + ex.Message, 255, 0, 0, false, false);

			}
		}

		#endregion
    }
}
