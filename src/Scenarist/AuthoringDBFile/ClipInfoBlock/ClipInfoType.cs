/*
 * Holds one clip's authoring record and turns it into a clip-info structure for the muxer.
 * XmlSerializer maps the public fields: XmlAttribute fields become attributes, other fields become
 * child elements, and XmlIgnore fields are runtime-only. SaveToXML builds a new Clpi in
 * muxer_Clip. It makes one ATC sequence holding one STC sequence and one program sequence. It then
 * appends stream entries in a fixed order: video, primary audio, IG, then PG. Each entry's coding
 * info comes from looking up its asset in the project's Asset_Block.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Muxer.ClipInfo;

namespace Scenarist.AuthoringDBFile.ClipInfoBlock
{
	public class ClipInfoType
	{
		/// <summary>
		/// XmlSerializer runs this constructor before filling fields, so MVCMatchingClipInfoId
		/// stays -1 after deserialization because it is XmlIgnore'd.
		/// </summary>
		public ClipInfoType()
		{


			MVCMatchingClipInfoId=-1;
		}
		[XmlAttribute]
		public int ID;
		[XmlAttribute]
		public int BDID;
		[XmlAttribute]
		public bool UpdateFlag;
		[XmlAttribute]
		public bool TSUpdateFlag;
		[XmlAttribute]
		public bool IsUsedContent;
		public string Name;
		public int ParentFolderID;
		public int ApplicationType; //1.01
		public int TSRecordingRate; //1.01
		[XmlIgnore]
		public int MVCMatchingClipInfoId;
		/// <summary>
		/// Only the first loop, primary audio, IG and PG loops are read by SaveToXML. Secondary
		/// audio, secondary video and text streams are kept for serialization only.
		/// </summary>
		public RefPlayItemInfoListType RefPlayItemInfoList;
		public RefSubPlayItemInfoListType RefSubPlayItemInfoList;
		public LoopStreamType Loop_VideoStream;
		public LoopStreamType LoopPrimaryAudioStream;
		public LoopStreamType LoopPGStream;
		public LoopStreamType LoopTextSTStream;
		public LoopStreamType LoopIGStream;
		public LoopStreamType LoopSecondaryAudioStream;
		public LoopStreamType LoopSecondaryVideoStream;
		
		[XmlIgnore]
		public StreamCodingInfo.FrameRate m_frameRate;
		[XmlIgnore]
		public bool m_isDropFrame;
		[XmlIgnore]
		public bool IsValidFrameRate;

		[XmlIgnore]
		public ulong VideoFileTimeStamp;
		[XmlIgnore]
		public bool IsBaseView;
		[XmlIgnore]
		public string DVDTrackName;
		[XmlIgnore]
		public ulong Duration;

		[XmlIgnore]
		public Muxer.ClipInfo.Clpi muxer_Clip;

		/// <summary>
		/// Each call discards the previous muxer_Clip. Every stream entry that has an asset ID
		/// calls a GetAsset lookup on project.Asset_Block, so project and its VideoInfo, AudioInfo,
		/// IGInfo and PGInfo must be non-null.
		/// </summary>
		public void SaveToXML(string fileName,AuthoringDBFile project)
		{
			

            muxer_Clip = new Muxer.ClipInfo.Clpi();

            //IFOのバージョンを設定
            muxer_Clip.version_number = "0200";
			
            //1.01
            //アプリケーション情報
            muxer_Clip.clip_info.application_type = (byte)this.ApplicationType;

            //1.01
            //タイムスタンプのつけ方いろいろ
            muxer_Clip.clip_info.is_ATC_delta = false; //old

            //1.01
            //TS recofing Rate
            muxer_Clip.clip_info.TS_recording_rate = 6000000;//6Mbps

            //1.01
            //ストリームをMuxしたときのソースパケット数
            muxer_Clip.clip_info.number_of_source_packets = 0;

			//まず連続区間で配列をつくる
			Muxer.ClipInfo.ATC_sequence[] seqAtc = new Muxer.ClipInfo.ATC_sequence[0];

			//最初はとりあえず１個
			Array.Resize<Muxer.ClipInfo.ATC_sequence>(ref seqAtc,1);

			//#記述しなかった場合は０になる模様
            for (int i = 0; i < seqAtc.Length; i++)
            {
				// The loop runs once because seqAtc was just resized to length 1.
				seqAtc[i] = new Muxer.ClipInfo.ATC_sequence();
				seqAtc[i].SPN_ATC_start = 0;

				//STCは１個
				Muxer.ClipInfo.STC_sequence[] seqStc = new Muxer.ClipInfo.STC_sequence[0];
                Array.Resize<Muxer.ClipInfo.STC_sequence>(ref seqStc,1);
                for (int j = 0; j < seqStc.Length; j++)
                {
					seqStc[j] = new Muxer.ClipInfo.STC_sequence();
                    //今は とりあえず０x1001にしておく
                    seqStc[j].PCR_PID=0x1001;			
					seqStc[j].SPN_STC_start=0;
					// Start and end begin equal. The video loop below then adds half of each
					// asset's PTS duration to the end value only.
					seqStc[j].presentation_start_time=27000000;
					seqStc[j].presentation_end_time=27000000;
				}
				seqAtc[i].STC_sequences = seqStc;
			}

			muxer_Clip.sequence_info.ATC_sequences = seqAtc;

			//######################program_info
			muxer_Clip.program_info.program_sequences = new Muxer.ClipInfo.program_sequence[seqAtc.Length];
			int program_sequence_Index=0;

			muxer_Clip.program_info.program_sequences[program_sequence_Index] = new Muxer.ClipInfo.program_sequence();

			muxer_Clip.program_info.program_sequences[program_sequence_Index].SPN_program_sequence_start = 0;

			//今は固定
			muxer_Clip.program_info.program_sequences[program_sequence_Index].program_map_PID = 0x100;

			// Counts how many entries earlier sections wrote, so later sections append after them
			// instead of overwriting.
			int stream_index = 0;
			ushort streamPID;

			//# 最初はビデオ
			if(Loop_VideoStream != null && Loop_VideoStream.ClipStreamInfo != null)
			{
				for(int i=0;i<Loop_VideoStream.ClipStreamInfo.Length;i++)
				{
					// The streams array is created on the first video pass, sized to the video
					// count. Later sections grow it with Array.Resize.
					if(i == 0)
						muxer_Clip.program_info.program_sequences[program_sequence_Index].streams = new Muxer.ClipInfo.streams_in_ps[Loop_VideoStream.ClipStreamInfo.Length];
					// With two video entries, stream_index ends at 2, and primary audio starts
					// writing at index 2.
					stream_index++;
					muxer_Clip.program_info.program_sequences[0].streams[i] = new Muxer.ClipInfo.streams_in_ps();
					// Every video entry receives the same PID. Audio, IG and PG entries instead
					// get a base PID plus their loop index.
					muxer_Clip.program_info.program_sequences[program_sequence_Index].streams[i].stream_PID = 0x1011;

					//## ストリーム情報
					Muxer.ClipInfo.StreamCodingInfo sci = new StreamCodingInfo();
					//#VideoAssetInfoの情報を取ってきたほうがよいかも
					sci.isrc = new Muxer.ClipInfo.ISRC();

					sci.isrc.copyright_holder = "000";
					sci.isrc.country_code = "000";
					sci.isrc.recording_number = "000";
					sci.isrc.recording_year = "000";

					//##codec情報を入れる
					sci.stream_coding_type = Muxer.ClipInfo.StreamCodingInfo.StreamCodingType.x02;

					//ビデオストリームの時
					if(sci.stream_coding_type == StreamCodingInfo.StreamCodingType.x02 ||
						sci.stream_coding_type == StreamCodingInfo.StreamCodingType.x1B ||
						sci.stream_coding_type == StreamCodingInfo.StreamCodingType.xEA)
					{
						// An unknown asset ID returns null here. The entry is still written, but
						// with only the ISRC and coding type set, and it adds nothing to the
						// duration.
						AssetBlock.VideoAsset asset = project.Asset_Block.VideoInfo.GetAsset(Loop_VideoStream.ClipStreamInfo[i].StreamAssetID);
						if(asset != null)
						{
							//video_format, frame_rate は StreamCodingInfoにも必要
							sci.video_format = (StreamCodingInfo.VideoFormat)asset.VideoFormat;
							sci.frame_rate = (StreamCodingInfo.FrameRate)asset.FrameRate;
							sci.aspect_ration = (StreamCodingInfo.AspectRatio)asset.AspectRatio;
							sci.cc_flag=false;

							//duration
							muxer_Clip.sequence_info.ATC_sequences[0].STC_sequences[0].presentation_end_time +=(uint)(asset.m_PTSDuration/2);
						}
					}
					//ストリーム情報
					muxer_Clip.program_info.program_sequences[program_sequence_Index].streams[i].stream_coding_info = sci;
				}
			}


			//# PrimaryAudio
			if(LoopPrimaryAudioStream != null && LoopPrimaryAudioStream.ClipStreamInfo != null)
			{
				streamPID = 0x1100;

				Muxer.ClipInfo.streams_in_ps[] ps = muxer_Clip.program_info.program_sequences[program_sequence_Index].streams;
				// Array.Resize copies existing entries into a larger array. When no video was
				// written, ps is null and Resize creates a fresh array.
				Array.Resize<Muxer.ClipInfo.streams_in_ps>(ref ps,stream_index + LoopPrimaryAudioStream.ClipStreamInfo.Length);

				for(int i=0;i<LoopPrimaryAudioStream.ClipStreamInfo.Length;i++)
				{
					ps[i+stream_index] = new Muxer.ClipInfo.streams_in_ps();
					// Audio PIDs count up from the base, so three audio entries get 0x1100, 0x1101
					// and 0x1102.
					ps[i+stream_index].stream_PID = (ushort)(streamPID+ i);

					//## ストリーム情報
					Muxer.ClipInfo.StreamCodingInfo sci = new StreamCodingInfo();
					//#VideoAssetInfoの情報を取ってきたほうがよいかな
					sci.isrc = new Muxer.ClipInfo.ISRC();

					sci.isrc.copyright_holder = "000";
					sci.isrc.country_code = "000";
					sci.isrc.recording_number = "000";
					sci.isrc.recording_year = "000";

					//##codec情報を入れる
					//#音声はコーデック情報が無さそうにみえる
					{
						//１個しかないので使いまわし
						AssetBlock.AudioAsset asset = project.Asset_Block.AudioInfo.GetAsset(LoopPrimaryAudioStream.ClipStreamInfo[i].StreamAssetID);
						//音声の時
						if(asset!=null)
						{
							//ファイル名から判断しているが、codecで分類されるようにしてもらうか、
							//Assetの情報拡張してもらうか
							//wav aiff
							if(System.IO.Path.GetExtension(asset.FileName)== ".wav")
							{
								// The extension match is exact and case-sensitive, so ".WAV" or
								// ".ac3" leaves the coding type unchanged. The block below is then
								// skipped entirely.
								sci.stream_coding_type = StreamCodingInfo.StreamCodingType.x80;
							}
							//dtshd
							if(System.IO.Path.GetExtension(asset.FileName)== ".dtshd")
							{
								sci.stream_coding_type = StreamCodingInfo.StreamCodingType.x81;
							}

                            //eac3 
                            if (System.IO.Path.GetExtension(asset.FileName)== ".eac3")
							{
								sci.stream_coding_type = StreamCodingInfo.StreamCodingType.x82;
							}
                            if (sci.stream_coding_type == StreamCodingInfo.StreamCodingType.x80 ||
                                sci.stream_coding_type == StreamCodingInfo.StreamCodingType.x81 ||
                                sci.stream_coding_type == StreamCodingInfo.StreamCodingType.x82)
                            {
								//AssetBlockの値の取り方は今は直でやる
								//#player向けの値
								if(asset.NumOfChannel>=2)
								{
									// With fewer than two channels, the presentation type keeps
									// the value it was given when the StreamCodingInfo was
									// constructed.
									sci.audio_presentation_type =  StreamCodingInfo.AudioPresentationType.apt3;
								}
                                // sf1 is the fallback. A non-zero asset value replaces it through
                                // a direct enum cast, with no range check.
                                sci.sampling_frequency = Muxer.ClipInfo.StreamCodingInfo.SamplingFrequency.sf1;

                                if (asset.sampling_frequency != 0)
                                {
                                    sci.sampling_frequency = (StreamCodingInfo.SamplingFrequency)asset.sampling_frequency;
                                }
                                if (asset.LanguageCode != null)
                                {
                                    sci.audio_language_code = asset.LanguageCode;
                                }
                                else
                                {
                                    // The placeholder code is written when the asset has no
                                    // language, matching the "000" used for the ISRC fields.
                                    sci.audio_language_code = "000";
                                }

							}
						}
					}
					ps[i+stream_index].stream_coding_info = sci;
				}
				// The resized array is a new object, so it has to be assigned back to the program
				// sequence. Otherwise the appended audio entries would be lost.
				muxer_Clip.program_info.program_sequences[program_sequence_Index].streams = ps;
			}
			
			// Resyncing from the actual array length lets IG append correctly whether or not audio
			// was added. For example, one video and two audio entries put the first IG entry at
			// index 3.
			stream_index = muxer_Clip.program_info.program_sequences[program_sequence_Index].streams.Length;


			//# IG
			if(LoopIGStream != null && LoopIGStream.ClipStreamInfo != null)
			{
				streamPID = 0x1400;

				Muxer.ClipInfo.streams_in_ps[] ps = muxer_Clip.program_info.program_sequences[program_sequence_Index].streams;
				Array.Resize<Muxer.ClipInfo.streams_in_ps>(ref ps,stream_index + LoopIGStream.ClipStreamInfo.Length);

				for(int i=0;i<LoopIGStream.ClipStreamInfo.Length;i++)
				{
					ps[i+stream_index] = new Muxer.ClipInfo.streams_in_ps();
					ps[i+stream_index].stream_PID = (ushort)(streamPID+ i);

					//## ストリーム情報
					Muxer.ClipInfo.StreamCodingInfo sci = new StreamCodingInfo();
					//#VideoAssetInfoの情報を取ってきたほうがよいかな
					sci.isrc = new Muxer.ClipInfo.ISRC();

					sci.isrc.copyright_holder = "000";
					sci.isrc.country_code = "000";
					sci.isrc.recording_number = "000";
					sci.isrc.recording_year = "000";

					//##codec情報を入れる
					AssetBlock.IGAsset asset = project.Asset_Block.IGInfo.GetAsset(LoopIGStream.ClipStreamInfo[i].StreamAssetID);
					if(asset!=null)
					{
						// The coding type is only set when the asset is found. A missing IG asset
						// leaves the entry with default coding type and language.
						sci.stream_coding_type = StreamCodingInfo.StreamCodingType.x91;
							
						if(asset.LanguageCode!=null)
						{
							sci.IG_language_code = asset.LanguageCode;
						}
						else
						{
							sci.IG_language_code = "000";
						}
					}
					ps[i+stream_index].stream_coding_info = sci;
				}
				// This assigns the resized array back, for the same reason as in the audio
				// section.
				muxer_Clip.program_info.program_sequences[program_sequence_Index].streams = ps;
			}

			// This recomputes the append position so PG entries follow the last IG entry.
			stream_index = muxer_Clip.program_info.program_sequences[program_sequence_Index].streams.Length;

			//#PG
			if(LoopPGStream != null && LoopPGStream.ClipStreamInfo != null)
			{
				streamPID = 0x1200;

				Muxer.ClipInfo.streams_in_ps[] ps = muxer_Clip.program_info.program_sequences[program_sequence_Index].streams;
				Array.Resize<Muxer.ClipInfo.streams_in_ps>(ref ps,stream_index + LoopPGStream.ClipStreamInfo.Length);

				for(int i=0;i<LoopPGStream.ClipStreamInfo.Length;i++)
				{
					ps[i+stream_index] = new Muxer.ClipInfo.streams_in_ps();
					ps[i+stream_index].stream_PID = (ushort)(streamPID+ i);

					//## ストリーム情報
					Muxer.ClipInfo.StreamCodingInfo sci = new StreamCodingInfo();
					//#VideoAssetInfoの情報を取ってきたほうがよいかな
					sci.isrc = new Muxer.ClipInfo.ISRC();

					sci.isrc.copyright_holder = "000";
					sci.isrc.country_code = "000";
					sci.isrc.recording_number = "000";
					sci.isrc.recording_year = "000";

					//##codec情報を入れる
					AssetBlock.PGAsset asset = project.Asset_Block.PGInfo.GetAsset(LoopPGStream.ClipStreamInfo[i].StreamAssetID);
					if(asset!=null)
					{
						// As with IG, only a found asset sets the coding type and a language code,
						// using "000" when the asset has none.
						sci.stream_coding_type = StreamCodingInfo.StreamCodingType.x90;
							
						if(asset.LanguageCode!=null)
						{
							sci.PG_language_code = asset.LanguageCode;
						}
						else
						{
							sci.PG_language_code = "000";
						}
					}
					ps[i+stream_index].stream_coding_info = sci;
				}
				// PG is the last section, so after this assignment the streams array holds video,
				// audio, IG and PG entries in that order.
				muxer_Clip.program_info.program_sequences[program_sequence_Index].streams = ps;
			}


		}

	}
}
