using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Scenarist.AuthoringDBFile.ClipInfoBlock
{
    /// <summary>
    /// Тип, описывающий блок информации дисковых клипов.
    /// </summary>
    public class ClipInfo_BlockType
    {
        /// <summary>
        /// Текущие элементы блока.
        /// </summary>
        [XmlElement("ClipInfo")]
        public ClipInfoType[] ClipInfo;

        /// <summary>
        /// Метод добавляет клип в информацию по клипам.
        /// </summary>
        /// <param name="clipID">BDID клипа.</param>
        /// <param name="ID">ID клипа.</param>
        /// <param name="DVDTrackName">Имя DVD-трека.</param>
        public void InsertClip(int clipID, int ID, string DVDTrackName)
        {
            if (ClipInfo == null)
            {
                ClipInfo = new ClipInfoType[0];
            }

            Array.Resize(ref ClipInfo, ClipInfo.Length + 1);

            ClipInfo[ClipInfo.Length - 1] = new ClipInfoType();
            ClipInfo[ClipInfo.Length - 1].ID = ID;
            ClipInfo[ClipInfo.Length - 1].BDID = clipID;

            ClipInfo[ClipInfo.Length - 1].IsUsedContent = true;

            ClipInfo[ClipInfo.Length - 1].UpdateFlag = false;
            ClipInfo[ClipInfo.Length - 1].TSUpdateFlag = false;
            ClipInfo[ClipInfo.Length - 1].Name = "clip" + clipID.ToString();
            ClipInfo[ClipInfo.Length - 1].ParentFolderID = -8;
            ClipInfo[ClipInfo.Length - 1].ApplicationType = 1; // by default - BD-ROM movie (title)

            // Note: this means - there is no PIDs assigned. 
            // MPLS scanner will have to do this in post-processing
            ClipInfo[ClipInfo.Length - 1].TSRecordingRate = -1;   // this means - there is no PIDs assigned. 
                                                                  // MPLS scanner will have to do this in post-processing

            ClipInfo[ClipInfo.Length - 1].DVDTrackName = DVDTrackName;
        }

        public void ChangeName(string newName)
        {
            if (ClipInfo == null)
            {
                return;
            }

            if (ClipInfo.Length == 0)
            {
                return;
            }

            ClipInfo[ClipInfo.Length - 1].Name = newName;
        }

        public void SetParameters(int applicationType)
        {
            if (ClipInfo == null)
            {
                return;
            }

            if (ClipInfo.Length == 0)
            {
                return;
            }

            ClipInfo[ClipInfo.Length - 1].ApplicationType = applicationType;
        }

        public void SetClipDuration(ulong duration)
        {
            if (ClipInfo == null)
            {
                return;
            }

            if (ClipInfo.Length == 0)
            {
                return;
            }

            ClipInfo[ClipInfo.Length - 1].Duration = duration;
        }

        /// <summary>
        /// Метод вставляет первичный аудиопоток в последний добавленный клип.
        /// </summary>
        /// <param name="audio">Аудиоресурс.</param>
        public void InsertPrimaryAudio(Scenarist.AuthoringDBFile.AssetBlock.AudioAsset audio)
        {
            if (ClipInfo == null)
            {
                return;
            }

            if (ClipInfo.Length == 0)
            {
                return;
            }

            if (ClipInfo[ClipInfo.Length - 1].LoopPrimaryAudioStream == null)
            {
                ClipInfo[ClipInfo.Length - 1].LoopPrimaryAudioStream = new LoopStreamType();
            }

            ClipInfo[ClipInfo.Length - 1].LoopPrimaryAudioStream.Insert(ClipInfo[ClipInfo.Length - 1].ID, audio, true);
        }

        /// <summary>
        /// Метод вставляет вторичный аудиопоток в последний добавленный клип.
        /// </summary>
        /// <param name="audio">Аудиоресурс.</param>
        public void InsertSecondaryAudio(Scenarist.AuthoringDBFile.AssetBlock.AudioAsset audio)
        {
            if (ClipInfo == null)
            {
                return;
            }

            if (ClipInfo.Length == 0)
            {
                return;
            }

            if (ClipInfo[ClipInfo.Length - 1].LoopSecondaryAudioStream == null)
            {
                ClipInfo[ClipInfo.Length - 1].LoopSecondaryAudioStream = new LoopStreamType();
            }

            ClipInfo[ClipInfo.Length - 1].LoopSecondaryAudioStream.Insert(ClipInfo[ClipInfo.Length - 1].ID, audio, false);
        }

        /// <summary>
        /// Метод вставляет первичный видеопоток в последний добавленный клип.
        /// </summary>
        /// <param name="video">Примари видеопоток.</param>
        public void InsertPrimaryVideo(Scenarist.AuthoringDBFile.AssetBlock.VideoAsset video)
        {
            if (ClipInfo == null)
            {
                return;
            }

            if (ClipInfo.Length == 0)
            {
                return;
            }

            if (ClipInfo[ClipInfo.Length - 1].Loop_VideoStream == null)
            {
                ClipInfo[ClipInfo.Length - 1].Loop_VideoStream = new LoopStreamType();
            }

            ClipInfo[ClipInfo.Length - 1].Loop_VideoStream.Insert(ClipInfo[ClipInfo.Length - 1].ID, video);

            if (video.FrameRate == 3)
            {
                ClipInfo[ClipInfo.Length - 1].m_frameRate = Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr25;
            }
            else
            {
                ClipInfo[ClipInfo.Length - 1].m_frameRate = Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr29_97;
            }

            ClipInfo[ClipInfo.Length - 1].m_isDropFrame = video.IsDropFrames;
        }

        /// <summary>
        /// Метод вставляет вторичный видеопоток в последний добавленный клип.
        /// </summary>
        /// <param name="video">Сондари видеопоток.</param>
        public void InsertSecondaryVideo(Scenarist.AuthoringDBFile.AssetBlock.VideoAsset video)
        {
            if (ClipInfo == null)
            {
                return;
            }

            if (ClipInfo.Length == 0)
            {
                return;
            }

            if (ClipInfo[ClipInfo.Length - 1].LoopSecondaryVideoStream == null)
            {
                ClipInfo[ClipInfo.Length - 1].LoopSecondaryVideoStream = new LoopStreamType();
            }

            ClipInfo[ClipInfo.Length - 1].LoopSecondaryVideoStream.Insert(ClipInfo[ClipInfo.Length - 1].ID, video, 6);
        }

        /// <summary>
        /// Метод вставляет субтитры в последний добавленный клип.
        /// </summary>
        /// <param name="pg">Субтитры.</param>
        /// <param name="offsetFromVideo">Смещение в кадрах.</param>
        public void InsertPresentation(Scenarist.AuthoringDBFile.AssetBlock.PGAsset pg, ulong offsetFromVideo)
        {
            if (ClipInfo == null)
            {
                return;
            }

            if (ClipInfo.Length == 0)
            {
                return;
            }

            if (ClipInfo[ClipInfo.Length - 1].LoopPGStream == null)
            {
                ClipInfo[ClipInfo.Length - 1].LoopPGStream = new LoopStreamType();
            }

            ClipInfo[ClipInfo.Length - 1].LoopPGStream.Insert(ClipInfo[ClipInfo.Length - 1].ID, pg, offsetFromVideo);
        }

        /// <summary>
        /// Метод вставляет субтитры в последний добавленный клип.
        /// </summary>
        /// <param name="tst">Субртитры.</param>
        /// <param name="offsetFromVideo">Смещение в кадрах.</param>
        public void InsertTextSubtitle(Scenarist.AuthoringDBFile.AssetBlock.TextSTAsset tst, ulong offsetFromVideo, ulong duration)
        {
            if (ClipInfo == null)
            {
                return;
            }

            if (ClipInfo.Length == 0)
            {
                return;
            }

            if (ClipInfo[ClipInfo.Length - 1].LoopTextSTStream == null)
            {
                ClipInfo[ClipInfo.Length - 1].LoopTextSTStream = new LoopStreamType();
            }

            ClipInfo[ClipInfo.Length - 1].LoopTextSTStream.Insert(ClipInfo[ClipInfo.Length - 1].ID, tst, offsetFromVideo, duration);
        }

        /// <summary>
        /// Метод вставляет интерактивность в последний добавленный клип.
        /// </summary>
        /// <param name="ig">Интерактивность.</param>
        /// <param name="offsetFromVideo">Смещение в кадрах.</param>
        public void InsertInteractive(Scenarist.AuthoringDBFile.AssetBlock.IGAsset ig, ulong offsetFromVideo)
        {
            if (ClipInfo == null)
            {
                return;
            }

            if (ClipInfo.Length == 0)
            {
                return;
            }

            if (ClipInfo[ClipInfo.Length - 1].LoopIGStream == null)
            {
                ClipInfo[ClipInfo.Length - 1].LoopIGStream = new LoopStreamType();
            }

            ClipInfo[ClipInfo.Length - 1].LoopIGStream.Insert(ClipInfo[ClipInfo.Length - 1].ID, ig, offsetFromVideo);
        }

        /// <summary>
        /// Метод получает ID клипа в блоке по его BDID.
        /// </summary>
        /// <param name="clipID">Искомый BDID.</param>
        /// <returns>ID клипа.</returns>
        public int GetClipID(int clipID)
        {
            if (ClipInfo == null)
            {
                return -1;
            }

            if (ClipInfo.Length == 0)
            {
                return -1;
            }

            for (int i = 0; i < ClipInfo.Length; i++)
            {
                if (ClipInfo[i].BDID == clipID)
                {
                    return ClipInfo[i].ID;
                }
            }

            return -1;
        }

        /// <summary>
        /// Метод получает частоту кадров в клипе.
        /// </summary>
        /// <param name="clipBDID">BDID искомого клипа.</param>
        /// <returns>Частота кадров в клипе.</returns>
        public Muxer.ClipInfo.StreamCodingInfo.FrameRate GetClipFrameRate(int clipBDID, out bool isDropFrame)
        {
            isDropFrame = false;

            if (ClipInfo == null)
            {
                return Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr25;
            }

            if (ClipInfo.Length == 0)
            {
                return Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr25;
            }

            for (int i = 0; i < ClipInfo.Length; i++)
            {
                if (ClipInfo[i].BDID == clipBDID)
                {
                    isDropFrame = ClipInfo[i].m_isDropFrame;
                    return ClipInfo[i].m_frameRate;
                }
            }

            return Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr25;
        }

        /// <summary>
        /// Метод проверяет, что инфа по видео для клипа уже есть.
        /// </summary>
        /// <param name="clipID">ID клипа.</param>
        /// <returns>Инфа по видео иммется или нет.</returns>
        public bool IsValidClipFrameRate(int clipID)
        {
            if (ClipInfo == null)
            {
                return false;
            }

            if (ClipInfo.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < ClipInfo.Length; i++)
            {
                if (ClipInfo[i].ID == clipID)
                {
                    return ClipInfo[i].IsValidFrameRate;
                }
            }

            return false;
        }

        /// <summary>
        /// Метод коннектит плей-лист с клипом.
        /// </summary>
        /// <param name="IDtoAdd">Искомый элемент.</param>
        /// <param name="playListID">ID плей-листа.</param>
        /// <param name="playItemID">ID плей-айтема.</param>
        public void ConnectPlayItem(int IDtoAdd, int playListID, int playItemID)
        {
            if (ClipInfo == null)
            {
                return;
            }

            if (ClipInfo.Length == 0)
            {
                return;
            }

            for (int i = 0; i < ClipInfo.Length; i++)
            {
                if (ClipInfo[i].ID == IDtoAdd)
                {
                    if (ClipInfo[i].RefPlayItemInfoList == null)
                    {
                        ClipInfo[i].RefPlayItemInfoList = new RefPlayItemInfoListType();
                    }

                    ClipInfo[i].RefPlayItemInfoList.Add(playListID, playItemID, 0);
                    return;
                }
            }
        }

        /// <summary>
        /// Метод коннектит плей-лист с клипом.
        /// </summary>
        /// <param name="IDtoAdd">Искомый элемент.</param>
        /// <param name="playListID">ID плей-листа.</param>
        /// <param name="subPathID">Id сабпатча.</param>
        /// <param name="subPlayItemID">ID сабплей-айтема.</param>
        public void ConnectSubPlayItem(int IDtoAdd, int playListID, int subPathID, int subPlayItemID)
        {
            if (ClipInfo == null)
            {
                return;
            }

            if (ClipInfo.Length == 0)
            {
                return;
            }

            for (int i = 0; i < ClipInfo.Length; i++)
            {
                if (ClipInfo[i].ID == IDtoAdd)
                {
                    if (ClipInfo[i].RefSubPlayItemInfoList == null)
                    {
                        ClipInfo[i].RefSubPlayItemInfoList = new RefSubPlayItemInfoListType();
                    }

                    ClipInfo[i].RefSubPlayItemInfoList.Add(playListID, subPathID, subPlayItemID);
                    return;
                }
            }
        }

        /// <summary>
        /// Метод получает клип по ID.
        /// </summary>
        /// <param name="ID">Искомый ID.</param>
        /// <returns>Искомый клип.</returns>
        public ClipInfoType GetClip(int ID)
        {
            if (ClipInfo == null)
            {
                return null;
            }

            if (ClipInfo.Length == 0)
            {
                return null;
            }

            for (int i = 0; i < ClipInfo.Length; i++)
            {
                if (ClipInfo[i].ID == ID)
                {
                    return ClipInfo[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Метод получает клип по номеру.
        /// </summary>
        /// <param name="clipNumber">Номер клипа.</param>
        /// <returns>Клип по номеру.</returns>
        public ClipInfoType GetClipByNumber(int clipNumber)
        {
            if (ClipInfo == null)
            {
                return null;
            }

            if (ClipInfo.Length == 0)
            {
                return null;
            }

            for (int i = 0; i < ClipInfo.Length; i++)
            {
                if (ClipInfo[i].BDID == clipNumber)
                {
                    return ClipInfo[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Метод заносит блок в дерево элементов проекта.
        /// </summary>
        /// <param name="tree">Дерево, в которое будет идти заполнение.</param>
        /// <param name="project">Таймлайн проекта.</param>
        public void ToTree(TreeView tree, Scenarist.AuthoringDBFile.AuthoringDBFile project)
        {
            TreeNode node1 = new TreeNode();
            node1.Text = "Clip Info Block";
            node1.ImageIndex = 4;
            node1.SelectedImageIndex = 4;

            if (ClipInfo != null)
            {
                for (int i = 0; i < ClipInfo.Length; i++)
                {
                    TreeNode node1clips = new TreeNode();
                    node1clips.Text = ClipInfo[i].Name + " (DVD Track name: " + ClipInfo[i].DVDTrackName + ")";
                    node1clips.ImageIndex = 5;
                    node1clips.SelectedImageIndex = 5;

                    if ((ClipInfo[i].Loop_VideoStream != null) &&
                        (ClipInfo[i].Loop_VideoStream.ClipStreamInfo != null))
                    {
                        for (int j = 0; j < ClipInfo[i].Loop_VideoStream.ClipStreamInfo.Length; j++)
                        {
                            Scenarist.AuthoringDBFile.AssetBlock.VideoAsset video = project.Asset_Block.VideoInfo.GetAsset(ClipInfo[i].Loop_VideoStream.ClipStreamInfo[j].StreamAssetID);

                            if (video != null)
                            {
                                TreeNode node1clipsvideo = new TreeNode();
                                node1clipsvideo.Text = video.Name;
                                node1clipsvideo.ImageIndex = 1;
                                node1clipsvideo.SelectedImageIndex = 1;

                                node1clips.Nodes.Add(node1clipsvideo);
                            }
                        }
                    }

                    if ((ClipInfo[i].LoopPrimaryAudioStream != null) &&
                        (ClipInfo[i].LoopPrimaryAudioStream.ClipStreamInfo != null))
                    {
                        for (int j = 0; j < ClipInfo[i].LoopPrimaryAudioStream.ClipStreamInfo.Length; j++)
                        {
                            Scenarist.AuthoringDBFile.AssetBlock.AudioAsset audio = project.Asset_Block.AudioInfo.GetAsset(ClipInfo[i].LoopPrimaryAudioStream.ClipStreamInfo[j].StreamAssetID);

                            if (audio != null)
                            {
                                TreeNode node1clipsaudio = new TreeNode();
                                node1clipsaudio.Text = audio.Name;
                                node1clipsaudio.ImageIndex = 2;
                                node1clipsaudio.SelectedImageIndex = 2;

                                node1clips.Nodes.Add(node1clipsaudio);
                            }
                        }
                    }

                    if ((ClipInfo[i].LoopPGStream != null) &&
                        (ClipInfo[i].LoopPGStream.ClipStreamInfo != null))
                    {
                        for (int j = 0; j < ClipInfo[i].LoopPGStream.ClipStreamInfo.Length; j++)
                        {
                            Scenarist.AuthoringDBFile.AssetBlock.PGAsset pg = project.Asset_Block.PGInfo.GetAsset(ClipInfo[i].LoopPGStream.ClipStreamInfo[j].StreamAssetID);

                            if (pg != null)
                            {
                                TreeNode node1clipspg = new TreeNode();
                                node1clipspg.Text = pg.Name;
                                node1clipspg.ImageIndex = 0;
                                node1clipspg.SelectedImageIndex = 0;

                                node1clips.Nodes.Add(node1clipspg);
                            }
                        }
                    }

                    if ((ClipInfo[i].LoopIGStream != null) &&
                        (ClipInfo[i].LoopIGStream.ClipStreamInfo != null))
                    {
                        for (int j = 0; j < ClipInfo[i].LoopIGStream.ClipStreamInfo.Length; j++)
                        {
                            Scenarist.AuthoringDBFile.AssetBlock.IGAsset ig = project.Asset_Block.IGInfo.GetAsset(ClipInfo[i].LoopIGStream.ClipStreamInfo[j].StreamAssetID);

                            if (ig != null)
                            {
                                TreeNode node1clipsig = new TreeNode();
                                node1clipsig.Text = ig.Name;
                                node1clipsig.ImageIndex = 10;
                                node1clipsig.SelectedImageIndex = 10;

                                node1clips.Nodes.Add(node1clipsig);
                            }
                        }
                    }

                    node1.Nodes.Add(node1clips);
                }
            }

            tree.Nodes.Add(node1);
        }
    }
}
