using System;
using System.Xml.Serialization;
using Scenarist.AuthoringDBFile.PlayItemBlock;
using System.Windows.Forms;

namespace Scenarist.AuthoringDBFile.PlayListBlock
{
    /// <summary>
    /// This class represents the PlayList block
    /// </summary>
    public class PlayList_BlockType 
    {
        #region members
        /// <summary>
        /// Serialised as repeated PlayList elements, with no wrapping element. Null means no
        /// playlist was ever added.
        /// </summary>
        [XmlElement("PlayList")]
        public PlayList_type[] PlayList;
        #endregion


        #region public methods
        /// <summary>
        /// Inserts a new PlayList
        /// </summary>
        /// <param name="ID"></param>
        public void Insert(int ID,int playListBDID,string DVDName)
        {
            //create the array if it doesn't exist
            if (PlayList == null)
            {
                // Starting from an empty array lets the resize below treat the first insert like
                // any later one.
                PlayList = new PlayList_type[0];
            }

            //resize the array 
            System.Array.Resize<PlayList_type>(ref PlayList, PlayList.Length + 1);

            //create the new playlist
            PlayList_type pl = new PlayList_type();

            //insert the entries
            pl.ID = ID;
            // BDID is kept as a number and also used to build the file name below, so the two stay
            // in step only if Name is not changed later.
            pl.BDID = playListBDID;
            // New playlists are always marked as used content.
            pl.IsUsedContent = true;

            //create the name as BD_000xy.mpls where xy is a number
            pl.Name = "BD_000" + playListBDID.ToString();
            // Every new playlist gets the same fixed parent folder id of -2.
            pl.ParentFolderID = -2;

            //Set the default appinfo
            pl.AppInfoPlayList.PlayList_playback_type = 1;//Sequential
            // Playback count of 1 goes with the sequential playback type set just above.
            pl.AppInfoPlayList.playback_count = 1;//One play back at time
            // All three playback flags start off. A caller that needs them on must set them after
            // Insert.
            pl.AppInfoPlayList.PlayList_random_access_flag = false;
            pl.AppInfoPlayList.PlayList_audio_mix_app_flag = false;
            pl.AppInfoPlayList.PlayList_lossless_may_bypass_mixer_flag = false;
            // DVDName is the key that GetPlayListByDVDName searches, so it should be unique per
            // playlist.
            pl.DVDName = DVDName;

            //set the added item to the array
            PlayList[PlayList.Length - 1] = pl;
        }

        /// <summary>
        /// Changes the Name of the last added element in the PlayList if the array is not empty
        /// </summary>
        /// <param name="newName"></param>
        public void ChangeName(string newName)
        {
            // Acts on the last element only, which is the playlist added by the most recent
            // Insert. On a null or empty array it does nothing.
            if (PlayList == null)
                return;

            if (PlayList.Length == 0)
                return;

            PlayList[PlayList.Length - 1].Name = newName;
        }

        /// <summary>
        /// Return the playlist with a selected  DVDName
        /// </summary>
        /// <param name="DVDName"></param>
        /// <returns></returns>
        public PlayList_type GetPlayListByDVDName(string DVDName)
        {
            if (PlayList == null)
                return null;

            if (PlayList.Length == 0)
                return null;

            for(int i=0; i<PlayList.Length; i++)
            {
                // Names are compared by string equality and the first match wins, so duplicate
                // names hide later playlists.
                if(PlayList[i].DVDName == DVDName)
                {
                    return PlayList[i];
                }
            }
            return null;
        }


