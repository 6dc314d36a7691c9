/*
 * Keeps the serialized array of SubPlayItem records and provides appending, lookup and counting
 * over it. Insert appends a record with fixed defaults and, for clips that carry a loop IG stream,
 * takes the OUT time from the project's ClipInfo block. CorrectINTime, CorrectSyncStartPTSTime and
 * SetTimes change only the last element, so they act on the record most recently added by Insert
 * and must be called after it. GetPageBOGNumber walks from SubPlayItems through the project's IG
 * assets and the PGIGTextST epoch, display set, page and BOG blocks, joined by ParentObjectID
 * links.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

using Scenarist.AuthoringDBFile;
using Scenarist.AuthoringDBFile.ClipInfoBlock;

namespace Scenarist.AuthoringDBFile.SubPlayItemBlock
{
    public class SubPlayItem_BlockType
    {
        [XmlElement("SubPlayItem")]
        public SubPlayItemType[] SubPlayItem;		//SubPlayItem block

        //constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SubPlayItem_BlockType()
        {
            // NOP.
        }

        //insert SubPlayItem
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Insert(int ID, int parentSubPath, int clipID, int nameCount, int playListID, int playListBDID, int clipBDID, AuthoringDBFile project)
        {
            //add SubPlayItem
            if (SubPlayItem == null)
            {
                SubPlayItem = new SubPlayItemType[0];
            }
            // The array grows by one on each call, which copies the whole array. The new record
            // goes into the last slot only at the end of the method, after any OUT time
            // adjustment.
            Array.Resize(ref SubPlayItem, SubPlayItem.Length + 1);

            //make SubPlayItem
            SubPlayItemType s = new SubPlayItemType();
            // The ID and parent links are stored as given, with no check against existing records
            // or SubPaths.
            s.ID = ID;
            s.PlayListID = playListID;
            s.PlayListBDID = playListBDID;
            s.ClipBDID = clipBDID;
            s.ParentObjectID = parentSubPath;
            // The name number comes from the caller's nameCount rather than the array length, so
            // names are only unique if callers pass distinct counts.
            s.Name = "SubPlayItem" + nameCount.ToString();
            s.is_multi_Clip_entries = false;				//no multiclip
            s.sp_connection_condition = 1;				//set SP_connection_condition
            s.ref_to_STC_id = 0;						//ref_to_STC_id
            s.clip_info_id_ref = clipID;
            s.SubPlayItem_IN_time = 0;
            // The default OUT time stays one above the IN time unless the loop IG stream branch
            // below replaces it.
            s.SubPlayItem_OUT_time = 1;								//set duration
            s.sync_PlayItem_id = 0;
            s.sync_start_PTS_of_PlayItem = 0;

            //! 2014.06.30 for ECN J-MQ-YB-03-018
            ClipInfoType clip = project.ClipInfo_Block.GetClip(clipID);
            // When no clip is found for clipID, the defaults set above are kept.
            if (clip != null)
            {
                //Loop SubStreamSetting
                if (clip.LoopIGStream != null)
                {
                    //SubPlayItem_OUT_time
                    if (clip.ApplicationType == 5)
                    {

                        // OUT is set to the last tick covered by the first stream's duration. With
                        // IN 0 and a Duration of 900, OUT becomes 899. Only clips with
                        // ApplicationType 5 and a non-null LoopIGStream take this branch.
                        s.SubPlayItem_OUT_time = s.SubPlayItem_IN_time + clip.LoopIGStream.ClipStreamInfo[0].StreamTimeInfo.Duration - 1;
                    }
                }
            }

            SubPlayItem[SubPlayItem.Length - 1] = s;
        }

        //GetSubPlayItem
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SubPlayItemType GetSubPlayItem(int ID)
        {
            if (SubPlayItem == null)
            {
                return null;
            }
            if (SubPlayItem.Length == 0)
            {
                return null;
            }
            // Returns the first record with the ID, so a later duplicate is never returned.
            for (int i = 0; i < SubPlayItem.Length; i++)
            {
                if (SubPlayItem[i].ID == ID)
                {
                    return SubPlayItem[i];
                }
            }

            return null;
        }

        //check IN
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsIn(int clipID)
        {
            // Reports whether any SubPlayItem references the clip, and gives false for a null or
            // empty block.
            if (SubPlayItem == null)
            {
                return false;
            }
            if (SubPlayItem.Length == 0)
            {
                return false;
            }
            // Matches on clip_info_id_ref, which holds the clipID passed to Insert, not on
            // ClipBDID.
            for (int i = 0; i < SubPlayItem.Length; i++)
            {
                if (SubPlayItem[i].clip_info_id_ref == clipID)
                {
                    return true;
                }
            }
            return false;
        }

        //GetSubPlayItemsNumber
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSubPlayItemsNumber(int playListID)
        {
            if (SubPlayItem == null)
            {
                return 0;
            }
            if (SubPlayItem.Length == 0)
            {
                return 0;
            }
            int number = 0;
            // Counts every record carrying this PlayListID, whatever its parent SubPath.
            for (int i = 0; i < SubPlayItem.Length; i++)
            {
                if (SubPlayItem[i].PlayListID == playListID)
                {
                    number++;
                }
            }
            return number;
        }

        //GetPageBOGNumber
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPageBOGNumber(int playListID, AuthoringDBFile project)
        {
            //SubPlayItemBlock
            if (SubPlayItem == null)
            {
                return 0;
            }
            if (SubPlayItem.Length == 0)
            {
                return 0;
            }
            //AssetBlock
            if (project.Asset_Block == null)
            {
                return 0;
            }
            if (project.Asset_Block.IGInfo.IG == null)
            {
                return 0;
            }
            //PGIGTextST
            if (project.PGIGTextST_Block == null)
            {
                return 0;
            }
            if (project.PGIGTextST_Block.IGEpoch_Block.IGEpoch == null)
            {
                return 0;
            }
            if (project.PGIGTextST_Block.IGDisplaySet_Block == null)
            {
                return 0;
            }
            if (project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet == null)
            {
                return 0;
            }
            if (project.PGIGTextST_Block.IGPage_Block == null)
            {
                return 0;
            }
            if (project.PGIGTextST_Block.IGPage_Block.IGPage == null)
            {
                return 0;
            }
            if (project.PGIGTextST_Block.BOG_Block == null)
            {
                return 0;
            }
            if (project.PGIGTextST_Block.BOG_Block.BOG == null)
            {
                return 0;
            }
            int number = 0;
            // The join runs from each SubPlayItem of the playlist to the IG asset whose m_clipID
            // equals its ClipBDID. From there it goes to epochs whose parent is that IG, display
            // sets under each epoch, pages under each display set, and finally BOGs under each
            // page. Every path counts separately, so two SubPlayItems of the playlist with the
            // same ClipBDID count the same BOGs twice.
            for (int i = 0; i < SubPlayItem.Length; i++)
            {
                if (SubPlayItem[i].PlayListID == playListID)
                {
                    for (int j = 0; j < project.Asset_Block.IGInfo.IG.Length; j++)
                    {
                        if (project.Asset_Block.IGInfo.IG[j].m_clipID == SubPlayItem[i].ClipBDID)
                        {
                            for (int k = 0; k < project.PGIGTextST_Block.IGEpoch_Block.IGEpoch.Length; k++)
                            {
                                if (project.PGIGTextST_Block.IGEpoch_Block.IGEpoch[k].ParentObjectID == project.Asset_Block.IGInfo.IG[j].ID)
                                {
                                    for (int l = 0; l < project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet.Length; l++)
                                    {
                                        if (project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet[l].ParentObjectID == project.PGIGTextST_Block.IGEpoch_Block.IGEpoch[k].ID)
                                        {
                                            for (int m = 0; m < project.PGIGTextST_Block.IGPage_Block.IGPage.Length; m++)
                                            {
                                                if (project.PGIGTextST_Block.IGPage_Block.IGPage[m].ParentObjectID == project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet[l].ID)
                                                {
                                                    for (int n = 0; n < project.PGIGTextST_Block.BOG_Block.BOG.Length; n++)
                                                    {
                                                        if (project.PGIGTextST_Block.BOG_Block.BOG[n].ParentObjectID == project.PGIGTextST_Block.IGPage_Block.IGPage[m].ID)
                                                        {
                                                            number++;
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
            }
            return number;
        }

        //CorrectINTime
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CorrectINTime(ulong TimeOffset)
        {
            if (SubPlayItem == null)
            {
                return;
            }
            if (SubPlayItem.Length == 0)
            {
                return;
            }
            // Shifts IN and OUT of the last record by the same offset, which keeps its duration.
            // For example, IN 1000 and OUT 1899 with an offset of 1000 become 0 and 899.
            SubPlayItem[SubPlayItem.Length - 1].SubPlayItem_IN_time = SubPlayItem[SubPlayItem.Length - 1].SubPlayItem_IN_time - TimeOffset;
            SubPlayItem[SubPlayItem.Length - 1].SubPlayItem_OUT_time = SubPlayItem[SubPlayItem.Length - 1].SubPlayItem_OUT_time - TimeOffset;
        }

        //CorrectSyncStartPTSTime
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CorrectSyncStartPTSTime(ulong TimeOffset)
        {
            if (SubPlayItem == null)
            {
                return;
            }
            if (SubPlayItem.Length == 0)
            {
                return;
            }
            //20081222
            if (SubPlayItem[SubPlayItem.Length - 1].sync_start_PTS_of_PlayItem < TimeOffset)
            {
                SubPlayItem[SubPlayItem.Length - 1].sync_start_PTS_of_PlayItem = 0;
            }
            else
            {
                SubPlayItem[SubPlayItem.Length - 1].sync_start_PTS_of_PlayItem = SubPlayItem[SubPlayItem.Length - 1].sync_start_PTS_of_PlayItem - TimeOffset;
            }
        }

        //SetTimes
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTimes(ulong IN_time, ulong OUT_time)
        {
            if (SubPlayItem == null)
            {
                return;
            }
            if (SubPlayItem.Length == 0)
            {
                return;
            }
            // Overwrites both times of the last record directly, replacing any OUT time that
            // Insert took from a loop IG stream.
            SubPlayItem[SubPlayItem.Length - 1].SubPlayItem_IN_time = IN_time;
            SubPlayItem[SubPlayItem.Length - 1].SubPlayItem_OUT_time = OUT_time;
        }
    }
}
