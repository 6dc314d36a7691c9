using System;
using System.Xml.Serialization;
using System.Xml;
using System.Windows.Forms;
using Scenarist.AuthoringDBFile.AssetBlock;

namespace Scenarist.AuthoringDBFile.PlayItemBlock
{
    /// <summary>
    /// Type1 stream entry: references only a PID in the main clip.
    /// </summary>
    public class Type1Type
    {
        public int RefToStreamPIDofMainClip;
    }

    /// <summary>
    /// Type2 stream entry: references a sub path, a sub clip entry within it, and a PID in that sub
    /// clip.
    /// </summary>
    public class Type2Type
    {
        public int RefToSubPathID;
        public int RefToSubClipEntryID;
        public int RefToStreamPIDofSubClip;
    }

    /// <summary>
    /// Type3 stream entry: references a sub path together with a PID in the main clip.
    /// </summary>
    public class Type3Type
    {
        public int RefToSubPathID;
        public int RefToStreamPIDofMainClip;
    }

    public class Loop_StreamIDRefArray
    {
       [XmlElement("StreamIDRef")]
       public ushort[] StreamIDRef;
    }

    public class CombInfoSecAudioPriAudioType
    {
        
        public Loop_StreamIDRefArray Loop_StreamIDRef;

        public CombInfoSecAudioPriAudioType()
        {
            Loop_StreamIDRef = new Loop_StreamIDRefArray();            
        }
    }

    public class Loop_StreamType
    {
        [XmlElement("PlayItemStreamInf")]
        public PlayItemStreamInfType[] PlayItemStreamInf;

        //this method gets the new ID given the old one. This is because
        //many streams might have been grouped under just one StreamEntryType1
        //and the ID is no longer the same.
        public int GetNewID(int oldID)
        {
            // -1 means the old id was not found. Callers that cast the result to ushort turn it
            // into 65535.
            if (PlayItemStreamInf == null)
                return -1;

            if (PlayItemStreamInf.Length == 0)
                return -1;

            for(int i=0; i<PlayItemStreamInf.Length; i++)
            {
                // This match only works because InsertLoopStream sets originalID to the stream's
                // position at insertion time. The returned index is the stream's position after
                // reordering.
                if(PlayItemStreamInf[i].originalID == oldID)
                {
                    return i;
                }
            }
            return -1;
        }

    }

    public class Loop_StreamTypeSS
    {
        [XmlElement("MVC_Dep_View_Entry")]
        public PlayItemStreamInfType[] PlayItemStreamInf;

