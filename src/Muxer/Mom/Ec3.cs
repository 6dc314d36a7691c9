/*
 * Builds index and summary files for an E-AC-3 audio elementary stream. The constructor opens the
 * input with a 64 KiB read buffer. CreateMaps chooses the output names, writes the MOM and text
 * headers, and hands the stream and writers to audio_sequence.Load. Load walks the stream frame by
 * frame: it parses and checks each header, writes one record per frame, then writes an end record
 * and computes the duration. CreateMaps then closes the outputs and writes the MES summary from
 * the first header, the unit count and the duration. Because the input is closed afterwards,
 * CreateMaps can run only once per instance.
 */
using Muxer.Utils;
using System;
using System.IO;
using System.Windows.Forms;
using Muxer.Mom;

namespace Muxer.Mom
{
    public class Ec3 : MediaFile
    {
        /// <summary>
        /// Input opened by the constructor and shared with Load, which reads it through to the end;
        /// both Load and CreateMaps close it.
        /// </summary>
        protected BufferedStream InFile;

        public Ec3(String FileName)
            : base(FileName)
        {
            InFile = new BufferedStream(new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read), 65536);
        }

        public override int MaxProgress()
        {
            // Reports the file size in whole MiB, on the same scale as the Position >> 20 values
            // that Load sends to the progress callback. For example, a 5.5 MiB file gives 5.
            return (int)(InFile.Length >> 20);
        }

        /// <summary>
        /// Adapter that passes audio_sequence progress reports on to the inherited progress
        /// callback. When no callback is set, abort stays false and parsing goes on.
        /// </summary>
        private void OnProgress(int value, out bool abort, ErrorWarningList ewl)
        {
            abort = false;
            if (progress != null)
            {
                progress(value, out abort, ewl);
            }
        }


        public override void CreateMaps(Options options, bool UseMESManager, String MESManagerDir)
        {
            // Base path for every output; it stays next to the source file unless the MES manager
            // path below replaces it.
            String FNMom = FileName;
            Ec3.audio_sequence audio_data = new Ec3.audio_sequence();
            audio_data.progress = new Ec3.audio_sequence.OnProgressDelegate(this.OnProgress);

            FileStream mom = null;
            BinaryWriter momWr = null;
            FileStream momtxt = null;
            StreamWriter momtxtWr = null;

            if (UseMESManager)
            {
                if (MESManagerDir != null)
                {
                    MESManager.MESManager.TempDir = MESManagerDir;
                }
                // Output files go under TempDir in a subfolder named after the first two
                // characters of the hash name, so the folder is created before anything is opened
                // in it.
                String HashFileName = MESManager.MESManager.GetHashFileName(FileName);
                String HashDir = HashFileName.Substring(0, 2);
                Directory.CreateDirectory(MESManager.MESManager.TempDir + "\\" + HashDir);
                FNMom = MESManager.MESManager.TempDir + "\\" + HashDir + "\\" + HashFileName;

            }
            if (options.OutputFilesOptions.Mom)
            {
                mom = new FileStream(FNMom + (UseMESManager ? ".MOM" : ".mpm"), FileMode.Create, FileAccess.Write, FileShare.Read);
                momWr = new BinaryWriter(new BufferedStream(mom, 65536));

                // Seven-byte ASCII signature "mom0200" that starts the binary index, before any
                // frame records.
                momWr.Write((byte)'m');
                momWr.Write((byte)'o');
                momWr.Write((byte)'m');
                momWr.Write((byte)'0');
                momWr.Write((byte)'2');
                momWr.Write((byte)'0');
                momWr.Write((byte)'0');
            }
            if (options.OutputFilesOptions.MomTxt)
            {
                // The text index name is appended with no dot, unlike the MOM and MES names.
                momtxt = new FileStream(FNMom + "mom.txt", FileMode.Create, FileAccess.Write, FileShare.Read);
                momtxtWr = new StreamWriter(new BufferedStream(momtxt, 65536));

                momtxtWr.WriteLine("HEADER = NUMBER_3008BYTES_SIZE_3008BITS_POSITION_3008TIMEIN__3008TIMEOUT");
            }
            // Load gets null writers for any disabled output and skips those writes, so the closes
            // below must be guarded by the same option flags.
            audio_data.Load(InFile, momWr, momtxtWr, options, FileName);
            InFile.Close();
            if (options.OutputFilesOptions.Mom)
            {
                momWr.Close();
                mom.Close();
            }
            if (options.OutputFilesOptions.MomTxt)
            {
                momtxtWr.Close();
                momtxt.Close();
            }

            if (options.OutputFilesOptions.Mes)
            {
                using (StreamWriter mes = new StreamWriter(FNMom + (UseMESManager ? ".MESTR1" : ".mes")))
                {
                    // The header and real unit counts are both the number of frames Load parsed.
                    mes.WriteLine("HEADER_UNITS = "+audio_data.units_count);
                    mes.WriteLine("REAL_UNITS   = " + audio_data.units_count);
                    mes.WriteLine("fscod          = " + audio_data.firstEC3Header.fscod);
                    mes.WriteLine("frmsiz         = " + audio_data.firstEC3Header.frmsiz);
                    mes.WriteLine("FrameSize      = " + audio_data.firstEC3Header.FrameSize);
                    mes.WriteLine("acmod          = " + audio_data.firstEC3Header.acmod);
                    mes.WriteLine("DURATION       = "+TimeSpanConverter.ToString(audio_data.duration));
                    mes.WriteLine("SAMPLING_RATE  = " + audio_data.firstEC3Header.fscod);
                    // The bitrate is the file size in bits divided by the parsed duration in
                    // seconds. The argument before the unit count is 1 only when the first frame's
                    // fscod is 0.
                    WriteAudioMes(mes, 0xA1, Ac3PresentationType(audio_data.firstEC3Header.acmod), audio_data.firstEC3Header.fscod == 0 ? 1 : 0, audio_data.units_count, audio_data.duration, (long)(new FileInfo(FileName).Length * 8 / audio_data.duration.TotalSeconds));
                    WriteAc3Mes(mes, audio_data.firstEC3Header.frmsiz, audio_data.firstEC3Header.acmod, audio_data.firstEC3Header.bsid, 0, 0, 0);

                    mes.Close();
                }
            }
        }

