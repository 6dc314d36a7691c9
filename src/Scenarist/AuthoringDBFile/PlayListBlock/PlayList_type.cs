/*
 * Turns one authoring-database playlist record into the muxer's MoviePlayListFileMPLS object, and
 * changes shared muxer state as it goes. GetMuxerData walks PlayItemIDList in order. It resolves
 * each play item and its clip through the project blocks and finds the clip's Clpi in muxerClips;
 * that Clpi's frame rate code decides whether times are rescaled by 1.001. Stream tables come from
 * CreateStreamEntry and CreateStreamAttributes, which read project assets and, for primary audio,
 * Clpi coding info. Sub paths, marks and PiP metadata are built next and index back into that play
 * item order, with sp08 sub paths, SS video streams and PiP data placed in ExtensionData.
 */
using cJxwT5Abi5ieaPFhYb;
using Muxer.ClipInfo;
using Muxer.Playlist;
using Muxer.Project;
using Scenarist.AuthoringDBFile.AssetBlock;
using Scenarist.AuthoringDBFile.ClipInfoBlock;
using Scenarist.AuthoringDBFile.PiPMetadataBlock;
using Scenarist.AuthoringDBFile.PlayItemBlock;
using Scenarist.AuthoringDBFile.PLMarkBlock;
using Scenarist.AuthoringDBFile.SubPathBlock;
using Scenarist.AuthoringDBFile.SubPlayItemBlock;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using static btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9;

namespace Scenarist.AuthoringDBFile.PlayListBlock
{
    /// <summary>
    /// Holds one playlist as it is read from and written to the authoring XML. Public fields
    /// without an XmlAttribute or XmlIgnore mark are serialized as child elements. GetMuxerData is
    /// the public entry point, and the private methods are helpers it calls; it reads the
    /// project-wide blocks through the AuthoringDBFile it is given.
    /// </summary>
    public class PlayList_type
    {
        /// <summary>
        /// Key of this playlist in the authoring database. GetMuxerData passes it to
        /// GetPiPMetadata, which collects every PiP metadata record whose ParentObjectID equals it.
        /// </summary>
        [XmlAttribute]
        public int ID;

        [XmlAttribute]
        public int BDID;

        [XmlAttribute]
        public bool UpdateFlag;

        [XmlAttribute]
        public int PlayListType;

        [XmlAttribute]
        public bool IsUsedContent;

        public string Name;

        public int ParentFolderID;

        /// <summary>
        /// Playlist-level settings. GetMuxerData copies the playback type, playback count,
        /// random-access flag and audio-mix flags into the result's AppInfoPlayList, and resolves
        /// UO_mask_table_id_ref to a mask string through the project's UO mask table block.
        /// </summary>
        public AppInfoPlayListType AppInfoPlayList;

        /// <summary>
        /// Ordered play item IDs. An ID's position here becomes its play item index in the output.
        /// Marks (ref_to_PlayItem_id), sp08 sub play items (sync_PlayItem_id) and PiP headers
        /// (RefToPlayItemId) all look play items up by that index.
        /// </summary>
        public PlayItemIDListType PlayItemIDList;

        /// <summary>
        /// Sub path IDs. When this is null or empty, the output gets no Loop_SubPath array from
        /// this playlist.
        /// </summary>
        public SubPathIDListType SubPathIDList;

        /// <summary>
        /// Mark IDs, resolved through the project's PL_Mark block. A null PL_Mark_id_ref array
        /// means the output gets no mark loop.
        /// </summary>
        public PlayListMarkIDListType PlayListMarkIDList;

        /// <summary>
        /// Because XmlElement is on an array, each ID is written as its own repeated
        /// ExtensionData_id_ref element, with no wrapping element.
        /// </summary>
        [XmlElement("ExtensionData_id_ref")]
        public int[] ExtensionData_id_ref;

        /// <summary>
        /// Excluded from XML serialization, so it never round-trips through the authoring file.
        /// </summary>
        [XmlIgnore]
        public string DVDName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConnectSubPath(int subPathID)
        {
        }

        /// <summary>
        /// Copies the stream entry of one authoring stream record into a muxer stream entry. Only
        /// the reference fields that belong to the entry's type are filled. set1 takes the
        /// main-clip PID. set2 takes the sub-clip PID, the sub path ID and the sub-clip entry ID.
        /// set3 takes the main-clip PID and the sub path ID. Any other type gets only its type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry CreateStreamEntry(PlayItemStreamInfType streamInf)
        {
            MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry entry = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry();
            // The authoring type number is cast straight into the muxer enum, so both sides must
            // use the same numeric values.
            entry.type = (MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry.StreamEntryType)streamInf.StreamEntry.StreamEntryType;
            if (entry.type == MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry.StreamEntryType.set1)
            {
                entry.ref_to_stream_PID_of_mainClip = (ushort)streamInf.StreamEntry.Type1.RefToStreamPIDofMainClip;
            }
            if (entry.type == MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry.StreamEntryType.set2)
            {
                entry.ref_to_stream_PID_of_subClip = (ushort)streamInf.StreamEntry.Type2.RefToStreamPIDofSubClip;
                entry.ref_to_SubPath_id = (byte)streamInf.StreamEntry.Type2.RefToSubPathID;
                entry.ref_to_subClip_entry_id = (byte)streamInf.StreamEntry.Type2.RefToSubClipEntryID;
            }
            if (entry.type == MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry.StreamEntryType.set3)
            {
                entry.ref_to_stream_PID_of_mainClip = (ushort)streamInf.StreamEntry.Type3.RefToStreamPIDofMainClip;
                entry.ref_to_SubPath_id = (byte)streamInf.StreamEntry.Type3.RefToSubPathID;
            }
            return entry;
        }

