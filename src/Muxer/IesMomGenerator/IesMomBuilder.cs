using System;
using System.IO;

namespace Muxer.IesMomGenerator
{
    /// <summary>
    /// Makes the map files of an interactive graphics stream: FILE.mpm, the multiplex-order
    /// records that MomReader reads ("mom0200" and one 25-byte record per segment), and FILE.mes,
    /// the name=value description that MesReader reads for IesStreamInfo. The stream is a run of
    /// segments, each a type byte, a 16-bit big-endian length and the payload; every display set
    /// opens with an interactive composition segment, whose video descriptor (width, height,
    /// frame-rate code) follows its header.
    /// </summary>
    public static class IesMomBuilder
    {
        private const byte ICS = 0x18;
        private const byte PDS = 0x14;
        private const byte ODS = 0x15;
        private const byte END = 0x80;

        /// <summary>Frame rates by the 4-bit code of the video descriptor; other codes give 25.</summary>
        private static readonly double[] frameRates = { 25, 23.976, 24, 25, 29.97, 25, 50, 59.94 };

        /// <summary>
        /// Maps the stream with the same timing the asset list gives it: display sets 5 seconds
        /// apart from 300 seconds on, each decoded one frame before it is shown.
        /// </summary>
        public static bool GenerateIESMOM(string fileName)
        {
            if (!File.Exists(fileName))
                return false;
            byte[] head = new byte[8];
            using (FileStream fs = File.OpenRead(fileName))
                fs.Read(head, 0, head.Length);
            int code = head[7] >> 4;
            double frameTime = 90000.0 / (code < frameRates.Length ? frameRates[code] : 25);
            long[] pts = new long[10];
            double[] durations = new double[10];
            for (int i = 0; i < pts.Length; i++)
            {
                pts[i] = 27000000 + i * 5 * 90000;
                durations[i] = frameTime;
            }
            return BuildMom(fileName, true, false, true, false, pts, durations);
        }

        /// <summary>
        /// Display set i is shown at pts[i] and decoded durations[i] (90 kHz ticks) earlier. The
        /// interactive composition segment opens each block; the closing record (type 2) sits at
        /// the last presentation time. Returns false, writing nothing, when the file is not such a
        /// segment run or holds more display sets than times are given.
        /// </summary>
        public static bool BuildMom(string fileName, bool writeMom, bool writeMomTxt, bool writeMes, bool useMESManager, long[] pts, double[] durations)
        {
            if (!File.Exists(fileName))
                return false;
            byte[] data = File.ReadAllBytes(fileName);
            MemoryStream records = new MemoryStream();
            BinaryWriter mom = new BinaryWriter(records);
            StringWriter txt = new StringWriter();
            int sets = 0;
            long lastPts = 0;
            int pos = 0;
            while (pos < data.Length)
            {
                if (pos + 3 > data.Length)
                    return false;
                byte type = data[pos];
                int size = 3 + ((data[pos + 1] << 8) | data[pos + 2]);
                if (pos + size > data.Length || (type != ICS && type != PDS && type != ODS && type != END) || (pos == 0 && type != ICS))
                    return false;
                if (type == ICS && ++sets > Math.Min(pts.Length, durations.Length))
                    return false;
                lastPts = pts[sets - 1];
                long dts = lastPts - (long)Math.Round(durations[sets - 1]);
                bool needDts = type == ICS || type == ODS;
                WriteRecord(mom, type == ICS ? 1 : 0, needDts, size, pos, dts, lastPts);
                txt.WriteLine("{0}\t0x{1:X2}\t{2}\t{3}\t{4}\t{5}", type == ICS ? 1 : 0, type, size, pos, dts, lastPts);
                pos += size;
            }
            if (sets == 0)
                return false;
            WriteRecord(mom, 2, false, 0, pos, lastPts, lastPts);
            mom.Flush();

            string momName = fileName + ".mpm";
            string mesName = fileName + ".mes";
            if (writeMom)
            {
                using (FileStream fs = new FileStream(momName, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    // Seven ASCII bytes, the signature every map-file writer puts before the records.
                    byte[] signature = System.Text.Encoding.ASCII.GetBytes("mom0200");
                    fs.Write(signature, 0, signature.Length);
                    records.WriteTo(fs);
                }
            }
            if (writeMomTxt)
                File.WriteAllText(fileName + ".mom.txt", txt.ToString());
            if (writeMes)
            {
                File.WriteAllLines(mesName, new string[]
                {
                    "version=200",
                    "type=" + (byte)Project.MesTypesEnum.RAW_PGS,
                    "H.STREAM_TYPE=0x91",
                    "H.REAL_MUX_SIZE=" + sets,
                });
            }
            if (useMESManager && writeMom && writeMes)
            {
                global::MESManager.MESManager.AssignMOM(momName, mesName, fileName);
                File.Delete(momName);
                File.Delete(mesName);
            }
            return true;
        }

        /// <summary>
        /// One record as MomReader reads it: the block type in the high nibble and need_dts in the
        /// low nibble of the first byte, then size, offset, dts and pts, and a zero stream id; the
        /// 40-bit values are a high byte followed by the low 32 bits, little-endian.
        /// </summary>
        private static void WriteRecord(BinaryWriter w, int blockType, bool needDts, long size, long offset, long dts, long pts)
        {
            w.Write((byte)((blockType << 4) | (needDts ? 1 : 0)));
            w.Write((byte)(size >> 32));
            w.Write((uint)size);
            w.Write(offset);
            w.Write((byte)(dts >> 32));
            w.Write((uint)dts);
            w.Write((byte)(pts >> 32));
            w.Write((uint)pts);
            w.Write((byte)0);
        }
    }
}
