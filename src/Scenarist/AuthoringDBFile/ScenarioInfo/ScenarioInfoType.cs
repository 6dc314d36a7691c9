/*
 * Builds the layout of a logic-card view from an authoring project: cards get ids, parent ids and
 * types, EXTEND and x/y positions on a grid of 102-unit columns with fixed rows (index and titles
 * 5, movie objects 81, playlists 157, play items 233, marks 309, play item IG and sub play items
 * 385, sub play item IG 461, epochs 537, display sets 613, pages 689, BOGs 765, buttons from 821).
 * The constructor creates the two index cards. FillScenario fills the other arrays in a fixed
 * order, because later steps read positions written by earlier ones: movie objects look up title
 * and index columns, and play items, sub play items and marks look up playlist columns through
 * GetThreadPosXFromPLID. A running x counter carries the next free column through each step and is
 * reset at the start of most of them. Title, movie object, playlist and mark arrays are replaced
 * on each call, while the play item, sub play item and IG-tree arrays are created only when null
 * and otherwise appended to.
 */
using System;

namespace Scenarist.AuthoringDBFile.ScenarioInfo
{
    /// <summary> A class that stores the information of the entire program logic settings.  </summary>
    public class ScenarioInfoType
    {
        /// <summary>information of index</summary>
        public INDEXINFO_type INDEXINFO;

        /// <summary>Title Information</summary>
        public TITLEINFO_type TITLEINFO;

        /// <summary>Movie Object Information</summary>
        public MOINFO_type MOINFO;

        /// <summary>BD-J Object Information</summary>
        public BDJOINFO_type BDJOINFO;

        /// <summary>JAR information of BD-J Object</summary>
        public JARINFO_type JARINFO;

        /// <summary>PlayList Information</summary>
        public PLINFO_type PLINFO;

        /// <summary>PlayItem Information</summary>
        public PIINFO_type PIINFO;

        /// <summary>PlayList Mark Information</summary>
        public PLMKINFO_type PLMKINFO;

        /// <summary>SubPlayItem information</summary>
        public SPIINFO_type SPIINFO;

        /// <summary>IG information</summary>
        public IGINFO_type IGINFO;

        /// <summary>Epoch information</summary>
        public EPOCHINFO_type EPOCHINFO;

        /// <summary>Display Set information</summary>
        public DISPSETINFO_type DISPSETINFO;

        /// <summary>Page information</summary>
        public PAGEINFO_type PAGEINFO;

        /// <summary>BOG information</summary>
        public BOGINFO_type BOGINFO;

        /// <summary>Button information</summary>
        public BOINFO_type BOINFO;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ScenarioInfoType()
        {
            //　入力されたProjectによって決める項目
            //Index情報

            INDEXINFO.INDEX = new INDEX_type[2];
            // Entry 0 is the first playback card at the top-left corner (5, 5). Its id is not set
            // here, while entry 1 gets id 1; FillScenario later fills objectID on both and may
            // move them.
            INDEXINFO.INDEX[0].type = (int)ItemType.DIR_FirstPlayback; INDEXINFO.INDEX[0].parentId = (int)ParentID_Type.ROOT; INDEXINFO.INDEX[0].parentType = (int)ItemType.VIEW;
            INDEXINFO.INDEX[0].LOCATION.x = 5; INDEXINFO.INDEX[0].LOCATION.y = 5; INDEXINFO.INDEX[0].EXTEND = true;
            // Entry 1 is the top menu card, one column to the right: 107 is 5 plus the 102-unit
            // column step used throughout. The first title column in FillScenario, 209, is the
            // next step after it.
            INDEXINFO.INDEX[1].id = 1; INDEXINFO.INDEX[1].type = (int)ItemType.DIR_TopMenu; INDEXINFO.INDEX[1].parentId = (int)ParentID_Type.ROOT; INDEXINFO.INDEX[1].parentType = (int)ItemType.VIEW;
            INDEXINFO.INDEX[1].LOCATION.x = 107; INDEXINFO.INDEX[1].LOCATION.y = 5; INDEXINFO.INDEX[1].EXTEND = true;
        }

        /// <summary>
        /// オブジェクトIDからスレッドの位置を取得する処理である。
        /// </summary>
        /// <param name="c">オブジェクトID</param>
        /// <returns></returns>
        private int GetPosXFromObjectID(int c)
        {
            // Finds the column of the card that refers to object ID c. The two index cards are
            // checked first (first playback before top menu), then the title cards in array order,
            // and the first match's x is returned. -1 means no match, and -1 is also returned
            // whenever TITLEINFO.TITLE is null, even if an index card would match. FillScenario
            // calls this while placing movie object cards, so the index objectIDs and the title
            // step must already have run.
            if (TITLEINFO.TITLE != null)
            {
                // The length guard keeps the fixed indexes 0 and 1 in range; with fewer entries
                // only the titles are searched.
                if (INDEXINFO.INDEX.Length >= 2)
                {
                    if (INDEXINFO.INDEX[0].objectID == c)
                    {
                        return INDEXINFO.INDEX[0].LOCATION.x;
                    }
                    else if (INDEXINFO.INDEX[1].objectID == c)
                    {
                        return INDEXINFO.INDEX[1].LOCATION.x;
                    }
                }
                // Linear search over titles; when several titles share the same objectID, the
                // earliest one in the array wins.
                for (int i = 0; i < TITLEINFO.TITLE.Length; i++)
                {
                    if (TITLEINFO.TITLE[i].objectID == c)
                    {
                        return TITLEINFO.TITLE[i].LOCATION.x;
                    }
                }
                return -1;  //見つからなかった場合
            }
            else
            {
                return -1;  //見つからなかった場合
            }
        }

        /// <summary>
        /// PlayList IDからThreadのX位置を返すメソッドです
        /// </summary>
        /// <param name="c">PlayList ID</param>
        /// <returns></returns>
        private int GetThreadPosXFromPLID(int c)
        {
            // Returns the x of the playlist card whose id is c, which is the left edge of that
            // playlist's column, so play items, sub play items and marks line up under it. When no
            // playlist cards exist, or none matches, 219 is returned, the same start value the PI
            // and SPI steps use before their first lookup.
            if (PLINFO.PL == null)
            {
                return 219;
            }
            for (int i = 0; i < PLINFO.PL.Length; i++)
            {
                // The match is on id, not BDID, so callers must pass a playlist id; the first
                // matching card wins.
                if (PLINFO.PL[i].id == c)
                {
                    return PLINFO.PL[i].LOCATION.x;
                }
            }
            return 219;
        }

