using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Muxer.Buffers;
using Muxer.ClipInfo;
using Muxer.IndexTable;
using Muxer.Playlist;
using Muxer.Project;
using Muxer.Utils;
using Xunit;

namespace ObraRel.Tests
{
    public class MuxTests
    {
        static readonly Assembly Program = typeof(Clip).Assembly;

        static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mux-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            MESManager.MESManager.TempDir = Path.Combine(dir, "cache");
            return dir;
        }

        // The map files of a stream, made by the program and put into the MES cache as the form does.
        static string Mapped(string dir, string name)
        {
            string file = Path.Combine(dir, name);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "db", name), file);
            Assert.True(new MOMGenerator.MOMGenerator().GenerateMOM(file, new ProgressBar()));
            MESManager.MESManager.AssignMOM(file + ".mpm", file + ".mes", file);
            return file;
        }

        // One MPEG-2 video and one AC-3 stream muxed as clip 00001 into dir/BDMV/STREAM, its clip info
        // filled. (An AVC stream stops in AvcMediaStream.NextBuffer, which reads its MES under the
        // hidden key 0x1370, "<s4976>" from the stand-in, that no MES line can carry.)
        static Clpi MuxSample(string dir, out string m2ts)
        {
            var clip = new Clip { file_index = 1 };
            clip.primary_video = new VideoClipItem { file_name = Mapped(dir, "sample.m2v") };
            clip.primary_video.PID = 0x1011;
            var audio = new AudioClipItem { file_name = Mapped(dir, "sample.ac3") };
            audio.PID = 0x1100;
            clip.primary_audio = new[] { audio };
            var clpi = new Clpi { file_index = 1 };
            clpi.clip_info.TS_recording_rate = 6000000;
            Directory.CreateDirectory(Path.Combine(dir, "BDMV", "STREAM"));
            m2ts = Path.Combine(dir, "BDMV", "STREAM", "00001.m2ts");
            string logged = "";
            clip.Mux(m2ts, clpi, (level, text, r, g, b, bold, italic) => logged += text, null, null, 0, null, null, null, false);
            Assert.Equal("", logged);
            return clpi;
        }

        [Fact]
        public void MuxedClipIsSourcePacketsInArrivalOrderWithTablesPcrAndCounters()
        {
            string dir = NewDir();
            try
            {
                string m2ts;
                Clpi clpi = MuxSample(dir, out m2ts);
                byte[] ts = File.ReadAllBytes(m2ts);

                // Whole aligned units of 32 source packets, each a 4-byte header and a 188-byte packet.
                Assert.Equal(0, ts.Length % 6144);
                int count = ts.Length / 192;
                Assert.Equal((uint)count, clpi.clip_info.number_of_source_packets);
                var counters = new Dictionary<int, int>();
                var pids = new HashSet<int>();
                long lastArrival = -1, lastPcr = -1, lastPcrArrival = -1;
                int pcrCount = 0;
                for (int i = 0; i < count; i++)
                {
                    int at = i * 192;
                    Assert.Equal(0x47, ts[at + 4]);
                    long arrival = ((long)ts[at] << 24 | (long)ts[at + 1] << 16 | (long)ts[at + 2] << 8 | ts[at + 3]) & 0x3FFFFFFF;
                    Assert.True(arrival > lastArrival, "arrival times rise at packet " + i);
                    lastArrival = arrival;
                    int pid = (ts[at + 5] & 0x1F) << 8 | ts[at + 6];
                    int control = ts[at + 7] >> 4 & 3;
                    pids.Add(pid);
                    if ((control & 1) != 0 && pid != 0x1FFF)
                    {
                        int cc = ts[at + 7] & 15;
                        if (counters.ContainsKey(pid))
                            Assert.Equal((counters[pid] + 1) % 16, cc);
                        counters[pid] = cc;
                    }
                    if (pid == 0x1001)
                    {
                        // Adaptation only, PCR flag set; the PCR advances with the arrival clock.
                        Assert.Equal(2, control);
                        Assert.Equal(0x10, ts[at + 9] & 0x10);
                        long pcr = ((long)ts[at + 10] << 25 | (long)ts[at + 11] << 17 | (long)ts[at + 12] << 9 | (long)ts[at + 13] << 1 | (long)ts[at + 14] >> 7) * 300 + ((ts[at + 14] & 1) << 8 | ts[at + 15]);
                        if (lastPcr >= 0)
                            Assert.Equal(arrival - lastPcrArrival, pcr - lastPcr);
                        lastPcr = pcr;
                        lastPcrArrival = arrival;
                        pcrCount++;
                    }
                }
                // PAT first, then PMT and SIT; both streams, PCR packets.
                Assert.Equal(0, (ts[5] & 0x1F) << 8 | ts[6]);
                Assert.Superset(new HashSet<int> { 0x0000, 0x0100, 0x001F, 0x1001, 0x1011, 0x1100 }, pids);
                Assert.True(pcrCount > 1);

                // One EP map for the video, its first entry at the packet that starts the first picture.
                EP_map_entries entry = Assert.Single(clpi.cpi.ep_map.ep_map_entries);
                Assert.Equal((ushort)0x1011, entry.stream_PID_entries.stream_PID);
                long spn = entry.ep_map_for_one_stream_PIDs.ep_fine[0].SPN_real;
                Assert.Equal(0x1011, (ts[spn * 192 + 5] & 0x1F) << 8 | ts[spn * 192 + 6]);
                Assert.Equal(0x40, ts[spn * 192 + 5] & 0x40);
                // 24 pictures at 24000/1001: the presentation lasts 1.001 s, counted in 45 kHz.
                STC_sequence stc = clpi.sequence_info.ATC_sequences[0].STC_sequences[0];
                // (The MPEG-2 parser ends the stream one frame of 3753 ticks of 90 kHz after the last.)
                Assert.InRange(stc.presentation_end_time - stc.presentation_start_time, 45044u, 45045u);
                Assert.Equal(2, clpi.program_info.program_sequences[0].streams.Length);

                // A reader of its own, ffprobe, finds both streams and their second.
                var probe = Process.Start(new ProcessStartInfo("ffprobe", "-v error -show_entries stream=codec_name:format=duration -of csv=p=0 \"" + m2ts + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                string[] lines = probe.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(line => line.TrimEnd(',')).ToArray();
                probe.WaitForExit();
                Assert.Contains("mpeg2video", lines);
                Assert.Contains("ac3", lines);
                Assert.InRange(double.Parse(lines.Last(), System.Globalization.CultureInfo.InvariantCulture), 1.0, 1.1);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // BlbObjects.BlbContent.Decode(ObmeLio.SourceVolumeFS.FromFolder(folder), new TelleRia.HashSHA1())
        static object Decode(string folder)
        {
            object volume = Program.GetType("ObmeLio.SourceVolumeFS", true).GetMethod("FromFolder", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, new object[] { folder });
            object hash = Activator.CreateInstance(Program.GetType("TelleRia.HashSHA1", true), true);
            return Program.GetType("BlbObjects.BlbContent", true).GetMethod("Decode", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new[] { volume, hash });
        }

        static object Get(object o, string property)
        {
            return o.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        [Fact]
        // The playlist is left out: its play item's Clip_codec_identifier is a hidden BytesFlow
        // value, which the disc reader refuses where it expects the four bytes of the stream kind.
        public void ClipInfoWrittenByTheMuxerIsReadBackByTheDiscReader()
        {
            string dir = NewDir();
            try
            {
                string m2ts;
                Clpi clpi = MuxSample(dir, out m2ts);
                string bdmv = Path.Combine(dir, "BDMV");
                Directory.CreateDirectory(Path.Combine(bdmv, "CLIPINF"));
                Directory.CreateDirectory(Path.Combine(bdmv, "PLAYLIST"));
                clpi.MuxToFile(Path.Combine(bdmv, "CLIPINF", "00001.clpi"));
                new Muxer.IndexTable.IndexTableFile().MuxToFile(Path.Combine(bdmv, "index.bdmv"));
                // The index's titles play movie object 0.
                var movieObjects = new Muxer.MovieObject.MovieObjectFile();
                movieObjects.MovieObjects.Loop_MovieObject = new[] { new Muxer.MovieObject.MovieObjectFileMovieObjectsMovieObject() };
                movieObjects.MuxToFile(Path.Combine(bdmv, "MovieObject.bdmv"));

                object content = Decode(dir);
                IDictionary clips = (IDictionary)Get(content, "ClipInfoFiles");
                object info = clips[1];
                Assert.NotNull(info);
                IDictionary streams = (IDictionary)info.GetType().GetMethod("StreamInfos", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(info, null);
                Assert.Equal(new uint[] { 0x1011, 0x1100 }, streams.Keys.Cast<uint>().OrderBy(k => k).ToArray());
                Assert.NotNull(Get(content, "IndexFile"));
                Assert.NotNull(Get(content, "MovieObjectFile"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // A SubPlayItem written by the muxer is read back by the disc reader, which takes the clip's
        // times only after its name and the four bytes of the stream kind.
        [Fact]
        public void MuxedSubPlayItemIsReadBackByTheDiscReader()
        {
            var item = new MoviePlayListFileMPLSPlayListSubPathSubPlayItem { Clip_Information_file_name = "00002", SubPlayItem_IN_time = 27000000, SubPlayItem_OUT_time = 27045000 };
            var bw = new MyBitWriter();
            item.Mux(bw);
            const BindingFlags inner = BindingFlags.Instance | BindingFlags.NonPublic;
            object stream = Activator.CreateInstance(Program.GetType("TelleRia.InMemoryStream", true), inner, null, new object[] { bw.GetBuffer(), 0UL, null, false }, null);
            object reader = Activator.CreateInstance(Program.GetType("TelleRia.BigReader", true), inner, null, new object[] { stream, 0UL, null }, null);
            object read = Program.GetType("BlbObjects.BlbSubplayitem", true).GetMethod("Read", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new[] { reader, 1, 0, 0 });
            Assert.Equal(27045000u, read.GetType().GetMethod("GetOutTime", inner).Invoke(read, null));
        }

        // An ATC delta added to a new clip info (whose entry list starts empty) sets the flag, so
        // the clip info is written with the entry: a reserved byte, the count 1, the delta and the
        // following clip's name.
        [Fact]
        public void AtcDeltaAddedToANewClipInfoIsWritten()
        {
            var info = new Clpi().clip_info;
            var before = new MyBitWriter();
            info.Mux(before);
            info.Add_ATC_Delta(900, 2);
            var bw = new MyBitWriter();
            info.Mux(bw);
            byte[] bytes = bw.GetBuffer();
            int at = before.Length;
            Assert.Equal(1, bytes[11]);
            Assert.Equal(new byte[] { 1, 0, 0, 3, 0x84 }, bytes.Skip(at + 1).Take(5).ToArray());
            Assert.Equal("00002", System.Text.Encoding.ASCII.GetString(bytes, at + 6, 5));
        }

        // Each labelled choice of the index table's drop-downs turns into its number when picked,
        // and the grid shows each number as its labelled choice.
        [Theory]
        [InlineData(typeof(IndexTableFileIndexesTitle), "Title_object_type", "2 - BD-J Object", 2)]
        [InlineData(typeof(IndexTableFileIndexesTitle), "Title_access_type", "3 - 3D Only", 3)]
        [InlineData(typeof(HDMV), "HDMV_type", "1 - 2D Only", 1)]
        [InlineData(typeof(Bdjo), "BD_J_type", "2 - 2D Only", 2)]
        public void IndexTableGridLabelsAndNumbersConvertBothWays(Type type, string property, string label, byte number)
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(Activator.CreateInstance(type))[property];
            Assert.Equal(number, descriptor.Converter.ConvertFrom(label));
            Assert.Equal(label, descriptor.Converter.ConvertToString(number));
        }

        // A primary item refuses a stream that is marked for secondary use only (a secondary audio
        // codec) and keeps the stream it had, as a secondary item refuses a stream not for it.
        [Fact]
        public void PrimaryItemKeepsNoStreamThatIsNotPrimary()
        {
            string dir = NewDir();
            try
            {
                string mes = Path.Combine(dir, "lbr.mes");
                File.WriteAllLines(mes, new[] { "version=200", "type=2", "primary=OFF", "secondary=ON" });
                var item = new AudioClipItem();
                string had = item.mes_file_name;
                Assert.ThrowsAny<Exception>(() => item.mes_file_name = mes);
                Assert.Equal(had, item.mes_file_name);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // When the dependent eye has fewer SSPacks than the base eye, both eyes get extents up to
        // the shorter count, the same number on each, as the interleaving reads them.
        [Fact]
        public void EyesWithUnequalPackCountsGetTheSameExtents()
        {
            var avc = new Clpi { file_index = 1, SSPacks = new long[] { 0, 10, 20 }, SSIndexMux = new long[] { 1, 2 } };
            var mvc = new Clpi { file_index = 2, SSPacks = new long[] { 0, 12 } };
            typeof(MuxerProject).GetMethod("BuildExtentStartPoints", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new MuxerProject(), new object[] { avc, mvc, null });
            Assert.Equal(new[] { 0, 320 }, avc.extensionData.ExtentStartPoint.SPN_extent_start);
            Assert.Equal(new[] { 0, 384 }, mvc.extensionData.ExtentStartPoint.SPN_extent_start);
        }

        // A picture is decoded at its time stamp; if part of it still waits in MB1 then, the buffer
        // model reports an underflow, which a fast enough leak from MB1 to EB1 avoids.
        [Theory]
        [InlineData(40000000.0, false)]
        [InlineData(1000000.0, true)]
        public void PictureStillInTheMultiplexBufferAtItsDecodingTimeIsAnUnderflow(double rbx, bool underflow)
        {
            var reported = new List<long>();
            var buffer = new VideoBuffer(0x1011) { Rbx1 = rbx };
            buffer.bufferUnderflow = (pid, pts, time) => reported.Add(pts);
            // Two packets of the picture decoded at 1000 (90 kHz) enter TB1 at once.
            buffer.Add(true, 167, 351, 1000, 0);
            buffer.Add(false, 184, 0, 1000, 0);
            // The arrival clock counts 27 MHz ticks; 53868930 on the 90 kHz clock is the muxer's time 0.
            buffer.Tick(27000, 53868930, 1);
            buffer.Tick(54000, 53868930, 1);
            buffer.Tick(81000, 53868930 + 1000, 1);
            Assert.Equal(underflow, reported.Contains(1000));
        }

        // Before the muxer's time 0 (53868930 on the 90 kHz clock) no picture is due yet, so none
        // leaves EB1 and a picture still partly in MB1 is no underflow.
        [Fact]
        public void NoPictureIsDecodedBeforeTheMuxersTimeZero()
        {
            var reported = new List<long>();
            var buffer = new VideoBuffer(0x1011) { Rbx1 = 1000000.0 };
            buffer.bufferUnderflow = (pid, pts, time) => reported.Add(pts);
            buffer.Add(true, 167, 351, 1000, 0);
            buffer.Add(false, 184, 0, 1000, 0);
            buffer.Tick(27000, 53868000, 1);
            buffer.Tick(54000, 53868100, 1);
            buffer.Tick(81000, 53868200, 1);
            Assert.Empty(reported);
        }

        // A BD-J object written by the muxer is read back by its own Parse.
        [Fact]
        public void MuxedBdjoIsParsedBack()
        {
            string dir = NewDir();
            try
            {
                string file = Path.Combine(dir, "00001.bdjo");
                var bdjo = new Muxer.BDJO.BDJO { BDJOVersion = Muxer.BDJO.BDJO.BDJOVERSION.BDJO0300, FileAccessInfo_directory_paths = "BDMV" };
                bdjo.MuxToFile(file);
                var read = new Muxer.BDJO.BDJO();
                read.Parse(file);
                Assert.Equal(Muxer.BDJO.BDJO.BDJOVERSION.BDJO0300, read.BDJOVersion);
                Assert.Equal("BDMV", read.FileAccessInfo_directory_paths);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // A project with no clips, play lists or BD-J objects muxed twice into one folder: each run
        // writes MovieObject.bdmv and index.bdmv and their copies in BDMV/BACKUP.
        [Fact]
        public void EmptyProjectMuxesTwiceIntoOneFolder()
        {
            string dir = NewDir();
            try
            {
                var project = new MuxerProject();
                for (int run = 0; run < 2; run++)
                {
                    project.Mux(dir, new ProgressBar(), new ProgressBar(), null, false);
                    foreach (string name in new[] { "MovieObject.bdmv", "index.bdmv" })
                        Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "BDMV", name)), File.ReadAllBytes(Path.Combine(dir, "BDMV", "BACKUP", name)));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // The four-argument line, run as Main would after a granted licence: with the day's code it
        // makes the maps of the DB's streams and builds the project into OUTDIR; with another code it
        // ends with neither. The build stops where the saved project is loaded back: PLCommonItem
        // formats each play item's ClipID with the hidden string 788, which the stand-in answers
        // "<s788>", so Load's int.Parse fails and nothing reaches the muxer.
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void DiscLineStartsOnTheDaysCodeAlone(int offset)
        {
            string dir = NewDir();
            string cwd = Environment.CurrentDirectory;
            try
            {
                foreach (string name in new[] { "sample.xml", "sample.264", "sample.ac3" })
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "db", name), Path.Combine(dir, name));
                // The DB names its streams relative to the folder it is used from.
                Environment.CurrentDirectory = dir;
                string output = Path.Combine(dir, "out");
                string code = (DateTime.Today.Month * DateTime.Today.Day * 769 + offset).ToString();
                var form = new FormSTMMain(new[] { Path.Combine(dir, "sample.xml"), output, code, "4242" });
                try
                {
                    form.Show();
                    var watch = Stopwatch.StartNew();
                    while (!form.IsDisposed && watch.ElapsedMilliseconds < 300000)
                        Application.DoEvents();
                }
                finally
                {
                    form.Dispose();
                }
                Assert.Equal(offset == 0, Directory.Exists(output));
                Assert.Equal(offset == 0, File.Exists(MESManager.MESManager.GetMESFileName("sample.264")));
                Assert.Equal(offset == 0, File.Exists(MESManager.MESManager.GetMESFileName("sample.ac3")));
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                Directory.Delete(dir, true);
            }
        }
    }
}
