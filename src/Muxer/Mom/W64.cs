/*
 * Reads the header of an audio file laid out in chunks with 16-byte ids and 64-bit sizes. It then
 * cuts the sample data into fixed-size packets and writes one timestamped record per packet to a
 * binary map, a text map, or both, and can add a .mes description. CreateMaps opens the chosen
 * writers, hands the open input stream to audio_sequence.Process, and afterwards reads the header,
 * packet count and duration that Process left in that object's fields, so Process must run before
 * the .mes file is written. Process parses the header through ReadHeader, takes its packet size
 * from GetEffectivePayloadSize, and reports progress in MiB through handle_progress, which may
 * abort the run. The errors gathered between two reports travel with each report and are then
 * replaced by a fresh list.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Muxer.Mom
{
    public class W64 : MediaFile
    {
        /// <summary>
        /// Opened by the constructor and handed to Process by CreateMaps; Process closes it when it
        /// finishes, so a second CreateMaps call on the same object would find the stream closed.
        /// </summary>
        protected FileStream InFile;

        public W64(String FileName)
        : base(FileName)
        {
            // FileShare.Read lets other readers open the file while this stream holds it, but
            // keeps writers out.
            InFile = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }


        public override int MaxProgress()
        {
            // Progress is counted in whole MiB: shifting right by 20 divides by 1,048,576, so a
            // 300 MiB file gives a maximum of 300, the same scale Process uses when it reports its
            // position.
            return (int)(InFile.Length >> 20);
        }

        /// <summary>
        /// Matches audio_sequence.OnProgressDelegate so it can be assigned to OnProgress; the abort
        /// flag starts false, so with no progress subscriber the run is never stopped from here.
        /// </summary>
        void handle_progress(int c, out bool e, ErrorWarningList h)
        {
            e = false;

            if (progress != null)
            {
                progress(c, out e, h);
            }
        }

        /// <summary>
        /// One instance serves one run, because Process leaves its results (Header, StampCount,
        /// Duration) in the instance's fields for the caller to read afterwards.
        /// </summary>
        private class audio_sequence
        {
            public struct TRiff
            {
                /// <summary>
                /// The 16 id bytes are kept one byte per char, as read; ReadHeader stores them
                /// without comparing them to anything.
                /// </summary>
                public char[] Guid;
                public ulong Size;
                public char[] WaveGuid;
            }

            public struct TFormatChunk
            {
                /// <summary>
                /// Holds 16 id bytes; only the first four are compared when chunks are searched.
                /// Size is counted including the 24-byte chunk header.
                /// </summary>
                public char[] Id;
                public ulong Size;
            }

            public struct TFormatCommon
            {
                /// <summary>
                /// These fields fill the 16 bytes that follow the format chunk header, in file
                /// order; ChannelMask is not among them and comes from bytes 4 to 7 of Extensible.
                /// </summary>
                public ushort FormatTag;
                public ushort Channels;
                public uint SampleRate;
                public uint ByteRate;
                public ushort BlockAlign;
                public ushort BitsPerSample;
                public uint ChannelMask;
            }

            public struct WAVHeader
            {
                public TRiff Riff;
                public TFormatChunk FormatChunk;
                public TFormatCommon Format;
                /// <summary>
                /// Bytes of the format chunk after its first 16 content bytes; null when the chunk
                /// size is 40 or less, or when fewer than 8 bytes were kept.
                /// </summary>
                public byte[] Extensible;
                public TFormatChunk DataChunk;
                /// <summary>
                /// Offset of the first sample byte, just past the data chunk's 16-byte id and
                /// 8-byte size.
                /// </summary>
                public long DataOffset;

                public byte NumberOfChannels
                {
                    get
                    {
                        // Odd counts are rounded up to the next even number (1 becomes 2, 5
                        // becomes 6), because the payload table below only has rows for even
                        // counts.
                        return (byte)((Format.Channels % 2 == 1) ? Format.Channels + 1 : Format.Channels);
                    }
                }

                public byte ChannelAssign
                {
                    get
                    {
                        // With no Extensible bytes the value comes from the channel count alone.
                        // Otherwise only the two low mask bytes, Extensible[4] and [5], are
                        // matched against a fixed list; bytes 6 and 7 are not looked at, and any
                        // pair not in the list gives 0.
                        if (Extensible == null)
                        {
                            if (Format.Channels == 1)
                            {
                                return 1;
                            }
                            else if (Format.Channels == 2)
                            {
                                return 3;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                        else if (Extensible[4] == 0x3 && Extensible[5] == 0x00)
                            return 3;
                        else if (Extensible[4] == 0x7 && Extensible[5] == 0x00)
                            return 4;
                        else if (Extensible[4] == 0x3 && Extensible[5] == 0x01)
                            return 5;
                        else if (Extensible[4] == 0xb && Extensible[5] == 0x00)
                            return 5;
                        else if (Extensible[4] == 0x7 && Extensible[5] == 0x01)
                            return 6;
                        else if (Extensible[4] == 0x33 && Extensible[5] == 0x00)
                            return 7;
                        else if (Extensible[4] == 0x37 && Extensible[5] == 0x00)
                            return 8;
                        else if (Extensible[4] == 0x3f && Extensible[5] == 0x00)
                            return 9;
                        else if (Extensible[4] == 0xf7 && Extensible[5] == 0x00)
                            return 0xa;
                        else if (Extensible[4] == 0xff && Extensible[5] == 0x00)
                            return 0xb;
                        return 0;
                    }
                }

                /// <summary>
                /// Looks the packet size up from sample rate, sample width and padded channel
                /// count. The values grow in step with each input: 48000 Hz, 16 bits and 2 channels
                /// give 960; 4 channels give 1920; 24 bits give 1440; 96000 Hz doubles to 1920.
                /// 20-bit audio shares the 24-bit rows. Every combination the table lacks adds an
                /// IndefiniteValueForFieldLogItem to e and returns the fallback named in that item;
                /// at 192000 Hz an 8-channel file takes that path.
                /// </summary>
                public int GetPayloadSize(Options c, ref ErrorWarningList e)
                {
                    uint h = Format.SampleRate;
                    switch (h)
                    {
                        case 48000:
                            switch (Format.BitsPerSample)
                            {
                                case 16:
                                    switch (NumberOfChannels)
                                    {
                                        case 2:
                                            return 960;
                                        case 4:
                                            return 1920;
                                        case 6:
                                            return 2880;
                                        case 8:
                                            return 3840;
                                        default:
                                            e.Add(new IndefiniteValueForFieldLogItem(c.WAVOptions.IndefiniteValueForField.audio_data_payload_size, "audio data payload size", 3840, 1, new NameValue[] { new NameValue("Sample rate", Format.SampleRate), new NameValue("Bit depth", Format.BitsPerSample), new NameValue("Number of channels", NumberOfChannels) }));
                                            return 3840;
                                    }
                                case 20:
                                case 24:
                                    switch (NumberOfChannels)
                                    {
                                        case 2:
                                            return 1440;
                                        case 4:
                                            return 2880;
                                        case 6:
                                            return 4320;
                                        case 8:
                                            return 5760;
                                        default:
                                            e.Add(new IndefiniteValueForFieldLogItem(c.WAVOptions.IndefiniteValueForField.audio_data_payload_size, "audio data payload size", 5760, 1, new NameValue[] { new NameValue("Sample rate", Format.SampleRate), new NameValue("Bit depth", Format.BitsPerSample), new NameValue("Number of channels", NumberOfChannels) }));
                                            return 5760;
                                    }
                                default:
                                    e.Add(new IndefiniteValueForFieldLogItem(c.WAVOptions.IndefiniteValueForField.audio_data_payload_size, "audio data payload size", 5760, 1, new NameValue[] { new NameValue("Sample rate", Format.SampleRate), new NameValue("Bit depth", Format.BitsPerSample), new NameValue("Number of channels", NumberOfChannels) }));
                                    return 5760;
                            }
                        case 96000:
                            switch (Format.BitsPerSample)
                            {
                                case 16:
                                    switch (NumberOfChannels)
                                    {
                                        case 2:
                                            return 1920;
                                        case 4:
                                            return 3840;
                                        case 6:
                                            return 5760;
                                        case 8:
                                            return 7680;
                                        default:
                                            e.Add(new IndefiniteValueForFieldLogItem(c.WAVOptions.IndefiniteValueForField.audio_data_payload_size, "audio data payload size", 7680, 1, new NameValue[] { new NameValue("Sample rate", Format.SampleRate), new NameValue("Bit depth", Format.BitsPerSample), new NameValue("Number of channels", NumberOfChannels) }));
                                            return 7680;
                                    }
                                case 20:
                                case 24:
                                    switch (NumberOfChannels)
                                    {
                                        case 2:
                                            return 2880;
                                        case 4:
                                            return 5760;
                                        case 6:
                                            return 8640;
                                        case 8:
                                            return 11520;
                                        default:
                                            e.Add(new IndefiniteValueForFieldLogItem(c.WAVOptions.IndefiniteValueForField.audio_data_payload_size, "audio data payload size", 11520, 1, new NameValue[] { new NameValue("Sample rate", Format.SampleRate), new NameValue("Bit depth", Format.BitsPerSample), new NameValue("Number of channels", NumberOfChannels) }));
                                            return 11520;
                                    }
                                default:
                                    e.Add(new IndefiniteValueForFieldLogItem(c.WAVOptions.IndefiniteValueForField.audio_data_payload_size, "audio data payload size", 11520, 1, new NameValue[] { new NameValue("Sample rate", Format.SampleRate), new NameValue("Bit depth", Format.BitsPerSample), new NameValue("Number of channels", NumberOfChannels) }));
                                    return 11520;
                            }
                        case 192000:
                            switch (Format.BitsPerSample)
                            {
                                case 16:
                                    switch (NumberOfChannels)
                                    {
                                        case 2:
                                            return 3840;
                                        case 4:
                                            return 7680;
                                        case 6:
                                            return 11520;
                                        default:
                                            e.Add(new IndefiniteValueForFieldLogItem(c.WAVOptions.IndefiniteValueForField.audio_data_payload_size, "audio data payload size", 11520, 1, new NameValue[] { new NameValue("Sample rate", Format.SampleRate), new NameValue("Bit depth", Format.BitsPerSample), new NameValue("Number of channels", NumberOfChannels) }));
                                            return 11520;
                                    }
                                case 20:
                                case 24:
                                    switch (NumberOfChannels)
                                    {
                                        case 2:
                                            return 5760;
                                        case 4:
                                            return 11520;
                                        case 6:
                                            return 17280;
                                        default:
                                            e.Add(new IndefiniteValueForFieldLogItem(c.WAVOptions.IndefiniteValueForField.audio_data_payload_size, "audio data payload size", 17280, 1, new NameValue[] { new NameValue("Sample rate", Format.SampleRate), new NameValue("Bit depth", Format.BitsPerSample), new NameValue("Number of channels", NumberOfChannels) }));
                                            return 17280;
                                    }
                                default:
                                    e.Add(new IndefiniteValueForFieldLogItem(c.WAVOptions.IndefiniteValueForField.audio_data_payload_size, "audio data payload size", 17280, 1, new NameValue[] { new NameValue("Sample rate", Format.SampleRate), new NameValue("Bit depth", Format.BitsPerSample), new NameValue("Number of channels", NumberOfChannels) }));
                                    return 17280;
                            }
                        default:
                            e.Add(new IndefiniteValueForFieldLogItem(c.WAVOptions.IndefiniteValueForField.audio_data_payload_size, "audio data payload size", 17280, 1, new NameValue[] { new NameValue("Sample rate", Format.SampleRate), new NameValue("Bit depth", Format.BitsPerSample), new NameValue("Number of channels", NumberOfChannels) }));
                            return 17280;
                    }
                }

                public int GetEffectivePayloadSize(Options c, ref ErrorWarningList e)
                {
                    // Example: at 48000 Hz, 16 bits and 5 channels the table is read for 6
                    // channels and gives 2880, scaled here to 2880 * 5 / 6 = 2400; mono gives 960
                    // * 1 / 2 = 480. Multiplying before dividing keeps these results exact.
                    int h = GetPayloadSize(c, ref e);

                    if (IsOddChannelCount())
                        h = h * (NumberOfChannels - 1) / NumberOfChannels;

                    return h;
                }

                public bool IsOddChannelCount()
                {
                    // Tests the real channel count from the header, not the padded
                    // NumberOfChannels.
                    return Format.Channels % 2 == 1;
                }
            }

            /// <summary>
            /// value is a position in MiB; setting abort to true stops Process; ewl holds the
            /// errors gathered since the previous report.
            /// </summary>
            public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);
            /// <summary>
            /// Replaced by a new list after every report, so each list handed to OnProgress holds
            /// only the entries added since the report before it.
            /// </summary>
            protected ErrorWarningList Errors;
            public OnProgressDelegate OnProgress;
            /// <summary>
            /// Number of packet records produced; CreateMaps writes it into the .mes file.
            /// </summary>
            public long StampCount;
            public WAVHeader Header;
            public TimeSpan Duration;
            public bool Aborted;
            /// <summary>
            /// The time per packet is TicksPerPacket / TicksDivisor timestamp units; the
            /// constructor sets 450 / 1, and FirstPacketIndex is left at zero.
            /// </summary>
            long TicksPerPacket;
            long TicksDivisor;
            long FirstPacketIndex;

            public audio_sequence()
            {
                Errors = new ErrorWarningList();
                TicksPerPacket = 450;
                TicksDivisor = 1;
            }

            public static int GetMaxProgress(BitStreamReader c)
            {
                // Same MiB scale as MaxProgress, taken from the reader's length.
                return (int)(c.Length >> 20);
            }

            ulong GetTimestamp(long c)
            {
                // With the constructor's values, index 0 gives 131070, index 1 gives 131520, and
                // index 10 gives 135570. The multiplication comes before the division so that no
                // fraction is lost when TicksDivisor is above 1.
                return (ulong)((c - FirstPacketIndex) * TicksPerPacket / TicksDivisor + 131070);
            }

            /// <summary>
            /// Reads the outer header, skips chunks until the format chunk, reads the format fields
            /// and any extra bytes, then searches byte by byte for the data chunk. It leaves the
            /// reader on the first sample byte and throws InvalidDataException when a chunk size
            /// exceeds the bytes that remain.
            /// </summary>
            public static WAVHeader ReadHeader(BitStreamReader c)
            {
                WAVHeader e = new WAVHeader();

                e.Riff.Guid = new char[16];
                for (int i = 0; i < 16; i++)
                {
                    e.Riff.Guid[i] = (char)c.GetBits(8);
                }

                // Every multi-byte value read with GetBits is passed through Order straight away,
                // which reverses its byte order; the same pairing is used for each field below.
                e.Riff.Size = c.GetBits(64);
                Order.Swap64(ref e.Riff.Size);

                e.Riff.WaveGuid = new char[16];
                for (int i = 0; i < 16; i++)
                {
                    e.Riff.WaveGuid[i] = (char)c.GetBits(8);
                }

                e.FormatChunk.Id = new char[16];
                for (int i = 0; i < 16; i++)
                {
                    e.FormatChunk.Id[i] = (char)c.GetBits(8);
                }

                e.FormatChunk.Size = c.GetBits(64);
                Order.Swap64(ref e.FormatChunk.Size);

                // Only the first four id bytes are compared, case-insensitively, with "fmt "; the
                // other twelve are ignored.
                while (!(e.FormatChunk.Id[0].ToString().ToLower() == "f" &&
                    e.FormatChunk.Id[1].ToString().ToLower() == "m" &&
                    e.FormatChunk.Id[2].ToString().ToLower() == "t" &&
                    e.FormatChunk.Id[3].ToString().ToLower() == " "))
                {
                    // Stops the skip below from jumping past the end of the file when a size is
                    // too large; Math.Max keeps the bound at zero when the position is already
                    // past the end.
                    if (e.FormatChunk.Size > (ulong)Math.Max(0, c.Length - c.Position))
                    {
                        throw new InvalidDataException("Wav reading exception: chunk size exceeds file length.");
                    }

                    // The size counts the 24-byte chunk header already read, and chunks start on
                    // 8-byte boundaries.
                    c.Position += (long)((e.FormatChunk.Size + 7) & ~7UL) - 24;

                    // After the skip, the next chunk header is read. For example, a chunk of size
                    // 44 rounds up to 48, so the position moves 24 bytes beyond the header just
                    // read.
                    for (int i = 0; i < 16; i++)
                    {
                        e.FormatChunk.Id[i] = (char)c.GetBits(8);
                    }

                    e.FormatChunk.Size = c.GetBits(64);
                    Order.Swap64(ref e.FormatChunk.Size);
                }

                e.Format.FormatTag = (ushort)c.GetBits(16);
                Order.Swap16(ref e.Format.FormatTag);

                e.Format.Channels = (ushort)c.GetBits(16);
                Order.Swap16(ref e.Format.Channels);

                e.Format.SampleRate = (uint)c.GetBits(32);
                Order.Swap32(ref e.Format.SampleRate);

                e.Format.ByteRate = (uint)c.GetBits(32);
                Order.Swap32(ref e.Format.ByteRate);

                e.Format.BlockAlign = (ushort)c.GetBits(16);
                Order.Swap16(ref e.Format.BlockAlign);

                e.Format.BitsPerSample = (ushort)c.GetBits(16);
                Order.Swap16(ref e.Format.BitsPerSample);

                // A size above 40 means the chunk holds more than its 24-byte header plus the 16
                // common format bytes, and those extra bytes are copied into Extensible.
                if (e.FormatChunk.Size > 40)
                {
                    // The int.MaxValue bound keeps the (int) loop limit and the array length below
                    // valid.
                    if (e.FormatChunk.Size > int.MaxValue ||
                        e.FormatChunk.Size - 16 > (ulong)Math.Max(0, c.Length - c.Position))
                    {
                        throw new InvalidDataException("Wav reading exception: format chunk size exceeds file length.");
                    }

                    e.Extensible = new byte[e.FormatChunk.Size - 16];

                    // i counts from the 17th content byte up to Size, so up to Size - 16 bytes are
                    // read, while the chunk content is Size - 24 bytes long; the loop can
                    // therefore run into the next chunk. When the last four bytes read spell
                    // "data", it steps back four so the data id is read again by the search below.
                    for (int i = 16; i < (int)e.FormatChunk.Size; i++)
                    {
                        e.Extensible[i - 16] = (byte)c.GetBits(8);

                        // The four-byte window ends at the newest byte, and it is only checked
                        // once enough earlier entries have been filled.
                        if (i >= 20)
                        {
                            if (e.Extensible[i - 16 - 3] == 'd' &&
                                e.Extensible[i - 16 - 2] == 'a' &&
                                e.Extensible[i - 16 - 1] == 't' &&
                                e.Extensible[i - 16 - 0] == 'a')
                            {
                                c.Position -= 4;
                                break;
                            }
                        }
                    }

                    if (e.Extensible.Length >= 8)
                    {
                        // Bytes 4 to 7 are combined little-endian, so the bytes 0x3F, 0, 0, 0 give
                        // a mask of 0x3F.
                        e.Format.ChannelMask = e.Extensible[4] | ((uint)e.Extensible[5] << 8) | ((uint)e.Extensible[6] << 16) | ((uint)e.Extensible[7] << 24);
                    }
                    else
                    {
                        // Too short to hold a mask, so it is dropped and ChannelAssign falls back
                        // to the channel count.
                        e.Extensible = null;
                    }
                }


                // OlFY is where the search starts and srkw is how far it has moved from there.
                // Moving one byte per try finds the data id at any offset, including the spot left
                // by the step back above.
                long OlFY = c.Position;
                long srkw = 0;
                while (true)
                {
                    if (c.Eof)
                        break;

                    e.DataChunk.Id = new char[16];

                    // The clamp keeps the 16-byte id read from starting later than 16 bytes before
                    // the end of the file.
                    c.Position = Math.Min(OlFY + srkw, c.Length - 16);

                    for (int i = 0; i < 16; i++)
                    {
                        e.DataChunk.Id[i] = (char)c.GetBits(8);
                    }

                    e.DataChunk.Size = c.GetBits(64);
                    Order.Swap64(ref e.DataChunk.Size);

                    // Unlike the format chunk search, this compares the first four id bytes
                    // case-sensitively.
                    if (e.DataChunk.Id[0] == 'd' &&
                        e.DataChunk.Id[1] == 'a' &&
                        e.DataChunk.Id[2] == 't' &&
                        e.DataChunk.Id[3] == 'a')
                    {
                        break;
                    }
                    srkw += 1;
                }

                if (c.Eof)
                {
                    // Process catches this in its general handler and logs it with the flag set to
                    // true.
                    throw new Exception("Wav reading exception: this must never happen!...");
                }

                // By now the 16-byte id and the 8-byte size have been read, so the position is the
                // first sample byte.
                e.DataOffset = (int)c.Position;

                return e;
            }

            /// <summary>
            /// c is the input, which is closed before this returns. e and h are the binary and text
            /// writers, and each may be null to skip that output.
            /// </summary>
            public void Process(FileStream c, BinaryWriter e, StreamWriter h, Options i, String m)
            {
                BitStreamReader o = new BitStreamReader(c);

                ulong p = 0;
                long s = 0;
                long index = 0;
                long x = c.Length;
                // y and dfgg start equal at 1. If the header cannot be read, no length correction
                // happens, index stays 0, the end timestamp is 131070 and Duration comes out zero.
                int y = 1;
                int dfgg = 1;

                try
                {
                    Header = ReadHeader(o);
                    Header.GetPayloadSize(i, ref Errors);
                    dfgg = Header.GetEffectivePayloadSize(i, ref Errors);

                    s = Header.DataOffset;

                    // When the data after the header start fits in 32 bits (at most 4294967295
                    // bytes), processing stops at the end of the data chunk, whose size counts its
                    // own 24-byte id and size. Larger files are processed to the end of the file
                    // instead.
                    if (x - Header.DataOffset <= 4294967295)
                        x = (long)Header.DataChunk.Size - 24 + Header.DataOffset;

                    // The loop runs while at least two bytes remain. Example: data from offset
                    // 1000 to 3000 with 960-byte packets gives packets at 1000 and 1960 of 960
                    // bytes each, then one at 2920 of 80 bytes; index ends at 3.
                    while (s + 1 < x)
                    {
                        p = GetTimestamp(index++);
                        // Only the last packet can be shorter than dfgg.
                        y = (int)Math.Min(dfgg, x - s);

                        StampCount++;

                        if (e != null)
                        {
                            // Each record is 25 bytes: type 0x10, a zero byte, 4-byte length,
                            // 8-byte offset, then the timestamp twice, each as its high byte
                            // followed by its low 32 bits, and a closing zero byte. BinaryWriter
                            // stores the multi-byte values little-endian.
                            e.Write((byte)0x10);
                            e.Write((byte)0x00);
                            e.Write((UInt32)y);
                            e.Write((UInt64)s);
                            e.Write((byte)(p >> 32));
                            e.Write((UInt32)p);
                            e.Write((byte)(p >> 32));
                            e.Write((UInt32)p);
                            e.Write((byte)0x00);
                        }

                        if (h != null)
                        {
                            // The text line repeats the record: length, offset, and the timestamp
                            // twice in decimal with its hex form beside it.
                            h.WriteLine("CdxaStamp            " +
                                y.ToString().PadLeft(13) + " " +
                                s.ToString().PadLeft(20) + " " +
                                p.ToString().PadLeft(13) + " (" + p.ToString("X8") + ")        " +
                                p.ToString().PadLeft(13) + " (" + p.ToString("X8") + ") UMCAtom");
                        }

                        s += (long)dfgg;

                        // index has already been incremented, so a report fires after every 4096th
                        // packet, giving the byte position in MiB.
                        if (OnProgress != null && ((index & ((1 << 12) - 1)) == 0))
                        {
                            bool abort;
                            OnProgress((int)(s >> 20), out abort, Errors);
                            Errors = new ErrorWarningList();

                            // Returning here skips the end record and leaves Duration unset, while
                            // the finally block still closes the input.
                            if (abort)
                                return;
                        }

                        // Lets the Windows Forms message loop handle pending messages between
                        // packets.
                        Application.DoEvents();
                    }
                }
                catch (UeofException ex)
                {
                    // End-of-stream exceptions are logged with false, all other exceptions with
                    // true. In both cases the run goes on to the final report and the end record,
                    // using what was counted.
                    Errors.Add(new ExceptionLogItem(false, ex));
                }
                catch (Exception ex)
                {
                    Errors.Add(new ExceptionLogItem(true, ex));
                }
                finally
                {
                    // Runs on success, failure and early return, so the input is always closed
                    // here.
                    c.Close();
                }

                if (OnProgress != null)
                {
                    bool abort;
                    // This last report sends 0 as its position along with the errors still
                    // pending; abort here also skips the end record.
                    OnProgress(0, out abort, Errors);
                    Errors = new ErrorWarningList();

                    if (abort)
                        return;
                }

                Application.DoEvents();

                // Gives the timestamp just after the last full-length packet slot. In the example
                // above, index 3 gives 132420. The last packet held 80 of 960 bytes, so 880 * 450
                // / 960 = 412 is subtracted, giving 132008.
                p = GetTimestamp(index);

                if (y != dfgg)
                    p -= (ulong)((dfgg - y) * TicksPerPacket / (dfgg * TicksDivisor));

                // TimeSpan ticks are 100 ns, so multiplying by 1000 / 9 treats a timestamp unit as
                // 1/90000 s. A 450-unit packet is 50000 ticks, or 5 ms, and the example's 938
                // units give about 10.4 ms.
                Duration = new TimeSpan((long)(p - 131070) * 1000 / 9);

                if (e != null)
                {
                    // The end record has type 0x20, zero length and offset, and a zero first
                    // timestamp (written as a byte and a 4-byte int). Only the second timestamp
                    // holds the end time, so the record is again 25 bytes.
                    e.Write((byte)0x20);
                    e.Write((byte)0x00);
                    e.Write(0);
                    e.Write((UInt64)0);
                    e.Write((byte)0);
                    e.Write(0);
                    e.Write((byte)(p >> 32));
                    e.Write((UInt32)p);
                    e.Write((byte)0x00);
                }

                if (h != null)
                {
                    h.WriteLine("CdxeStamp            " +
                        0.ToString().PadLeft(13) + " " +
                        0.ToString().PadLeft(20) + " " +
                        0.ToString().PadLeft(13) + " (" + 0.ToString("X8") + ")        " +
                        p.ToString().PadLeft(13) + " (" + p.ToString("X8") + ") UMCAtom");
                }
            }


            private static class Order
            {
                public static void Swap32(ref uint c)
                {
                    uint e = ((c << 24) & 0xff000000) | ((c << 8) & 0xff0000) | ((c >> 8) & 0xff00) | ((c >> 24) & 0xff);
                    c = e;
                }

                public static void Swap16(ref ushort c)
                {
                    int e = (c << 8) & 0xff00 | (c >> 8) & 0xff;
                    c = (ushort)e;
                }

                public static void Swap64(ref ulong c)
                {
                    // GetBytes and ToInt64 use the same machine byte order, so reversing the array
                    // between them always reverses the value, whatever the platform's endianness.
                    byte[] e = BitConverter.GetBytes(c);
                    byte[] h = new byte[8];

                    for (int i = 0; i < 8; i++)
                        h[i] = e[7 - i];

                    c = (ulong)BitConverter.ToInt64(h, 0);
                }
            }
        }

        /// <summary>
        /// Writes the selected maps next to the input, or into a cache directory named by a hash of
        /// the file name. The .mes description uses values that Process fills in, so it has to
        /// be written after Process.
        /// </summary>
        public override void CreateMaps(Options options, bool UseMESManager, String MESManagerDir)
        {
            // By default each output is the input's full name with an extension added, so it lands
            // next to the input.
            String outputname = FileName;

            if (UseMESManager)
            {
                if (MESManagerDir != null)
                {
                    // A null directory leaves the TempDir already set in place.
                    MESManager.MESManager.TempDir = MESManagerDir;
                }

                String hash = MESManager.MESManager.GetHashFileName(FileName);
                // The first two characters of the hash name a subdirectory: a hash starting "ab"
                // is written as TempDir\ab\<hash> plus its extension.
                String sd = hash.Substring(0, 2);

                Directory.CreateDirectory(MESManager.MESManager.TempDir + @"\" + sd);
                outputname = MESManager.MESManager.TempDir + @"\" + sd + @"\" + hash;
            }

            audio_sequence wm = new audio_sequence();
            // Progress from Process reaches the base class's callback through handle_progress.
            wm.OnProgress = handle_progress;

            FileStream mom_file = null;
            BinaryWriter mom_writer = null;
            FileStream mom_text_file = null;
            StreamWriter mom_text_writer = null;

            if (options.OutputFilesOptions.Mom)
            {
                // The cache mode and the plain mode use different extensions for the same binary
                // map.
                mom_file = new FileStream(outputname + (UseMESManager ? ".MOM" : ".mpm"), FileMode.Create, FileAccess.Write, FileShare.Read);
                mom_writer = new BinaryWriter(new BufferedStream(mom_file, 1 << 16));
                // BinaryWriter encodes each char with its encoding, UTF-8 by default, so these
                // ASCII characters form a 7-byte signature ahead of the 25-byte records.
                mom_writer.Write('m');
                mom_writer.Write('o');
                mom_writer.Write('m');
                mom_writer.Write('0');
                mom_writer.Write('2');
                mom_writer.Write('0');
                mom_writer.Write('0');
            }

            if (options.OutputFilesOptions.MomTxt)
            {
                mom_text_file = new FileStream(outputname + ".mom.txt", FileMode.Create, FileAccess.Write, FileShare.Read);
                mom_text_writer = new StreamWriter(new BufferedStream(mom_text_file, 1 << 16));
                // The heading names the columns that each text line from Process fills in.
                mom_text_writer.WriteLine("CdxaStamps                Length            Position         CdxaDatenStempel             PerfTiming FixDaten->Zeitstempel");
            }

            // Process closes InFile itself; it also fills wm.Header, wm.StampCount and
            // wm.Duration, which the .mes part below reads.
            wm.Process(InFile, mom_writer, mom_text_writer, options, FileName);

            // The stream was already closed in Process, and closing a FileStream a second time has
            // no effect.
            InFile.Close();

            if (options.OutputFilesOptions.Mom)
            {
                // Closing the writer flushes its 64 KiB buffer and closes the stream beneath it;
                // without this, buffered records would never reach the file. It runs after an
                // aborted run as well.
                mom_writer.Close();
                mom_file.Close();
            }

            if (options.OutputFilesOptions.MomTxt)
            {
                mom_text_writer.Close();
                mom_text_file.Close();
            }

            // This has to come after Process, because the packet count, the header fields and
            // Duration used below are only set there.
            if (options.OutputFilesOptions.Mes)
            {
                using (StreamWriter _out = new StreamWriter(outputname + (UseMESManager ? ".MESTR1" : ".mes")))
                {
                    _out.WriteLine("Format=WAV(Microsoft)");
                    _out.WriteLine("Sample_type=audio");
                    _out.WriteLine("Sample_period=1/23.219955x10^-6");
                    _out.WriteLine("CdxaStamps=CdxaStamps");
                    _out.WriteLine("CdxaStamps_Length=UMCA");
                    _out.WriteLine("Stream_filename=" + wm.StampCount);
                    _out.WriteLine("Content_filename=" + wm.StampCount);

                    // Only mono and stereo get a named interleave line; any other count writes
                    // n/a.
                    switch (wm.Header.Format.Channels)
                    {
                        case 1:
                            _out.WriteLine("Interleave=1_sample_(mono_audio)");
                            break;
                        case 2:
                            _out.WriteLine("Interleave=1_sample_(stereo_audio)");
                            break;
                        default:
                            _out.WriteLine("Interleave=n/a");
                            break;
                    }

                    // A sample rate not listed here gets the same line as 48000 Hz.
                    switch (wm.Header.Format.SampleRate)
                    {
                        case 48000:
                            _out.WriteLine("Clock_count_to_real=23.219955x10^3/65536");
                            break;
                        case 96000:
                            _out.WriteLine("Clock_count_to_real=23.219955x10^3/32768");
                            break;
                        case 192000:
                            _out.WriteLine("Clock_count_to_real=23.219955x10^3/16384");
                            break;
                        default:
                            _out.WriteLine("Clock_count_to_real=23.219955x10^3/65536");
                            break;
                    }

                    _out.WriteLine("Sample_rate=" + wm.Header.Format.SampleRate);
                    _out.WriteLine("Bit_depth=" + wm.Header.Format.BitsPerSample);
                    _out.WriteLine("Channel_count=" + wm.Header.Format.Channels);
                    _out.WriteLine("Channel_assign=" + wm.Header.ChannelAssign);
                    _out.WriteLine("Length=" + Muxer.Utils.TimeSpanConverter.ToString(wm.Duration));
                    _out.WriteLine("Stream_format=sample-interleaving");
                    _out.WriteLine("Length_unit=sample");
                    _out.WriteLine("Reference_frequency=" + wm.Header.Format.ChannelMask.ToString());
                    WriteLpcmMes(_out, wm.Header.Format.SampleRate, wm.Header.Format.BitsPerSample, wm.Header.Format.Channels, wm.Header.ChannelAssign, wm.StampCount, wm.Duration);
                    _out.Close();
                }
            }
        }
    }
}
