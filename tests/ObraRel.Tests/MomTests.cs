using System;
using System.IO;
using System.Windows.Forms;
using Muxer.Mom;
using Xunit;

namespace ObraRel.Tests
{
    public class MomTests
    {
        // Copies a stream of data/streams into a fresh folder, since the parsers write beside their input.
        static string Copy(params string[] names)
        {
            string dir = Path.Combine(Path.GetTempPath(), "mom-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            foreach (string name in names)
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "streams", name), Path.Combine(dir, name));
            MESManager.MESManager.TempDir = Path.Combine(dir, "cache");
            return Path.Combine(dir, names[0]);
        }

        // MOM: "mom0200", then 25-byte records; the record's PTS is 40 bits (high byte, then low 32 bits) at offset 19.
        static long Pts(byte[] mom, int record)
        {
            int at = 7 + 25 * record + 19;
            return ((long)mom[at] << 32) | BitConverter.ToUInt32(mom, at + 1);
        }

        // One record per access unit plus the closing record, from the muxer's start time 131070 (HEVC
        // one frame later), and a MES that says what the muxer needs to know of the stream.
        [Theory]
        [InlineData("mpeg2.m2v", 16, 0x02, 131070)]
        [InlineData("avc.264", 16, 0x1B, 131070)]
        [InlineData("hevc.265", 16, 0x24, 134073)]
        [InlineData("ac3.ac3", 17, 0x81, 131070)]
        [InlineData("eac3.ec3", 17, 0xA1, 131070)]
        [InlineData("dts.dts", 25, 0x82, 131070)]
        [InlineData("wav.wav", 26, 0x80, 131070)]
        [InlineData("w64.w64", 26, 0x80, 131070)]
        [InlineData("truehd.thd", 617, 0x83, 131070)]
        public void GenerateMOMWritesThePairBesideTheStream(string name, int records, int streamType, long firstPts)
        {
            string file = name == "truehd.thd" ? Copy(name, "truehd.ac3") : Copy(name);

            Assert.True(new MOMGenerator.MOMGenerator().GenerateMOM(file, new ProgressBar()));

            byte[] mom = File.ReadAllBytes(file + ".mpm");
            Assert.Equal("mom0200", System.Text.Encoding.ASCII.GetString(mom, 0, 7));
            Assert.Equal(records, (mom.Length - 7) / 25);
            Assert.Equal(0, (mom.Length - 7) % 25);
            Assert.Equal(firstPts, Pts(mom, 0));

            // The MES is read the way the muxer reads it: its stream type, and its block count, which
            // must be the number of group starts (record type 1) in the MOM.
            var mes = new Muxer.TransportStream.MesReader(file + ".mes");
            int groups = 0;
            for (int i = 0; i < records; i++)
                if (mom[7 + 25 * i] >> 4 == 1)
                    groups++;
            Assert.Equal(streamType, mes.GetInt("H.STREAM_TYPE"));
            Assert.Equal(groups, mes.GetInt("H.REAL_MUX_SIZE"));
        }

        // Frame rate code 6 is 50 frames per second: a frame lasts 1800 units of 90 kHz.
        [Fact]
        public void Mpeg2At50FramesPerSecondIsTimedAt50FramesPerSecond()
        {
            string file = Copy("mpeg2.m2v");
            byte[] data = File.ReadAllBytes(file);
            data[7] = (byte)(data[7] & 0xF0 | 6); // sequence header: aspect_ratio_information, frame_rate_code
            File.WriteAllBytes(file, data);

            Assert.True(new MOMGenerator.MOMGenerator().GenerateMOM(file, new ProgressBar()));

            byte[] mom = File.ReadAllBytes(file + ".mpm");
            int frames = (mom.Length - 7) / 25 - 1;
            Assert.Equal(131070 + 1800L * frames, Pts(mom, frames));
        }

