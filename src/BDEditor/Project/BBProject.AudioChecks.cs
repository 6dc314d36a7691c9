/*
 * Helpers of the project class that read per-file MES stream data through MesReader to check clip
 * audio and pick a transport stream recording rate. fillAudioEmpty points an audio item at a
 * stream data file beside the executable and generates its MES file when it is absent. checkAudio
 * tells whether every found audio stream of a Type1 or Type2 clip reads as 192000 Hz with the
 * matched fields. getTSRecordingRate chooses the rate by application type; it may rewrite the clip
 * info rate and replace null audio or video on the clip, logging each case.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace BDEditor.Project
{
	using BDEditor.Constants;
	using BDEditor.Project.Clips;
	using BDEditor.Project.Data;
	using Constants = BDEditor.Constants.Constants;

	public partial class BBProject
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void fillAudioEmpty(ref Muxer.Project.AudioClipItem audio)
		{
			// The path is the executable's directory joined to the constant by plain string
			// concatenation, with no separator added.
			string audioDataFile = Path.GetDirectoryName(Application.ExecutablePath) + Constants.AUDIOSTREAMDATA_FILENAME;
			// The MES file is generated only when it is missing; an existing one is reused as is.
			if (!File.Exists(MESManager.MESManager.GetMESFileName(audioDataFile)))
			{
				MESManager.MESManager.AssignMOM(Path.GetDirectoryName(Application.ExecutablePath) + Constants.RESOURCEFILENAME_MOM, Path.GetDirectoryName(Application.ExecutablePath) + Constants.AUDIOSTREAMDATA_WPROJECT_FILENAME + Constants.TEXT_EXTENSION, audioDataFile);
			}
			audio.file_name = audioDataFile;
			// A block range of 0 to 0 marks the empty audio item.
			audio.start_block = 0U;
			audio.end_block = 0U;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool checkAudio(Clip clip, Muxer.Project.OnLogOutputEvent addLog)
		{
			if (clip != null)
			{
				if (clip.Audio != null)
				{
					if (clip.ApplicationType == ClipApplicationType.Type1 || clip.ApplicationType == ClipApplicationType.Type2)
					{
						// The flag starts true and any failing stream clears it, so a clip with no
						// audio streams yields false.
						bool allHighRate = true;
						if (clip.Audio.Length == 0)
						{
							allHighRate = false;
						}
						for (int i = 0; i < clip.Audio.Length; i++)
						{
							AudioFile audio = this.Assets.GetAudio(clip.Audio[i].LinkDataID);
							// A stream whose asset lookup returns null is skipped and leaves the
							// flag unchanged: one 192000 Hz stream plus one missing asset still
							// gives true.
							if (audio != null)
							{
								Muxer.TransportStream.MesReader mesReader = new Muxer.TransportStream.MesReader(MESManager.MESManager.GetMESFileName(audio.FileName));
								if (mesReader != null)
								{
									// A stream without the LPCM fields (AC-3, DTS, ...) is
									// not 192 kHz LPCM.
									try
									{
										int channelConfig = mesReader.GetInt("channel_configuration");
										int bitsPerSample = mesReader.GetInt("bits_per_sample");
										if (channelConfig == 2 && bitsPerSample == 128)
										{
											int sampleRate = mesReader.GetInt("Sample_rate");
											if (sampleRate != 192000)
											{
												allHighRate = false;
											}
										}
										else
										{
											allHighRate = false;
										}
										mesReader = null;
									}
									catch
									{
										// Any exception from GetInt, such as a missing field,
										// counts as not matching.
										allHighRate = false;
									}
								}
							}
						}
						if (allHighRate)
						{
							// addLog may be null; the result is true either way.
							if (addLog != null)
							{
								addLog(3, LogError.AUDIOWAV64192 + LogError.ERROR + clip.ClipID.ToString(Constants.CLIPID_FORMAT), 200, 0, 0, false, true);
							}
							return true;
						}
					}
				}
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private uint getTSRecordingRate(Clip clip, Muxer.ClipInfo.Clpi clpi, Muxer.Project.OnLogOutputEvent addLog)
		{
			// Type3 at 6000000 returns 1875000 without writing it back into clpi.
			if (clip.ApplicationType == ClipApplicationType.Type3 && clpi.clip_info.TS_recording_rate == 6000000U)
			{
				return 1875000U;
			}
			if (clip.ApplicationType == ClipApplicationType.Type4)
			{
				if (clip.Audio == null)
				{
					// Assigning an empty array changes the clip itself and makes the loop below
					// run zero times.
					clip.Audio = new LangClipStream[0];
					if (addLog != null)
					{
						addLog(3, LogError.AUDIOCLIPTYPE4_2 + LogError.ERROR + clip.ClipID.ToString(Constants.CLIPID_FORMAT), 200, 0, 0, false, true);
					}
				}
				// More than one stream is only logged; the loop still examines them in order.
				if (clip.Audio.Length > 1 && addLog != null)
				{
					addLog(3, LogError.AUDIOCLIPTYPE4 + LogError.ERROR + clip.ClipID.ToString(Constants.CLIPID_FORMAT), 200, 0, 0, false, true);
				}
				for (int i = 0; i < clip.Audio.Length; i++)
				{
					AudioFile audio = this.Assets.GetAudio(clip.Audio[i].LinkDataID);
					if (audio != null)
					{
						Muxer.TransportStream.MesReader mesReader = new Muxer.TransportStream.MesReader(MESManager.MESManager.GetMESFileName(audio.FileName));
						if (mesReader != null)
						{
							try
							{
								int channelConfig = mesReader.GetInt("channel_configuration");
								int bitsPerSample = mesReader.GetInt("bits_per_sample");
								if (channelConfig == 2 && bitsPerSample == 128)
								{
									int sampleRate = mesReader.GetInt("Sample_rate");
									if (sampleRate == 192000)
									{
										// The first found stream matching the fields at 192000 Hz
										// returns the rate unchanged.
										return clpi.clip_info.TS_recording_rate;
									}
								}
								mesReader = null;
							}
							catch
							{
							}
						}
						// Otherwise the first found stream decides: at 6000000 the method returns
						// 250000 even if later streams would match; at other rates the loop moves
						// on.
						if (clpi.clip_info.TS_recording_rate == 6000000U)
						{
							return 250000U;
						}
					}
				}
			}
			// int.Parse throws on a non-numeric BDVersion; UHDType must be 0 through 7 for the
			// rate to be forced to 6000000.
			if (clip.ApplicationType == ClipApplicationType.Type7 && int.Parse(this.ProjectInfo.BDVersion) >= 300 && (this.ProjectInfo.UHDType == 0 || this.ProjectInfo.UHDType == 1 || this.ProjectInfo.UHDType == 2 || this.ProjectInfo.UHDType == 3 || this.ProjectInfo.UHDType == 4 || this.ProjectInfo.UHDType == 5 || this.ProjectInfo.UHDType == 6 || this.ProjectInfo.UHDType == 7))
			{
				clpi.clip_info.TS_recording_rate = 6000000U;
			}
			if (clip.ApplicationType == ClipApplicationType.Type8)
			{
				if (clip.Video == null)
				{
					// The new ClipStream's LinkDataID is looked up just below, and the replacement
					// stays on the clip.
					clip.Video = new ClipStream();
					if (addLog != null)
					{
						addLog(3, LogError.VIDEOCLIPTYPE8 + LogError.ERROR + clip.ClipID.ToString(Constants.CLIPID_FORMAT), 200, 0, 0, false, true);
					}
				}
				VideoFile video = this.Assets.GetVideo(clip.Video.LinkDataID);
				if (video != null)
				{
					Muxer.TransportStream.MesReader videoMesReader = new Muxer.TransportStream.MesReader(MESManager.MESManager.GetMESFileName(video.FileName));
					if (videoMesReader != null)
					{
						try
						{
							long sourceSize = videoMesReader.GetInt("sourcesize");
							videoMesReader = null;
							// A sourcesize of at most 32000000 sets 4000000; a larger size or a
							// read failure leaves the rate as it was.
							if (sourceSize <= 32000000L)
							{
								clpi.clip_info.TS_recording_rate = 4000000U;
							}
						}
						catch
						{
						}
					}
				}
			}
			// Returns the current rate, including any value written above.
			return clpi.clip_info.TS_recording_rate;
		}
	}
}
