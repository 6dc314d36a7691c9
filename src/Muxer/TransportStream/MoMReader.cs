/*
 * Reads a binary map file of fixed 25-byte records that follow a 7-byte signature, and hands out
 * the records of one range of GOPs in file order. The constructor checks the signature and the
 * requested range, then skips forward to the record that opens GOP number startUnit and steps back
 * onto it. GetNextMomItem then returns records one by one, counting GOP starts, and stops after
 * the record that opens the GOP following endUnit, a type-2 record or end of file, closing the
 * file at that point. MomItem decodes a record, from a stream or from a byte array, using the same
 * layout.
 */
using System;
using System.Text;
using System.IO;
using Muxer.Utils;

namespace Muxer.TransportStream
{
    public class MomReader
    {
        private System.IO.BinaryReader _Reader;
        private string _Filename;

        /// <summary>
        /// Number of GOP starts still expected; -1 means the reader is finished and its file
        /// closed.
        /// </summary>
        private long UnitsToRead;
        private MomItem _MomItem;

        public MomItem MomItem
        {
            get { return _MomItem; }
            set { _MomItem = value; }
        }

        /// <summary>
        /// startUnit and endUnit are zero-based GOP indices, both inclusive, and both must be below
        /// blocksCount.
        /// </summary>
        public MomReader(string fileName, long startUnit, long endUnit, long blocksCount)
        {
            _Filename = fileName;

            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] header = new byte[7];
            fs.Read(header, 0, 7);
            string sHeader = new ASCIIEncoding().GetString(header);
            // Only the listed 7-byte signatures are accepted; "mom0200" is what the map-file writers put.
            if ((sHeader != "MOM 1.3") &&(sHeader != "MOM 1.5") && (sHeader != "MOM 2.0") && (sHeader != "mom0200"))
                throw new MuxerException(string.Format("Invalid mom file '{0}'", fileName));

            if (startUnit > endUnit)
                throw new MuxerException("The segment is corrupt");
            if (startUnit >= blocksCount)
                throw new MuxerException("First block out of range");
            if (endUnit >= blocksCount)
                throw new MuxerException("Last block out of range");

            _Reader = new BinaryReader(new BufferedStream(fs, 65536));

            // проматываем до начала нужного GOP

            long units = startUnit;
            // Each GOP-start record decrements units, so the loop ends right after reading GOP
            // start number startUnit counting from zero (startUnit 2 stops at the third GOP
            // start); the 25-byte seek back then makes that record the first one GetNextMomItem
            // returns.
            do
            {
				var l = MomItem.Read(_Reader, false);
				if(l.IsGopStart)
                    units -= 1;
            } while(units >= 0);

            // назад на 1 элемент
            _Reader.BaseStream.Seek(-25, SeekOrigin.Current);

            // Inclusive count: startUnit 2 to endUnit 4 gives 3.
            UnitsToRead = endUnit - startUnit + 1;
        }