        /// <summary>
        /// Parses an E-AC-3 frame sequence. It holds the first and previous frame headers, the unit
        /// count, the time scale and the duration. Load fills all of this and the owner reads it
        /// afterwards.
        /// </summary>
        public class audio_sequence
        {
            /// <summary>
            /// Pending log items; each batch goes to the progress callback and is then replaced
            /// with a new list.
            /// </summary>
            protected ErrorWarningList ewl = new ErrorWarningList();
            public OnProgressDelegate progress;
            public class EC3Header
            {
                public int syncword;
                public byte strmtyp;
                public byte substreamid;
                public int frmsiz;
                public int FrameSize;
                public byte fscod;
                public byte fscod2_numblkscod;
                public byte acmod;
                public byte lfeon;
                public byte bsid;
                public byte dialnorm;
                public byte compre;

                /// <summary>
                /// Copies this header into the argument, not the other way round, so the target
                /// must be an existing instance.
                /// </summary>
                public void Clone(Ec3.audio_sequence.EC3Header value)
                {
                    value.syncword = this.syncword;
                    value.strmtyp = this.strmtyp;
                    value.substreamid = this.substreamid;
                    value.frmsiz = this.frmsiz;
                    value.FrameSize = this.FrameSize;
                    value.fscod = this.fscod;
                    value.fscod2_numblkscod = this.fscod2_numblkscod;
                    value.acmod = this.acmod;
                    value.lfeon = this.lfeon;
                    value.bsid = this.bsid;
                    value.dialnorm = this.dialnorm;
                    value.compre = this.compre;
                }
            }

            public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);

            public TimeSpan duration;
            public Int64 units_count = 0;
            public EC3Header firstEC3Header = new EC3Header();
            public EC3Header prevEC3Header = new EC3Header();
            public Boolean first_frame_data_set = false;
            /// <summary>
            /// Time points come from the frame index times this value divided by mom_divider. The
            /// divider is set from the first frame's sample rate code, so the default of 1 never
            /// applies to a parsed frame.
            /// </summary>
            private Int64 mom_multiplier = 138240000;
            private Int64 mom_divider = 1;
            private Int64 u = 0;

            public static Int32 MaxProgress(BitStreamReader bsr)
            {
                return (int)(bsr.Length >> 20);
            }

