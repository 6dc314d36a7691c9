/*
 * Builds and stores an index of graphic units, each with a PTS, DTS, byte size, byte offset and
 * flags. The index comes either from parsing an existing .mom file or from a .mui file of 14-byte
 * unit records. The .mom constructor reads the whole file and passes the bytes to parseMOM, while
 * ReadMUI decodes its records and hands them to BuildMOMItems, which computes offsets, flags and
 * counters. Both routes set basePath, which Save uses to write the index back out as a .mom file.
 * The remaining methods read or shift timestamps in the shared momItems array.
 */
namespace BDEditor.MOMParser
{
    using BDEditor.BitStream;
    using System;
    using System.IO;

    public class GraphicMOM
    {
        private GraphicInfoMOMItem[] momItems;
        private GraphicInfoMUIItem[] muiItems;
        /// <summary>
        /// Source path without its extension. Save appends ".mom" to it, so the file-reading
        /// constructor or ReadMUI has to set it first.
        /// </summary>
        private string basePath;
        /// <summary>
        /// BlockCount, UnitCount and MaxPTS are filled only by BuildMOMItems; after parseMOM they
        /// keep their default of 0.
        /// </summary>
        public long BlockCount;
        public long UnitCount;
        public long MaxPTS;

        public GraphicInfoMOMItem[] MOMItems
        {
            get
            {
                return this.momItems;
            }
        }

        public GraphicMOM(string momFileName)
        {
            // A missing file leaves momItems null rather than throwing, and the getters below then
            // return 0.
            if (!File.Exists(momFileName))
            {
                return;
            };
            string path = momFileName;
            this.basePath = Path.GetDirectoryName(path) + @"\" + Path.GetFileNameWithoutExtension(path);
            FileStream stream = new FileStream(momFileName, FileMode.Open, FileAccess.Read, System.IO.FileShare.None);
            byte[] buffer = new byte[stream.Length];
            stream.Read(buffer, 0, (int)stream.Length);
            stream.Close();
            stream = null;
            this.parseMOM(buffer);
        }

        public GraphicMOM()
        {

        }

        public void ReadMUI(string muiFileName)
        {
            if (!File.Exists(muiFileName))
            {
                return;
            };
            string path = muiFileName;
            this.basePath = Path.ChangeExtension(path, null);
            FileStream stream = new FileStream(muiFileName, FileMode.Open, FileAccess.Read, System.IO.FileShare.None);
            BufferedStream stream2 = new BufferedStream(stream, 0x10000);
            long length = stream2.Length;
            byte[] buffer = new byte[14];
            // Skips the 4-byte header; the unit records follow back to back.
            stream2.Read(buffer, 0, 4);
            long num2 = 4L;
            // This gives an upper bound of ceiling((length - 4) / 14). For example, a 32-byte file
            // gives (32 + 9) / 14 = 2. The array is trimmed to the real count after the loop.
            GraphicInfoMUIItem[] tempMuiItems = new GraphicInfoMUIItem[(length + 9) / 14];
            int arrayPos = 0;
            while (num2 < length)
            {
                stream2.Read(buffer, 0, 14);
                num2 += 14L;
                // The fields take 8 + 32 + 33 + 33 + 6 = 112 bits, exactly the 14 bytes of one
                // record.
                BitStream bits = new BitStream(buffer, 14, 0);
                GraphicInfoMUIItem item2;
                item2.graphic_enc_item_type = (byte)bits.GetBits(8);
                item2.enc_item_size = (int)bits.GetBits(32);
                item2.DTS = bits.GetBits(33);
                item2.PTS = bits.GetBits(33);
                item2.reserved_bits1 = (byte)bits.GetBits(6);
                tempMuiItems[arrayPos] = item2;
                arrayPos++;
            }
            Array.Resize<GraphicInfoMUIItem>(ref tempMuiItems, arrayPos);
            stream2.Close();
            stream2 = null;
            stream.Close();
            stream = null;
            muiItems = tempMuiItems;
            this.BuildMOMItems(tempMuiItems);
        }