        /// <summary>
        /// Returns records in file order, or null once finished. Each item gets the previous item's
        /// pts and dts, 0 on the first call. Records are read with LastLineIfGopStart set only
        /// after UnitsToRead reaches 0, so the next GOP start is returned as the last item; with 3
        /// units, the GOP starts of units 2, 3 and 4 bring the count to 0 and the start of unit 5
        /// ends the range.
        /// </summary>
        public MomItem GetNextMomItem()
        {
            if (UnitsToRead < 0)
                return null;

            long ppts=0, pdts=0;
            
            if(_MomItem != null)
                ppts = _MomItem.pts;
            if (_MomItem != null)
                pdts = _MomItem.dts;

             _MomItem = MomItem.Read(_Reader, UnitsToRead == 0);

            if(_MomItem != null)
                _MomItem.prevPts = ppts;
            if (_MomItem != null)
                _MomItem.prevDts = pdts;

            // End of file: close the reader, ignoring any error from Close, and mark it finished
            // so that later calls return null at once.
            if (_MomItem == null)
            {
                try
                {
                    _Reader.Close();
                }
                catch { }

                UnitsToRead = -1;

                return null;
            }

            // Counted after the read, so the GOP start that opens the range already lowers
            // UnitsToRead from its initial value.
            if (_MomItem.IsGopStart)
                UnitsToRead -= 1;
            // This last item is still returned; only the next call sees UnitsToRead below zero.
            if (_MomItem.IsLastLine)
            {
                UnitsToRead = -1;
                try
                {
                    _Reader.Close();
                }
                catch { }
            }

            return _MomItem;
        }
    }

    /// <summary>
    /// One 25-byte map record: a type byte, a 40-bit size, a 64-bit offset, a 40-bit dts, a 40-bit
    /// pts and a stream id byte.
    /// </summary>
    public class MomItem
    {
        /// <summary>
        /// High nibble of the first byte: 1 marks a GOP start and 2 an explicit final record.
        /// </summary>
        private byte Type;
        public bool need_dts;

        public long size;
        
        public long offset;

        public long dts;
        public long pts;
        public byte stream_id;
        public long prevPts;
        public long prevDts;
        /// <summary>
        /// Set when at most 25 bytes remain after this record, meaning at most one more record
        /// follows.
        /// </summary>
        public bool nextLineIsLast;
        private bool LastLineIfGopStart;
        public bool IsLastLine
        {
            get
            {
                return ((Type == 2) || ((IsGopStart && LastLineIfGopStart)));
            }
        }

        public bool IsGopStart
        {
            get
            {
                return (Type == 1);
            }
        }


	    /// <summary>
	    /// Each 40-bit field is its top byte followed by the low 32 bits in little-endian order;
	    /// size bytes 01 00 00 00 80 give 0x180000000. LastLineIfGopStart stays false here.
	    /// </summary>
	    public static MomItem Parse(byte[] buffer)
	    {

		    return new MomItem()
		    {
			    Type = (byte)(buffer[0] >> 4),
			    need_dts = ((buffer[0] & 0xF) == 1),

			    size = (long)buffer[1] << 32 | (long)buffer[5] << 24 | (long)buffer[4] << 16 | (long)buffer[3] << 8 | (long)buffer[2],

			    offset = (long)buffer[13] << 56 | (long)buffer[12] << 48 | (long)buffer[11] << 40 | (long)buffer[10] << 32 | (long)buffer[9] << 24 | (long)buffer[8] << 16 | (long)buffer[7] << 8 | (long)buffer[6],
    		    dts = (long)buffer[14] << 32 | (long)buffer[18] << 24 | (long)buffer[17] << 16 | (long)buffer[16] << 8 | (long)buffer[15],
			    pts = (long)buffer[19] << 32 | (long)buffer[23] << 24 | (long)buffer[22] << 16 | (long)buffer[21] << 8 | (long)buffer[20],
			    stream_id = buffer[24],
			    nextLineIsLast = false
		    };
	    }

        /// <summary>
        /// Does not set LastLineIfGopStart, so items read this way end a range only through type 2.
        /// </summary>
        public static MomItem Read(Stream stream)
        {
            byte[] data = new byte[25];
            stream.Read(data, 0, data.Length);
            var item = Parse(data);
            if ((stream.Length - stream.Position) <= 25)
                item.nextLineIsLast = true;
            
            return item;
        }

        /// <summary>
        /// Reads the same layout as Parse through BinaryReader, whose little-endian ReadUInt32 and
        /// ReadInt64 match the byte order Parse assembles by hand. Returns null only when
        /// positioned exactly at the end of the stream.
        /// </summary>
        public static  MomItem Read(BinaryReader Reader, bool LastLineIfGopStart)
        {
            if (Reader.BaseStream.Length == Reader.BaseStream.Position)
                return null;

            MomItem res = new MomItem();

            res.LastLineIfGopStart = LastLineIfGopStart;

            var buffer1 = Reader.ReadByte();

            res.Type = (byte)(buffer1 >> 4);
            res.need_dts = ((buffer1 & 0xF) == 1);

            res.size = (long)Reader.ReadByte() << 32 | Reader.ReadUInt32();

            res.offset = Reader.ReadInt64();

            var dts_l = (long)Reader.ReadByte() << 32 | 
                       Reader.ReadUInt32();

            var pts_l = (long)Reader.ReadByte() << 32 |
                           Reader.ReadUInt32();

            res.dts = dts_l;
            res.pts = pts_l;

            res.stream_id = Reader.ReadByte();

            if ((Reader.BaseStream.Length - Reader.BaseStream.Position) <= 25)
                res.nextLineIsLast = true;

            return res;
        }
    }
}