            private UInt64 GetTimePoint(Int64 n)
            {
                // Multiplies before dividing so rounding does not build up across frames. At
                // 44100: n=1 gives 138240000/44100 = 3134, and n=2 gives 6269, not 6268. At 48000
                // each frame adds exactly 2880. The offset of 131070 is added to every point. u is
                // never changed from 0 here.
                return (UInt64)((n - u) * mom_multiplier / mom_divider + 131070);
            }

            /// <summary>
            /// Reads the fields in stream bit order: 16 sync, 2 strmtyp, 3 substreamid, 11 frmsiz,
            /// 2 fscod, 2 fscod2/numblkscod, 3 acmod, 1 lfeon, 5 bsid, 5 dialnorm and 1 compre.
            /// That is 51 bits, which fits in the 10-byte header buffer.
            /// </summary>
            public static EC3Header GetEC3Info(Byte[] Buffer)
            {
                EC3Header h = new EC3Header();

                BitArrayReader bar = new BitArrayReader(Buffer);

                h.syncword = (int)bar.GetBits(16);
                if (h.syncword != 0xB77)
                {
                    throw new IncorrectValueException("Sync word not found", "0x" + h.syncword.ToString("X"));
                }
                h.strmtyp = (byte)bar.GetBits(2);
                h.substreamid = (byte)bar.GetBits(3);
                h.frmsiz = (int)bar.GetBits(11);
                // frmsiz counts 16-bit words minus one, so the frame size in bytes is
                // (frmsiz+1)*2. For example, 767 gives 1536, and the largest value, 2047, gives
                // 4096.
                h.FrameSize = (h.frmsiz + 1) * 2;
                h.fscod = (byte)bar.GetBits(2);
                h.fscod2_numblkscod = (byte)bar.GetBits(2);
                // When fscod is 3, the next two bits name a reduced sample rate (values 0 to 2),
                // so 3 is rejected there.
                if ((h.fscod == 3) && (h.fscod2_numblkscod > 2))
                {
                    throw new IncorrectValueException("You can't have fscod == 11 and fscod2 == 11 at the same time in EC3 header", h.fscod2_numblkscod);
                }

                h.acmod = (byte)bar.GetBits(3);
                h.lfeon = (byte)bar.GetBits(1);
                h.bsid = (byte)bar.GetBits(5);
                h.dialnorm = (byte)bar.GetBits(5);
                h.compre = (byte)bar.GetBits(1);

                return h;
            }