        //this method gets the new ID given the old one. This is because
        //many streams might have been grouped under just one StreamEntryType1
        //and the ID is no longer the same.
        public int GetNewID(int oldID)
        {
            // This works the same way as Loop_StreamType.GetNewID, but over the MVC dependent view
            // entries.
            if (PlayItemStreamInf == null)
                return -1;

            if (PlayItemStreamInf.Length == 0)
                return -1;

            for (int i = 0; i < PlayItemStreamInf.Length; i++)
            {
                if (PlayItemStreamInf[i].originalID == oldID)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    public class STN_table_SS_BlockType
    {
        public Loop_StreamTypeSS Loop_VideoStream;
        public Loop_StreamType Loop_PG_textSTStream;
        public Loop_StreamType Loop_IGStream;

        public STN_table_SS_BlockType()
        {
            Loop_VideoStream = new Loop_StreamTypeSS();
            Loop_PG_textSTStream = new Loop_StreamType();
            Loop_IGStream = new Loop_StreamType();
        }
    }

   

    /// <summary>
    /// This is the class that represents a PlayItem
    /// </summary>
    public class PlayItemType
    {
        #region members
        [XmlAttribute]
        public int ID;
        [XmlAttribute]
        public bool UpdateFlag;
        public string Name;
        public int ParentObjectID;
        public bool is_multi_angle;
        public int connection_condition;
        public int ref_to_STC_id;
        public int clip_info_id_ref;
        public ulong IN_time;
        public ulong OUT_time;
        public int UO_mask_table_id_ref;
        public bool PlayItem_random_access_flag;
        public string still_mode;
        public uint still_time;
        public bool is_different_audios;
        public multi_angle_BlockType multi_angle_Block;
        public STN_table_BlockType STN_table_Block;
        public STN_table_SS_BlockType STN_table_SS_Block;

        [XmlIgnore]
        public int IDinPlayList;
        [XmlIgnore]
        public int PlayListBDID;
        [XmlIgnore]
        public string DVDName;
        #endregion

        #region constructor
        public PlayItemType()
        {
            // Only the SS block is created here. The three loops set below assume STN_table_Block
            // already refers to an instance.
            STN_table_SS_Block = new STN_table_SS_BlockType();
            STN_table_Block.Loop_PG_textSTStream = new Loop_StreamType();
            STN_table_Block.Loop_IGStream = new Loop_StreamType();
            STN_table_Block.Loop_PrimaryAudioStream = new Loop_StreamType();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Fills up a TreeNode with the correct information
        /// </summary>
        /// <param name="node"></param>
        public void ToTree(TreeNode node, AuthoringDBFile project, ref int frame_mode)
        {
            //first create the main node for this item
            TreeNode playItemNode = new TreeNode();
            // The node tree built here has three parts: the play item node holds the main clip,
            // then one node per angle clip, then an expansion data node.
            playItemNode.Text = Name;
            playItemNode.ImageIndex = 6;
            playItemNode.SelectedImageIndex = 6;

            //then get the main ClipOb
            Scenarist.AuthoringDBFile.ClipInfoBlock.ClipInfoType clip = project.ClipInfo_Block.GetClip(clip_info_id_ref);

            if (clip != null)
            {
                TreeNode clipNode = new TreeNode();
                clipNode.Text = clip.Name;
                clipNode.ImageIndex = 5;
                clipNode.SelectedImageIndex = 5;
                playItemNode.Nodes.Add(clipNode);

                // These checks are only about the main clip. Any other frame rate leaves the
                // caller's frame_mode unchanged.
                if (clip.m_frameRate == Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr25)
                {
                    frame_mode = 3;
                }
                if (clip.m_frameRate == Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr29_97)
                {
                    frame_mode = 4;
                }

            }

            //then get the angles
            if (multi_angle_Block.multi_clip_entries.Loop_angle.angles != null)
            {
                if (multi_angle_Block.multi_clip_entries.Loop_angle.angles.Length != 0)
                {
                    for (int i = 0; i < multi_angle_Block.multi_clip_entries.Loop_angle.angles.Length; i++)
                    {
                        // This reuses the clip variable, so the main clip is no longer available
                        // after this loop. Angles whose clip id is unknown are skipped.
                        clip = project.ClipInfo_Block.GetClip(multi_angle_Block.multi_clip_entries.Loop_angle.angles[i].clip_info_id_ref);

                        if (clip != null)
                        {
                            TreeNode angleNode = new TreeNode();
                            angleNode.Text = clip.Name;
                            angleNode.ImageIndex = 5;
                            angleNode.SelectedImageIndex = 5;
                            playItemNode.Nodes.Add(angleNode);
                        }
                    }
                }
            }

            //finally, add the expansion data
            TreeNode extensionList = new TreeNode();
            extensionList.Text = "Expansion Data";
            extensionList.ImageIndex = 3;
            extensionList.SelectedImageIndex = 3;
            playItemNode.Nodes.Add(extensionList);


            //at last add the PlayItem to main tree node
            node.Nodes.Add(playItemNode);
        }
        #endregion
    }

    /// <summary>
    /// Holds all play items of the project. Methods that act on "the last item" assume the newest
    /// item is appended at the end.
    /// </summary>
    public class PlayItem_BlockType 
    {
        #region members
        [XmlElement("PlayItem")]
        public PlayItemType[] PlayItem;
        #endregion

        #region public methods
        /// <summary>
        /// Determines whether a certain clip is included in the playitem block or not
        /// It included angles clips
        /// </summary>
        /// <param name="clipID"></param>
        /// <returns></returns>
        public bool IsIn(int clipID)
        {
            //if the array is empty return false
            if (PlayItem == null)
                return false;

            if (PlayItem.Length == 0)
                return false;

            //iterate teh array
            for (int i = 0; i < PlayItem.Length; i++)
            {
                //return true if the clip is inside the playitem
                if (PlayItem[i].clip_info_id_ref == clipID)
                {
                    // The main clip counts as a match even when the item is not multi-angle.
                    return true;
                }

                //return true if the clip is inside the playitem
                if(PlayItem[i].is_multi_angle)
                {
                    // Angle clips are only searched when is_multi_angle is set. Angles stored on
                    // an item whose flag is false are ignored.
                    if (PlayItem[i].multi_angle_Block.multi_clip_entries.Loop_angle.angles != null)
                    for(int k=0; k<PlayItem[i].multi_angle_Block.multi_clip_entries.Loop_angle.angles.Length; k++)
                    {
                        if(PlayItem[i].multi_angle_Block.multi_clip_entries.Loop_angle.angles[k].clip_info_id_ref == clipID)
                        {
                            return true;
                        }
                    }

                }

            }
            return false;
        }

        /// <summary>
        /// Returns the PlayItem with a selected DVD name or null if it doesn't exist
        /// </summary>
        /// <param name="DVDName"></param>
        /// <returns></returns>
        public PlayItemType GetPlayItemByDVDName(string DVDName)
        {
            if (PlayItem == null)
                return null;

            if (PlayItem.Length == 0)
                return null;

            for (int i = 0; i < PlayItem.Length; i++)
            {
                // Returns the first match by string equality. Duplicate DVD names make later items
                // unreachable.
                if (PlayItem[i].DVDName == DVDName)
                {
                    return PlayItem[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Corrects the Loop_StreamType2 entries of the main clip. This fixes
        /// the problem with the special SS title that contains repeated entries.
        /// </summary>
        private void FixPIP_SpecialSS(Loop_StreamType streamType2, Loop_Stream_SecVideo streamType3)
        {
            //if main is empty, return
            if (streamType2 == null)
                return;

            // If the main list or the PiP list is missing or empty, nothing is reordered and no
            // references change.
            if (streamType2.PlayItemStreamInf == null)
                return;

            if (streamType2.PlayItemStreamInf.Length == 0)
                return;

            //if the pip is empty, return
            if (streamType3.PlayItemStreamInf == null)
                return;

            if (streamType3.PlayItemStreamInf.Length == 0)
                return;




            //Here we do the fixing

            //1 first move all the streams with stream type1 to the top of the array
            PlayItemStreamInfType[] interLeaverArray = new PlayItemStreamInfType[0];

            // Resulting order: all type 1 entries first, then main entries referenced by PiP
            // entries, then the rest, each group in its original order. The wasMoved flag stops an
            // entry from being added twice.
            for (int i = 0; i < streamType2.PlayItemStreamInf.Length; i++)
            {
                // For example, main is [A(type 2), B(type 1), C(type 2)] and one PiP references
                // index 2. The new order is [B, C, A], so C moves from position 2 to position 1.
                if (streamType2.PlayItemStreamInf[i].StreamEntry.StreamEntryType == 1)
                {
                    System.Array.Resize<PlayItemStreamInfType>(ref interLeaverArray, interLeaverArray.Length + 1);
                    interLeaverArray[interLeaverArray.Length - 1] = streamType2.PlayItemStreamInf[i];
                    streamType2.PlayItemStreamInf[i].wasMoved = true;
                }
            }

            //now move all the elements inside the pip array that are inside teh main array at the end of the interLeaverArray
            for (int i = 0; i < streamType3.PlayItemStreamInf.Length; i++)
            {
                // PiP entries without a combination reference list add nothing to the middle
                // group.
                if (streamType3.PlayItemStreamInf[i].CombInfoSecVideoPGTextSTForPiP != null)
                if (streamType3.PlayItemStreamInf[i].CombInfoSecVideoPGTextSTForPiP.Loop_StreamIDRef != null)
                if (streamType3.PlayItemStreamInf[i].CombInfoSecVideoPGTextSTForPiP.Loop_StreamIDRef.StreamIDRef != null)
                    for (int j = 0; j < streamType3.PlayItemStreamInf[i].CombInfoSecVideoPGTextSTForPiP.Loop_StreamIDRef.StreamIDRef.Length; j++)
                    {
                        //get the index of the referenced stream
                        int index = streamType3.PlayItemStreamInf[i].CombInfoSecVideoPGTextSTForPiP.Loop_StreamIDRef.StreamIDRef[j];
                        //resize the array
                        if (index < streamType2.PlayItemStreamInf.Length)
                        {
                            // Indices past the end of the main array are ignored here. In the
                            // remap below they become 65535 because GetNewID returns -1.
                            if (!streamType2.PlayItemStreamInf[index].wasMoved)
                            {
                                //move the stream
                                System.Array.Resize<PlayItemStreamInfType>(ref interLeaverArray, interLeaverArray.Length + 1);
                                interLeaverArray[interLeaverArray.Length - 1] = streamType2.PlayItemStreamInf[index];
                                streamType2.PlayItemStreamInf[index].wasMoved = true;
                            }
                        }
                    }
            }


            //now move the remaining elements in the main array
            for (int i = 0; i < streamType2.PlayItemStreamInf.Length; i++)
            {
                // After this pass every main entry has been placed exactly once, so the new array
                // has the same length as the old one.
                if (!streamType2.PlayItemStreamInf[i].wasMoved)
                {
                    System.Array.Resize<PlayItemStreamInfType>(ref interLeaverArray, interLeaverArray.Length + 1);
                    interLeaverArray[interLeaverArray.Length - 1] = streamType2.PlayItemStreamInf[i];
                    streamType2.PlayItemStreamInf[i].wasMoved = true;
                }
            }

            //now for the final adjustement, set the main array
            streamType2.PlayItemStreamInf = interLeaverArray;

            //the last step - correct the PIP references to the main array elements
            for (int i = 0; i < streamType3.PlayItemStreamInf.Length; i++)
            {
                if (streamType3.PlayItemStreamInf[i].CombInfoSecVideoPGTextSTForPiP != null)
                if (streamType3.PlayItemStreamInf[i].CombInfoSecVideoPGTextSTForPiP.Loop_StreamIDRef != null)
                if (streamType3.PlayItemStreamInf[i].CombInfoSecVideoPGTextSTForPiP.Loop_StreamIDRef.StreamIDRef != null)
                {
                    //for each reference in the array, find the new array position of the stream
                    for (int k = 0; k < streamType3.PlayItemStreamInf[i].CombInfoSecVideoPGTextSTForPiP.Loop_StreamIDRef.StreamIDRef.Length; k++)
                    {
                        // The old position is looked up through originalID. This matches only
                        // while originalID still equals the stream's position before reordering.
                        int index = streamType3.PlayItemStreamInf[i].CombInfoSecVideoPGTextSTForPiP.Loop_StreamIDRef.StreamIDRef[k];
                        // In the example above, reference 2 becomes 1. Because wasMoved stays set,
                        // a second run on the same arrays would move nothing.
                        streamType3.PlayItemStreamInf[i].CombInfoSecVideoPGTextSTForPiP.Loop_StreamIDRef.StreamIDRef[k] = (ushort)streamType2.GetNewID(index);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an item to the playitem array and makes it multi angle
        /// </summary>
        /// <param name="ID"></param>
        public void AddAngle(int ref_to_STC_id, int clipID)
        {
            //if the array is empty return
            if (PlayItem == null)
                return;

            // Angles are always added to the last play item. With no items this does nothing.
            if (PlayItem.Length == 0)
                return;

            //if the item is empty, return 
            if (PlayItem[PlayItem.Length - 1] == null)
                return;

            //set the selected item flag to multi angle
            PlayItem[PlayItem.Length - 1].is_multi_angle = true;

            // is_multi_angle is set even when this is the first angle added.
            if (PlayItem[PlayItem.Length - 1].multi_angle_Block.multi_clip_entries.Loop_angle.angles == null)
            {
                PlayItem[PlayItem.Length - 1].multi_angle_Block.multi_clip_entries.Loop_angle.angles = new AngleClipReference[0];
            }

            //resize the array to insert the new item
            int size = PlayItem[PlayItem.Length - 1].multi_angle_Block.multi_clip_entries.Loop_angle.angles.Length;
            // Array.Resize creates the new slot holding null if AngleClipReference is a class. The
            // assignments below then need an instance in that slot.
            System.Array.Resize<AngleClipReference>(ref PlayItem[PlayItem.Length - 1].multi_angle_Block.multi_clip_entries.Loop_angle.angles, size + 1);

            //add the new item

            PlayItem[PlayItem.Length - 1].multi_angle_Block.multi_clip_entries.Loop_angle.angles[size].ref_to_STC_id = ref_to_STC_id;
            // Angles are appended, so their order matches the order of AddAngle calls.
            PlayItem[PlayItem.Length - 1].multi_angle_Block.multi_clip_entries.Loop_angle.angles[size].clip_info_id_ref = clipID;
        }

        /// <summary>
        /// Inserts an item into the last array of the last PlayItemItem
        /// </summary>
        /// <param name="parentPlayItem"></param>
        /// <param name="streamType"></param>
        /// <param name="clipObjectID"></param>
        /// <param name="objectID"></param>
        public void InsertLoopStream(int parentPlayItem, int streamType, int clipObjectID, int objectID, ref Loop_StreamType loopStreams, PGAsset pgAsset,int PID)
        {

            //if the stream is null, create a streamarray
            if (loopStreams == null)
            {
                // loopStreams is passed by ref so that a loop created here replaces the caller's
                // null field.
                loopStreams = new Loop_StreamType();
            }

            if (loopStreams.PlayItemStreamInf == null)
            {
                loopStreams.PlayItemStreamInf = new PlayItemStreamInfType[0];
            }

            //resize the array to make room for the new stream

            System.Array.Resize<PlayItemStreamInfType>(ref loopStreams.PlayItemStreamInf, loopStreams.PlayItemStreamInf.Length + 1);

            //Now compose the stream.

            PlayItemStreamInfType stream = new PlayItemStreamInfType();

            //first set the main entries for the stream

            stream.originalID = loopStreams.PlayItemStreamInf.Length - 1;
            // originalID records the position at insertion. GetNewID and FixPIP_SpecialSS depend
            // on this value to remap references after reordering.
            stream.wasMoved = false;
            stream.ParentObjectID = parentPlayItem;
            stream.StreamParentClipID = clipObjectID;
            stream.StreamObjectType = streamType;
            stream.StreamObjectID = objectID;

            // PG streams are always added as type 1 entries, pointing at a PID of the main clip.
            // The pgAsset argument is not read.
            stream.StreamEntry.StreamEntryType = 1;
            //then set the stream depending on the type
            if (stream.StreamEntry.StreamEntryType == 1)
            {
                stream.StreamEntry.Type1 = new Type1Type();
                stream.StreamEntry.Type1.RefToStreamPIDofMainClip = PID;
            }

            //and finally add the stream to the selected array
            loopStreams.PlayItemStreamInf[loopStreams.PlayItemStreamInf.Length - 1] = stream;
        }

        /// <summary>
        /// This overload is the same as the PG one, but for IG assets. The igAsset argument is not
        /// read.
        /// </summary>
        public void InsertLoopStream(int parentPlayItem, int streamType, int clipObjectID, int objectID, ref Loop_StreamType loopStreams, IGAsset igAsset, int PID)
        {
            //if the stream is null, create a streamarray
            if (loopStreams == null)
            {
                loopStreams = new Loop_StreamType();
            }

            if (loopStreams.PlayItemStreamInf == null)
            {
                loopStreams.PlayItemStreamInf = new PlayItemStreamInfType[0];
            }

            //resize the array to make room for the new stream

            System.Array.Resize<PlayItemStreamInfType>(ref loopStreams.PlayItemStreamInf, loopStreams.PlayItemStreamInf.Length + 1);

            //Now compose the stream.

            PlayItemStreamInfType stream = new PlayItemStreamInfType();

            //first set the main entries for the stream

            stream.originalID = loopStreams.PlayItemStreamInf.Length - 1;
            stream.wasMoved = false;
            stream.ParentObjectID = parentPlayItem;
            stream.StreamParentClipID = clipObjectID;
            stream.StreamObjectType = streamType;
            stream.StreamObjectID = objectID;

            // Type 1 entries are the ones FixPIP_SpecialSS moves to the front of the main array.
            stream.StreamEntry.StreamEntryType = 1;
            //then set the stream depending on the type
            if (stream.StreamEntry.StreamEntryType == 1)
            {
                stream.StreamEntry.Type1 = new Type1Type();
                stream.StreamEntry.Type1.RefToStreamPIDofMainClip = PID;
            }

            //and finally add the stream to the selected array
            loopStreams.PlayItemStreamInf[loopStreams.PlayItemStreamInf.Length - 1] = stream;
        }

        /// <summary>
        /// This adds an IG stream as a type 2 entry. The PID refers to the sub clip, and the sub
        /// path and sub clip entry are both fixed at 0.
        /// </summary>
        public void InsertLoopStreamType2(int parentPlayItem, int streamType, int clipObjectID, int objectID, ref Loop_StreamType loopStreams, IGAsset igAsset, int PID)
        {
            //if the stream is null, create a streamarray
            if (loopStreams == null)
            {
                loopStreams = new Loop_StreamType();
            }

            if (loopStreams.PlayItemStreamInf == null)
            {
                loopStreams.PlayItemStreamInf = new PlayItemStreamInfType[0];
            }

            //resize the array to make room for the new stream

            System.Array.Resize<PlayItemStreamInfType>(ref loopStreams.PlayItemStreamInf, loopStreams.PlayItemStreamInf.Length + 1);

            //Now compose the stream.

            PlayItemStreamInfType stream = new PlayItemStreamInfType();

            //first set the main entries for the stream

            stream.originalID = loopStreams.PlayItemStreamInf.Length - 1;
            stream.wasMoved = false;
            stream.ParentObjectID = parentPlayItem;
            stream.StreamParentClipID = clipObjectID;
            stream.StreamObjectType = streamType;
            stream.StreamObjectID = objectID;

            stream.StreamEntry.StreamEntryType = 2;
            //then set the stream depending on the type
            if (stream.StreamEntry.StreamEntryType == 2)
            {
                stream.StreamEntry.Type2 = new Type2Type();
                stream.StreamEntry.Type2.RefToStreamPIDofSubClip = PID;
                stream.StreamEntry.Type2.RefToSubClipEntryID = 0;
                stream.StreamEntry.Type2.RefToSubPathID = 0;
            }

            //and finally add the stream to the selected array
            loopStreams.PlayItemStreamInf[loopStreams.PlayItemStreamInf.Length - 1] = stream;
        }

        /// <summary>
        /// Video streams are added as type 1 entries in the main clip. The videoAsset argument is
        /// not read.
        /// </summary>
        public void InsertLoopStream(int parentPlayItem, int streamType, int clipObjectID, int objectID, ref Loop_StreamType loopStreams, VideoAsset videoAsset,int PID)
        {
            //if the stream is null, create a streamarray
            if (loopStreams == null)
            {
                loopStreams = new Loop_StreamType();
            }

            if (loopStreams.PlayItemStreamInf == null)
            {
                loopStreams.PlayItemStreamInf = new PlayItemStreamInfType[0];
            }

            //resize the array to make room for the new stream

            System.Array.Resize<PlayItemStreamInfType>(ref loopStreams.PlayItemStreamInf, loopStreams.PlayItemStreamInf.Length + 1);

            //Now compose the stream.

            PlayItemStreamInfType stream = new PlayItemStreamInfType();

            //first set the main entries for the stream

            stream.originalID = loopStreams.PlayItemStreamInf.Length - 1;
            stream.wasMoved = false;
            stream.ParentObjectID = parentPlayItem;
            stream.StreamParentClipID = clipObjectID;
            stream.StreamObjectType = streamType;
            stream.StreamObjectID = objectID;
            stream.StreamEntry.StreamEntryType = 1; 
            //then set the stream depending on the type
            if (stream.StreamEntry.StreamEntryType == 1)
            {
                stream.StreamEntry.Type1 = new Type1Type();
                stream.StreamEntry.Type1.RefToStreamPIDofMainClip = PID;
            }

            //and finally add the stream to the selected array
            loopStreams.PlayItemStreamInf[loopStreams.PlayItemStreamInf.Length - 1] = stream;
        }

        /// <summary>
        /// Audio streams are added as type 1 entries in the main clip. The asset argument is not
        /// read.
        /// </summary>
        public void InsertLoopStream(int parentPlayItem, int streamType, int clipObjectID, int objectID, ref Loop_StreamType loopStreams, AudioAsset videoAsset, int PID)
        {
            //if the stream is null, create a streamarray
            if (loopStreams == null)
            {
                loopStreams = new Loop_StreamType();
            }

            if (loopStreams.PlayItemStreamInf == null)
            {
                loopStreams.PlayItemStreamInf = new PlayItemStreamInfType[0];
            }

            //resize the array to make room for the new stream

            System.Array.Resize<PlayItemStreamInfType>(ref loopStreams.PlayItemStreamInf, loopStreams.PlayItemStreamInf.Length + 1);

            //Now compose the stream.

            PlayItemStreamInfType stream = new PlayItemStreamInfType();

            //first set the main entries for the stream

            stream.originalID = loopStreams.PlayItemStreamInf.Length - 1;
            stream.wasMoved = false;
            stream.ParentObjectID = parentPlayItem;
            stream.StreamParentClipID = clipObjectID;
            stream.StreamObjectType = streamType;
            stream.StreamObjectID = objectID;
            stream.StreamEntry.StreamEntryType = 1;
            //then set the stream depending on the type
            if (stream.StreamEntry.StreamEntryType == 1)
            {
                stream.StreamEntry.Type1 = new Type1Type();
                stream.StreamEntry.Type1.RefToStreamPIDofMainClip = PID;
            }

            //and finally add the stream to the selected array
            loopStreams.PlayItemStreamInf[loopStreams.PlayItemStreamInf.Length - 1] = stream;
        }

        /// <summary>
        /// Corrects the INTime adn OUTtime of the item
        /// </summary>
        public void CorrectINTime(ulong TimeOffset)
        {
            //if the array is empty return
            if (PlayItem == null)
                return;

            if (PlayItem.Length == 0)
                return;

            // Both times are unsigned, so TimeOffset must not exceed IN_time or the value wraps
            // around to a very large number. For example, IN 1000 and OUT 5000 with offset 1000
            // give IN 0 and OUT 4000. This applies to the last item only.
            PlayItem[PlayItem.Length - 1].IN_time -= TimeOffset;
            PlayItem[PlayItem.Length - 1].OUT_time -= TimeOffset;

        }

        /// <summary>
        /// Returns the PlayItem with a selected ID or null if it doesn't exist
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public PlayItemType GetPlayItem(int ID)
        {
            if (PlayItem == null)
                return null;

            if (PlayItem.Length == 0)
                return null;

            for (int i = 0; i < PlayItem.Length; i++)
            {
                // Returns the first item with the ID. Callers such as the playlist tree skip ids
                // that return null.
                if (PlayItem[i].ID == ID)
                {
                    return PlayItem[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the number of items with a given playlist ID
        /// </summary>
        /// <param name="playListID"></param>
        /// <returns></returns>
        public int GetPlayItemsNumber(int playListID)
        {
            //if the array is empty return
            if (PlayItem == null)
                return 0;

            if (PlayItem.Length == 0)
                return 0;

            int numbersFound = 0;
            //for each item
            for (int i = 0; i < PlayItem.Length; i++)
            {
                // Counts items by ParentObjectID, so the argument must use the same id that the
                // items store as their parent.
                if (PlayItem[i].ParentObjectID == playListID)
                {
                    numbersFound++;
                }
            }
            return numbersFound;
        }
        #endregion
    }
}
