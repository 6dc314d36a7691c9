using System;
using System.ComponentModel;
using System.Linq;
using Muxer.ClipInfo;
using Muxer.IndexTable;
using Muxer.TransportStream;
using Muxer.Utils;
using Xunit;

namespace ObraRel.Tests
{
    public class SharedPiecesTests
    {
        static byte[] Hex(string text)
        {
            return text.Split(' ').Select(h => Convert.ToByte(h, 16)).ToArray();
        }

        // The PAT every disc's transport streams carry: pointer_field, then the section with its 12-bit
        // length (after 4 flag bits) and the MPEG-2 CRC-32 of the section.
        [Fact]
        public void PatIsTheDiscPatWithItsCrc()
        {
            Assert.Equal(Hex("00 00 B0 11 00 00 C1 00 00 00 00 E0 1F 00 01 E1 00 23 5A AB 82"),
                new program_association_section().ToArray());
        }

        // Nested 12-bit lengths: section_length counts up to the CRC, program_info_length only the first
        // loop, ES_info_length (reserved under a number, not a name) only that stream's descriptors.
        [Fact]
        public void PmtLengthsCountWhatEachFieldCovers()
        {
            var pmt = new TS_program_map_section(1,
                new HDMV_descriptor[] { new HDMV_registration_descriptor() },
                new[] { new TS_program_map_section_2nd_loop_descriptor(0x1B, 0x1011, new HDMV_descriptor[] { new HDMV_registration_descriptor() }) });
            byte[] bytes = pmt.ToArray();
            Assert.Equal(Hex("00 02 B0 1E 00 01 C1 00 00 F0 01 F0 06 05 04 48 44 4D 56 1B F0 11 F0 06 05 04 48 44 4D 56"),
                bytes.Take(bytes.Length - 4).ToArray());
            Assert.Equal(4 + 0x1E, bytes.Length);
        }

        // PES_packet_length counts the header after it plus the payload the caller names; it stays 0
        // when the caller asks to ignore it.
        [Fact]
        public void PesHeaderLengthsAddThePayload()
        {
            var pes = new PES_packet(0xE0, 129600, 0, false, 100, 0);
            var bw = new MyBitWriter();
            Assert.Equal(14u, pes.WriteToBitstream(bw));
            Assert.Equal(Hex("00 00 01 E0 00 6C 84 80 05 21 00 07 F4 81"), bw.GetBuffer());
            Assert.Equal(Hex("00 00 01 E0 00 00 84 80 05 21 00 07 F4 81"), pes.ToArray(true));
        }

        // Start addresses are relative to the block's first byte, not to the start of the file.
        [Fact]
        public void ExtensionDataAddressesAreRelativeToTheBlock()
        {
            var ext = new IndexTableFileExtensionData
            {
                Entries = new[]
                {
                    new ExtensionDataEntry { ID1 = 1, ID2 = 2, Data = new byte[] { 0xAA, 0xBB } },
                    new ExtensionDataEntry { ID1 = 2, ID2 = 1, Data = new byte[] { 0xCC } },
                }
            };
            var bw = new MyBitWriter();
            bw.SetBits(0x112233, 24);
            ext.Mux(bw);
            Assert.Equal(Hex("11 22 33 00 00 00 23 00 00 00 24 00 00 00 02 " +
                "00 01 00 02 00 00 00 24 00 00 00 02 00 02 00 01 00 00 00 26 00 00 00 01 AA BB CC"), bw.GetBuffer());
        }

        // The property grid shows a stream's fields by its coding type, in PropertyOrder order.
        [Fact]
        public void PropertyGridFiltersAndSortsByTheAttributes()
        {
            var info = new StreamCodingInfo { stream_coding_type = StreamCodingInfo.StreamCodingType.x81 };
            string[] audio = TypeDescriptor.GetConverter(info).GetProperties(info).Cast<PropertyDescriptor>().Select(p => p.Name).ToArray();
            Assert.Equal("stream_coding_type", audio[0]);
            Assert.Contains("audio_presentation_type", audio);
            Assert.DoesNotContain("video_format", audio);

            info.stream_coding_type = StreamCodingInfo.StreamCodingType.x1B;
            string[] video = TypeDescriptor.GetProperties(info).Cast<PropertyDescriptor>().Select(p => p.Name).ToArray();
            Assert.Contains("video_format", video);
            Assert.DoesNotContain("audio_presentation_type", video);
        }

        // The last frame of a second at 60 fps (1500 ticks a frame) shows as frame 59.
        [Fact]
        public void LastFrameOfASecondAt60FpsShowsAs59()
        {
            Assert.Equal("00:00:00:59", DLStreamLib.Utils.PTStoFrameStr(59 * 1500, 8));
        }

        // A time code whose hour has one digit reads as that hour.
        [Fact]
        public void TimeCodeWithAOneDigitHourReadsThatHour()
        {
            var time = new BDEditor.TimeModule.ConvertTime(BDEditor.TimeModule.TCFrameMode.TC_Rate_24);
            time.StringTimeCode = "1:02:03:04";
            Assert.Equal("01:02:03:04", time.StringTimeCode);
        }

        // A drop-frame label's clock counts only the frames shown before it, and reads back as that label.
        [Theory]
        [InlineData(1, 0, 0, 107892)]
        [InlineData(0, 1, 2, 1800)]
        [InlineData(0, 10, 0, 17982)]
        public void DropFrameLabelClockCountsShownFrames(int hour, int minute, int frame, int shownFrames)
        {
            var mode = BDEditor.TimeModule.TCFrameMode.TC_Rate_29_97DF;
            var time = new BDEditor.TimeModule.ConvertTime(hour, minute, 0, frame, mode);
            Assert.Equal(shownFrames, time.TotalFrame);
            Assert.Equal(time.StringTimeCode, new BDEditor.TimeModule.ConvertTime(time.SystemTimeClock, mode).StringTimeCode);
        }

        // An empty line of a CRLF text file loads as an empty line.
        [Fact]
        public void EmptyCrlfLineLoadsEmpty()
        {
            string file = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllText(file, "[a]\r\n\r\nb=1\r\n");
                Assert.Equal(new[] { "[a]", "", "b=1" }, BDEditor.Utils.StringUtils.LoadFromFile(file));
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }
    }
}