        /// <summary>
        /// Builds stream attributes, with the branch chosen by streamObjectType. Type 3 reads a
        /// video asset, 4 an audio asset, 5 a PG asset and 6 an IG asset, each looked up by assetID
        /// in the matching project asset list. encodeType is read only in the video branch, which
        /// is why callers pass 0 for the others, and clipCodingInfo is read only in the audio
        /// branch. A type outside 3 to 6 returns attributes with no fields set here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes CreateStreamAttributes(AuthoringDBFile project, int streamObjectType, int assetID, int encodeType, StreamCodingInfo clipCodingInfo)
        {
            MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes attributes = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes();
            // Maps the video encode type to a coding type. 1 gives x02, 2 or 56 gives x1B, 57 or
            // 58 gives x20, and 3 gives xEA. Any other value, such as the 27 that GetMuxerData
            // uses when no video asset is found, leaves stream_coding_type untouched. Format and
            // frame rate are copied only when the asset exists.
            if (streamObjectType == 3)
            {
                if (encodeType == 1)
                {
                    attributes.stream_coding_type = StreamCodingInfo.StreamCodingType.x02;
                }
                if (encodeType == 2 || encodeType == 56)
                {
                    attributes.stream_coding_type = StreamCodingInfo.StreamCodingType.x1B;
                }
                if (encodeType == 58 || encodeType == 57)
                {
                    attributes.stream_coding_type = StreamCodingInfo.StreamCodingType.x20;
                }
                if (encodeType == 3)
                {
                    attributes.stream_coding_type = StreamCodingInfo.StreamCodingType.xEA;
                }
                VideoAsset asset = project.Asset_Block.VideoInfo.GetAsset(assetID);
                if (asset != null)
                {
                    attributes.video_format = (Muxer.ClipInfo.StreamCodingInfo.VideoFormat)asset.VideoFormat;
                    attributes.frame_rate = (Muxer.ClipInfo.StreamCodingInfo.FrameRate)asset.FrameRate;
                }
            }
            if (streamObjectType == 4)
            {
                AudioAsset asset2 = project.Asset_Block.AudioInfo.GetAsset(assetID);
                if (asset2 != null)
                {
                    // The coding type is chosen by comparing the audio file's extension with three
                    // fixed strings from the string table. Path.GetExtension keeps the leading
                    // dot, and == is a case-sensitive ordinal compare. An extension that matches
                    // none of the three leaves the coding type unset, unless clip coding info
                    // replaces it below.
                    if (Path.GetExtension(asset2.FileName) == GXRNFAoi8iN(1492))
                    {
                        attributes.stream_coding_type = StreamCodingInfo.StreamCodingType.x80;
                    }
                    if (Path.GetExtension(asset2.FileName) == GXRNFAoi8iN(994))
                    {
                        attributes.stream_coding_type = StreamCodingInfo.StreamCodingType.x81;
                    }
                    if (Path.GetExtension(asset2.FileName) == GXRNFAoi8iN(1348))
                    {
                        attributes.stream_coding_type = StreamCodingInfo.StreamCodingType.x82;
                    }
                    // Two or more channels set apt3. Any smaller channel count leaves the
                    // presentation type at its default.
                    if (asset2.NumOfChannel >= 2)
                    {
                        attributes.audio_presentation_type = StreamCodingInfo.AudioPresentationType.apt3;
                    }
                    // sf1 is the fallback. A nonzero sampling_frequency on the asset replaces it
                    // by a direct cast, so the asset must hold the muxer enum's numeric value.
                    attributes.sampling_frequency = StreamCodingInfo.SamplingFrequency.sf1;
                    if (asset2.sampling_frequency != 0)
                    {
                        attributes.sampling_frequency = (Muxer.ClipInfo.StreamCodingInfo.SamplingFrequency)asset2.sampling_frequency;
                    }
                    // A missing language code falls back to a fixed string. The same string is
                    // checked later as the sign that the asset had no code of its own.
                    if (asset2.LanguageCode != null)
                    {
                        attributes.audio_language_code = asset2.LanguageCode;
                    }
                    else
                    {
                        attributes.audio_language_code = GXRNFAoi8iN(1904);
                    }
                    // Coding info read from the muxed clip wins over values taken from the asset.
                    // Coding type and presentation type are always replaced by it, but the
                    // language code is taken from it only when the asset had none. For example, an
                    // asset that has its own code keeps it even if the clip carries a different
                    // one.
                    if (clipCodingInfo != null)
                    {
                        attributes.stream_coding_type = clipCodingInfo.stream_coding_type;
                        attributes.audio_presentation_type = clipCodingInfo.audio_presentation_type;
                        if (attributes.audio_language_code == GXRNFAoi8iN(1904))
                        {
                            attributes.audio_language_code = clipCodingInfo.audio_language_code;
                        }
                    }
                }
            }
            // PG and IG get a fixed coding type (x90 and x91) even when the asset lookup fails.
            // Only the language code depends on the asset, using the same fixed fallback string as
            // audio.
            if (streamObjectType == 5)
            {
                attributes.stream_coding_type = StreamCodingInfo.StreamCodingType.x90;
                PGAsset asset3 = project.Asset_Block.PGInfo.GetAsset(assetID);
                if (asset3 != null)
                {
                    if (asset3.LanguageCode != null)
                    {
                        attributes.PG_language_code = asset3.LanguageCode;
                    }
                    else
                    {
                        attributes.PG_language_code = GXRNFAoi8iN(1904);
                    }
                }
            }
            if (streamObjectType == 6)
            {
                attributes.stream_coding_type = StreamCodingInfo.StreamCodingType.x91;
                IGAsset asset4 = project.Asset_Block.IGInfo.GetAsset(assetID);
                if (asset4 != null)
                {
                    if (asset4.LanguageCode != null)
                    {
                        attributes.IG_language_code = asset4.LanguageCode;
                    }
                    else
                    {
                        attributes.IG_language_code = GXRNFAoi8iN(1904);
                    }
                }
            }
            return attributes;
        }

