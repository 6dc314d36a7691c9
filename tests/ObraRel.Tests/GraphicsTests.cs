using System;
using System.Collections.Generic;
using System.IO;
using Muxer.TransportStream;
using Xunit;

namespace ObraRel.Tests
{
    public class GraphicsTests : IDisposable
    {
        private readonly string dir;
        private readonly FormSTMMain form;

        public GraphicsTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "graphics-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "graphics");
            foreach (var file in Directory.GetFiles(data))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            MESManager.MESManager.TempDir = Path.Combine(dir, "cache");
            form = new FormSTMMain(new[] { Path.Combine(dir, "db.xml") });
        }

        public void Dispose()
        {
            form.Dispose();
            MESManager.MESManager.TempDir = null;
            Directory.Delete(dir, true);
        }

        private static List<MomItem> ReadBlocks(string mom, long first, long last, long blocks)
        {
            var reader = new MomReader(mom, first, last, blocks);
            var items = new List<MomItem>();
            MomItem item;
            while ((item = reader.GetNextMomItem()) != null)
            {
                items.Add(item);
                if (item.IsLastLine)
                    break;
            }
            return items;
        }

        [Fact]
        public void IgStreamGetsCachedMapWithOneBlockPerDisplaySet()
        {
            var ies = Path.Combine(dir, "menu.ies");

            form.UpdateIESFile(ies, true);

            var mes = MESManager.MESManager.GetMESFileName(ies);
            var mom = MESManager.MESManager.GetMOMFileName(ies);
            Assert.NotNull(mes);
            Assert.NotNull(mom);
            Assert.False(File.Exists(ies + ".mes"));
            Assert.False(File.Exists(ies + ".mpm"));
            var info = MediaStreamInfo.GetMediaStreamInfo(mes, true);
            Assert.IsType<IesStreamInfo>(info);
            Assert.Equal(2UL, info.PartsCount);
            var clipItem = new Muxer.Project.InteractiveGraphicsClipItem { file_name = ies };
            Assert.Equal(mes, clipItem.mes_file_name);
            Assert.Equal(1U, clipItem.end_block);

            // Display set 1 (ICS, PDS, ODS, END) is shown at 300 s and decoded one 24 fps frame
            // earlier; only ICS and ODS carry a DTS.
            var first = ReadBlocks(mom, 0, 0, 2);
            Assert.Equal(new long[] { 30, 10, 20, 3, 30 }, first.ConvertAll(i => i.size).ToArray());
            Assert.Equal(new long[] { 0, 30, 40, 60, 63 }, first.ConvertAll(i => i.offset).ToArray());
            Assert.True(first[0].IsGopStart);
            Assert.Equal(new[] { true, false, true, false }, first.GetRange(0, 4).ConvertAll(i => i.need_dts).ToArray());
            Assert.Equal(27000000L, first[0].pts);
            Assert.Equal(27000000L - 3750, first[0].dts);

            // Display set 2 (ICS, END) follows 5 s later; the closing record ends the stream.
            var second = ReadBlocks(mom, 1, 1, 2);
            Assert.Equal(3, second.Count);
            Assert.Equal(27450000L, second[0].pts);
            Assert.Equal(96L, second[2].offset);
            Assert.True(second[2].IsLastLine);
            Assert.False(second[2].IsGopStart);
        }

        [Fact]
        public void StreamThatIsNotIgGetsNoMap()
        {
            var pg = Path.Combine(dir, "subtitle.sup");

            form.UpdateIESFile(pg, true);

            Assert.Null(MESManager.MESManager.GetMOMFileName(pg));
            Assert.Null(MESManager.MESManager.GetMESFileName(pg));
            Assert.False(File.Exists(pg + ".mpm"));
        }

        [Fact]
        public void PgUnitListGetsCachedMapRebasedToTheStartPts()
        {
            var pg = Path.Combine(dir, "subtitle.sup");

            form.MUItoMOM_MES(pg + ".mui");

            var mes = MESManager.MESManager.GetMESFileName(pg);
            var mom = MESManager.MESManager.GetMOMFileName(pg);
            Assert.NotNull(mes);
            Assert.NotNull(mom);
            var info = MediaStreamInfo.GetMediaStreamInfo(mes, true);
            Assert.Equal(1UL, info.PartsCount);
            Assert.Equal(mes, new Muxer.Project.PresentationGraphicsClipItem { file_name = pg }.mes_file_name);
            Assert.Equal(360000L, BDEditor.Utils.Times.GetMesDuration(mes));
            var reader = info.MesReader;
            Assert.Equal(131070, reader.GetInt("MOMStartPTS"));
            Assert.Equal(4, reader.GetInt("VideoFormat"));
            Assert.Equal(3, reader.GetInt("AspectRatio"));
            Assert.Equal(1920, reader.GetInt("HorzRes"));
            Assert.Equal(90000L, reader.GetInt64("STCTimeForGraphic"));

            // The first unit at 601 s is moved to 131070 + 1 s; the end marker takes the largest
            // PTS, 4 s later.
            var items = ReadBlocks(mom, 0, 0, 1);
            Assert.Equal(9, items.Count);
            Assert.True(items[0].IsGopStart);
            Assert.Equal(221070L, items[0].pts);
            Assert.Equal(212070L, items[0].dts);
            Assert.True(items[8].IsLastLine);
            Assert.Equal(581070L, items[8].pts);
        }

        // The project fill, as the Mux button runs it, makes the maps of the IG stream and the PG
        // unit list the sample DB names (relative to the folder it is used from) under the names the
        // project reads.
        [Fact]
        public void ProjectFillMapsTheGraphicsStreamsTheDBNames()
        {
            var db = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "db");
            foreach (var file in Directory.GetFiles(db))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);
            var cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            try
            {
                var adb = Scenarist5.AuthoringDBFile.AuthoringDBFile.ReadFromXML(Path.Combine(dir, "sample.xml"));
                var project = new BDEditor.Project.BBProject();
                Assert.True(project.FillFromScenarist(adb, form));

                var ig = MediaStreamInfo.GetMediaStreamInfo(MESManager.MESManager.GetMESFileName("menu.ies"), true);
                Assert.IsType<IesStreamInfo>(ig);
                Assert.Equal(2, ReadBlocks(MESManager.MESManager.GetMOMFileName("menu.ies"), 0, 1, 2).FindAll(i => i.IsGopStart).Count);
                var pg = MediaStreamInfo.GetMediaStreamInfo(MESManager.MESManager.GetMESFileName("subtitle.sup"), true);
                Assert.IsType<PesStreamInfo>(pg);
                Assert.Equal(9, ReadBlocks(MESManager.MESManager.GetMOMFileName("subtitle.sup"), 0, 0, 1).Count);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        [Fact]
        public void MissingUnitListGivesNoStream()
        {
            Assert.Equal("", form.MUItoMOM_MES(Path.Combine(dir, "none.sup.mui")));
        }
    }
}