        private void BuildMOMItems(GraphicInfoMUIItem[] tempMuiItems)
        {
            this.momItems = new GraphicInfoMOMItem[tempMuiItems.Length];
            long offset = 0L;
            this.BlockCount = 0L;
            this.UnitCount = 0L;
            this.MaxPTS = 0L;
            for (int i = 0; i < tempMuiItems.Length; i++)
            {
                this.momItems[i].PTS = tempMuiItems[i].PTS;
                this.momItems[i].DTS = tempMuiItems[i].DTS;
                this.momItems[i].Size = tempMuiItems[i].enc_item_size;
                this.momItems[i].Offset = offset;
                // Units of these three types are marked as needing a DTS.
                if ((tempMuiItems[i].graphic_enc_item_type == 0x16) || (tempMuiItems[i].graphic_enc_item_type == 0x17) || (tempMuiItems[i].graphic_enc_item_type == 0x15))
                {
                    this.momItems[i].NeedDts = 1;
                }
                // A 0x16 unit followed by 0x17 and then type 20 opens a block. The i < Length - 3
                // test keeps i + 2 in range, but it also means a run starting at Length - 3 is not
                // counted.
                if ((((i < (tempMuiItems.Length - 3)) && (tempMuiItems[i].graphic_enc_item_type == 0x16)) && (tempMuiItems[i + 1].graphic_enc_item_type == 0x17)) && (tempMuiItems[i + 2].graphic_enc_item_type == 20))
                {
                    this.momItems[i].GopStart = 1;
                    this.BlockCount += 1L;
                }
                // A type 0xff unit gets GopStart 2 and takes the largest PTS seen before it as
                // both PTS and DTS. For example, after PTS values 900 and 1800 it gets 1800.
                // MaxPTS is updated after this step, from the unit's own raw PTS.
                if (tempMuiItems[i].graphic_enc_item_type == 0xff)
                {
                    this.momItems[i].GopStart = 2;
                    this.momItems[i].PTS = this.MaxPTS;
                    this.momItems[i].DTS = this.MaxPTS;
                }
                // Offsets are running sums of the sizes, so sizes 100, 200 and 50 give offsets 0,
                // 100 and 300.
                offset += tempMuiItems[i].enc_item_size;
                if (tempMuiItems[i].PTS > this.MaxPTS)
                {
                    this.MaxPTS = tempMuiItems[i].PTS;
                }
            }
            this.UnitCount = tempMuiItems.Length;
        }