        /// <summary>
        /// Linear search of muxerClips for the Clpi whose file_index equals the clip's BDID,
        /// returning the first match. A null array or no match returns null, which GetFrameRate
        /// turns into frame rate code 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Clpi FindClip(Clpi[] clips, int clipBDID)
        {
            if (clips == null)
            {
                return null;
            }
            for (int h = 0; h < clips.Length; h++)
            {
                if ((int)clips[h].file_index == clipBDID)
                {
                    return clips[h];
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the coding info of the stream with the given PID, searching each program sequence
        /// in order and returning the first match. Missing program info returns null. A sequence
        /// with a null stream array ends the whole search with null instead of moving on to later
        /// sequences. In either null case the caller keeps the asset-derived attributes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private StreamCodingInfo FindStreamCodingInfo(Clpi clip, int streamPID)
        {
            if (clip.program_info == null)
            {
                return null;
            }
            if (clip.program_info.program_sequences == null)
            {
                return null;
            }
            for (int h = 0; h < clip.program_info.program_sequences.Length; h++)
            {
                if (clip.program_info.program_sequences[h].streams == null)
                {
                    return null;
                }
                for (int i = 0; i < clip.program_info.program_sequences[h].streams.Length; i++)
                {
                    if (clip.program_info.program_sequences[h].streams[i].stream_PID == streamPID)
                    {
                        return clip.program_info.program_sequences[h].streams[i].stream_coding_info;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Turns a 16-digit hex string into the 64 UO mask bits, most significant bit first. Digit
        /// i fills bits[4i] to bits[4i+3], with its high bit at the lowest index. For example,
        /// "2000000000000000" has digit 2 = 0010 at position 0, so only bits[2] is set and only
        /// chapter_search_mask comes out true. Null or any other length returns null, and a non-hex
        /// digit makes int.Parse throw FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MoviePlayListFileMPLSAppInfoPlayListUO_mask_table ParseUOMaskTable(string uop)
        {
            if (uop == null)
            {
                return null;
            }
            if (uop.Length != 16)
            {
                return null;
            }
            bool[] bits = new bool[64];
            for (int i = 0; i < 16; i++)
            {
                char[] digit = new char[1];
                uop.CopyTo(i, digit, 0, 1);
                int value = int.Parse(digit[0].ToString(), NumberStyles.HexNumber);
                bits[i * 4 + 3] = ((value & 1) != 0);
                bits[i * 4 + 2] = ((value >> 1 & 1) != 0);
                bits[i * 4 + 1] = ((value >> 2 & 1) != 0);
                bits[i * 4] = ((value >> 3 & 1) != 0);
            }
            // Only some positions are mapped. Bits 0, 1, 6, 9, 22, 32 and 34 through 63 are
            // decoded but do not reach any field of the table.
            return new MoviePlayListFileMPLSAppInfoPlayListUO_mask_table
            {
                chapter_search_mask = bits[2],
                time_search_mask = bits[3],
                skip_to_next_point_mask = bits[4],
                skip_back_to_previous_point_mask = bits[5],
                stop_mask = bits[7],
                pause_on_mask = bits[8],
                still_off_mask = bits[10],
                forward_play_mask = bits[11],
                backward_play_mask = bits[12],
                resume_mask = bits[13],
                move_up_selected_button_mask = bits[14],
                move_down_selected_button_mask = bits[15],
                move_left_selected_button_mask = bits[16],
                move_right_selected_button_mask = bits[17],
                select_button_mask = bits[18],
                activate_button_mask = bits[19],
                select_button_and_activate_mask = bits[20],
                primary_audio_stream_number_change_mask = bits[21],
                angle_number_change_mask = bits[23],
                popup_on_mask = bits[24],
                popup_off_mask = bits[25],
                PG_textST_enable_disable_mask = bits[26],
                PG_textST_stream_number_change_mask = bits[27],
                secondary_video_enable_disable_mask = bits[28],
                secondary_video_stream_number_change_mask = bits[29],
                secondary_audio_enable_disable_mask = bits[30],
                secondary_audio_stream_number_change_mask = bits[31],
                PiP_PG_textST_stream_number_change_mask = bits[33]
            };
        }

        /// <summary>
        /// Returns a frame rate code for the clip. It returns 0 when the clip, its program info or
        /// its program sequences are null or empty. GetMuxerData applies the 1.001 rescale only for
        /// codes 1, 4 and 7.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetFrameRate(Clpi clip)
        {
            if (clip == null)
            {
                return 0;
            }
            if (clip.program_info == null)
            {
                return 0;
            }
            if (clip.program_info.program_sequences == null)
            {
                return 0;
            }
            if (clip.program_info.program_sequences.Length == 0)
            {
                return 0;
            }
            // Looks in the first program sequence only, for PID 4113 (0x1011), and returns that
            // stream's frame-rate code. A clip without that PID, or without coding info for it,
            // yields 0, and 0 disables every 1.001 adjustment.
            for (int i = 0; i < clip.program_info.program_sequences[0].streams.Length; i++)
            {
                if (clip.program_info.program_sequences[0].streams[i].stream_coding_info != null && clip.program_info.program_sequences[0].streams[i].stream_PID == 4113)
                {
                    return (int)clip.program_info.program_sequences[0].streams[i].stream_coding_info.frame_rate;
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds the MPLS object for this playlist in five passes: app info, play items with their
        /// stream tables, sub paths, marks, and then PiP metadata. Besides returning the result, it
        /// changes muxerProject. Clips joined by connection condition 5 lose AllowMuxInThread and
        /// gain ATC delta links, and any sp08 sub path sets two index table flags. int.Parse on
        /// still_mode and mark_type throws FormatException on non-numeric text, and muxerProject
        /// changes made before that point stay in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MoviePlayListFileMPLS GetMuxerData(AuthoringDBFile project, Clpi[] muxerClips, MuxerProject muxerProject)
        {
            MoviePlayListFileMPLS result = default(MoviePlayListFileMPLS);
            result = new MoviePlayListFileMPLS();
            result.version_number = GXRNFAoi8iN(1772);
            result.AppInfoPlayList.PlayList_playback_type = (MoviePlayListFileMPLSAppInfoPlayList.PlayListPlaybackType)AppInfoPlayList.PlayList_playback_type;
            result.AppInfoPlayList.playback_count = (ushort)AppInfoPlayList.playback_count;
            // GetUOP maps the mask ID to its hex string. When it gives null, the result keeps
            // whatever UO_mask_table its constructor set. When the string is not 16 digits,
            // ParseUOMaskTable returns null and that null overwrites the table.
            string uOP = project.UO_mask_table_Block.GetUOP(AppInfoPlayList.UO_mask_table_id_ref);
            if (uOP != null)
            {
                result.AppInfoPlayList.UO_mask_table = ParseUOMaskTable(uOP);
            }
            result.AppInfoPlayList.PlayList_random_access_flag = AppInfoPlayList.PlayList_random_access_flag;
            result.AppInfoPlayList.audio_mix_app_flag = AppInfoPlayList.PlayList_audio_mix_app_flag;
            result.AppInfoPlayList.lossless_may_bypass_mixer_flag = AppInfoPlayList.PlayList_lossless_may_bypass_mixer_flag;
            // The output array is sized once from the ID list, so Loop_PlayItem[i] matches
            // PlayItem_id_ref[i]. The mark and PiP passes rely on that index.
            result.PlayList.Loop_PlayItem = new MoviePlayListFileMPLSPlayListPlayItem[PlayItemIDList.PlayItem_id_ref.Length];
            for (int i = 0; i < PlayItemIDList.PlayItem_id_ref.Length; i++)
            {
                PlayItemType playItem = project.PlayItem_Block.GetPlayItem(PlayItemIDList.PlayItem_id_ref[i]);
                ClipInfoType clip = project.ClipInfo_Block.GetClip(playItem.clip_info_id_ref);
                // clpi stays null when the clip block has no entry. Then frameRateCode is 0, and
                // audio streams get no clip coding info.
                Clpi clpi = null;
                if (clip != null)
                {
                    clpi = FindClip(muxerClips, clip.BDID);
                }
                int frameRateCode = GetFrameRate(clpi);
                result.PlayList.Loop_PlayItem[i] = new MoviePlayListFileMPLSPlayListPlayItem();
                // The file name is the clip's BDID formatted with a fixed format string. Below,
                // the previous item's name is parsed back to a uint with uint.Parse, so this
                // format must keep producing plain digits.
                result.PlayList.Loop_PlayItem[i].Clip_Information_file_name = clip.BDID.ToString(GXRNFAoi8iN(788));
                result.PlayList.Loop_PlayItem[i].is_multi_angle = playItem.is_multi_angle;
                result.PlayList.Loop_PlayItem[i].connection_condition = (ConnectionCondition)playItem.connection_condition;
                result.PlayList.Loop_PlayItem[i].ref_to_STC_id = (byte)playItem.ref_to_STC_id;
                // Connection condition 5 ties this clip to the one before it. Both muxer clips are
                // barred from threaded muxing, and the current clip records the previous clip's
                // file_index in PrevClipBDID without duplicates. The previous clip's info gets a
                // single ATC delta entry naming the current clip, replacing any entries it had.
                // For the first play item only the current clip is changed, since it has no
                // predecessor.
                if (playItem.connection_condition == 5)
                {
                    Muxer.Project.Clip clipM2TSByID = muxerProject.GetClipM2TSByID((uint)clip.BDID);
                    if (clipM2TSByID != null)
                    {
                        clipM2TSByID.AllowMuxInThread = false;
                    }
                    if (i > 0)
                    {
                        Muxer.Project.Clip clipM2TSByID2 = muxerProject.GetClipM2TSByID(uint.Parse(result.PlayList.Loop_PlayItem[i - 1].Clip_Information_file_name));
                        if (clipM2TSByID2 != null)
                        {
                            clipM2TSByID2.AllowMuxInThread = false;
                            if (clipM2TSByID != null)
                            {
                                if (clipM2TSByID.PrevClipBDID == null)
                                {
                                    clipM2TSByID.PrevClipBDID = new List<int>();
                                }
                                if (!clipM2TSByID.PrevClipBDID.Contains((int)clipM2TSByID2.file_index))
                                {
                                    clipM2TSByID.PrevClipBDID.Add((int)clipM2TSByID2.file_index);
                                }
                            }
                        }
                        // The ATC delta goes through GetClipInfoByID, a separate lookup from
                        // GetClipM2TSByID, so either change can happen without the other.
                        Clpi clipInfoByID = muxerProject.GetClipInfoByID(uint.Parse(result.PlayList.Loop_PlayItem[i - 1].Clip_Information_file_name));
                        if (clipInfoByID != null)
                        {
                            clipInfoByID.clip_info.is_ATC_delta = true;
                            clipInfoByID.clip_info.atc_delta_entries = new ATC_delta[1];
                            clipInfoByID.clip_info.atc_delta_entries[0] = new ATC_delta();
                            clipInfoByID.clip_info.atc_delta_entries[0].following_Clip_Information_file_name = result.PlayList.Loop_PlayItem[i].Clip_Information_file_name;
                        }
                    }
                }
                string uOP2 = project.UO_mask_table_Block.GetUOP(playItem.UO_mask_table_id_ref);
                if (uOP2 != null)
                {
                    result.PlayList.Loop_PlayItem[i].UO_mask_table = ParseUOMaskTable(uOP2);
                }
                // Every exported time gets 27000000 added. An authoring time of 0 is written as
                // 27000000, and the 1.001 branch below replaces this value rather than scaling it
                // a second time. The uint addition wraps silently if the source time is close to
                // uint.MaxValue.
                result.PlayList.Loop_PlayItem[i].IN_time = (uint)playItem.IN_time + 27000000u;
                if (frameRateCode == 1 || frameRateCode == 4 || frameRateCode == 7)
                {
                    // Scales a 23.976, 29.97 or 59.94 fps time by 1.001 (90090 / 90000), as marks
                    // are scaled, before adding the 27000000 offset. Example: IN_time 90000 becomes
                    // 180000 / 90000 = 2.0, times 90090 = 180180, halved = 90090, stored as
                    // 27090090. Doubling before the divide and halving after keeps the result on
                    // the half-tick that a direct multiply would reach, and the double-to-ulong
                    // cast truncates any remainder.
                    ulong value = (ulong)((double)((ulong)(playItem.IN_time * 2L) / 90000.0 * 90090.0) / 2.0);
                    result.PlayList.Loop_PlayItem[i].IN_time = (uint)value + 27000000u;
                }
                result.PlayList.Loop_PlayItem[i].OUT_time = (uint)playItem.OUT_time + 27000000u;
                if (frameRateCode == 1 || frameRateCode == 4 || frameRateCode == 7)
                {
                    ulong value2 = (ulong)((double)((ulong)(playItem.OUT_time * 2L) / 90000.0 * 90090.0) / 2.0);
                    result.PlayList.Loop_PlayItem[i].OUT_time = (uint)value2 + 27000000u;
                }
                result.PlayList.Loop_PlayItem[i].PlayItem_random_access_flag = playItem.PlayItem_random_access_flag;
                // still_mode is kept as text and parsed here. Non-numeric text throws
                // FormatException and stops the whole export.
                result.PlayList.Loop_PlayItem[i].still_mode = (MoviePlayListFileMPLSPlayListPlayItem.StillMode)int.Parse(playItem.still_mode);
                result.PlayList.Loop_PlayItem[i].still_time = (ushort)playItem.still_time;
                // Angle entries are written only when the item is multi-angle and has an angle
                // array. Each angle resolves its own clip. An angle whose clip is missing gets a
                // null file name but still keeps its ref_to_STC_id.
                if (result.PlayList.Loop_PlayItem[i].is_multi_angle && playItem.multi_angle_Block.multi_clip_entries.Loop_angle.angles != null)
                {
                    result.PlayList.Loop_PlayItem[i].multi_clip_entries = new MoviePlayListFileMPLSPlayListPlayItemMulti_clip_entries();
                    result.PlayList.Loop_PlayItem[i].multi_clip_entries.is_different_audios = playItem.is_different_audios;
                    result.PlayList.Loop_PlayItem[i].multi_clip_entries.is_seamless_angle_change = playItem.multi_angle_Block.multi_clip_entries.is_seamless_angle_change;
                    result.PlayList.Loop_PlayItem[i].multi_clip_entries.Loop_angle = new MoviePlayListFileMPLSPlayListPlayItemSelect_is_multi_angleMulti_clip_entriesAngle[playItem.multi_angle_Block.multi_clip_entries.Loop_angle.angles.Length];
                    for (int j = 0; j < playItem.multi_angle_Block.multi_clip_entries.Loop_angle.angles.Length; j++)
                    {
                        AngleClipReference angleClipReference = playItem.multi_angle_Block.multi_clip_entries.Loop_angle.angles[j];
                        result.PlayList.Loop_PlayItem[i].multi_clip_entries.Loop_angle[j] = new MoviePlayListFileMPLSPlayListPlayItemSelect_is_multi_angleMulti_clip_entriesAngle();
                        ClipInfoType clip2 = project.ClipInfo_Block.GetClip(angleClipReference.clip_info_id_ref);
                        if (clip2 != null)
                        {
                            result.PlayList.Loop_PlayItem[i].multi_clip_entries.Loop_angle[j].Clip_Information_file_name = clip2.BDID.ToString(GXRNFAoi8iN(788));
                        }
                        else
                        {
                            result.PlayList.Loop_PlayItem[i].multi_clip_entries.Loop_angle[j].Clip_Information_file_name = null;
                        }
                        result.PlayList.Loop_PlayItem[i].multi_clip_entries.Loop_angle[j].ref_to_STC_id = (byte)angleClipReference.ref_to_STC_id;
                    }
                }
                // Primary video streams. The local streamObjectType holds the asset's EncodeType
                // and is passed as encodeType. Its fallback of 27, used when the asset is missing,
                // maps to no coding type.
                if (playItem.STN_table_Block.Loop_VideoStream != null && playItem.STN_table_Block.Loop_VideoStream.PlayItemStreamInf != null)
                {
                    result.PlayList.Loop_PlayItem[i].STN_table.Loop_primary_video_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[playItem.STN_table_Block.Loop_VideoStream.PlayItemStreamInf.Length];
                    for (int k = 0; k < playItem.STN_table_Block.Loop_VideoStream.PlayItemStreamInf.Length; k++)
                    {
                        VideoAsset asset = project.Asset_Block.VideoInfo.GetAsset(playItem.STN_table_Block.Loop_VideoStream.PlayItemStreamInf[k].StreamObjectID);
                        int streamObjectType = 27;
                        if (asset != null)
                        {
                            streamObjectType = asset.EncodeType;
                        }
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_primary_video_stream[k] = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream();
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_primary_video_stream[k].stream_entry = CreateStreamEntry(playItem.STN_table_Block.Loop_VideoStream.PlayItemStreamInf[k]);
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_primary_video_stream[k].stream_attributes = CreateStreamAttributes(project, playItem.STN_table_Block.Loop_VideoStream.PlayItemStreamInf[k].StreamObjectType, playItem.STN_table_Block.Loop_VideoStream.PlayItemStreamInf[k].StreamObjectID, streamObjectType, null);
                    }
                    // SS video streams are read only inside the primary video block. Only assets
                    // with encode type 57 or 58 go to ExtensionData.STNTable, and a missing asset
                    // counts as 58 and is included. The table is resized to i + 1 so that slot i
                    // belongs to play item i, and earlier play items without such streams leave
                    // null slots.
                    if (playItem.STN_table_SS_Block.Loop_VideoStream.PlayItemStreamInf != null)
                    {
                        for (int l = 0; l < playItem.STN_table_SS_Block.Loop_VideoStream.PlayItemStreamInf.Length; l++)
                        {
                            VideoAsset asset2 = project.Asset_Block.VideoInfo.GetAsset(playItem.STN_table_SS_Block.Loop_VideoStream.PlayItemStreamInf[l].StreamObjectID);
                            int streamObjectType2 = 58;
                            if (asset2 != null)
                            {
                                streamObjectType2 = asset2.EncodeType;
                            }
                            if (streamObjectType2 == 57 || streamObjectType2 == 58)
                            {
                                if (result.ExtensionData == null)
                                {
                                    result.ExtensionData = new MoviePlayListFileMPLSExtensionData();
                                }
                                if (result.ExtensionData.STNTable == null)
                                {
                                    result.ExtensionData.STNTable = new STN_table_SS[0];
                                }
                                STN_table_SS[] stnTables = result.ExtensionData.STNTable;
                                Array.Resize(ref stnTables, i + 1);
                                stnTables[i] = new STN_table_SS();
                                result.ExtensionData.STNTable = stnTables;
                                MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[] ssVideoStreams = result.ExtensionData.STNTable[i].Loop_primary_video_stream;
                                if (ssVideoStreams == null)
                                {
                                    ssVideoStreams = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream[0];
                                }
                                // Each qualifying stream appends one entry to the SS primary video
                                // list held in slot i.
                                Array.Resize(ref ssVideoStreams, ssVideoStreams.Length + 1);
                                MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream ssVideoStream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_video_stream();
                                ssVideoStream.stream_entry.type = MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry.StreamEntryType.set2;
                                ssVideoStream.stream_entry = CreateStreamEntry(playItem.STN_table_SS_Block.Loop_VideoStream.PlayItemStreamInf[l]);
                                ssVideoStream.stream_attributes = CreateStreamAttributes(project, playItem.STN_table_SS_Block.Loop_VideoStream.PlayItemStreamInf[l].StreamObjectType, playItem.STN_table_SS_Block.Loop_VideoStream.PlayItemStreamInf[l].StreamObjectID, streamObjectType2, null);
                                ssVideoStreams[ssVideoStreams.Length - 1] = ssVideoStream;
                                result.ExtensionData.STNTable[i].Loop_primary_video_stream = ssVideoStreams;
                            }
                        }
                    }
                }
                // Secondary video follows the primary video pattern, with the same fallback of 27,
                // but has no SS counterpart.
                if (playItem.STN_table_Block.Loop_SecondaryVideoStream.PlayItemStreamInf != null)
                {
                    result.PlayList.Loop_PlayItem[i].STN_table.Loop_secondary_video_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream[playItem.STN_table_Block.Loop_SecondaryVideoStream.PlayItemStreamInf.Length];
                    for (int m = 0; m < playItem.STN_table_Block.Loop_SecondaryVideoStream.PlayItemStreamInf.Length; m++)
                    {
                        VideoAsset asset3 = project.Asset_Block.VideoInfo.GetAsset(playItem.STN_table_Block.Loop_SecondaryVideoStream.PlayItemStreamInf[m].StreamObjectID);
                        int streamObjectType3 = 27;
                        if (asset3 != null)
                        {
                            streamObjectType3 = asset3.EncodeType;
                        }
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_secondary_video_stream[m] = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_video_stream();
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_secondary_video_stream[m].stream_entry = CreateStreamEntry(playItem.STN_table_Block.Loop_SecondaryVideoStream.PlayItemStreamInf[m]);
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_secondary_video_stream[m].stream_attributes = CreateStreamAttributes(project, playItem.STN_table_Block.Loop_SecondaryVideoStream.PlayItemStreamInf[m].StreamObjectType, playItem.STN_table_Block.Loop_SecondaryVideoStream.PlayItemStreamInf[m].StreamObjectID, streamObjectType3, null);
                    }
                }
                // For each primary audio stream, the main-clip PID from the new stream entry is
                // used to find coding info in this play item's Clpi. When found, it overrides the
                // asset-based coding type and presentation type in CreateStreamAttributes.
                // encodeType is 0 because the audio branch ignores it.
                if (playItem.STN_table_Block.Loop_PrimaryAudioStream.PlayItemStreamInf != null)
                {
                    result.PlayList.Loop_PlayItem[i].STN_table.Loop_primary_audio_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream[playItem.STN_table_Block.Loop_PrimaryAudioStream.PlayItemStreamInf.Length];
                    for (int n = 0; n < playItem.STN_table_Block.Loop_PrimaryAudioStream.PlayItemStreamInf.Length; n++)
                    {
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_primary_audio_stream[n] = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePrimary_audio_stream();
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_primary_audio_stream[n].stream_entry = CreateStreamEntry(playItem.STN_table_Block.Loop_PrimaryAudioStream.PlayItemStreamInf[n]);
                        StreamCodingInfo codingInfo = null;
                        if (clpi != null && result.PlayList.Loop_PlayItem[i].STN_table.Loop_primary_audio_stream[n].stream_entry != null)
                        {
                            int stream_PID = result.PlayList.Loop_PlayItem[i].STN_table.Loop_primary_audio_stream[n].stream_entry.ref_to_stream_PID_of_mainClip;
                            codingInfo = FindStreamCodingInfo(clpi, stream_PID);
                        }
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_primary_audio_stream[n].stream_attributes = CreateStreamAttributes(project, playItem.STN_table_Block.Loop_PrimaryAudioStream.PlayItemStreamInf[n].StreamObjectType, playItem.STN_table_Block.Loop_PrimaryAudioStream.PlayItemStreamInf[n].StreamObjectID, 0, codingInfo);
                    }
                }
                // PG streams take their attributes from the PG asset only, and no clip coding info
                // is looked up.
                if (playItem.STN_table_Block.Loop_PG_textSTStream.PlayItemStreamInf != null)
                {
                    result.PlayList.Loop_PlayItem[i].STN_table.Loop_PG_textST_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream[playItem.STN_table_Block.Loop_PG_textSTStream.PlayItemStreamInf.Length];
                    for (int pgIndex = 0; pgIndex < playItem.STN_table_Block.Loop_PG_textSTStream.PlayItemStreamInf.Length; pgIndex++)
                    {
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_PG_textST_stream[pgIndex] = new MoviePlayListFileMPLSPlayListPlayItemSTN_tablePG_textST_stream();
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_PG_textST_stream[pgIndex].stream_entry = CreateStreamEntry(playItem.STN_table_Block.Loop_PG_textSTStream.PlayItemStreamInf[pgIndex]);
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_PG_textST_stream[pgIndex].stream_attributes = CreateStreamAttributes(project, playItem.STN_table_Block.Loop_PG_textSTStream.PlayItemStreamInf[pgIndex].StreamObjectType, playItem.STN_table_Block.Loop_PG_textSTStream.PlayItemStreamInf[pgIndex].StreamObjectID, 0, null);
                    }
                }
                // IG streams are handled the same way as PG, using the IG asset list.
                if (playItem.STN_table_Block.Loop_IGStream.PlayItemStreamInf != null)
                {
                    result.PlayList.Loop_PlayItem[i].STN_table.Loop_IG_stream = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream[playItem.STN_table_Block.Loop_IGStream.PlayItemStreamInf.Length];
                    for (int igIndex = 0; igIndex < playItem.STN_table_Block.Loop_IGStream.PlayItemStreamInf.Length; igIndex++)
                    {
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_IG_stream[igIndex] = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableIG_stream();
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_IG_stream[igIndex].stream_entry = CreateStreamEntry(playItem.STN_table_Block.Loop_IGStream.PlayItemStreamInf[igIndex]);
                        result.PlayList.Loop_PlayItem[i].STN_table.Loop_IG_stream[igIndex].stream_attributes = CreateStreamAttributes(project, playItem.STN_table_Block.Loop_IGStream.PlayItemStreamInf[igIndex].StreamObjectType, playItem.STN_table_Block.Loop_IGStream.PlayItemStreamInf[igIndex].StreamObjectID, 0, null);
                    }
                }
            }
            // Collects the sp08 sub paths moved to ExtensionData, so they can be removed from the
            // main Loop_SubPath afterwards.
            List<MoviePlayListFileMPLSPlayListSubPath> list = new List<MoviePlayListFileMPLSPlayListSubPath>();
            if (SubPathIDList != null && SubPathIDList.SubPath_id_ref != null && SubPathIDList.SubPath_id_ref.Length != 0)
            {
                result.PlayList.Loop_SubPath = new MoviePlayListFileMPLSPlayListSubPath[SubPathIDList.SubPath_id_ref.Length];
                for (int subPathIndex = 0; subPathIndex < SubPathIDList.SubPath_id_ref.Length; subPathIndex++)
                {
                    SubPathType subPath = project.SubPath_Block.GetSubPath(SubPathIDList.SubPath_id_ref[subPathIndex]);
                    if (subPath == null)
                    {
                        // A sub path ID that does not resolve stops the loop. That slot and all
                        // later ones in Loop_SubPath stay null.
                        break;
                    }
                    result.PlayList.Loop_SubPath[subPathIndex] = new MoviePlayListFileMPLSPlayListSubPath();
                    result.PlayList.Loop_SubPath[subPathIndex].SubPath_type = (MoviePlayListFileMPLSPlayListSubPath.SubPath)subPath.SubPath_type;
                    result.PlayList.Loop_SubPath[subPathIndex].is_repeat_SubPath = subPath.is_repeat_SubPath;
                    if (subPath.SubPlayItemIDList.SubPlayItemIDRef != null && subPath.SubPlayItemIDList.SubPlayItemIDRef.Length != 0)
                    {
                        result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem = new MoviePlayListFileMPLSPlayListSubPathSubPlayItem[subPath.SubPlayItemIDList.SubPlayItemIDRef.Length];
                        for (int subPlayItemIndex = 0; subPlayItemIndex < subPath.SubPlayItemIDList.SubPlayItemIDRef.Length; subPlayItemIndex++)
                        {
                            result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex] = new MoviePlayListFileMPLSPlayListSubPathSubPlayItem();
                            SubPlayItemType subPlayItem = project.SubPlayItem_Block.GetSubPlayItem(subPath.SubPlayItemIDList.SubPlayItemIDRef[subPlayItemIndex]);
                            if (subPlayItem == null)
                            {
                                // A sub play item that does not resolve ends this sub path's
                                // items. Its slot already holds an empty object, and later slots
                                // stay null.
                                break;
                            }
                            ClipInfoType clip3 = project.ClipInfo_Block.GetClip(subPlayItem.clip_info_id_ref);
                            // The file name is first taken from the sub play item's own ClipBDID.
                            // It is replaced by the clip block's BDID when the clip reference
                            // resolves.
                            result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].Clip_Information_file_name = subPlayItem.ClipBDID.ToString(GXRNFAoi8iN(788));
                            if (clip3 != null)
                            {
                                result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].Clip_Information_file_name = clip3.BDID.ToString(GXRNFAoi8iN(788));
                            }
                            result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].sp_connection_condition = (ConnectionCondition)subPlayItem.sp_connection_condition;
                            result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].is_multi_Clip_entries = subPlayItem.is_multi_Clip_entries;
                            result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].ref_to_STC_id = (byte)subPlayItem.ref_to_STC_id;
                            // Sub play item times get the 27000000 offset but no 1.001 rescale
                            // here. Only sp08 sub paths are rescaled below, using the frame rate
                            // of the play item they sync to.
                            result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].SubPlayItem_IN_time = (uint)subPlayItem.SubPlayItem_IN_time + 27000000u;
                            result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].SubPlayItem_OUT_time = (uint)subPlayItem.SubPlayItem_OUT_time + 27000000u;
                            result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].sync_PlayItem_id = (ushort)subPlayItem.sync_PlayItem_id;
                            result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].sync_start_PTS_of_PlayItem = (uint)subPlayItem.sync_start_PTS_of_PlayItem;
                            // For sub path types 5 and 7, the sync PTS is replaced by the item's
                            // own offset IN time, so the authored sync_start_PTS_of_PlayItem is
                            // not used.
                            if (subPath.SubPath_type == 5 || subPath.SubPath_type == 7)
                            {
                                result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].sync_start_PTS_of_PlayItem = result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].SubPlayItem_IN_time;
                            }
                            if (result.PlayList.Loop_SubPath[subPathIndex].SubPath_type == MoviePlayListFileMPLSPlayListSubPath.SubPath.sp08)
                            {
                                // sp08 sub-paths also sync at their own IN time. The sync value is
                                // copied again below when IN_time is rescaled by 1.001.
                                result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].sync_start_PTS_of_PlayItem = result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].SubPlayItem_IN_time;
                                // sync_PlayItem_id indexes PlayItemIDList. An index past its end,
                                // or any other exception in this block, falls into the empty
                                // catch, which keeps the unscaled times set above. At a rescaled
                                // rate, IN 90000 becomes 27090090, and sync_start_PTS_of_PlayItem
                                // is copied from it again.
                                try
                                {
                                    PlayItemType playItem2 = project.PlayItem_Block.GetPlayItem(PlayItemIDList.PlayItem_id_ref[subPlayItem.sync_PlayItem_id]);
                                    ClipInfoType clip4 = project.ClipInfo_Block.GetClip(playItem2.clip_info_id_ref);
                                    Clpi clpi2 = null;
                                    if (clip4 != null)
                                    {
                                        clpi2 = FindClip(muxerClips, clip4.BDID);
                                    }
                                    int syncFrameRate = GetFrameRate(clpi2);
                                    if (syncFrameRate == 1 || syncFrameRate == 4 || syncFrameRate == 7)
                                    {
                                        ulong value3 = (ulong)((double)((ulong)(subPlayItem.SubPlayItem_IN_time * 2L) / 90000.0 * 90090.0) / 2.0);
                                        result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].SubPlayItem_IN_time = (uint)value3 + 27000000u;
                                        result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].sync_start_PTS_of_PlayItem = result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].SubPlayItem_IN_time;
                                    }
                                    result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].SubPlayItem_OUT_time = (uint)subPlayItem.SubPlayItem_OUT_time + 27000000u;
                                    if (syncFrameRate == 1 || syncFrameRate == 4 || syncFrameRate == 7)
                                    {
                                        ulong value4 = (ulong)((double)((ulong)(subPlayItem.SubPlayItem_OUT_time * 2L) / 90000.0 * 90090.0) / 2.0);
                                        result.PlayList.Loop_SubPath[subPathIndex].Loop_SubPlayItem[subPlayItemIndex].SubPlayItem_OUT_time = (uint)value4 + 27000000u;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    // An sp08 sub path sets Initial_output_mode_preference and
                    // SS_content_exist_flag to 1 in the shared index table. The same sub path
                    // object is appended to ExtensionData.subPathes and to the removal list.
                    if (result.PlayList.Loop_SubPath[subPathIndex].SubPath_type == MoviePlayListFileMPLSPlayListSubPath.SubPath.sp08)
                    {
                        muxerProject.IndexTable.AppInfoBDMV.Initial_output_mode_preference = 1;
                        muxerProject.IndexTable.AppInfoBDMV.SS_content_exist_flag = 1;
                        if (result.ExtensionData == null)
                        {
                            result.ExtensionData = new MoviePlayListFileMPLSExtensionData();
                        }
                        MoviePlayListFileMPLSPlayListSubPath[] extensionSubPaths = result.ExtensionData.subPathes;
                        if (extensionSubPaths == null)
                        {
                            extensionSubPaths = new MoviePlayListFileMPLSPlayListSubPath[0];
                        }
                        Array.Resize(ref extensionSubPaths, extensionSubPaths.Length + 1);
                        extensionSubPaths[extensionSubPaths.Length - 1] = result.PlayList.Loop_SubPath[subPathIndex];
                        result.ExtensionData.subPathes = extensionSubPaths;
                        list.Add(result.PlayList.Loop_SubPath[subPathIndex]);
                    }
                }
            }
            // Rebuilds Loop_SubPath without the moved sp08 sub paths, comparing by reference and
            // keeping the order of the rest. For example, [A, B(sp08), C] becomes [A, C], with B
            // only in ExtensionData.subPathes. If every sub path was sp08, the main array ends up
            // empty rather than null.
            if (list.Count > 0)
            {
                MoviePlayListFileMPLSPlayListSubPath[] remainingSubPaths = new MoviePlayListFileMPLSPlayListSubPath[0];
                for (int index = 0; index < result.PlayList.Loop_SubPath.Length; index++)
                {
                    if (!list.Exists((MoviePlayListFileMPLSPlayListSubPath element) => (object)element == result.PlayList.Loop_SubPath[index]))
                    {
                        Array.Resize(ref remainingSubPaths, remainingSubPaths.Length + 1);
                        remainingSubPaths[remainingSubPaths.Length - 1] = result.PlayList.Loop_SubPath[index];
                    }
                }
                result.PlayList.Loop_SubPath = remainingSubPaths;
            }
            // Each mark ID is resolved, and its type is parsed from text with int.Parse, which
            // throws on non-numeric text. The time stamp gets the 27000000 offset. The frame rate
            // for rescaling comes from the play item the mark points at, found through
            // PlayItemIDList.
            if (PlayListMarkIDList.PL_Mark_id_ref != null)
            {
                result.PlayListMark.Loop_PL_Mark = new MoviePlayListFileMPLSPlayListMarkPL_Mark[PlayListMarkIDList.PL_Mark_id_ref.Length];
                for (int markIndex = 0; markIndex < PlayListMarkIDList.PL_Mark_id_ref.Length; markIndex++)
                {
                    result.PlayListMark.Loop_PL_Mark[markIndex] = new MoviePlayListFileMPLSPlayListMarkPL_Mark();
                    PL_MarkType pLMark = project.PL_Mark_Block.GetPLMark(PlayListMarkIDList.PL_Mark_id_ref[markIndex]);
                    result.PlayListMark.Loop_PL_Mark[markIndex].mark_type = (MoviePlayListFileMPLSPlayListMarkPL_Mark.MarkType)int.Parse(pLMark.mark_type);
                    result.PlayListMark.Loop_PL_Mark[markIndex].ref_to_PlayItem_id = (ushort)pLMark.ref_to_PlayItem_id;
                    result.PlayListMark.Loop_PL_Mark[markIndex].mark_time_stamp = (uint)pLMark.mark_time_stamp + 27000000u;
                    int markFrameRate = 0;
                    // Any failure while finding that play item's clip is swallowed, including a
                    // ref_to_PlayItem_id past the end of PlayItemIDList. markFrameRate then stays
                    // 0 and the mark stays unscaled.
                    try
                    {
                        PlayItemType playItem3 = project.PlayItem_Block.GetPlayItem(PlayItemIDList.PlayItem_id_ref[pLMark.ref_to_PlayItem_id]);
                        ClipInfoType clip5 = project.ClipInfo_Block.GetClip(playItem3.clip_info_id_ref);
                        Clpi clpi3 = null;
                        if (clip5 != null)
                        {
                            clpi3 = FindClip(muxerClips, clip5.BDID);
                        }
                        markFrameRate = GetFrameRate(clpi3);
                    }
                    catch
                    {
                    }
                    switch (markFrameRate)
                    {
                    case 1:
                    case 4:
                    case 7:
                        {
                            // Applies the same 1.001 scaling as the play item IN/OUT times, for
                            // frame rate codes 1, 4 and 7. Any other code, or a lookup that
                            // failed, leaves the plain offset time from above.
                            ulong value5 = (ulong)((double)((ulong)(pLMark.mark_time_stamp * 2L) / 90000.0 * 90090.0) / 2.0);
                            // For example, mark_time_stamp 45045 doubles to 90090, divided by
                            // 90000 gives 1.001, times 90090 gives 90180.09, and halved gives
                            // 45090.045. That truncates to 45090 and is stored as 27045090.
                            result.PlayListMark.Loop_PL_Mark[markIndex].mark_time_stamp = (uint)value5 + 27000000u;
                            break;
                        }
                    }
                    result.PlayListMark.Loop_PL_Mark[markIndex].entry_ES_PID = (ushort)pLMark.entry_ES_PID;
                    // duration is always written as 0, whatever the authoring mark holds.
                    result.PlayListMark.Loop_PL_Mark[markIndex].duration = 0u;
                }
            }
            // PiP records are matched to this playlist by ID. Once any record exists,
            // ExtensionData and its pip_metadata are created even if no record has headers. Each
            // header becomes one metadata_block_entrie, appended in record order. Each data row
            // becomes one pip_metadata_entrie, and a header without data rows keeps a null entry
            // list.
            PiPMetadataType[] pipMetadata = GetPiPMetadata(ID, project);
            if (pipMetadata != null)
            {
                for (int pipIndex = 0; pipIndex < pipMetadata.Length; pipIndex++)
                {
                    if (result.ExtensionData == null)
                    {
                        result.ExtensionData = new MoviePlayListFileMPLSExtensionData();
                    }
                    if (result.ExtensionData.pip_metadata == null)
                    {
                        result.ExtensionData.pip_metadata = new PipMetadata();
                    }
                    if (result.ExtensionData.pip_metadata.metadata_block_entries == null)
                    {
                        result.ExtensionData.pip_metadata.metadata_block_entries = new metadata_block_entrie[0];
                    }
                    if (pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader != null)
                    {
                        for (int headerIndex = 0; headerIndex < pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader.Length; headerIndex++)
                        {
                            metadata_block_entrie blockEntry = new metadata_block_entrie();
                            blockEntry.is_luma_key = pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[headerIndex].IsLumaKey;
                            blockEntry.pip_timeline_type = (byte)pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[headerIndex].PiPTimeLineType;
                            blockEntry.ref_to_PlayItem_id = (ushort)pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[headerIndex].RefToPlayItemId;
                            blockEntry.ref_to_secondary_video_stream_id = (byte)pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[headerIndex].RefToSecVideoStreamId;
                            blockEntry.trick_playing_flag = pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[headerIndex].TrickPlayingFlag;
                            blockEntry.upper_limit_luma_key = (byte)pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[headerIndex].UpperLimitLumaKey;
                            if (pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[headerIndex].PiPMetadataBlockData != null)
                            {
                                for (int dataIndex = 0; dataIndex < pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[headerIndex].PiPMetadataBlockData.Length; dataIndex++)
                                {
                                    if (blockEntry.pip_metadata_entries == null)
                                    {
                                        blockEntry.pip_metadata_entries = new pip_metadata_entrie[0];
                                    }
                                    pip_metadata_entrie[] pipEntries = blockEntry.pip_metadata_entries;
                                    Array.Resize(ref pipEntries, pipEntries.Length + 1);
                                    pipEntries[pipEntries.Length - 1] = new pip_metadata_entrie();
                                    pipEntries[pipEntries.Length - 1].pip_horizontal_position = (ushort)pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[headerIndex].PiPMetadataBlockData[dataIndex].PiPHorizontalPosition;
                                    // PiP timestamps are stored relative to their play item.
                                    // Adding that play item's exported IN_time gives the same base
                                    // as the main path, including the 27000000 offset and any
                                    // 1.001 scaling. ref_to_PlayItem_id must index an existing
                                    // Loop_PlayItem entry, or this throws.
                                    pipEntries[pipEntries.Length - 1].pip_metadata_time_stamp = (uint)pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[headerIndex].PiPMetadataBlockData[dataIndex].PiPMetadataTimeStamp + result.PlayList.Loop_PlayItem[(int)blockEntry.ref_to_PlayItem_id].IN_time;
                                    pipEntries[pipEntries.Length - 1].pip_scale = (byte)pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[headerIndex].PiPMetadataBlockData[dataIndex].PiPScaleType;
                                    pipEntries[pipEntries.Length - 1].pip_vertical_position = (ushort)pipMetadata[pipIndex].LoopPiPMetadataBlockHeader.PiPMetadataBlockHeader[headerIndex].PiPMetadataBlockData[dataIndex].PiPVerticalPosition;
                                    blockEntry.pip_metadata_entries = pipEntries;
                                }
                            }
                            metadata_block_entrie[] blockEntries = result.ExtensionData.pip_metadata.metadata_block_entries;
                            Array.Resize(ref blockEntries, blockEntries.Length + 1);
                            blockEntries[blockEntries.Length - 1] = blockEntry;
                            result.ExtensionData.pip_metadata.metadata_block_entries = blockEntries;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Scans every PiP metadata record in the project and returns those whose ParentObjectID
        /// equals parentObjectID, in their original order, growing the array by one per match. It
        /// returns null, not an empty array, when the block is missing or nothing matches, and
        /// GetMuxerData checks for that null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PiPMetadataType[] GetPiPMetadata(int parentObjectID, AuthoringDBFile project)
        {
            PiPMetadataType[] array = null;
            if (project.PiPMetadata_Block != null && project.PiPMetadata_Block.PiPMetadata != null)
            {
                for (int i = 0; i < project.PiPMetadata_Block.PiPMetadata.Length; i++)
                {
                    if (project.PiPMetadata_Block.PiPMetadata[i].ParentObjectID == parentObjectID)
                    {
                        if (array == null)
                        {
                            array = new PiPMetadataType[0];
                        }
                        Array.Resize(ref array, array.Length + 1);
                        array[array.Length - 1] = project.PiPMetadata_Block.PiPMetadata[i];
                    }
                }
            }
            return array;
        }

        /// <summary>
        /// The only step is the static call below. Every field keeps its default until the caller
        /// or XML deserialization sets it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayList_type()
        {
            VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
        }
    }
}