        /// <summary>
        ///Return the playlist that references a selected playItem
        /// </summary>
        /// <param name="playItemID"></param>
        /// <returns></returns>
        public PlayList_type GetPlayListByPlayItemID(int playItemID)
        {
            if (PlayList == null)
                return null;

            if (PlayList.Length == 0)
                return null;

            for (int i = 0; i < PlayList.Length; i++)
            {
                // Playlists without play item references are skipped rather than treated as an
                // error.
                if(PlayList[i].PlayItemIDList.PlayItem_id_ref != null)
                {
                    for(int k=0; k<PlayList[i].PlayItemIDList.PlayItem_id_ref.Length;k++)
                    {
                        // The first playlist that references the item is returned. Any other
                        // playlist sharing the same item is not reported.
                        if(PlayList[i].PlayItemIDList.PlayItem_id_ref[k] == playItemID)
                        {
                            return PlayList[i];
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Connets the last item in the array to an UOProhibited
        /// </summary>
        /// <param name="UOPID"></param>
        public void Connect(int UOPID) 
        {
            if (PlayList == null)
                return;

            if (PlayList.Length == 0)
                return;

            // Sets the user operation mask reference only on the most recently inserted playlist.
            // It is silently ignored when none exist.
            PlayList[PlayList.Length - 1].AppInfoPlayList.UO_mask_table_id_ref = UOPID;
        }

        /// <summary>
        /// Connect a playlist to a playItem
        /// </summary>
        /// <param name="playItemID"></param>
        public void ConnectPlayItem(int playItemID)
        {
        }

        /// <summary>
        /// Connect a playlist to a playListMark
        /// </summary>
        /// <param name="markID"></param>
        public void ConnectMark(int markID)
        {
        }


        //connects an extension PIP to the current playlist
        public void ConnectExtensionPip(int extensionID)
        {
            if (PlayList == null)
                return;

            if (PlayList.Length == 0)
                return;

            // This replaces any existing reference array with a single entry, so each playlist
            // holds at most one extension reference.
            PlayList[PlayList.Length - 1].ExtensionData_id_ref = new int[1];
            PlayList[PlayList.Length - 1].ExtensionData_id_ref[0] = extensionID;
        }

        /// <summary>
        /// Fills the treeview
        /// </summary>
        /// <param name="tree"></param>
        public void ToTree(System.Windows.Forms.TreeView tree, AuthoringDBFile project)
        {
            //if there are no items, return
            if (PlayList == null)
                return;

            //otherwise create the root node
            TreeNode mainNode = new TreeNode();
            mainNode.Text = "Playlist(s)";
            mainNode.ImageIndex = 9;
            mainNode.SelectedImageIndex = 9;

            // frame_mode is shared across every play item of every playlist. Each clip with a
            // matching frame rate overwrites it, so the last such clip visited sets the final
            // value.
            int frame_mode = 0;

            //for each item in the array, create the node and add it to the tree
            for (int i = 0; i < PlayList.Length; i++)
            {
                TreeNode playlistNode = new TreeNode();
                playlistNode.Text = PlayList[i].Name;
                playlistNode.ImageIndex = 7;
                playlistNode.SelectedImageIndex = 7;

                //first playitems
                if (PlayList[i].PlayItemIDList.PlayItem_id_ref != null)
                {
                    for (int k=0; k< PlayList[i].PlayItemIDList.PlayItem_id_ref.Length; k++)
                    {
                        // Referenced ids with no matching play item are skipped without adding a
                        // node.
                        PlayItemType playItem = project.PlayItem_Block.GetPlayItem(PlayList[i].PlayItemIDList.PlayItem_id_ref[k]);
                        if (playItem != null)
                        {
                            playItem.ToTree(playlistNode,project, ref frame_mode);
                        }
                    }
                }

                //then marks, which are looked up but not shown
                if (PlayList[i].PlayListMarkIDList.PL_Mark_id_ref != null)
                {
                    for (int k = 0; k < PlayList[i].PlayListMarkIDList.PL_Mark_id_ref.Length; k++)
                    {
                        // The returned mark is discarded, so marks add no nodes to the tree.
                        project.PL_Mark_Block.GetPLMark(PlayList[i].PlayListMarkIDList.PL_Mark_id_ref[k]);
                    }
                }

                //at the end add the expansion data
                TreeNode extensionList = new TreeNode();
                extensionList.Text = "Expansion Data";
                extensionList.ImageIndex = 3;
                extensionList.SelectedImageIndex = 3;
                // Every playlist node ends with an expansion data node, even when it has no
                // extension references.
                playlistNode.Nodes.Add(extensionList);

                mainNode.Nodes.Add(playlistNode);
            }

            //add it to the treeview.
            tree.Nodes.Add(mainNode);
        }
        #endregion
    }
}