        // A W64 chunk before "fmt " is skipped by its 64-bit size, which counts its own 24-byte header.
        [Fact]
        public void W64WithAChunkBeforeTheFormatChunkIsMapped()
        {
            string file = Copy("w64.w64");
            byte[] data = File.ReadAllBytes(file);
            byte[] junk = new byte[32];
            System.Text.Encoding.ASCII.GetBytes("junk").CopyTo(junk, 0);
            Array.Copy(data, 44, junk, 4, 12); // the rest of the GUID, as in the "fmt " GUID
            junk[16] = 32;
            BitConverter.GetBytes(BitConverter.ToInt64(data, 16) + 32).CopyTo(data, 16);
            using (FileStream s = File.Create(file))
            {
                s.Write(data, 0, 40);
                s.Write(junk, 0, junk.Length);
                s.Write(data, 40, data.Length - 40);
            }

            Assert.True(new MOMGenerator.MOMGenerator().GenerateMOM(file, new ProgressBar()));

            byte[] mom = File.ReadAllBytes(file + ".mpm");
            Assert.Equal(26, (mom.Length - 7) / 25);
            Assert.Equal(0x68 + 32, BitConverter.ToInt64(mom, 7 + 6));
        }

        // The sample with a VUI that has no HRD, its SEI units left out, and one picture timing SEI
        // after the first PPS: pic_struct 3 (two fields), the first clock timestamp full (01:02:03,
        // frame 4) with its time_offset of the inferred 24 bits, the second absent. In the second
        // SEI a buffering period comes first, whose one byte holds bits past what is read of it.
        [Theory]
        [InlineData(new byte[] { 0x06, 0x01, 0x09, 0x38, 0x04, 0x04, 0x0C, 0x20, 0x80, 0x00, 0x00, 0x20, 0x80 })]
        [InlineData(new byte[] { 0x06, 0x00, 0x01, 0xC0, 0x01, 0x09, 0x38, 0x04, 0x04, 0x0C, 0x20, 0x80, 0x00, 0x00, 0x20, 0x80 })]
        public void AvcClockTimestampWithoutHrdGivesTheTimeCode(byte[] sei)
        {
            string file = AvcWithTimingSei(sei, 0x09);

            Assert.True(new MOMGenerator.MOMGenerator().GenerateMOM(file, new ProgressBar()));

            Assert.Contains("frames_number=01:02:03:04", File.ReadAllLines(file + ".mes"));
        }

        // The same stream as an MVC stream (its delimiters of type 24), its picture timing giving
        // pic_struct 1 (a top field) and no clock timestamp: a buffering period before the picture
        // timing in the same SEI leaves the map as it was.
        [Fact]
        public void MvcPictureTimingAfterABufferingPeriodIsRead()
        {
            string alone = AvcWithTimingSei(new byte[] { 0x06, 0x01, 0x01, 0x14, 0x80 }, 0x18);
            string after = AvcWithTimingSei(new byte[] { 0x06, 0x00, 0x01, 0xC0, 0x01, 0x01, 0x14, 0x80 }, 0x18);

            Assert.True(new MOMGenerator.MOMGenerator().GenerateMOM(alone, new ProgressBar()));
            Assert.True(new MOMGenerator.MOMGenerator().GenerateMOM(after, new ProgressBar()));

            Assert.Equal(File.ReadAllLines(alone + "<s1050>"), File.ReadAllLines(after + "<s1050>"));
        }

        // The sample with the SPS above, its SEI units left out, the given SEI after the first PPS,
        // and its access unit delimiters of the given first byte.
        static string AvcWithTimingSei(byte[] sei, byte delimiter)
        {
            string file = Copy("avc.264");
            byte[] data = File.ReadAllBytes(file);
            byte[] sps = { 0x67, 0x64, 0x00, 0x29, 0xAC, 0xD9, 0x40, 0xB4, 0x3D, 0xB0, 0x11, 0x00, 0x00, 0x03, 0x03, 0xE9, 0x00, 0x00, 0xEA, 0x60, 0x9F, 0x18, 0x31, 0x96 };
            var stream = new MemoryStream();
            bool timed = false;
            // Each unit runs from its 00 00 01 to the next one; the zero of a 4-byte start code is not its own.
            for (int at = 1, end; at < data.Length; at = end)
            {
                for (end = at + 3; end + 2 < data.Length && !(data[end] == 0 && data[end + 1] == 0 && data[end + 2] == 1); end++) { }
                if (end + 2 >= data.Length)
                    end = data.Length;
                int type = data[at + 3] & 0x1F;
                if (type == 6)
                    continue;
                if (type == 9)
                    data[at + 3] = delimiter;
                stream.Write(new byte[] { 0, 0, 0, 1 }, 0, 4);
                if (type == 7)
                    stream.Write(sps, 0, sps.Length);
                else
                    stream.Write(data, at + 3, (end < data.Length && data[end - 1] == 0 ? end - 1 : end) - at - 3);
                if (type == 8 && !timed)
                {
                    stream.Write(new byte[] { 0, 0, 0, 1 }, 0, 4);
                    stream.Write(sei, 0, sei.Length);
                    timed = true;
                }
            }
            File.WriteAllBytes(file, stream.ToArray());
            return file;
        }