            public void Load(BufferedStream bsr, BinaryWriter mom, StreamWriter momtxt, Options options, String FileName)
            {
                UInt64 k = 0;
                Int64 Position = 0;
                Int64 in_time = 0;

                Int64 length = bsr.Length;
                Byte[] PacketHeader = new byte[10]; 
                // Scratch buffer for skipped bytes. At 30000 bytes it exceeds the largest frame
                // size of 4096 bytes.
                Byte[] Data = new byte[30000];

                try
                {
                    // Position is the byte offset of the current frame in the file. It moves by
                    // whole frame sizes so that each record points at a frame start.
                    while (Position + 1 < length)
                    {
                        if (bsr.Read(PacketHeader, 0, 10) == 0) break;
                        // A header that starts with 0x01 0x10 marks a 16-byte prefix. Its 10 bytes
                        // are already read, so 6 more are skipped, and the real frame header is
                        // read in their place. Position moves past the prefix.
                        if ((PacketHeader[0] == 0x01) &&
                            (PacketHeader[1] == 0x10))
                        {
                            Position += 16;
                            bsr.Read(Data, 0, 6);
                            bsr.Read(PacketHeader, 0, 10);
                        }
                        EC3Header new_ec3_header = GetEC3Info(PacketHeader);
                        // Only the first frame sets the time scale and is checked against the
                        // expected field values. Later frames are compared with the frame before
                        // them.
                        if (!first_frame_data_set)
                        {
                            new_ec3_header.Clone(this.firstEC3Header);
                            // Maps fscod, and numblkscod when fscod is 3, to the sample rate used
                            // as the time divider.
                            switch (firstEC3Header.fscod)
                            {
                                case 0:
                                    {
                                        mom_divider = 48000;
                                        break;
                                    }
                                case 1:
                                    {
                                        mom_divider = 44100;
                                        break;
                                    }
                                case 0x02:
                                    {
                                        mom_divider = 32000;
                                        break;
                                    }
                                case 0x03:
                                    {
                                        switch (firstEC3Header.fscod2_numblkscod)
                                        {
                                            case 0:
                                                {
                                                    mom_divider = 24000;
                                                    break;
                                                }
                                            case 0x1:
                                                {
                                                    mom_divider = 22050;
                                                    break;
                                                }
                                            case 0x02:
                                                {
                                                    mom_divider = 16000;
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                            }

                            if (firstEC3Header.bsid != 0x10)
                            {
                                ewl.Add(new FieldValueNotCoincideWithSpecificationWithOutValueLogItem(options.EC3Options.FieldValueNotCoincideWithSpecification.bsid, "bsid", firstEC3Header.bsid));
                            }
                            if (firstEC3Header.fscod != 0x00)
                            {
                                ewl.Add(new FieldValueNotCoincideWithSpecificationWithOutValueLogItem(options.EC3Options.FieldValueNotCoincideWithSpecification.fscod, "fscod", firstEC3Header.fscod));
                            }
                            if (firstEC3Header.acmod == 0x00)
                            {
                                ewl.Add(new FieldValueNotCoincideWithSpecificationWithOutValueLogItem(options.EC3Options.FieldValueNotCoincideWithSpecification.acmod, "acmod", firstEC3Header.acmod));
                            }
                            if ((firstEC3Header.fscod != 0x03) && (firstEC3Header.fscod2_numblkscod != 0x03))
                            {
                                ewl.Add(new FieldValueNotCoincideWithSpecificationWithOutValueLogItem(options.EC3Options.FieldValueNotCoincideWithSpecification.numblkscod, "numblkscod", firstEC3Header.fscod2_numblkscod));
                            }
                            if (firstEC3Header.strmtyp != 0x01)
                            {
                                ewl.Add(new FieldValueNotCoincideWithSpecificationWithOutValueLogItem(options.EC3Options.FieldValueNotCoincideWithSpecification.strmtyp, "strmtyp", firstEC3Header.strmtyp));
                            }
                            if (firstEC3Header.substreamid != 0x00)
                            {
                                ewl.Add(new FieldValueNotCoincideWithSpecificationWithOutValueLogItem(options.EC3Options.FieldValueNotCoincideWithSpecification.substreamid, "substreamid", firstEC3Header.substreamid));
                            }

                            // Seeds the previous-frame header so that the second frame has
                            // something to compare against.
                            new_ec3_header.Clone(this.prevEC3Header);

                            first_frame_data_set = true;
                        }
                        else
                        {
                            if (new_ec3_header.bsid != prevEC3Header.bsid)
                            {
                                // Frames are reported by 1-based number, which is the zero-based
                                // in_time plus one.
                                ewl.Add(new AudioHomogeneityErrorLogItem(options.EC3Options.HomogeneityError.bsid, "bsid", new_ec3_header.bsid, (int)(in_time + 1), prevEC3Header.bsid));
                            }
                            if (new_ec3_header.fscod != prevEC3Header.fscod)
                            {
                                ewl.Add(new AudioHomogeneityErrorLogItem(options.AC3Options.HomogeneityError.fscod, "fscod", new_ec3_header.fscod, (int)(in_time + 1), prevEC3Header.fscod));
                            }
                            if (new_ec3_header.acmod != prevEC3Header.acmod)
                            {
                                ewl.Add(new AudioHomogeneityErrorLogItem(options.EC3Options.HomogeneityError.acmod, "acmod", new_ec3_header.acmod, (int)(in_time + 1), prevEC3Header.acmod));
                            }
                            // numblkscod carries the reduced sample rate only when fscod is 3, so
                            // it is compared only then.
                            if ((new_ec3_header.fscod == 0x3) && (new_ec3_header.fscod2_numblkscod != prevEC3Header.fscod2_numblkscod))
                            {
                                ewl.Add(new AudioHomogeneityErrorLogItem(options.EC3Options.HomogeneityError.numblkscod, "numblkscod", new_ec3_header.fscod2_numblkscod, (int)(in_time + 1), prevEC3Header.fscod2_numblkscod));
                            }
                            if (new_ec3_header.strmtyp != prevEC3Header.strmtyp)
                            {
                                ewl.Add(new AudioHomogeneityErrorLogItem(options.EC3Options.HomogeneityError.strmtyp, "strmtyp", new_ec3_header.strmtyp, (int)(in_time + 1), prevEC3Header.strmtyp));
                            }
                            if (new_ec3_header.substreamid != prevEC3Header.substreamid)
                            {
                                ewl.Add(new AudioHomogeneityErrorLogItem(options.EC3Options.HomogeneityError.substreamid, "substreamid", new_ec3_header.substreamid, (int)(in_time + 1), prevEC3Header.substreamid));
                            }

                            new_ec3_header.Clone(prevEC3Header);
                        }

                        // Uses the zero-based frame index before incrementing, so the first frame
                        // gets time 131070.
                        k = GetTimePoint(in_time++);
                        ++units_count;

                        if (mom != null)
                        {
                            // 25-byte little-endian record: type 16, a zero byte, the frame size,
                            // the 64-bit offset, the time point written twice as a high byte plus
                            // a low 32-bit word, and a closing zero byte.
                            mom.Write((byte)16);
                            mom.Write((byte)0);
                            mom.Write((uint)new_ec3_header.FrameSize);
                            mom.Write(Position);
                            mom.Write((byte)(k >> 32));
                            mom.Write((uint)k);
                            mom.Write((byte)(k >> 32));
                            mom.Write((uint)k);
                            mom.Write((byte)0);
                        }

                        if (momtxt != null)
                        {
                            momtxt.WriteLine(
                                "DATA    = " + new_ec3_header.FrameSize.ToString().PadLeft(13) +
                                "    " + Position.ToString().PadLeft(20) + "    " + k.ToString().PadLeft(13) +
                                "    (0x" + k.ToString("X") + ")" +
                                "    " + k.ToString().PadLeft(13) +
                                "    (0x" + k.ToString("X") + ")" +
                                "    00");
                        }

                        // Skips the rest of the frame. The 10 header bytes were already read, so
                        // only FrameSize-10 bytes remain.
                        bsr.Read(Data, 0, new_ec3_header.FrameSize - 10);
                        Position += new_ec3_header.FrameSize;

                        // Reports progress every 4096 frames, when the low 12 bits of the frame
                        // count are zero. Replacing ewl afterwards means each log item is handed
                        // over only once.
                        if ((progress != null) && (((int)in_time & 0x00000FFF) == 0))
                        {
                            Boolean abort;
                            progress((int)(Position >> 20), out abort, ewl);
                            ewl=new ErrorWarningList();
                            if (abort)
                            {
                                // Returning here still runs the finally block that closes the
                                // stream. The final progress call and the end record are skipped,
                                // and duration keeps its default.
                                return;
                            }
                        }

                        Application.DoEvents();
                    }
                }
                catch (UeofException e)
                {
                    ewl.Add(new ExceptionLogItem(false, e));
                }

                catch (Exception e)
                {
                    ewl.Add(new ExceptionLogItem(true, e));
                }

                finally
                {
                    bsr.Close();
                }

                if (progress != null)
                {
                    Boolean abort;
                    // The last report sends 0 as the progress value, along with the log items
                    // still pending.
                    progress(0, out abort, ewl);
                    ewl = new ErrorWarningList();
                    if (abort)
                    {
                        return;
                    }
                }
                Application.DoEvents();


                // The time point one frame past the last frame marks the end of the stream.
                // Removing the 131070 offset leaves elapsed units of 1/90000 second, which are
                // scaled to 100 ns TimeSpan ticks. For example, 100 frames at 48000 give 288000
                // units, which is 3.2 s.
                k = GetTimePoint(in_time++);
                duration = new TimeSpan((long)((k-131070)* 10000000 / 90000));

                if (mom != null)
                {
                    // End record of type 32, with the same 25-byte layout. Size, offset and the
                    // first time point are zero, and only the second time slot holds the end time.
                    mom.Write((byte)32);
                    mom.Write((byte)0);
                    mom.Write((UInt32)0);
                    mom.Write((Int64)0);
                    mom.Write((byte)0);
                    mom.Write((UInt32)0);
                    mom.Write((byte)(k >> 32));
                    mom.Write((uint)k);
                    mom.Write((byte)0);
                }
                // The text line matches the end record: three zero columns, then the end time in
                // decimal and in hexadecimal.
                if (momtxt != null)
                {
                    momtxt.WriteLine(
                                "DATA    = " + 0.ToString().PadLeft(13) +
                                "    " + 0.ToString().PadLeft(20) + "    " + 0.ToString().PadLeft(13) +
                                "    (0x" + 0.ToString("X") + ")" +
                                "    " + k.ToString().PadLeft(13) +
                                "    (0x" + k.ToString("X") + ")" +
                                "    00");
                }
            }
        }
    }
}
