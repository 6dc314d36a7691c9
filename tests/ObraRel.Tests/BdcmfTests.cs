using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using BriveVel;
using Muxer.Playlist;
using Muxer.Utils;
using Xunit;
using static Muxer.ClipInfo.StreamCodingInfo;

namespace ObraRel.Tests
{
    // Disc master package and image export of the small disc folder in data/disc: index,
    // movie objects, one playlist, one clip information file and its 32-packet stream.
    public class BdcmfTests : IDisposable
    {
        static readonly string Disc = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "disc");

        // The label check keeps only the characters of a hidden string, which the stand-in answers as
        // "<s113166>": a label made of those characters passes it.
        const string Label = "1316";

        readonly string _out = Path.Combine(Path.GetTempPath(), "bdcmf-" + Guid.NewGuid().ToString("N"));

        public BdcmfTests()
        {
            Directory.CreateDirectory(_out);
        }

        public void Dispose()
        {
            Directory.Delete(_out, true);
        }

        static string Sha1Hex(byte[] data)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                return BitConverter.ToString(sha1.ComputeHash(data)).Replace("-", "");
            }
        }

        // Index of needle in haystack at a 2048-byte sector boundary, or -1.
        static long SectorOffsetOf(byte[] haystack, byte[] needle)
        {
            for (long sector = 0; sector + needle.Length <= haystack.LongLength; sector += 2048)
            {
                if (haystack.Skip((int)sector).Take(needle.Length).SequenceEqual(needle))
                {
                    return sector;
                }
            }
            return -1;
        }

        const BindingFlags Any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        // new TelleRia.BigReader(new TelleRia.InMemoryStream(bytes)): the disc reader's reader over bytes.
        static object BigReader(byte[] bytes)
        {
            Assembly program = typeof(Bdcmf).Assembly;
            object stream = Activator.CreateInstance(program.GetType("TelleRia.InMemoryStream", true), Any, null, new object[] { bytes, 0ul, null, false }, null);
            return Activator.CreateInstance(program.GetType("TelleRia.BigReader", true), Any, null, new object[] { stream, 0ul, null }, null);
        }

        // BlbObjects.BlbPlayitemStream.ReadStreamInfo(reader): the header of one STN table entry.
        static object ReadStreamInfo(object reader)
        {
            return typeof(Bdcmf).Assembly.GetType("BlbObjects.BlbPlayitemStream", true).GetMethod("ReadStreamInfo", Any).Invoke(null, new[] { reader });
        }

        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, Any).GetValue(o);
        }

        // The package holds the disc image, and the package XML carries the image's SHA-1; the hash
        // file carries the SHA-1 of that XML.
        [Fact]
        public void ExportBdcmfWritesThePackageWithTheImageHashInItsXml()
        {
            Bdcmf.ExportBdcmf(p => true, Disc, true, _out, false, 1, Label, "", "", BdcmfVersion.Default, BDRegions.All, "", "");

            FileInfo[] files = new DirectoryInfo(_out).GetFiles("*", SearchOption.AllDirectories);
            Assert.True(files.Length >= 5);
            FileInfo image = files.OrderByDescending(f => f.Length).First();
            Assert.Equal(0, image.Length % 2048);
            string imageHash = Sha1Hex(File.ReadAllBytes(image.FullName));

            FileInfo xml = files.Single(f => f.Length < 1000000 && File.ReadAllText(f.FullName).Contains("<promiselist"));
            byte[] xmlBytes = File.ReadAllBytes(xml.FullName);
            Assert.Contains(imageHash, Encoding.UTF8.GetString(xmlBytes));

            FileInfo hashFile = files.Single(f => f.Length == 40 && f.FullName != xml.FullName);
            Assert.Equal(Sha1Hex(xmlBytes), File.ReadAllText(hashFile.FullName));
            Assert.False(Bdcmf.IsBusy);
        }

        // The image is UDF: volume recognition at sector 16, an anchor at sector 256, and every disc
        // file's bytes on a sector of their own.
        [Fact]
        public void ExportIsoWritesAUdfImageHoldingTheDiscFiles()
        {
            string iso = Path.Combine(_out, "disc.iso");
            Bdcmf.ExportIso(p => true, Disc, true, iso, false, 1, Label);

            byte[] image = File.ReadAllBytes(iso);
            Assert.Equal(0, image.Length % 2048);
            Assert.Equal("BEA01", Encoding.ASCII.GetString(image, 16 * 2048 + 1, 5));
            Assert.StartsWith("NSR0", Encoding.ASCII.GetString(image, 17 * 2048 + 1, 5));
            Assert.Equal(2, image[256 * 2048] | (image[256 * 2048 + 1] << 8));
            foreach (string file in new[] { "index.bdmv", "MovieObject.bdmv", "PLAYLIST/00000.mpls", "CLIPINF/00000.clpi", "STREAM/00000.m2ts" })
            {
                byte[] content = File.ReadAllBytes(Path.Combine(Disc, "BDMV", file));
                Assert.True(SectorOffsetOf(image, content) >= 0, file);
            }
        }

        // The volume recognition sequence after BEA01 and NSR0x is closed by TEA01 (ECMA-167 2/9.3).
        [Fact]
        public void ExportIsoEndsTheVolumeRecognitionSequenceWithTea01()
        {
            string iso = Path.Combine(_out, "disc.iso");
            Bdcmf.ExportIso(p => true, Disc, true, iso, false, 1, Label);

            byte[] image = File.ReadAllBytes(iso);
            Assert.Equal("TEA01", Encoding.ASCII.GetString(image, 18 * 2048 + 1, 5));
        }

        // Only 0, 1 or 2 layers can be asked for; anything else is refused before the disc is read and
        // nothing is written.
        [Fact]
        public void ExportBdcmfRefusesALayerCountOutOfRange()
        {
            Assert.Throws<ReportableException>(() =>
                Bdcmf.ExportBdcmf(p => true, Disc, true, _out, false, 3, Label, "", "", BdcmfVersion.Default, BDRegions.All, "", ""));

            Assert.Empty(Directory.GetFileSystemEntries(_out));
            Assert.False(Bdcmf.IsBusy);
        }

        // Secondary audio entries as the muxer's playlist writer puts them in the STN table: the count
        // of primary audio references is one byte, then a reserved byte, the references and a pad
        // byte to an even length. The reader takes the references and stays in step for the next entry.
        [Fact]
        public void SecondaryAudioEntriesAreReadWithTheirPrimaryAudioReferences()
        {
            var bw = new MyBitWriter();
            foreach (string language in new[] { "eng", "fra" })
            {
                var entry = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableSecondary_audio_stream { primary_audio_stream_id_ref = new byte[] { 0, 1, 2 } };
                entry.stream_entry.ref_to_stream_PID_of_mainClip = 0x1A00;
                entry.stream_attributes.stream_coding_type = StreamCodingType.x84;
                entry.stream_attributes.audio_language_code = language;
                entry.Mux(bw);
            }
            object reader = BigReader(bw.GetBuffer());
            Type audio2 = typeof(Bdcmf).Assembly.GetType("BlbObjects.BlbPlayitemAudio2Stream", true);

            foreach (string language in new[] { "eng", "fra" })
            {
                object stream = audio2.GetMethod("ReadAudio2", Any).Invoke(null, new[] { reader, ReadStreamInfo(reader) });
                Assert.Equal(new uint[] { 1, 2, 3 }, ((System.Collections.Generic.IEnumerable<uint>)audio2.GetMethod("GetPrimaryAudioRefs", Any).Invoke(stream, null)).ToArray());
                Assert.Equal(language, audio2.GetMethod("GetLanguageCode", Any).Invoke(stream, null));
            }
        }

        // A stream that comes from a sub-path (entry types 2 and 3 of the muxer's stream entry)
        // keeps its entry type, sub-path and PID.
        [Fact]
        public void StreamEntriesFromASubPathKeepTheirEntryType()
        {
            var subClip = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry { type = MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry.StreamEntryType.set2, ref_to_SubPath_id = 1, ref_to_stream_PID_of_subClip = 0x1100 };
            var subPath = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry { type = MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_entry.StreamEntryType.set3, ref_to_SubPath_id = 2, ref_to_stream_PID_of_mainClip = 0x1200 };
            foreach (var entry in new[] { subClip, subPath })
            {
                var bw = new MyBitWriter();
                entry.Mux(bw);
                new MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes { stream_coding_type = StreamCodingType.x81, audio_language_code = "eng" }.Mux(bw);

                object info = ReadStreamInfo(BigReader(bw.GetBuffer()));
                Assert.Equal((int)entry.type, (int)Field(info, "EntryType"));
                Assert.Equal((uint)entry.ref_to_SubPath_id, Field(info, "SubpathId"));
                Assert.Equal(entry == subClip ? 0x1100u : 0x1200u, Field(info, "Pid"));
            }
        }

        // A cancelled export leaves no partial output: neither the image file nor the package folder.
        [Fact]
        public void CancelledExportsLeaveNoPartialOutput()
        {
            string iso = Path.Combine(_out, "disc.iso");
            Assert.Throws<ReportableException>(() => Bdcmf.ExportIso(p => false, Disc, true, iso, false, 1, Label));
            Assert.False(File.Exists(iso));

            Assert.Throws<ReportableException>(() =>
                Bdcmf.ExportBdcmf(p => false, Disc, true, _out, false, 1, Label, "", "", BdcmfVersion.Default, BDRegions.All, "", ""));
            Assert.Empty(Directory.GetFileSystemEntries(_out));
            Assert.False(Bdcmf.IsBusy);
        }

        // The managed copy file's volume id is a version ISAN's 16 root digits and 8 version
        // digits, without the check character between them.
        [Fact]
        public void ManagedCopyVolumeIdTakesTheVersionIsanDigits()
        {
            Type model = typeof(Bdcmf).Assembly.GetType("BriveVel.Model", true);
            object owner = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(model);
            model.GetProperty("FocusVideoSourceSha1", Any).SetValue(owner, "0000-0001-0002-0009-2-0004-000F-1");
            model.GetProperty("VideoSourceDescriptionText", Any).SetValue(owner, "");

            object managedCopy = model.GetNestedType("AacsManagedCopy", Any).GetMethod("Get", Any).Invoke(null, new[] { owner });
            Assert.Contains("volumeId=&quot;00000001000200090004000F", Encoding.UTF8.GetString((byte[])Field(managedCopy, "mData")));
        }

        // A 200-sector file holds 2 whole 96-sector units. When the layer break falls in its last,
        // partial unit (sector 195), both units lie before the break: the first layer counts 2 and
        // the second none.
        [Fact]
        public void LayerCountsOfABreakInTheLastPartialUnit()
        {
            Assembly program = typeof(Bdcmf).Assembly;
            Type model = program.GetType("BriveVel.Model", true);
            object vv = program.GetType("ObmeLio.VirtualVolume", true).GetMethod("FromIso", Any, null, new[] { typeof(bool) }, null).Invoke(null, new object[] { false });
            object promiser = Activator.CreateInstance(model.GetNestedType("BdcmfPromiser", Any), Any, null, new object[] { "00000.m2ts", null, 200ul * 2048, false }, null);
            object root = vv.GetType().GetProperty("RootDirectory", Any).GetValue(vv);
            object file = program.GetType("ObmeLio.VirtualPromiseFile", true).GetMethod("CreateIn", Any).Invoke(null, new[] { "00000.m2ts", root, promiser });
            file.GetType().GetMethod("SplitAt", Any).Invoke(file, new object[] { 195u });
            object second = ((System.Collections.IList)file.GetType().GetProperty("vsegs", Any).GetValue(file))[1];
            second.GetType().GetMethod("SetDisplayStart", Any).Invoke(second, new object[] { 1000u });
            object layerBreak = vv.GetType().GetProperty("LayerBreak", Any).GetValue(vv);
            layerBreak.GetType().GetMethod("SetDisplayStart", Any).Invoke(layerBreak, new object[] { 1000u });
            object owner = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(model);
            model.GetProperty("Vv", Any).SetValue(owner, vv);
            model.GetProperty("BdmvBitrate", Any).SetValue(owner, 2u);

            Type counts = model.GetNestedType("BDCounts", Any);
            object result = Activator.CreateInstance(counts, Any, null, new[] { owner, Enum.ToObject(model.GetNestedType("Strategy", Any), 0) }, null);
            Assert.Equal(2u, counts.GetProperty("NoDotSectors", Any).GetValue(result));
            Assert.Equal(0u, counts.GetProperty("DotSectors", Any).GetValue(result));
        }

        // The UDF 2.50 metadata partition map declares 64 bytes and takes 64, its reserved tail
        // included, so a map after it starts where the map table says.
        [Fact]
        public void MetadataPartitionMapTakesItsDeclaredLength()
        {
            Assembly program = typeof(Bdcmf).Assembly;
            object stream = program.GetType("TelleRia.InMemoryStream", true).GetConstructor(Any, null, new[] { typeof(byte[]), typeof(ulong), typeof(ulong?), typeof(bool) }, null).Invoke(new object[] { null, 0ul, null, true });
            object writer = Activator.CreateInstance(program.GetType("TelleRia.LittleWriter", true), Any, null, new[] { stream, 0ul }, null);
            Type map = program.GetType("ObmeLio.Udf.Type2MetadataPartitionMap", true);
            object metadataMap = Activator.CreateInstance(map, Any, null, new object[] { 0u, 100u, 1u, (ushort)1 }, null);
            map.GetMethod("Write", Any).Invoke(metadataMap, new[] { writer, true });
            writer.GetType().GetMethod("Flush", Any).Invoke(writer, null);

            Assert.Equal(64ul, stream.GetType().GetMethod("Size", Any).Invoke(stream, null));
        }
    }
}