        // A prefix SEI before the first picture: user data of another provider (A/53), whose bytes
        // past the parsed identifier are left, then HDR10+ dynamic metadata (no windows).
        [Fact]
        public void HevcUserDataAfterAnotherMessageIsRead()
        {
            string file = Copy("hevc.265");
            byte[] data = File.ReadAllBytes(file);
            byte[] sei = { 0, 0, 1, 0x4E, 0x01, 0x04, 0x08, 0xB5, 0x00, 0x31, 0x47, 0x41, 0x39, 0x34, 0x03,
                0x04, 0x0B, 0xB5, 0x00, 0x3C, 0x00, 0x01, 0x04, 0x01, 0x00, 0x00, 0x1F, 0x40, 0x80 };
            int at = 0;
            while (!(data[at] == 0 && data[at + 1] == 0 && data[at + 2] == 1 && (data[at + 3] >> 1) == 20))
                at++;
            using (FileStream s = File.Create(file))
            {
                s.Write(data, 0, at);
                s.Write(sei, 0, sei.Length);
                s.Write(data, at, data.Length - at);
            }

            Assert.True(new MOMGenerator.MOMGenerator().GenerateMOM(file, new ProgressBar()));

            Assert.Contains("HDR10PlusDetected=1", File.ReadAllLines(file + ".mes"));
        }

        // A DTS-HD extension substream frame (32 header bytes, then 16 of its asset) of one 2-channel
        // asset with mix metadata for one 5.1 mix configuration, scaled per channel; each asset
        // channel feeds one output channel. The asset's coding components come after the mix data.
        static byte[] ExtensionFrame(int components)
        {
            int[] fields = {
                0x64582025, 32, 0, 8, 0, 2, 0, 1, 31, 8, 47, 16,   // sync, user bits, index 0, header and frame size
                1, 1, 0, 2, 0, 3, 0, 1, 0, 3, 0, 3, 1, 1, 1, 8,    // static fields: one presentation of one asset
                1, 1, 0, 2, 0, 2, 0, 2, 0xF, 4,                    // mix metadata: one configuration, C L R Ls Rs LFE
                15, 16,                                            // asset size
                16, 9, 0, 3, 0, 1, 0, 1, 0, 1, 23, 5, 12, 4, 1, 8, // descriptor: 24 bits, 48 kHz, 2 channels
                1, 1, 1, 1, 0, 2, 2, 4, 0, 3,                      // speaker mask L R, no remapping
                0, 1, 0, 1, 1, 1, 0, 1, 0, 6, 0, 2, 0, 3, 1, 1,    // mix metadata present, per-channel scaling
                16, 6, 16, 6, 16, 6, 16, 6, 16, 6, 16, 6,          // a scale code per output channel
                32, 6, 0, 6, 16, 6, 0, 6,                          // each channel's mix map and its coefficient
                0, 2, components, 12, 0, 7,                        // coding mode 0, its components, padding
                0x41A29547, 32, 0, 32, 0, 32, 0, 32 };             // the asset
            var writer = new Muxer.Utils.MyBitWriter();
            for (int i = 0; i < fields.Length; i += 2)
                writer.SetBits(fields[i], fields[i + 1]);
            return writer.GetBuffer();
        }