        public void parseMOM(byte[] inBuffer)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(inBuffer));
            long length = inBuffer.Length;
            long num2 = 0L;
            byte[] buffer = new byte[0x19];
            // Skips the 7-byte header that Save writes; each record that follows is 0x19 = 25
            // bytes.
            reader.Read(buffer, 0, 7);
            num2 += 7L;
            // length / 25 covers every whole record after the header. For example, 7 + 2 * 25 = 57
            // bytes gives 2.
            this.momItems = new GraphicInfoMOMItem[length / 0x19];
            int num3 = 0;
            while (num2 < length)
            {
                GraphicInfoMOMItem item2;
                num2 += 0x19L;
                // The record layout is a flag byte (GopStart in the high nibble, NeedDts in the
                // low), then Size, an 8-byte Offset, DTS and PTS, then one padding byte. Save
                // writes the same layout.
                byte num4 = reader.ReadByte();
                item2.GopStart = (byte)(num4 >> 4);
                item2.NeedDts = (byte)(num4 & 15);
                // Placing the high byte above the 32 low bits gives a 40-bit value, which is wide
                // enough for the 33-bit timestamps.
                item2.Size = (((long)reader.ReadByte()) << 0x20) | reader.ReadUInt32();
                item2.Offset = reader.ReadInt64();
                item2.DTS = (((long)reader.ReadByte()) << 0x20) | reader.ReadUInt32();
                item2.PTS = (((long)reader.ReadByte()) << 0x20) | reader.ReadUInt32();
                reader.ReadByte();
                this.momItems[num3] = item2;
                num3++;
            }
            Array.Resize<GraphicInfoMOMItem>(ref this.momItems, num3);
            reader.Close();
            reader = null;
        }

        /// <summary>
        /// Returns the PTS of the last item, or 0 when no items are loaded.
        /// </summary>
        public long GetLastPTS()
        {
            if (this.momItems == null)
            {
                return 0L;
            }
            if (this.momItems.Length == 0)
            {
                return 0L;
            }
            return this.momItems[this.momItems.Length - 1].PTS;
        }

        /// <summary>
        /// Adds offset to every PTS and DTS. Passing the negative of GetOffset() moves the first
        /// item to 0.
        /// </summary>
        public void SetOffset(long offset)
        {
            if (this.momItems != null)        
            { 
            for (int i = 0; i < this.momItems.Length; i++)
            {
                this.momItems[i].PTS += offset;
                this.momItems[i].DTS += offset;
            }
        }
        }

        public long GetDurationPTS()
        {
            if ((this.momItems == null) || (this.momItems.Length == 0))
            {
                return 0L;
            }
            // This is the last item's PTS minus the first item's, not the span between the largest
            // and smallest values.
            return (this.momItems[this.momItems.Length - 1].PTS - this.momItems[0].PTS);
        }

        public long GetOffset()
        {
            if ((this.momItems == null) || (this.momItems.Length == 0))
            {
                return 0L;
            }
            return this.momItems[0].PTS;
        }

        public void Save()
        {
            if (File.Exists(this.basePath + ".mom"))
            {
                File.Delete(this.basePath + ".mom");
            };
            BinaryWriter writer = new BinaryWriter(new BufferedStream(new FileStream(this.basePath + ".mom",FileMode.Create, FileAccess.Write, FileShare.None), 0x10000));
            // BinaryWriter writes each of these ASCII chars as one byte, forming the 7-byte header
            // that parseMOM skips.
            writer.Write('m');
            writer.Write('o');
            writer.Write('m');
            writer.Write('0');
            writer.Write('2');
            writer.Write('0');
            writer.Write('0');
            if ((this.momItems != null) && (this.momItems.Length != 0))
            {
                for (int i = 0; i < this.momItems.Length; i++)
                {
                    // The five-byte fields are written as a high byte followed by the low 32 bits,
                    // in the order parseMOM reads them back.
                    writer.Write((byte)((this.momItems[i].GopStart << 4) | this.momItems[i].NeedDts));
                    writer.Write((byte)(this.momItems[i].Size >> 0x20));
                    writer.Write((uint)this.momItems[i].Size);
                    writer.Write(this.momItems[i].Offset);
                    writer.Write((byte)(this.momItems[i].DTS >> 0x20));
                    writer.Write((uint)this.momItems[i].DTS);
                    writer.Write((byte)(this.momItems[i].PTS >> 0x20));
                    writer.Write((uint)this.momItems[i].PTS);
                    writer.Write((byte)0);
                }
            }
            writer.Close();
            writer = null;
        }

        /// <summary>
        /// Scans all items for the PTS closest to pts, and on ties keeps the earlier item. If the
        /// closest item is the last one, the input is returned unchanged. For example, with PTS
        /// values 0, 3600 and 7200, a query of 3000 gives 3600, but 7000 gives 7000.
        /// </summary>
        public long GetNearestPTS(long pts)
        {
            int index = 0;
            long num2 = 0x7fffffffffffffffL;
            for (int i = 0; i < this.MOMItems.Length; i++)
            {
                if (Math.Abs((long)(this.MOMItems[i].PTS - pts)) < num2)
                {
                    num2 = Math.Abs((long)(this.MOMItems[i].PTS - pts));
                    index = i;
                }
            }
            if (index == (this.MOMItems.Length - 1))
            {
                return pts;
            }
            return this.MOMItems[index].PTS;
        }
    }
}
