/*
 * Splits an H.264 elementary stream into groups of frames and gives each frame its timing.
 * MakeGOPs reads access units through ReadNextAccessUnit and wraps each one in a FrameNals. It
 * stops before the next frame that carries an SPS, which it holds in the currentFrameNals field so
 * that frame opens the next call's group. It then counts, for each frame, the following frames
 * with layer_id or primary_pic_type of 2 or more, parses every frame with ParseFrame, and derives
 * Dts from a running field counter and Pts from Dts and those counts. fieldCounter, timeOffset,
 * vui and the held frame carry over between calls, so each call continues where the last one
 * stopped.
 */
using System.Collections.Generic;
using Muxer.Utils;
using System.Runtime.CompilerServices;
namespace Muxer.Mom
{
    public partial class Avc : MediaFile
    {
        private partial class video_sequence
        {
            private partial class GOPsMaker
            {
                /// <summary>
                /// The NAL units of one access unit and where it lies in the file, plus the values
                /// MakeGOPs derives from them before parsing.
                /// </summary>
                private class FrameNals
                {

                    /// <summary>
                    /// Filled by ReadNextAccessUnit. MakeGOPs reads element 0 and the last element
                    /// without checking the count, so the list must not be empty.
                    /// </summary>
                    public List<nal_unit> nal_units;

                    public long Offset;

                    public long Length;

                    public bool containSPS;

                    /// <summary>
                    /// The top three bits of the first byte of the first unit's reader buffer, so 0
                    /// to 7. Values 0 and 1 make a frame close the previous run in the NoSHPb
                    /// count.
                    /// </summary>
                    public byte layer_id;

                    /// <summary>
                    /// On a frame with layer_id below 2, and on the group's first frame, this is
                    /// the number of directly following frames with layer_id 2 or more. Those
                    /// followers hold -1.
                    /// </summary>
                    public int NoSHPb;

                    /// <summary>
                    /// True when the last NAL unit has type 10 or 11, which are end of sequence and
                    /// end of stream in H.264.
                    /// </summary>
                    public bool IsEndSequence;

                    [MethodImpl(MethodImplOptions.NoInlining)]
                    public FrameNals()
                    {
                    }
                }

                /// <summary>
                /// Running count of fields across all MakeGOPs calls. ParseFrame also receives it
                /// by reference.
                /// </summary>
                private int fieldCounter;
                /// <summary>
                /// Offset added to every Dts. It grows at the first frame of each call.
                /// </summary>
                private long timeOffset;

                /// <summary>
                /// True when any NAL unit of the frame has type 7, an H.264 sequence parameter set.
                /// An empty list gives false.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private bool IsSPS(FrameNals c)
                {
                    foreach (nal_unit nal_unit in c.nal_units)
                    {
                        if (nal_unit.nal_unit_type == 7)
                        {
                            return true;
                        }
                    }
                    return false;
                }