        // The extension frame after the first core frame, and a stream of extension frames alone.
        [Theory]
        [InlineData(true, 0x200, ".mes", "dts_hd_spk_msk=")]
        [InlineData(false, 0x100, "<s1050>", "<s91878>")]
        public void DtsHdMixMetadataIsReadUpToTheAssetsCodingComponents(bool core, int components, string mes, string key)
        {
            string file = Copy("dts.dts");
            byte[] data = File.ReadAllBytes(file), frame = ExtensionFrame(components);
            int second = 1;
            while (BitConverter.ToUInt32(data, second) != 0x0180FE7F)
                second++;
            using (FileStream s = File.Create(file))
            {
                if (core)
                    s.Write(data, 0, second);
                s.Write(frame, 0, frame.Length);
                s.Write(core ? data : frame, core ? second : 0, core ? data.Length - second : frame.Length);
            }

            (core ? (MediaFile)new Dts(file) : new DtsHD_LBR(file)).CreateMaps(new Options(), false, null);

            Assert.Contains(key + components, File.ReadAllLines(file + mes));
        }

        // The sample (48 kHz, 16 bits) as it is and made mono: the MES gives its channel count.
        [Theory]
        [InlineData(1, "\tch_count=1\t#Mono")]
        [InlineData(2, "\tch_count=2\t#Stereo")]
        public void WavMesGivesTheChannelCount(int channels, string line)
        {
            string file = Copy("wav.wav");
            byte[] data = File.ReadAllBytes(file);
            data[22] = (byte)channels;
            BitConverter.GetBytes(48000 * 2 * channels).CopyTo(data, 28);
            data[32] = (byte)(2 * channels);
            File.WriteAllBytes(file, data);

            Assert.True(new MOMGenerator.MOMGenerator().GenerateMOM(file, new ProgressBar()));

            Assert.Contains(line, File.ReadAllLines(file + ".mes"));
        }

        [Theory]
        [InlineData(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30 })]
        [InlineData(new byte[] { 0x0B, 0x77 })]
        public void AnUnknownOrShortFileIsRefused(byte[] content)
        {
            string file = Path.Combine(Path.GetTempPath(), "mom-" + Path.GetRandomFileName() + ".bin");
            File.WriteAllBytes(file, content);
            var generator = new MOMGenerator.MOMGenerator();
            string logged = null;
            generator.OnLogOutput += (id, text, r, g, b, bold) => logged = text;

            Assert.False(generator.GenerateMOM(file, new ProgressBar()));
            Assert.Equal("Cannot Recognize the Input File", logged);
            Assert.False(File.Exists(file + ".mpm"));
        }

        // The form assigns FILE.mpm/FILE.mes while FILE.mes lies beside the stream, and may delete it after.
        [Fact]
        public void TheAssignedPairIsFoundAfterTheMesBesideTheStreamIsGone()
        {
            string file = Copy("ac3.ac3");
            Assert.True(new MOMGenerator.MOMGenerator().GenerateMOM(file, new ProgressBar()));
            File.Copy(file + ".mes", file + ".MES", true);

            MESManager.MESManager.AssignMOM(file + ".mpm", file + ".mes", file);
            File.Delete(file + ".mes");
            File.Delete(file + ".MES");

            Assert.Equal(File.ReadAllBytes(file + ".mpm"), File.ReadAllBytes(MESManager.MESManager.GetMOMFileName(file)));
            Assert.NotNull(MESManager.MESManager.GetMESFileName(file));
        }

        // The project build lets the parser write straight into the cache.
        [Fact]
        public void MapsMadeForTheCacheAreFoundThere()
        {
            string file = Copy("ac3.ac3");

            new Ac3(file).CreateMaps(new Options(), true, MESManager.MESManager.TempDir);

            Assert.NotNull(MESManager.MESManager.GetMOMFileName(file));
            Assert.NotNull(MESManager.MESManager.GetMESFileName(file));
            Assert.False(File.Exists(file + ".mpm"));
        }

        // DeltaPackager.xml holds every format's options; each is read back with its own serializer.
        [Fact]
        public void OptionsReadBackWhatTheyWrite()
        {
            var options = new Options();
            options.HEVCOptions = new HEVCOptions();
            var text = new StringWriter();
            Options.xmlSerializer.Serialize(text, options);

            var read = (Options)Options.xmlSerializer.Deserialize(new StringReader(text.ToString()));

            Assert.IsType<HEVCOptions>(read.HEVCOptions);
            Assert.IsType<AVCOptions>(read.AVCOptions);
        }
    }
}
