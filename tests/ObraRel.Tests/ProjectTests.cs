using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BDEditor.Project;
using BDEditor.Project.Clips;
using BDEditor.Project.Index;
using Xunit;

namespace ObraRel.Tests
{
    /// <summary>
    /// The disc project built from the sample authoring DB (data/db), through the form's
    /// own steps, and the project model's fill, save/load and layout.
    /// </summary>
    public class ProjectTests : IDisposable
    {
        private readonly string dir;
        private readonly string cwd;
        private readonly FormSTMMain form;

        public ProjectTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "project-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "db");
            foreach (var file in Directory.GetFiles(data))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            // The DB names its streams relative to the folder it is used from.
            cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            MESManager.MESManager.TempDir = Path.Combine(dir, "cache");
            form = new FormSTMMain(new[] { Path.Combine(dir, "sample.xml") });
        }

        public void Dispose()
        {
            form.Dispose();
            MESManager.MESManager.TempDir = null;
            Environment.CurrentDirectory = cwd;
            Directory.Delete(dir, true);
        }

        private object Call(string method, params object[] args)
        {
            return typeof(FormSTMMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        private BBProject Fill()
        {
            var db = Scenarist5.AuthoringDBFile.AuthoringDBFile.ReadFromXML(Path.Combine(dir, "sample.xml"));
            var project = new BBProject();
            Assert.True(project.FillFromScenarist(db, form));
            return project;
        }

        // The Mux button makes the maps of the DB's streams under the names the project reads, fills,
        // aligns and saves the project, then loads it back. Load stops at each play item's ClipID,
        // which PLCommonItem formats with the hidden string 788: the stand-in answers "<s788>",
        // which Load's int.Parse refuses, so the form is left with no project.
        [Fact]
        public void MuxButtonMakesTheMapsOfTheStreamsTheProjectNames()
        {
            Call("LoadAuthoringDB", Path.Combine(dir, "sample.xml"));
            Call("MuxProjectClick", null, EventArgs.Empty);

            Assert.True(File.Exists(MESManager.MESManager.GetMESFileName("sample.264")));
            Assert.True(File.Exists(MESManager.MESManager.GetMOMFileName("sample.264")));
            Assert.True(File.Exists(MESManager.MESManager.GetMESFileName("sample.ac3")));
            // The output folder is named after the DB.
            Assert.True(Directory.Exists(Path.Combine(dir, "sample")));
        }

        [Fact]
        public void FillTakesAssetsClipsPlayListsTitlesAndMovieObjectsFromTheDB()
        {
            var project = Fill();

            Assert.Equal("200", project.ProjectInfo.BDVersion);
            Assert.Equal(UHDFlag.NONE, project.ProjectInfo.UHDType);

            Assert.Equal(10, project.Assets.Video[0].ID);
            Assert.Equal("sample.264", project.Assets.Video[0].FileName);
            Assert.Equal(11, project.Assets.Audio[0].ID);
            Assert.Equal("eng", project.Assets.Audio[0].Language);

            var clip = project.Clips.clips[0];
            Assert.Equal(ClipApplicationType.Type1, clip.ApplicationType);
            Assert.Equal("00000.m2ts", clip.FileName);
            Assert.Equal(10, clip.Video.LinkDataID);
            Assert.Equal(0x1011, clip.Video.PID);
            Assert.Single(clip.Audio);
            Assert.Equal(0x1100, clip.Audio[0].PID);

            var playList = project.PlayLists.PList[0];
            Assert.Single(playList.PlayItems);
            Assert.Same(clip, playList.PlayItems[0].GetClip());

            Assert.Single(project.IndexFile.Titles);
            Assert.Equal(ObjectType.MovieObject, project.IndexFile.Titles[0].ObjectType);
            Assert.Single(project.MovieObjects);
            Assert.Equal(project.MovieObjects[0].BDID, project.IndexFile.Titles[0].Object);
            Assert.Equal(project.MovieObjects[0].BDID, project.IndexFile.FirstPlay.Object);
            // Every imported ID is above the project's counter, so new IDs do not clash.
            Assert.True(project.ProjectInfo.MaxID >= 81);
        }

        [Fact]
        public void SavedProjectLoadsBackWithTheSameContent()
        {
            var project = Fill();
            // Without its playlist: a play item's ClipID is saved as the hidden string 788 formats
            // it ("<s788>" from the stand-in), which Load cannot parse back.
            project.PlayLists.PList = new BDEditor.Project.PlayLists.PlayList[0];
            var file = Path.Combine(dir, "sample.mfl");

            var log = new List<string>();
            BBProjectSaver.Save(project, file, null, null);
            var loaded = BBProjectSaver.Load(file, (id, text, r, g, b, bold, always) => log.Add(text), true, true);

            // Load hashes what it read against the signature Save wrote: any field that does not
            // come back as it was saved shows as a damaged project.
            Assert.DoesNotContain(log, text => text.StartsWith(BDEditor.Constants.LogError.PROJINTEGRITYERR));

            Assert.Equal(project.ProjectInfo.BDVersion, loaded.ProjectInfo.BDVersion);
            Assert.Equal(project.ProjectInfo.MaxID, loaded.ProjectInfo.MaxID);
            Assert.Equal(project.Assets.Video[0].FileName, loaded.Assets.Video[0].FileName);
            Assert.Equal(project.Assets.Audio[0].Language, loaded.Assets.Audio[0].Language);
            Assert.Equal(project.Clips.clips[0].ClipID, loaded.Clips.clips[0].ClipID);
            Assert.Equal(project.Clips.clips[0].Audio[0].LinkDataID, loaded.Clips.clips[0].Audio[0].LinkDataID);
            Assert.Equal(project.IndexFile.Titles[0].Object, loaded.IndexFile.Titles[0].Object);
            Assert.Equal(project.MovieObjects.Length, loaded.MovieObjects.Length);
            Assert.Equal(project.MovieObjects[0].MenuCall, loaded.MovieObjects[0].MenuCall);
            Assert.Equal(project.MovieObjects[0].TitleSearch, loaded.MovieObjects[0].TitleSearch);
        }

        // The form loads its saved project back with no logger and the MES version check on; an
        // asset whose map is not (or no longer) in the cache must not lose the whole project.
        [Fact]
        public void SavedProjectLoadsBackWithoutALoggerWhenAnAssetHasNoMap()
        {
            var project = Fill();
            project.PlayLists.PList = new BDEditor.Project.PlayLists.PlayList[0];
            var file = Path.Combine(dir, "sample.mfl");
            BBProjectSaver.Save(project, file, null, null);
            Directory.Delete(MESManager.MESManager.TempDir, true);

            var loaded = BBProjectSaver.Load(file, null, true, true);

            Assert.NotNull(loaded);
            Assert.Equal(project.Assets.Video[0].FileName, loaded.Assets.Video[0].FileName);
        }

        // A PiP video refers to its secondary audio by the slot it has in the play item's
        // secondary audio list, which holds the enabled streams only.
        [Fact]
        public void PiPVideoRefersToItsSecondaryAudioByItsSlotAmongTheEnabledOnes()
        {
            var project = Fill();
            var playList = project.PlayLists.PList[0];
            var stn = playList.PlayItems[0].STNTable;
            // Off, because its language check parses the ClipID the stand-in gives as "<s788>".
            stn.Audio[0].Enabled = false;
            stn.AddSecAudio(2, 0xA1, 0, 1, 0, 0x1A00, "eng", 3, 1, 0);
            stn.AddSecAudio(2, 0xA1, 0, 1, 0, 0x1A01, "fra", 3, 1, 0);
            stn.SecAudio[0].Enabled = false;
            stn.AddSecVideo(2, 0x1B, 0, 1, 0, 0x1B00, 6, 4, 0);

            var args = new object[] { new Muxer.Project.MuxerProject(), playList, (byte)0, 0, (byte)0, null };
            var mpls = (Muxer.Playlist.MoviePlayListFileMPLS)typeof(BBProject).GetMethod("fillPlayList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(project, args);

            var table = mpls.PlayList.Loop_PlayItem[0].STN_table;
            Assert.Single(table.Loop_secondary_audio_stream);
            Assert.Equal(new byte[] { 0 }, table.Loop_secondary_video_stream[0].secondary_audio_stream_id_ref);
        }

        // The clip of an out-of-mux picture-in-picture path holds its secondary video alone,
        // with no primary video.
        [Fact]
        public void EmptyingASecondaryVideoFindsItInAClipWithoutPrimaryVideo()
        {
            var project = new BBProject();
            project.Clips.AddClip(1, 0, (int)ClipApplicationType.Type7, 0, "pip", "00001.m2ts");
            project.Clips.AddSecVideo(2, 10, "pip.264", 0x1B00, 0, 90000, project);

            Assert.NotNull(project.Clips.SetEmptySecVideo(10));
            Assert.True(project.Clips.clips[0].SecVideo[0].EmptyStream);
        }

        [Fact]
        public void ShortMovieObjectJumpGivesTheObjectNumberAfterIt()
        {
            var movieObject = new MovieObject { Commands = "Jump MO 5\nJump Title 1" };
            int[] titles, playLists, mos;

            movieObject.GetReferences(out titles, out playLists, out mos, new BBProject());

            Assert.Equal(new[] { 5 }, mos);
        }

        // HEVC secondary video is added from the Dolby Vision PID on; removing one keeps the
        // others in that range.
        [Fact]
        public void RemovingAnHevcSecondaryVideoRenumbersTheOthersFromTheHevcBase()
        {
            var project = new BBProject();
            project.Clips.AddClip(1, 0, (int)ClipApplicationType.Type7, 0, "pip", "00001.m2ts");
            project.Clips.AddSecVideo(2, 10, "a.hevc", 4117, 0, 90000, project);
            project.Clips.AddSecVideo(3, 11, "b.hevc", 4118, 0, 90000, project);

            Assert.True(project.Clips.clips[0].RemoveSecondaryVideo(10, project, 4117));
            Assert.Equal(4117, Assert.Single(project.Clips.clips[0].SecVideo).PID);
        }

        [Fact]
        public void AlignBDSchemaPlacesTitlesInARowAndTheSharedObjectOnceBelowTheFirst()
        {
            var project = Fill();

            project.AlignBDSchema();

            var index = project.IndexFile;
            Assert.Equal(index.FirstPlay.Top, index.TopMenu.Top);
            Assert.Equal(index.FirstPlay.Top, index.Titles[0].Top);
            Assert.True(index.FirstPlay.Left < index.TopMenu.Left);
            Assert.True(index.TopMenu.Left < index.Titles[0].Left);
            // First play, top menu and the title share one movie object: it sits below first play
            // and every title connects to it.
            var movieObject = project.MovieObjects[0];
            Assert.Equal(index.FirstPlay.Left, movieObject.Left);
            Assert.True(movieObject.Top > index.FirstPlay.Top + index.FirstPlay.Height);
            Assert.Equal(movieObject.ID, index.Titles[0].Connections[0].ID);
        }
    }
}