                /// <summary>
                /// Returns the group's frames with timing filled in and leaves bRes as the last
                /// read set it. When reading throws LastGOPDefective or UeofException, it returns
                /// null with bRes false. Other exceptions propagate.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public frame_info[] MakeGOPs(out bool bRes)
                {
                    frameNalsList = new List<FrameNals>();
                    bRes = false;
                    List<frame_info> firstFrameReflist = new List<frame_info>();
                    // A frame held back by the previous call opens this group.
                    if (this.currentFrameNals != null)
                    {
                        frameNalsList.Add(this.currentFrameNals);
                    }

                    try
                    {
                        // Frames read before the first SPS frame are added. On the first call
                        // nothing is held, so the first frame with an SPS is both added and held,
                        // and reading goes on. The next SPS frame then ends the loop. While
                        // nothing is held, a frame that has an SPS, or is the last one read, stops
                        // the loop at once if it ends a sequence.
                        do
                        {
                            FrameNals currentFrameNals = new FrameNals();
                            bRes = ReadNextAccessUnit(videoFileStream, out currentFrameNals.nal_units, out currentFrameNals.Offset, out currentFrameNals.Length);
                            currentFrameNals.layer_id = (byte)(currentFrameNals.nal_units[0].Reader.buffer[0] >> 5);
                            currentFrameNals.containSPS = IsSPS(currentFrameNals);
                            currentFrameNals.IsEndSequence = (currentFrameNals.nal_units[currentFrameNals.nal_units.Count - 1].nal_unit_type == 10 || currentFrameNals.nal_units[currentFrameNals.nal_units.Count - 1].nal_unit_type == 11);
                            // A frame carrying an SPS is the start of the next GOP once one is
                            // already held. It is kept back in this.currentFrameNals and added at the start
                            // of the next call rather than to this one.
                            if (this.currentFrameNals == null || !currentFrameNals.containSPS)
                            {
                                frameNalsList.Add(currentFrameNals);
                            }

                            // Frames without an SPS keep the loop reading while data remains.
                            if (!currentFrameNals.containSPS && bRes)
                            {
                                continue;
                            }

                            if (this.currentFrameNals == null)
                            {
                                if (currentFrameNals.IsEndSequence)
                                {
                                    break;
                                }

                                this.currentFrameNals = currentFrameNals;
                                // continue jumps to the while test, so when this was the last
                                // successful read the loop still ends.
                                continue;
                            }

                            this.currentFrameNals = currentFrameNals;
                            break;
                        }
                        while (bRes);
                        // Frame 0 starts as the base. Each frame with layer_id below 2 stores the
                        // pending follower count on the previous base and becomes the new base.
                        // For layer_ids 3, 5, 5, 1, 4 the NoSHPb values come out as 2, -1, -1, 1,
                        // -1.
                        int lastBaseIndex = 0;
                        int pendingCount = 0;
                        for (int j = 1; j < frameNalsList.Count; j++)
                        {
                            if (frameNalsList[j].layer_id < 2)
                            {
                                frameNalsList[lastBaseIndex].NoSHPb = pendingCount;
                                lastBaseIndex = j;
                                pendingCount = 0;
                            }
                            else
                            {
                                frameNalsList[j].NoSHPb = -1;
                                pendingCount++;
                            }
                        }

                        frameNalsList[lastBaseIndex].NoSHPb = pendingCount;
                        // When no later base appeared and the first two frames both have layer_id
                        // 7, the first frame is marked as a follower too.
                        if (lastBaseIndex == 0 && frameNalsList.Count > 1 && frameNalsList[0].layer_id == 7 && frameNalsList[1].layer_id == 7)
                        {
                            frameNalsList[lastBaseIndex].NoSHPb = -1;
                        }

                        // The same grouping is repeated on the parsed frames, keyed on
                        // primary_pic_type below 2. Field pictures (pic_struct 1 or 2) count as
                        // half a frame. A base at index 0 followed by frames with pic_struct 1, 2
                        // and 0 gets Fov_fix 2.0.
                        lastBaseIndex = 0;
                        double pendingFrames = 0.0;
                        for (int k = 0; k < frameNalsList.Count; k++)
                        {
                            FrameNals frameNals = frameNalsList[k];
                            // The VUI of the group's first parsed frame is used for the later
                            // frames. The first frame uses whatever vui held before, including a
                            // value from an earlier call.
                            if (firstFrameReflist.Count > 0 && firstFrameReflist[0].Sps != null && firstFrameReflist[0].Sps.vui != null)
                            {
                                vui = firstFrameReflist[0].Sps.vui;
                            }

                            // fieldCounter is the field count before this frame. The frame's own
                            // field count is added after it so the next frame starts past it.
                            int counterBefore = fieldCounter;
                            // ParseFrame takes fieldCounter by reference, so the count is saved
                            // beforehand.
                            frame_info frame_info = ParseFrame(frameNals.nal_units, vui, ref fieldCounter, frameNals.containSPS);
                            frame_info.Size = frameNals.Length;
                            frame_info.StartPosition = frameNals.Offset;
                            frame_info.IsEndSequence = frameNals.IsEndSequence;
                            byte fieldCount = frame_info.GetFieldCount();
                            fieldCounter += fieldCount;
                            frame_info.Dts = timeOffset + counterBefore;
                            frame_info.NoSHPb = frameNals.NoSHPb;
                            // The first frame's count is folded into timeOffset, which shifts Dts
                            // for every later frame.
                            if (k == 0)
                            {
                                timeOffset += counterBefore;
                            }

                            firstFrameReflist.Add(frame_info);
                            if (frame_info.AccessUnitDelimiter.primary_pic_type < 2)
                            {
                                firstFrameReflist[lastBaseIndex].Fov_fix = pendingFrames;
                                lastBaseIndex = k;
                                pendingFrames = 0.0;
                            }
                            else
                            {
                                frame_info.Fov_fix = -1.0;
                                pendingFrames += ((frame_info.pic_struct == 1 || frame_info.pic_struct == 2) ? 0.5 : 1.0);
                            }
                        }

                        firstFrameReflist[lastBaseIndex].Fov_fix = pendingFrames;
                        frame_info[] result = firstFrameReflist.ToArray();
                        // Frames are paired at fixed positions: (0,1), (2,3) and so on. When both
                        // frames of a pair are field pictures and only the second has followers,
                        // the count is split and the first takes the lower half. A second field
                        // with NoSHPb 5 leaves 2 and 3.
                        for (int l = 0; l < result.Length / 2; l++)
                        {
                            if ((result[l * 2].pic_struct == 1 || result[l * 2].pic_struct == 2) && (result[l * 2 + 1].pic_struct == 1 || result[l * 2 + 1].pic_struct == 2) && result[l * 2].NoSHPb == 0 && result[l * 2 + 1].NoSHPb > 0)
                            {
                                result[l * 2].NoSHPb = result[l * 2 + 1].NoSHPb / 2;
                                result[l * 2 + 1].NoSHPb = result[l * 2 + 1].NoSHPb - result[l * 2].NoSHPb;
                            }
                        }

                        // This runs after the pair split so the split counts enter Pts.
                        for (int m = 0; m < result.Length; m++)
                        {
                            // Each follower takes 2 bytes, or 6 when pic_struct is 7 or above,
                            // plus 2 for the frame itself. For example, NoSHPb 4 with pic_struct 7
                            // gives Dts + 26, and -1 gives Dts + 0.
                            result[m].Pts = result[m].Dts + (long)((result[m].NoSHPb * ((result[m].pic_struct >= 7 && result[m].NoSHPb != -1) ? 3 : 1) + 1) * 2);
                        }

                        // Frames with more than two views are taken in pairs. If the first of a
                        // pair has the later PTS, their Pts values are swapped and the first
                        // frame's PtsSwapped is set.
                        bool pairOpen = false;
                        // A frame with primary_pic_type 0 or 1 closes any open pair without
                        // comparing. Pairs therefore form only between consecutive frames of type
                        // 2 or more, each frame joining at most one pair.
                        for (int n = 0; n < result.Length; n++)
                        {
                            if (result[n].AccessUnitDelimiter.primary_pic_type == 0 || result[n].AccessUnitDelimiter.primary_pic_type == 1)
                            {
                                pairOpen = false;
                            }
                            else if (pairOpen)
                            {
                                if (result[n - 1].GetPTS() > result[n].GetPTS())
                                {
                                    long mOMPktPos = result[n - 1].Pts;
                                    result[n - 1].Pts = result[n].Pts;
                                    result[n].Pts = mOMPktPos;
                                    // The flag goes on result[0], the first frame of the group,
                                    // whichever pair was swapped.
                                    result[0].PtsSwapped = true;
                                }

                                pairOpen = false;
                            }
                            else
                            {
                                pairOpen = true;
                            }
                        }

                        return result;
                    }
                    catch (LastGOPDefective)
                    {
                    }
                    catch (UeofException)
                    {
                    }

                    bRes = false;
                    return null;
                }
            }

            /// <summary>
            /// Frame and GOP counters, with a POC base that starts at 1 while the counters start at
            /// 0.
            /// </summary>
            private class BPyrDetection
            {
                public long FrameNum;

                public long GOPNum;

                public long POCBase;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public BPyrDetection()
                {
                    POCBase = 1L;
                }
            }

            /// <summary>
            /// Same signature as MediaFile.OnProgressDelegate. abort is an out parameter, so every
            /// handler must assign it.
            /// </summary>
            public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);
        }

        /// <summary>
        /// Per-item record: SPS presence, primary picture type, size, offset, unsigned dts and pts,
        /// and a closed-GOP flag.
        /// </summary>
        private struct MOMTxtItem
        {
            public bool has_sps;

            public byte primary_pic_type;

            public long size;

            public long offset;

            public ulong dts;

            public ulong pts;

            public bool closed_gop;
        }
    }
}
