using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ObraRel.Tests
{
    public class AuthoringDBTests
    {
        private static readonly string Sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "db", "sample.xml");

        private static T Field<T>(FormSTMMain form, string name)
        {
            return (T)typeof(FormSTMMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static void Load(FormSTMMain form, string path)
        {
            typeof(FormSTMMain).GetMethod("LoadAuthoringDB", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { path });
        }

        private static void WithForm(Action<FormSTMMain> body)
        {
            var dir = Path.Combine(Path.GetTempPath(), "db-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var form = new FormSTMMain(new[] { Path.Combine(dir, "db.xml") });
            try
            {
                body(form);
            }
            finally
            {
                form.Dispose();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void OpenFileReadsTheDatabaseIntoTheModel()
        {
            WithForm(form =>
            {
                Load(form, Sample);

                Assert.Equal(Sample, Field<TextBox>(form, "textBoxXMLFile").Text);
                var adb = Field<Scenarist5.AuthoringDBFile.AuthoringDBFile>(form, "_adb");
                Assert.Equal("200", adb.DiscProjectInfo.ProjectInfo.BDROMVersion);
                Assert.Equal(2, adb.Disc.BDCMFInfo_Block.BDCMFInfo.DiscInfo.BDInfo.MaxTransferRate);

                var video = adb.Disc.Asset_Block.VideoInfo.GetAsset(10);
                Assert.Equal("sample.264", video.EsFilePathList.EsFilePath);
                Assert.Equal(1, video.FrameRate);
                Assert.Equal("sample.ac3", adb.Disc.Asset_Block.AudioInfo.Audio[0].EsFilePath);
                Assert.Equal("eng", adb.Disc.Asset_Block.AudioInfo.Audio[0].LanguageCode);
                Assert.Single(adb.Disc.Asset_Block.IGInfo.IG);
                Assert.Single(adb.Disc.Asset_Block.PGInfo.PG);
                Assert.Equal(-1, adb.Disc.Asset_Block.GetAssetID(0, 0x1011));

                var clip = adb.Disc.ClipInfo_Block.GetClip(20);
                Assert.Equal(0, clip.BDID);
                Assert.Equal(10, clip.Loop_VideoStream.ClipStreamInfo[0].StreamAssetID);
                Assert.Equal(11, clip.LoopPrimaryAudioStream.ClipStreamInfo[0].StreamAssetID);
                var item = adb.Disc.PlayItem_Block.GetPlayItem(adb.Disc.PlayList_Block.PlayList[0].PlayItemIDList.PlayItem_id_ref[0]);
                Assert.Equal(20, item.clip_info_id_ref);
                Assert.Equal(45000UL, item.OUT_time);

                var index = adb.Disc.Index_Block;
                Assert.Equal(50, index.FirstPlayback_Block.FirstPlayback.FirstPlayback_obj_id_ref);
                Assert.Equal(50, index.TopMenu_Block.TopMenu.TopMenu_obj_id_ref);
                Assert.Equal(50, index.Title_Block.Title[0].Title_obj_id_ref);
                Assert.Equal(60, index.MovieObject_Block.MovieObject[0].CmdList_id_ref);
                Assert.Equal("220000000000000000000000", adb.Disc.CmdList_Block.CmdList[0].CmdInfo.Cmd[0].operation_code);
            });
        }

        // Export before a database is loaded builds nothing and does not fail.
        [Fact]
        public void ExportBeforeLoadingADatabaseDoesNothing()
        {
            WithForm(form =>
            {
                typeof(FormSTMMain).GetMethod("exportFileToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });

                Assert.Null(Field<object>(form, "_project"));
            });
        }

        // Exports the sample's playlist to the muxer, its clip's video having the given rate.
        private static Muxer.Playlist.MoviePlayListFileMPLS Export(Scenarist5.AuthoringDBFile.DiscType disc, Scenarist.AuthoringDBFile.AuthoringDBFile db,
            Scenarist.AuthoringDBFile.PlayListBlock.PlayList_type playList, Muxer.ClipInfo.StreamCodingInfo.FrameRate rate)
        {
            // The sample's play item lists no PG or IG streams, which the export reads unchecked.
            disc.PlayItem_Block.PlayItem[0].STN_table_Block.Loop_PG_textSTStream = new Scenarist.AuthoringDBFile.PlayItemBlock.Loop_StreamType();
            disc.PlayItem_Block.PlayItem[0].STN_table_Block.Loop_IGStream = new Scenarist.AuthoringDBFile.PlayItemBlock.Loop_StreamType();
            var clpi = new Muxer.ClipInfo.Clpi();
            clpi.program_info.program_sequences = new[] { new Muxer.ClipInfo.program_sequence() };
            clpi.program_info.program_sequences[0].streams = new[] { new Muxer.ClipInfo.streams_in_ps() };
            clpi.program_info.program_sequences[0].streams[0].stream_PID = 0x1011;
            clpi.program_info.program_sequences[0].streams[0].stream_coding_info = new Muxer.ClipInfo.StreamCodingInfo { frame_rate = rate };
            var project = new Muxer.Project.MuxerProject();
            project.IndexTable = new Muxer.IndexTable.IndexTableFile();
            return playList.GetMuxerData(db, new[] { clpi }, project);
        }

        // On a 29.97 clip the play item's times are stretched by 1.001 as its marks are, so a mark at
        // the OUT time stays at the item's end.
        [Fact]
        public void MarkAtTheOutTimeOfA2997ClipStaysAtTheOutTime()
        {
            var disc = Scenarist5.AuthoringDBFile.AuthoringDBFile.ReadFromXML(Sample).Disc;
            var db = new Scenarist.AuthoringDBFile.AuthoringDBFile { Asset_Block = disc.Asset_Block, PlayItem_Block = disc.PlayItem_Block, ClipInfo_Block = disc.ClipInfo_Block };
            var playList = disc.PlayList_Block.PlayList[0];
            db.PL_Mark_Block.Insert(90, playList.ID, 0, 45000, 0);
            db.PL_Mark_Block.PL_Mark[0].mark_type = "1";
            playList.PlayListMarkIDList.PL_Mark_id_ref = new[] { 90 };

            var mpls = Export(disc, db, playList, Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr29_97);

            Assert.Equal(27045045u, mpls.PlayList.Loop_PlayItem[0].OUT_time);
            Assert.Equal(27045045u, mpls.PlayListMark.Loop_PL_Mark[0].mark_time_stamp);
        }

        // A 3D sub-play item on a 23.976 clip syncs at its own IN time, after that time is stretched
        // by 1.001 as the main path's is.
        [Fact]
        public void StereoSubPlayItemOfA23976ClipSyncsAtItsStretchedInTime()
        {
            var disc = Scenarist5.AuthoringDBFile.AuthoringDBFile.ReadFromXML(Sample).Disc;
            var db = new Scenarist.AuthoringDBFile.AuthoringDBFile { Asset_Block = disc.Asset_Block, PlayItem_Block = disc.PlayItem_Block, ClipInfo_Block = disc.ClipInfo_Block };
            var playList = disc.PlayList_Block.PlayList[0];
            var subPath = new Scenarist.AuthoringDBFile.SubPathBlock.SubPathType { ID = 91, SubPath_type = 8 };
            subPath.SubPlayItemIDList.SubPlayItemIDRef = new[] { 92 };
            db.SubPath_Block.SubPath = new[] { subPath };
            db.SubPlayItem_Block.SubPlayItem = new[] { new Scenarist.AuthoringDBFile.SubPlayItemBlock.SubPlayItemType { ID = 92, clip_info_id_ref = 20, SubPlayItem_IN_time = 45000, SubPlayItem_OUT_time = 90000 } };
            playList.SubPathIDList = new Scenarist.AuthoringDBFile.PlayListBlock.SubPathIDListType { SubPath_id_ref = new[] { 91 } };

            var item = Export(disc, db, playList, Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr23_97).ExtensionData.subPathes[0].Loop_SubPlayItem[0];

            Assert.Equal(27045045u, item.SubPlayItem_IN_time);
            Assert.Equal(27045045u, item.sync_start_PTS_of_PlayItem);
        }

        [Fact]
        public void OtherExtensionOrMissingFileLogsRedLineAndLoadsNothing()
        {
            WithForm(form =>
            {
                var wrong = Path.Combine(Path.GetTempPath(), "db-" + Guid.NewGuid().ToString("N") + ".txt");
                File.Copy(Sample, wrong);
                try
                {
                    Load(form, wrong);
                }
                finally
                {
                    File.Delete(wrong);
                }
                Load(form, wrong);

                Assert.Null(Field<Scenarist5.AuthoringDBFile.AuthoringDBFile>(form, "_adb"));
                var list = Field<ListView>(form, "listView1");
                Assert.Equal(2, list.Items.Count);
                Assert.EndsWith(": Wrong file selected " + wrong, list.Items[0].Text);
                Assert.EndsWith(": No file found - " + wrong, list.Items[1].Text);
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), list.Items[0].ForeColor.ToArgb());
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), list.Items[1].ForeColor.ToArgb());
            });
        }
    }
}