        /// <summary>
        /// プロジェクトを入力にとり、内容を元にロジックカードを整理する
        /// </summary>
        /// <param name="project">プロジェクト</param>
        /// <param name="logOutput">ログ出力処理</param>
        public void FillScenario(AuthoringDBFile project, STM.Events.OnAddLog logOutput)
        {
            //Index情報
            if (INDEXINFO.INDEX.Length >= 2)
            {
                // Records which object each index entry refers to; GetPosXFromObjectID later
                // compares these objectIDs with movie object ids, so this must happen before the
                // movie object step. The length check keeps the fixed indexes in range.
                INDEXINFO.INDEX[0].objectID = project.Index_Block.FirstPlayback.FirstPlayback_obj_id_ref;
                INDEXINFO.INDEX[1].objectID = project.Index_Block.TopMenu.TopMenu_obj_id_ref;
            }

            // Running x position shared by all the steps below. 209 is the column after the two
            // index cards at 5 and 107, so the first kept title lands at 209, the second at 311,
            // and so on.
            int temp = 209;
            // Playlist BDIDs in block order; the PL, PI and SPI steps walk this list, so their
            // cards follow the order of the playlists in the project.
            int[] PLlist;
            int idx;
            // Parent id of the previous item in the PI, SPI and mark steps; starting it at -1
            // forces a column lookup for the first item of each step.
            int preParent;

            // Title情報
            if (project.Index_Block.Title_Block.Title != null)
            {
                // TITLE is rebuilt from empty on every call and grows by one card per kept title;
                // titles whose object type is neither HDMV_MOBJ nor BDJ get no card.
                TITLEINFO.TITLE = new ScenarioBox[0];
                //通常時
                for (int i = 0; i < project.Index_Block.Title_Block.Title.Length; i++)
                {
                    // First pass keeps only HDMV movie titles, so they take the leftmost title
                    // columns, in block order.
                    if (project.Index_Block.Title_Block.Title[i].Title_object_type == TITLE_OBJECT_TYPE.HDMV_MOBJ)
                    {
                        // Array.Resize copies into a new array one element longer; the new last
                        // element is the card filled by the following lines.
                        Array.Resize(ref TITLEINFO.TITLE, TITLEINFO.TITLE.Length + 1);
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].id = project.Index_Block.Title_Block.Title[i].ID;
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].BDID = project.Index_Block.Title_Block.Title[i].BDID;
                        // Titles are top-level cards whose parent is the root of the view.
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].parentId = (int)ParentID_Type.ROOT;
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].parentType = (int)ItemType.VIEW;
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].EXTEND = true;
                        // Title row shares y 5 with the two index cards.
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].LOCATION.y = 5;
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].LOCATION.x = temp;
                        // objectID links the title to the movie object it refers to;
                        // GetPosXFromObjectID matches movie object ids against it.
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].objectID = project.Index_Block.Title_Block.Title[i].Title_obj_id_ref;
                        // Each title takes one column of 102 units.
                        temp += 102;
                    }
                }
                // Second pass appends BDJ titles after all HDMV ones. Example: titles [BDJ, HDMV,
                // HDMV] give HDMV cards at 209 and 311 and the BDJ card at 413, leaving temp at
                // 515.
                for (int i = 0; i < project.Index_Block.Title_Block.Title.Length; i++)
                {
                    if (project.Index_Block.Title_Block.Title[i].Title_object_type == TITLE_OBJECT_TYPE.BDJ)
                    {
                        Array.Resize(ref TITLEINFO.TITLE, TITLEINFO.TITLE.Length + 1);
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].id = project.Index_Block.Title_Block.Title[i].ID;
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].BDID = project.Index_Block.Title_Block.Title[i].BDID;
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].parentId = (int)ParentID_Type.ROOT;
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].parentType = (int)ItemType.VIEW;
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].EXTEND = true;
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].LOCATION.y = 5;
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].LOCATION.x = temp;
                        TITLEINFO.TITLE[TITLEINFO.TITLE.Length - 1].objectID = project.Index_Block.Title_Block.Title[i].Title_obj_id_ref;
                        temp += 102;
                    }
                }
            }

            try
            {
                if (project.Index_Block.Title_Block.Title == null)
                {
                    // Without titles in the project, movie objects that get no column from a
                    // lookup start at the left edge, x 5, instead of continuing after the title
                    // columns.
                    temp = 5;
                }
                // MoveObject情報
                if (project.Index_Block.MovieObject_Block != null && project.Index_Block.MovieObject_Block.MovieObject != null)
                {
                    // One card per movie object in block order, so MO[i] corresponds to
                    // MovieObject[i]; the new array replaces any previous one.
                    MOINFO.MO = new ScenarioBox[project.Index_Block.MovieObject_Block.MovieObject.Length];

                    for (int i = 0; i < project.Index_Block.MovieObject_Block.MovieObject.Length; i++)
                    {
                        MOINFO.MO[i].id = project.Index_Block.MovieObject_Block.MovieObject[i].ID;
                        MOINFO.MO[i].BDID = project.Index_Block.MovieObject_Block.MovieObject[i].BDID;
                        MOINFO.MO[i].parentId = (int)ParentID_Type.ROOT;
                        MOINFO.MO[i].parentType = (int)ItemType.VIEW;
                        MOINFO.MO[i].EXTEND = true;
                        // Movie object row, 76 units below the title row.
                        MOINFO.MO[i].LOCATION.y = 81;
                        // A movie object referenced by an index or title card is drawn in that
                        // card's column; the lookup passes the movie object id, which is compared
                        // with the cards' objectID.
                        int posX = GetPosXFromObjectID(MOINFO.MO[i].id);
                        if (posX != -1)
                        {
                            MOINFO.MO[i].LOCATION.x = posX;
                        }
                        else
                        {
                            // Movie objects that no index or title card refers to get fresh
                            // columns after the last title column. Example: with two titles at 209
                            // and 311, temp is 413, so the first such movie object goes to 413 and
                            // the next to 515.
                            MOINFO.MO[i].LOCATION.x = temp;
                            temp += 102;
                        }
                    }
                }
            }
            catch
            {
            }

            // Starts empty so the PI and SPI loops below run zero times when the project has no
            // playlists.
            PLlist = new int[0];
            if (project.PlayList_Block.PlayList != null)
            {
                PLlist = new int[project.PlayList_Block.PlayList.Length];
                for (int i = 0; i < PLlist.Length; i++)
                {
                    // Copies each playlist's BDID in block order; play items and sub play items
                    // are later grouped by matching their PlayListBDID against this list.
                    PLlist[i] = project.PlayList_Block.PlayList[i].BDID;
                }
            }

            // PL
            if (project.PlayList_Block.PlayList != null)
            {
                // Playlist columns start near the left edge at x 10, independent of where the
                // title and movie object columns ended.
                temp = 10;
                // One card per playlist, replacing any previous array; with unique BDIDs the inner
                // search ends with j equal to i, so PL[i] corresponds to PlayList[i].
                PLINFO.PL = new ScenarioBox[project.PlayList_Block.PlayList.Length];
                for (int i = 0; i < PLlist.Length; i++)
                {
                    bool find = false;
                    for (int j = 0; j < project.PlayList_Block.PlayList.Length; j++)
                    {
                        if (project.PlayList_Block.PlayList[j].BDID == PLlist[i])
                        {
                            find = true;
                            PLINFO.PL[j].id = project.PlayList_Block.PlayList[j].ID;
                            PLINFO.PL[j].BDID = project.PlayList_Block.PlayList[j].BDID;
                            PLINFO.PL[j].parentId = (int)ParentID_Type.ROOT;
                            PLINFO.PL[j].parentType = (int)ItemType.VIEW;
                            PLINFO.PL[j].EXTEND = true;
                            // Playlist row at y 157, 76 below the movie objects.
                            PLINFO.PL[j].LOCATION.y = 157;
                            PLINFO.PL[j].LOCATION.x = temp;
                            // The width of a playlist column is the largest of four counts for
                            // this playlist id: play items, marks, sub play items and the page/BOG
                            // number, so the widest child row fits beneath the playlist card.
                            int num1 = project.PlayItem_Block.GetPlayItemsNumber(project.PlayList_Block.PlayList[j].ID);
                            int num2 = project.PL_Mark_Block.GetMarksNumber(project.PlayList_Block.PlayList[j].ID);
                            if (num2 > num1)
                            {
                                num1 = num2;
                            }
                            int num3 = project.SubPlayItem_Block.GetSubPlayItemsNumber(project.PlayList_Block.PlayList[j].ID);
                            if (num3 > num1)
                            {
                                num1 = num3;
                            }
                            int num4 = project.SubPlayItem_Block.GetPageBOGNumber(project.PlayList_Block.PlayList[j].ID, project);
                            if (num4 > num1)
                            {
                                num1 = num4;
                            }
                            // Advances by that width in 102-unit columns. Example: 3 play items, 5
                            // marks, 1 sub play item and a page/BOG number of 2 give width 5, so a
                            // playlist at 10 is followed by the next at 520. If all four counts
                            // are 0, the next playlist gets the same x.
                            temp += num1 * 102;
                            break;
                        }
                    }
                    if (!find)
                    {
                        temp += 102;
                    }
                }
            }

            // BDJ
            if (PLINFO.PL != null && project.Index_Block.MovieObject_Block != null && project.Index_Block.MovieObject_Block.MovieObject != null)
            {
                for (int i = 0; i < project.Index_Block.MovieObject_Block.MovieObject.Length; i++)
                {
                    // The test passes for any TitleID of -2 or more and for any object whose
                    // PlayListBDID is not -1; cards only move when a playlist card with BDID equal
                    // to PlayListBDID is found below.
                    if (project.Index_Block.MovieObject_Block.MovieObject[i].TitleID >= -2 || project.Index_Block.MovieObject_Block.MovieObject[i].PlayListBDID != -1)
                    {
                        for (int j = 0; j < PLINFO.PL.Length; j++)
                        {
                            if (PLINFO.PL[j].BDID == project.Index_Block.MovieObject_Block.MovieObject[i].PlayListBDID)
                            {
                                // posX is the left edge of the matched playlist column and is
                                // reused for every card moved in this block.
                                int posX = PLINFO.PL[j].LOCATION.x;
                                // TitleID -1 moves INDEX[0], the first playback card, to the
                                // playlist column; TitleID -2 does the same for INDEX[1], the top
                                // menu card.
                                if (project.Index_Block.MovieObject_Block.MovieObject[i].TitleID == -1)
                                {
                                    INDEXINFO.INDEX[0].LOCATION.x = posX;
                                }
                                if (project.Index_Block.MovieObject_Block.MovieObject[i].TitleID == -2)
                                {
                                    INDEXINFO.INDEX[1].LOCATION.x = posX;
                                }
                                if (TITLEINFO.TITLE != null)
                                {
                                    // A non-negative TitleID is matched against title BDIDs, and
                                    // only the first title with that BDID moves.
                                    if (project.Index_Block.MovieObject_Block.MovieObject[i].TitleID >= 0)
                                    {
                                        for (int k = 0; k < TITLEINFO.TITLE.Length; k++)
                                        {
                                            if (TITLEINFO.TITLE[k].BDID == project.Index_Block.MovieObject_Block.MovieObject[i].TitleID)
                                            {
                                                TITLEINFO.TITLE[k].LOCATION.x = posX;
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (MOINFO.MO != null)
                                {
                                    // The movie object's own card, found by BDID, also moves.
                                    // Example: an object with TitleID -1 and PlayListBDID 3, where
                                    // the playlist with BDID 3 sits at x 520, moves both the first
                                    // playback card and its movie object card to 520.
                                    if (project.Index_Block.MovieObject_Block.MovieObject[i].PlayListBDID != -1)
                                    {
                                        for (int k = 0; k < MOINFO.MO.Length; k++)
                                        {
                                            if (MOINFO.MO[k].BDID == project.Index_Block.MovieObject_Block.MovieObject[i].BDID)
                                            {
                                                MOINFO.MO[k].LOCATION.x = posX;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // Only the first playlist card with the matching BDID is used for
                                // this movie object.
                                break;
                            }
                        }
                    }
                }
            }

            // PI
            temp = 219;
            idx = 0;
            // With temp at 219, preParent -1 makes the first matching play item look up its
            // playlist column before being placed.
            preParent = -1;

            // Play items are laid out per playlist in PLlist order, and within one playlist in
            // block order.
            if (project.PlayItem_Block.PlayItem != null)
            {
                for (int i = 0; i < PLlist.Length; i++)
                {
                    for (int j = 0; j < project.PlayItem_Block.PlayItem.Length; j++)
                    {
                        if (project.PlayItem_Block.PlayItem[j].PlayListBDID == PLlist[i])
                        {
                            // When the parent changes, temp jumps to the column of the playlist
                            // whose id is ParentObjectID; following items with the same parent
                            // continue rightwards from there. If no playlist card has that id,
                            // temp becomes 219.
                            if (preParent != project.PlayItem_Block.PlayItem[j].ParentObjectID)
                            {
                                temp = GetThreadPosXFromPLID(project.PlayItem_Block.PlayItem[j].ParentObjectID);
                                preParent = project.PlayItem_Block.PlayItem[j].ParentObjectID;
                            }
                            int clip_id = project.PlayItem_Block.PlayItem[j].clip_info_id_ref;
                            // Items whose clip cannot be found get no card and take no column.
                            Scenarist.AuthoringDBFile.ClipInfoBlock.ClipInfoType clip = project.ClipInfo_Block.GetClip(clip_id);
                            if (clip != null)
                            {
                                // PIINFO.PI is only created when null, so cards from an earlier
                                // call stay and new ones are appended after them.
                                if (PIINFO.PI == null)
                                {
                                    PIINFO.PI = new ScenarioPI[0];
                                }
                                Array.Resize(ref PIINFO.PI, PIINFO.PI.Length + 1);
                                PIINFO.PI[PIINFO.PI.Length - 1].id = project.PlayItem_Block.PlayItem[j].ID;
                                // The play item card itself is top-level; only its IG tree points
                                // back to it through parentId.
                                PIINFO.PI[PIINFO.PI.Length - 1].parentId = (int)ParentID_Type.ROOT;
                                PIINFO.PI[PIINFO.PI.Length - 1].parentType = (int)ItemType.VIEW;
                                PIINFO.PI[PIINFO.PI.Length - 1].EXTEND = true;
                                // Play item row at y 233, 76 below the playlists.
                                PIINFO.PI[PIINFO.PI.Length - 1].LOCATION.y = 233;
                                PIINFO.PI[PIINFO.PI.Length - 1].LOCATION.x = temp;
                                PIINFO.PI[PIINFO.PI.Length - 1].IsDispPlmark = true;
                                // temp advances before the IG tree is placed, so the epochs,
                                // display sets, pages, BOGs and buttons of this play item are
                                // offset from the next column. Example: a play item at 219 puts
                                // its first page at 321.
                                temp += 102;
                                int max = 102;
                                // One IG card per stream in the clip's LoopIGStream, with k as the
                                // stream's position.
                                if (clip.LoopIGStream != null)
                                {
                                    for (int k = 0; k < clip.LoopIGStream.ClipStreamInfo.Length; k++)
                                    {
                                        if (PIINFO.PI[PIINFO.PI.Length - 1].SelectedIGIndexList == null)
                                        {
                                            PIINFO.PI[PIINFO.PI.Length - 1].SelectedIGIndexList = new SelectedIGIndexListType();
                                        }
                                        if (PIINFO.PI[PIINFO.PI.Length - 1].SelectedIGIndexList.SelectedIGIndex == null)
                                        {
                                            PIINFO.PI[PIINFO.PI.Length - 1].SelectedIGIndexList.SelectedIGIndex = new int[0];
                                        }
                                        // The list starts empty for this new card and grows by one
                                        // per stream with slot k set to k, so three streams give
                                        // [0, 1, 2].
                                        Array.Resize(ref PIINFO.PI[PIINFO.PI.Length - 1].SelectedIGIndexList.SelectedIGIndex, PIINFO.PI[PIINFO.PI.Length - 1].SelectedIGIndexList.SelectedIGIndex.Length + 1);
                                        PIINFO.PI[PIINFO.PI.Length - 1].SelectedIGIndexList.SelectedIGIndex[k] = k;
                                        //IG情報
                                        if (IGINFO.IG == null)
                                        {
                                            IGINFO.IG = new ScenarioIG[0];
                                        }
                                        Array.Resize(ref IGINFO.IG, IGINFO.IG.Length + 1);
                                        // The IG id is the stream's asset id, and the epoch search
                                        // below links epochs to it by ParentObjectID; parentId
                                        // points the IG at the play item.
                                        IGINFO.IG[IGINFO.IG.Length - 1].id = clip.LoopIGStream.ClipStreamInfo[k].StreamAssetID;
                                        IGINFO.IG[IGINFO.IG.Length - 1].parentId = project.PlayItem_Block.PlayItem[j].ID;
                                        if (clip.ApplicationType == APPLICATION_TYPE.HDMV_1)
                                        {
                                            IGINFO.IG[IGINFO.IG.Length - 1].parentType = (int)ItemType.PlayItem;        //HDMVモードの場合
                                        }
                                        else
                                        {
                                            IGINFO.IG[IGINFO.IG.Length - 1].parentType = (int)ItemType.SubPlayItem;     //BDJモードの場合
                                        }
                                        IGINFO.IG[IGINFO.IG.Length - 1].index = k;
                                        // Play item IG cards share row 385 with the sub play item
                                        // cards.
                                        IGINFO.IG[IGINFO.IG.Length - 1].LOCATION.y = 385;
                                        IGINFO.IG[IGINFO.IG.Length - 1].EXTEND = true;

                                        // Each deeper level is found by scanning the whole next
                                        // block for entries whose ParentObjectID equals the id of
                                        // the card just appended, giving the chain IG, epoch,
                                        // display set, page, BOG, button. Every card in the chain
                                        // records the play item's ID as parentId with parentType
                                        // SubPlayItem.
                                        if (project.PGIGTextST_Block != null)
                                        {
                                            if (project.PGIGTextST_Block.IGEpoch_Block.IGEpoch != null)
                                            {
                                                for (int l = 0; l < project.PGIGTextST_Block.IGEpoch_Block.IGEpoch.Length; l++)
                                                {
                                                    if (project.PGIGTextST_Block.IGEpoch_Block.IGEpoch[l].ParentObjectID == IGINFO.IG[IGINFO.IG.Length - 1].id)
                                                    {
                                                        if (EPOCHINFO.EPOCH == null)
                                                        {
                                                            EPOCHINFO.EPOCH = new ScenarioEPOCH[0];
                                                        }
                                                        Array.Resize(ref EPOCHINFO.EPOCH, EPOCHINFO.EPOCH.Length + 1);

                                                        // Epoch情報
                                                        EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].id = project.PGIGTextST_Block.IGEpoch_Block.IGEpoch[l].ID;
                                                        EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].type = project.PGIGTextST_Block.IGEpoch_Block.IGEpoch[l].DataType;
                                                        EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].parentId = project.PlayItem_Block.PlayItem[j].ID;
                                                        EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].parentType = (int)ItemType.SubPlayItem;
                                                        EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].EXTEND = true;
                                                        EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].LOCATION.y = 537;
                                                        // Epochs are offset by l, their index in the whole
                                                        // epoch array, rather than by a column step; epochs
                                                        // at array indexes 2 and 5 land at temp + 2 and temp
                                                        // + 5.
                                                        EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].LOCATION.x = temp + l;
                                                        if (l > max)
                                                        {
                                                            max = l;
                                                        }

                                                        if (project.PGIGTextST_Block.IGDisplaySet_Block != null)
                                                        {
                                                            if (project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet != null)
                                                            {
                                                                for (int m = 0; m < project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet.Length; m++)
                                                                {
                                                                    // EPOCH's last element is still the current epoch
                                                                    // here, because nothing inside this loop appends to
                                                                    // EPOCHINFO.EPOCH.
                                                                    if (project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet[m].ParentObjectID == EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].id)
                                                                    {
                                                                        if (DISPSETINFO.DISPSET == null)
                                                                        {
                                                                            DISPSETINFO.DISPSET = new ScenarioDISPSET[0];
                                                                        }
                                                                        Array.Resize(ref DISPSETINFO.DISPSET, DISPSETINFO.DISPSET.Length + 1);
                                                                        //Display Set情報
                                                                        DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].id = project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet[m].ID;
                                                                        DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].type = project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet[m].DataType;
                                                                        DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].parentId = project.PlayItem_Block.PlayItem[j].ID;
                                                                        DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].parentType = (int)ItemType.SubPlayItem;
                                                                        DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].EXTEND = true;
                                                                        DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].LOCATION.y = 613;
                                                                        // Display sets use the same kind of offset as
                                                                        // epochs, here m, their index in the display set
                                                                        // array.
                                                                        DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].LOCATION.x = temp + m;
                                                                        if (m > max)
                                                                        {
                                                                            max = m;
                                                                        }
                                                                        // Page and BOG counters are local to each display
                                                                        // set, so the pages of every display set start again
                                                                        // from temp.
                                                                        int pageCount = 0, memPageCount = 0, bogCount = 0;

                                                                        if (project.PGIGTextST_Block.IGPage_Block != null)
                                                                        {
                                                                            if (project.PGIGTextST_Block.IGPage_Block.IGPage != null)
                                                                            {
                                                                                for (int p = 0; p < project.PGIGTextST_Block.IGPage_Block.IGPage.Length; p++)
                                                                                {
                                                                                    // DISPSET's last element is the current display set,
                                                                                    // since only page, BOG and button arrays grow inside
                                                                                    // this loop.
                                                                                    if (project.PGIGTextST_Block.IGPage_Block.IGPage[p].ParentObjectID == DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].id)
                                                                                    {
                                                                                        if (PAGEINFO.PAGE == null)
                                                                                        {
                                                                                            PAGEINFO.PAGE = new ScenarioPAGE[0];
                                                                                        }
                                                                                        Array.Resize(ref PAGEINFO.PAGE, PAGEINFO.PAGE.Length + 1);

                                                                                        // memPageCount adds the extra columns taken by the
                                                                                        // previous page's BOGs: a page with b BOGs uses b
                                                                                        // columns, b - 1 beyond its own. It must read
                                                                                        // bogCount before the reset below, which then starts
                                                                                        // counting this page's BOGs.
                                                                                        memPageCount += bogCount;
                                                                                        if (bogCount > 0)
                                                                                        {
                                                                                            memPageCount -= 1;
                                                                                        }
                                                                                        // Page情報
                                                                                        PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].id = project.PGIGTextST_Block.IGPage_Block.IGPage[p].ID;
                                                                                        PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].type = project.PGIGTextST_Block.IGPage_Block.IGPage[p].DataType;
                                                                                        PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].parentId = project.PlayItem_Block.PlayItem[j].ID;
                                                                                        PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].parentType = (int)ItemType.SubPlayItem;
                                                                                        PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].EXTEND = true;
                                                                                        PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].LOCATION.y = 689;
                                                                                        // Page x is temp plus (pages before + extra BOG
                                                                                        // columns) * 102. Example: page 0 with 3 BOGs sits
                                                                                        // at offset 0 with BOGs at 0, 102 and 204; page 1
                                                                                        // then gets memPageCount 2 and offset (1 + 2) * 102
                                                                                        // = 306. A previous page without BOGs adds nothing
                                                                                        // extra, so the next page is simply one column on.
                                                                                        PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].LOCATION.x = temp + pageCount * 102 + memPageCount * 102;
                                                                                        if (pageCount * 102 + memPageCount * 102 > max)
                                                                                        {
                                                                                            max = pageCount * 102 + memPageCount * 102;
                                                                                        }

                                                                                        bogCount = 0;
                                                                                        if (project.PGIGTextST_Block.BOG_Block != null)
                                                                                        {
                                                                                            if (project.PGIGTextST_Block.BOG_Block.BOG != null)
                                                                                            {
                                                                                                for (int q = 0; q < project.PGIGTextST_Block.BOG_Block.BOG.Length; q++)
                                                                                                {
                                                                                                    // PAGE's last element is the current page, since
                                                                                                    // only the BOG and button arrays grow inside this
                                                                                                    // loop.
                                                                                                    if (project.PGIGTextST_Block.BOG_Block.BOG[q].ParentObjectID == PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].id)
                                                                                                    {
                                                                                                        if (BOGINFO.BOG == null)
                                                                                                        {
                                                                                                            BOGINFO.BOG = new ScenarioBOG[0];
                                                                                                        }
                                                                                                        Array.Resize(ref BOGINFO.BOG, BOGINFO.BOG.Length + 1);
                                                                                                        //BOG情報
                                                                                                        BOGINFO.BOG[BOGINFO.BOG.Length - 1].id = project.PGIGTextST_Block.BOG_Block.BOG[q].ID;
                                                                                                        BOGINFO.BOG[BOGINFO.BOG.Length - 1].parentId = project.PlayItem_Block.PlayItem[j].ID;
                                                                                                        BOGINFO.BOG[BOGINFO.BOG.Length - 1].parentType = (int)ItemType.SubPlayItem;
                                                                                                        BOGINFO.BOG[BOGINFO.BOG.Length - 1].EXTEND = true;
                                                                                                        BOGINFO.BOG[BOGINFO.BOG.Length - 1].LOCATION.y = 765;
                                                                                                        // BOGs of a page run rightwards from the page's
                                                                                                        // column, one per 102 units, at offset bogCount *
                                                                                                        // 102.
                                                                                                        BOGINFO.BOG[BOGINFO.BOG.Length - 1].LOCATION.x = temp + pageCount * 102 + memPageCount * 102 + bogCount * 102;
                                                                                                        if (pageCount * 102 + memPageCount * 102 + bogCount * 102 > max)
                                                                                                        {
                                                                                                            max = pageCount * 102 + memPageCount * 102 + bogCount * 102;
                                                                                                        }

                                                                                                        // btn_num counts the buttons of this BOG only and
                                                                                                        // drives their vertical stacking.
                                                                                                        int btn_num = 0;

                                                                                                        if (project.PGIGTextST_Block.Button_Block != null)
                                                                                                        {
                                                                                                            if (project.PGIGTextST_Block.Button_Block.Button != null)
                                                                                                            {
                                                                                                                for (int r = 0; r < project.PGIGTextST_Block.Button_Block.Button.Length; r++)
                                                                                                                {
                                                                                                                    // BOG's last element is the current BOG, since only
                                                                                                                    // the button array grows inside this loop.
                                                                                                                    if (project.PGIGTextST_Block.Button_Block.Button[r].ParentObjectID == BOGINFO.BOG[BOGINFO.BOG.Length - 1].id)
                                                                                                                    {
                                                                                                                        if (BOINFO.BO == null)
                                                                                                                        {
                                                                                                                            BOINFO.BO = new ScenarioBO[0];
                                                                                                                        }
                                                                                                                        Array.Resize(ref BOINFO.BO, BOINFO.BO.Length + 1);
                                                                                                                        //Button情報
                                                                                                                        BOINFO.BO[BOINFO.BO.Length - 1].id = project.PGIGTextST_Block.Button_Block.Button[r].ID;
                                                                                                                        BOINFO.BO[BOINFO.BO.Length - 1].parentId = project.PlayItem_Block.PlayItem[j].ID;
                                                                                                                        BOINFO.BO[BOINFO.BO.Length - 1].parentType = (int)ItemType.SubPlayItem;
                                                                                                                        BOINFO.BO[BOINFO.BO.Length - 1].EXTEND = true;
                                                                                                                        // Buttons share the BOG's column and stack downward
                                                                                                                        // 22 units apart from y 821; the third button of a
                                                                                                                        // BOG sits at 865.
                                                                                                                        BOINFO.BO[BOINFO.BO.Length - 1].LOCATION.y = 821 + btn_num * 22;
                                                                                                                        BOINFO.BO[BOINFO.BO.Length - 1].LOCATION.x = temp + pageCount * 102 + memPageCount * 102 + bogCount * 102;
                                                                                                                        if (pageCount * 102 + memPageCount * 102 + bogCount * 102 > max)
                                                                                                                        {
                                                                                                                            max = pageCount * 102 + memPageCount * 102 + bogCount * 102;
                                                                                                                        }
                                                                                                                        btn_num++;
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                        // Counted after its buttons, so those buttons used
                                                                                                        // this BOG's offset; the next BOG of the page moves
                                                                                                        // one column right.
                                                                                                        bogCount++;
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                        // Counted after its BOGs, which therefore used this
                                                                                        // page's offset; the next page's offset uses the
                                                                                        // updated count.
                                                                                        pageCount++;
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
                                        idx++;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // SPI
            temp = 219;
            // Sub play items are laid out like play items: temp restarts at 219 and preParent -1
            // forces a column lookup for the first one.
            preParent = -1;

            for (int i = 0; i < PLlist.Length; i++)
            {
                if (project.SubPlayItem_Block.SubPlayItem != null)
                {
                    for (int j = 0; j < project.SubPlayItem_Block.SubPlayItem.Length; j++)
                    {
                        // max is reset for each sub play item; it starts at one column (102),
                        // grows to the widest offset used by this item's IG tree, and then moves
                        // temp past the item.
                        int max = 102;
                        if (project.SubPlayItem_Block.SubPlayItem[j].PlayListBDID == PLlist[i])
                        {
                            // Here the parent key is PlayListID, looked up as a playlist card id;
                            // a change of parent jumps temp to that playlist's column, or to 219
                            // if none matches.
                            if (preParent != project.SubPlayItem_Block.SubPlayItem[j].PlayListID)
                            {
                                temp = GetThreadPosXFromPLID(project.SubPlayItem_Block.SubPlayItem[j].PlayListID);
                                preParent = project.SubPlayItem_Block.SubPlayItem[j].PlayListID;
                            }
                            int clip_id = project.SubPlayItem_Block.SubPlayItem[j].clip_info_id_ref;
                            Scenarist.AuthoringDBFile.ClipInfoBlock.ClipInfoType clip = project.ClipInfo_Block.GetClip(clip_id);
                            // Without a clip the item gets no card and temp does not move.
                            if (clip != null)
                            {
                                if (SPIINFO.SPI == null)
                                {
                                    SPIINFO.SPI = new ScenarioSPI[0];
                                }
                                Array.Resize(ref SPIINFO.SPI, SPIINFO.SPI.Length + 1);
                                SPIINFO.SPI[SPIINFO.SPI.Length - 1].id = project.SubPlayItem_Block.SubPlayItem[j].ID;
                                SPIINFO.SPI[SPIINFO.SPI.Length - 1].parentId = (int)ParentID_Type.ROOT;
                                SPIINFO.SPI[SPIINFO.SPI.Length - 1].parentType = (int)ItemType.VIEW;
                                SPIINFO.SPI[SPIINFO.SPI.Length - 1].EXTEND = true;
                                // Sub play item row at y 385, the same row as play item IG cards.
                                SPIINFO.SPI[SPIINFO.SPI.Length - 1].LOCATION.y = 385;
                                // Unlike a play item, temp is not advanced when the card is
                                // placed, so this item's IG tree starts in its own column.
                                SPIINFO.SPI[SPIINFO.SPI.Length - 1].LOCATION.x = temp;
                                // Only sub play items whose clip has application type SUBTS_IG_5
                                // get IG cards; all others keep the one-column width of 102.
                                if (clip.ApplicationType == APPLICATION_TYPE.SUBTS_IG_5)
                                {
                                    if (clip.LoopIGStream != null)
                                    {
                                        for (int k = 0; k < clip.LoopIGStream.ClipStreamInfo.Length; k++)
                                        {
                                            if (SPIINFO.SPI[SPIINFO.SPI.Length - 1].SelectedIGIndexList == null)
                                            {
                                                SPIINFO.SPI[SPIINFO.SPI.Length - 1].SelectedIGIndexList = new SelectedIGIndexListType();
                                            }
                                            if (SPIINFO.SPI[SPIINFO.SPI.Length - 1].SelectedIGIndexList.SelectedIGIndex == null)
                                            {
                                                SPIINFO.SPI[SPIINFO.SPI.Length - 1].SelectedIGIndexList.SelectedIGIndex = new int[0];
                                            }
                                            Array.Resize(ref SPIINFO.SPI[SPIINFO.SPI.Length - 1].SelectedIGIndexList.SelectedIGIndex, SPIINFO.SPI[SPIINFO.SPI.Length - 1].SelectedIGIndexList.SelectedIGIndex.Length + 1);
                                            // As for play items, the selection list of this new
                                            // card ends as 0 to n-1 for n streams.
                                            SPIINFO.SPI[SPIINFO.SPI.Length - 1].SelectedIGIndexList.SelectedIGIndex[k] = k;
                                            //IG情報
                                            if (IGINFO.IG == null)
                                            {
                                                IGINFO.IG = new ScenarioIG[0];
                                            }
                                            Array.Resize(ref IGINFO.IG, IGINFO.IG.Length + 1);
                                            IGINFO.IG[IGINFO.IG.Length - 1].id = clip.LoopIGStream.ClipStreamInfo[k].StreamAssetID;
                                            // The IG card's parentId is the sub play item's ID.
                                            IGINFO.IG[IGINFO.IG.Length - 1].parentId = project.SubPlayItem_Block.SubPlayItem[j].ID;
                                            if (clip.ApplicationType == APPLICATION_TYPE.HDMV_1)
                                            {
                                                IGINFO.IG[IGINFO.IG.Length - 1].parentType = (int)ItemType.PlayItem;        //HDMVモードの場合
                                            }
                                            else
                                            {
                                                IGINFO.IG[IGINFO.IG.Length - 1].parentType = (int)ItemType.SubPlayItem;     //BDJモードの場合
                                            }
                                            IGINFO.IG[IGINFO.IG.Length - 1].index = k;
                                            // IG cards of sub play items sit one row lower, at y
                                            // 461, in the sub play item's own column.
                                            IGINFO.IG[IGINFO.IG.Length - 1].LOCATION.y = 461;
                                            IGINFO.IG[IGINFO.IG.Length - 1].LOCATION.x = temp;
                                            IGINFO.IG[IGINFO.IG.Length - 1].EXTEND = true;

                                            if (project.PGIGTextST_Block != null)
                                            {
                                                if (project.PGIGTextST_Block.IGEpoch_Block.IGEpoch != null)
                                                {
                                                    for (int l = 0; l < project.PGIGTextST_Block.IGEpoch_Block.IGEpoch.Length; l++)
                                                    {
                                                        if (project.PGIGTextST_Block.IGEpoch_Block.IGEpoch[l].ParentObjectID == IGINFO.IG[IGINFO.IG.Length - 1].id)
                                                        {
                                                            if (EPOCHINFO.EPOCH == null)
                                                            {
                                                                EPOCHINFO.EPOCH = new ScenarioEPOCH[0];
                                                            }
                                                            Array.Resize(ref EPOCHINFO.EPOCH, EPOCHINFO.EPOCH.Length + 1);
                                                            // Epoch情報
                                                            EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].id = project.PGIGTextST_Block.IGEpoch_Block.IGEpoch[l].ID;
                                                            EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].type = project.PGIGTextST_Block.IGEpoch_Block.IGEpoch[l].DataType;
                                                            // The whole chain below this IG records the sub play
                                                            // item's ID as parentId.
                                                            EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].parentId = project.SubPlayItem_Block.SubPlayItem[j].ID;
                                                            EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].parentType = (int)ItemType.SubPlayItem;
                                                            EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].EXTEND = true;
                                                            EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].LOCATION.y = 537;
                                                            // Index offset as in the play item step; l or m only
                                                            // raises max when it exceeds 102, which needs more
                                                            // than a hundred entries in the epoch or display set
                                                            // block.
                                                            EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].LOCATION.x = temp + l;
                                                            if (l > max)
                                                            {
                                                                max = l;
                                                            }

                                                            if (project.PGIGTextST_Block.IGDisplaySet_Block != null)
                                                            {
                                                                if (project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet != null)
                                                                {
                                                                    for (int m = 0; m < project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet.Length; m++)
                                                                    {
                                                                        if (project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet[m].ParentObjectID == EPOCHINFO.EPOCH[EPOCHINFO.EPOCH.Length - 1].id)
                                                                        {
                                                                            if (DISPSETINFO.DISPSET == null)
                                                                            {
                                                                                DISPSETINFO.DISPSET = new ScenarioDISPSET[0];
                                                                            }
                                                                            Array.Resize(ref DISPSETINFO.DISPSET, DISPSETINFO.DISPSET.Length + 1);
                                                                            //Display Set情報
                                                                            DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].id = project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet[m].ID;
                                                                            DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].type = project.PGIGTextST_Block.IGDisplaySet_Block.IGDisplaySet[m].DataType;
                                                                            DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].parentId = project.SubPlayItem_Block.SubPlayItem[j].ID;
                                                                            DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].parentType = (int)ItemType.SubPlayItem;
                                                                            DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].EXTEND = true;
                                                                            DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].LOCATION.y = 613;
                                                                            DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].LOCATION.x = temp + m;
                                                                            if (m > max)
                                                                            {
                                                                                max = m;
                                                                            }
                                                                            // Counters are local to each display set, so its
                                                                            // pages start again from temp.
                                                                            int pageCount = 0, memPageCount = 0, bogCount = 0;

                                                                            if (project.PGIGTextST_Block.IGPage_Block != null)
                                                                            {
                                                                                if (project.PGIGTextST_Block.IGPage_Block.IGPage != null)
                                                                                {
                                                                                    for (int p = 0; p < project.PGIGTextST_Block.IGPage_Block.IGPage.Length; p++)
                                                                                    {
                                                                                        if (project.PGIGTextST_Block.IGPage_Block.IGPage[p].ParentObjectID == DISPSETINFO.DISPSET[DISPSETINFO.DISPSET.Length - 1].id)
                                                                                        {
                                                                                            if (PAGEINFO.PAGE == null)
                                                                                            {
                                                                                                PAGEINFO.PAGE = new ScenarioPAGE[0];
                                                                                            }
                                                                                            Array.Resize(ref PAGEINFO.PAGE, PAGEINFO.PAGE.Length + 1);

                                                                                            // Same extra-column bookkeeping as in the play item
                                                                                            // step: the previous page's BOG count minus one is
                                                                                            // added before bogCount is reset for this page.
                                                                                            memPageCount += bogCount;
                                                                                            if (bogCount > 0)
                                                                                            {
                                                                                                memPageCount -= 1;
                                                                                            }
                                                                                            // Page情報
                                                                                            PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].id = project.PGIGTextST_Block.IGPage_Block.IGPage[p].ID;
                                                                                            PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].type = project.PGIGTextST_Block.IGPage_Block.IGPage[p].DataType;
                                                                                            PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].parentId = project.SubPlayItem_Block.SubPlayItem[j].ID;
                                                                                            PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].parentType = (int)ItemType.SubPlayItem;
                                                                                            PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].EXTEND = true;
                                                                                            PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].LOCATION.y = 689;
                                                                                            PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].LOCATION.x = temp + pageCount * 102 + memPageCount * 102;
                                                                                            // max tracks the largest page offset so that temp
                                                                                            // can skip past this item's widest row.
                                                                                            if (pageCount * 102 + memPageCount * 102 > max)
                                                                                            {
                                                                                                max = pageCount * 102 + memPageCount * 102;
                                                                                            }

                                                                                            bogCount = 0;
                                                                                            if (project.PGIGTextST_Block.BOG_Block != null)
                                                                                            {
                                                                                                if (project.PGIGTextST_Block.BOG_Block.BOG != null)
                                                                                                {
                                                                                                    for (int q = 0; q < project.PGIGTextST_Block.BOG_Block.BOG.Length; q++)
                                                                                                    {
                                                                                                        if (project.PGIGTextST_Block.BOG_Block.BOG[q].ParentObjectID == PAGEINFO.PAGE[PAGEINFO.PAGE.Length - 1].id)
                                                                                                        {
                                                                                                            if (BOGINFO.BOG == null)
                                                                                                            {
                                                                                                                BOGINFO.BOG = new ScenarioBOG[0];
                                                                                                            }
                                                                                                            Array.Resize(ref BOGINFO.BOG, BOGINFO.BOG.Length + 1);
                                                                                                            //BOG情報
                                                                                                            BOGINFO.BOG[BOGINFO.BOG.Length - 1].id = project.PGIGTextST_Block.BOG_Block.BOG[q].ID;
                                                                                                            BOGINFO.BOG[BOGINFO.BOG.Length - 1].parentId = project.SubPlayItem_Block.SubPlayItem[j].ID;
                                                                                                            BOGINFO.BOG[BOGINFO.BOG.Length - 1].parentType = (int)ItemType.SubPlayItem;
                                                                                                            BOGINFO.BOG[BOGINFO.BOG.Length - 1].EXTEND = true;
                                                                                                            BOGINFO.BOG[BOGINFO.BOG.Length - 1].LOCATION.y = 765;
                                                                                                            // BOGs run rightwards from their page's column, one
                                                                                                            // per 102 units.
                                                                                                            BOGINFO.BOG[BOGINFO.BOG.Length - 1].LOCATION.x = temp + pageCount * 102 + memPageCount * 102 + bogCount * 102;
                                                                                                            // max also follows BOG offsets, so a page with
                                                                                                            // several BOGs widens the item.
                                                                                                            if (pageCount * 102 + memPageCount * 102 + bogCount * 102 > max)
                                                                                                            {
                                                                                                                max = pageCount * 102 + memPageCount * 102 + bogCount * 102;
                                                                                                            }

                                                                                                            int btn_num = 0;

                                                                                                            if (project.PGIGTextST_Block.Button_Block != null)
                                                                                                            {
                                                                                                                if (project.PGIGTextST_Block.Button_Block.Button != null)
                                                                                                                {
                                                                                                                    for (int r = 0; r < project.PGIGTextST_Block.Button_Block.Button.Length; r++)
                                                                                                                    {
                                                                                                                        if (project.PGIGTextST_Block.Button_Block.Button[r].ParentObjectID == BOGINFO.BOG[BOGINFO.BOG.Length - 1].id)
                                                                                                                        {
                                                                                                                            if (BOINFO.BO == null)
                                                                                                                            {
                                                                                                                                BOINFO.BO = new ScenarioBO[0];
                                                                                                                            }
                                                                                                                            Array.Resize(ref BOINFO.BO, BOINFO.BO.Length + 1);
                                                                                                                            //Button情報
                                                                                                                            BOINFO.BO[BOINFO.BO.Length - 1].id = project.PGIGTextST_Block.Button_Block.Button[r].ID;
                                                                                                                            BOINFO.BO[BOINFO.BO.Length - 1].parentId = project.SubPlayItem_Block.SubPlayItem[j].ID;
                                                                                                                            BOINFO.BO[BOINFO.BO.Length - 1].parentType = (int)ItemType.SubPlayItem;
                                                                                                                            BOINFO.BO[BOINFO.BO.Length - 1].EXTEND = true;
                                                                                                                            // Buttons stack downward 22 units apart from y 821
                                                                                                                            // in their BOG's column.
                                                                                                                            BOINFO.BO[BOINFO.BO.Length - 1].LOCATION.y = 821 + btn_num * 22;
                                                                                                                            BOINFO.BO[BOINFO.BO.Length - 1].LOCATION.x = temp + pageCount * 102 + memPageCount * 102 + bogCount * 102;
                                                                                                                            if (pageCount * 102 + memPageCount * 102 + bogCount * 102 > max)
                                                                                                                            {
                                                                                                                                max = pageCount * 102 + memPageCount * 102 + bogCount * 102;
                                                                                                                            }
                                                                                                                            btn_num++;
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                            bogCount++;
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                            pageCount++;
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
                                            idx++;
                                        }
                                    }
                                }
                                // The next sub play item of the same playlist starts max units
                                // further right. Example: an item without IG cards moves temp by
                                // 102; an item whose last BOG sits at offset 306 moves it by 306.
                                temp += max;
                            }
                        }
                    }
                }
            }

            //PlayList Mark情報
            preParent = -1;
            // Marks are laid out in block order, grouped by runs of equal ParentObjectID.
            if (project.PL_Mark_Block.PL_Mark != null)
            {
                // 224 is used only if the first mark's ParentObjectID is -1, since any other
                // parent triggers a lookup before the first card is placed.
                temp = 224;
                // One card per mark, replacing any previous array, so PLMK[i] corresponds to
                // PL_Mark[i].
                PLMKINFO.PLMK = new ScenarioBox[project.PL_Mark_Block.PL_Mark.Length];

                for (int i = 0; i < project.PL_Mark_Block.PL_Mark.Length; i++)
                {
                    // temp returns to the parent playlist's column whenever the parent id differs
                    // from the previous mark's; if marks of one playlist are split by another
                    // playlist's marks, the later run starts again at the playlist's column. An
                    // unknown parent gives 219.
                    if (preParent != project.PL_Mark_Block.PL_Mark[i].ParentObjectID)
                    {
                        temp = GetThreadPosXFromPLID(project.PL_Mark_Block.PL_Mark[i].ParentObjectID);
                        preParent = project.PL_Mark_Block.PL_Mark[i].ParentObjectID;
                    }
                    PLMKINFO.PLMK[i].id = project.PL_Mark_Block.PL_Mark[i].ID;
                    PLMKINFO.PLMK[i].parentId = (int)ParentID_Type.ROOT;
                    PLMKINFO.PLMK[i].parentType = (int)ItemType.VIEW;
                    PLMKINFO.PLMK[i].EXTEND = true;
                    // Mark row at y 309, between the play items (233) and the IG and sub play item
                    // row (385).
                    PLMKINFO.PLMK[i].LOCATION.y = 309;
                    PLMKINFO.PLMK[i].LOCATION.x = temp;
                    // Each mark takes one column, which is why the playlist width step counts
                    // marks.
                    temp += 102;
                }
            }
        }
    }
}
