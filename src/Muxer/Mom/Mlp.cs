/*
 * Builds the MOM index for an MLP stream that comes with a sibling AC3 file. Mlp.CreateMaps first
 * has the Ac3 class map the AC3 file. audio_sequence then walks the MLP access units, parsing each
 * header and any major sync, and writes one 25-byte record per unit after a 7-byte header into a
 * temporary .mlp.mam file. ExtractMlpMom merges the AC3 map with that file in TS order into the
 * binary and/or text MOM, and CreateMaps can then write a .mes statistics file from the first
 * major sync and the AC3 header. Both passes report progress in MiB on one scale whose maximum is
 * 180% of the combined file size.
 */
using Muxer;
using Muxer.Mom;
using Muxer.Utils;
using MESManager;
using System;
using System.IO;
using System.Windows.Forms;

namespace Muxer.Mom
{
    /// <summary>
    /// Indexes an MLP file whose sibling .ac3 file must exist. It first maps the AC3 stream, then
    /// maps the MLP access units into a temporary .mlp.mam file, and finally merges both maps by TS
    /// into the MOM (.mpm beside the input).
    /// </summary>
    public class Mlp : MediaFile
    {

        /// <summary>
        /// Single-use parser for one MLP stream: CreateMaps must run once per instance, because
        /// first_sync, first_timestamp and the timing accumulators are never reset, and it leaves
        /// Duration, aborted and the major-sync snapshots for the caller to read afterwards.
        /// </summary>
        private class audio_sequence
        {
            /// <summary>
            /// value is progress in MiB; setting abort to true stops CreateMaps at that point, and
            /// ewl carries the warnings gathered since the previous call, after which the caller
            /// owns that list.
            /// </summary>
            public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);

            /// <summary>
            /// A major sync starts with one of these two 32-bit words: major_sync_info.Init parses
            /// form A after the first and form B after the second, and mlp_sync.Init peeks for
            /// either one to find where a unit and its major sync begin.
            /// </summary>
            private const uint SYNC_WORD_MAJOR = 0xF8726FBA;
            private const uint SYNC_WORD_MAJOR_2 = 0xF8726FBB;

            /// <summary>
            /// Holds warnings gathered since the last progress callback; it is replaced by a new
            /// list each time it is handed to OnProgress, so each warning is reported once.
            /// </summary>
            protected ErrorWarningList warning_list;
            public OnProgressDelegate OnProgress;
            public Ac3 ac3;
            public TimeSpan Duration;
            public long MlpCount;
            public long Ac3Count;

            /// <summary>
            /// Snapshot of the most recent major sync; each later major sync is checked against it
            /// and then replaces it, so homogeneity is compared with the previous major sync, not
            /// with the first.
            /// </summary>
            public mlp_sync m_sync;
            /// <summary>
            /// Snapshot of the first major sync only, taken once; Mlp.CreateMaps reads its form and
            /// format fields for the .mes file, so it is null if no unit was parsed.
            /// </summary>
            public mlp_sync m_sync_current;

            /// <summary>
            /// Despite the name, this is false until the first major sync has been processed and
            /// true after that.
            /// </summary>
            public bool first_sync;
            public bool aborted;

            private long m_last_timestamp;
            private int m_hz;
            private long m_last_minor_timestamp;
            /// <summary>
            /// True until the first DetectTimestampByHz call, which seeds old_det_timestamp from
            /// the first unit instead of advancing it.
            /// </summary>
            private bool first_timestamp;
            private long old_det_timestamp;
            /// <summary>
            /// Sub-tick remainder, in units of 1/m_hz of a tick, carried between units so that
            /// truncated 90 kHz steps do not drift.
            /// </summary>
            private int sync_ot;
            private int old_sync_timestamp;

            public audio_sequence()
            {
                warning_list = new ErrorWarningList();
                m_last_timestamp = 3600000;
                // Placeholder divisor: CreateMaps sets the real rate from the first major sync
                // before DetectTimestampByHz first runs, because a first unit without a major sync
                // throws before any timestamp is computed.
                m_hz = 1;
                first_timestamp = true;
            }

            /// <summary>
            /// Turns an access-unit index into a 90 kHz tick count that starts at 131070 and adds
            /// 75 ticks per unit. For example, cnt 1200 gives 1200*75 + 131070 = 221070, which is
            /// 90000 ticks or one second past the start.
            /// </summary>
            private ulong convert45ktimestamp(long cnt)
            {
                return (ulong)((cnt - m_last_minor_timestamp) * 75 + 131070);
            }

            /// <summary>
            /// Derives a presentation time in 90 kHz ticks from the 16-bit input_timing sample
            /// counter at rate m_hz. Each step is the counter delta scaled by 90000/m_hz, and the
            /// truncated fraction is carried in sync_ot.
            /// </summary>
            private ulong DetectTimestampByHz(mlp_sync sync)
            {
                int sync_ts = sync.input_timing;
                if (first_timestamp)
                {
                    // A non-positive distance to the last unit's timing (or the default 0x10000
                    // left by mlp_sync) is read as one full 65536-sample wrap.
                    if (sync.last_access_unit_input_timing - sync_ts <= 0)
                        sync.last_access_unit_input_timing = 65536;
                    // The first timestamp is placed before 131070 by the first unit's sample span.
                    // At 48000 Hz a span of 40 samples is 90000*40/48000 = 75 ticks, giving
                    // 130995.
                    old_det_timestamp = 131070 - (long)(90000d * (sync.last_access_unit_input_timing - sync_ts) / m_hz);
                    sync_ot = 0;
                    first_timestamp = false;
                }
                else
                {
                    int diff = sync_ts;
                    // The counter is 16 bits, so a delta of zero or less means it wrapped, and
                    // 65536 is added. For example, old 65520 and new 24 becomes 65560 - 65520 = 40
                    // samples.
                    if (diff - old_sync_timestamp <= 0)
                        diff += 65536;
                    long det = (long)(90000d * (diff - old_sync_timestamp) / m_hz);
                    // The remainder is accumulated and turned into one extra tick once it reaches
                    // m_hz. At 44100 Hz a 40-sample step is 81 ticks with remainder 27900; the
                    // second such step brings sync_ot to 55800, adds one tick to make 82, and
                    // leaves 11700.
                    sync_ot += (int)(90000d * (diff - old_sync_timestamp) % m_hz);
                    if (sync_ot >= m_hz)
                    {
                        det++;
                        sync_ot -= m_hz;
                    }
                    old_det_timestamp += det;
                }
                // Stored raw (before the wrap adjustment) so that the next call's delta is
                // measured from this unit's counter.
                old_sync_timestamp = sync_ts;
                return (ulong)old_det_timestamp;
            }

            /// <summary>
            /// Reads access units from InFile until the tracked offset reaches the end of the file.
            /// It validates and snapshots major syncs and writes one map record per unit to outFile
            /// when one is given. At the end it adds a closing record and sets Duration. An
            /// end-of-stream exception ends the scan normally; any other exception sets aborted.
            /// InFile is closed in every case.
            /// </summary>
            public void CreateMaps(FileStream InFile, BinaryWriter outFile, Options options, string _fileName)
            {
                ulong ts = 0;
                ulong timestamp = 0;
                long cnt = 0;
                long written_bytes = 0;
                long inFileLength = InFile.Length;
                try
                {
                    BitStreamReader br = new BitStreamReader(InFile);
                    // skipped marks where the current unit starts in the reader, and after an
                    // optional 16-byte prefix it marks the unit header; the skip after each unit
                    // is measured from it.
                    long skipped = br.Position;

                    // written_bytes follows the file offset of the next unit (prefixes included),
                    // so the scan stops once fewer than two bytes are left.
                    while (written_bytes + 1 < inFileLength)
                    {
                        mlp_sync sync = new mlp_sync(br);
                        // A unit found after a 16-byte prefix has that prefix counted before the
                        // unit's own offset is recorded, so the offset written below points at the
                        // unit header itself.
                        if (sync.mp)
                            written_bytes += 16;
                        // The first unit must carry a major sync; it fixes m_hz and both
                        // snapshots. A first unit without one throws, and the general catch below
                        // then marks the scan aborted.
                        if (!first_sync)
                        {
                            m_last_timestamp = 90000u * (sync.last_access_unit_input_timing - sync.input_timing);
                            if (sync.maj_sync != null)
                            {
                                m_sync_current = sync.SaveMlpSync();
                                if (!m_sync_current.maj_sync.variable_bitrate)
                                {
                                    warning_list.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.bitrate_is_not_variable, "variable_bitrate", 0, 1));
                                }
                                if (m_sync_current.maj_sync.MlpForm == MlpForm.FormA)
                                {
                                    // Maps the 4-bit rate code to Hz for DetectTimestampByHz: 0, 1
                                    // and 2 give 48000, 96000 and 192000 without a warning; 8, 9
                                    // and 10 give 44100, 88200 and 176400 with a warning; any
                                    // other code falls back to 48000 and logs an indefinite-value
                                    // warning.
                                    switch (m_sync_current.maj_sync.form_a_format_info.audio_sampling_frequency)
                                    {
                                        case 0:
                                            m_hz = 48000;
                                            break;
                                        case 1:
                                            m_hz = 96000;
                                            break;
                                        case 2:
                                            m_hz = 192000;
                                            break;
                                        case 8:
                                            m_hz = 44100;
                                            warning_list.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, "audio_sampling_frequency", m_sync_current.maj_sync.form_a_format_info.audio_sampling_frequency, 1, 0, 1, 2));
                                            break;
                                        case 9:
                                            m_hz = 88200;
                                            warning_list.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, "audio_sampling_frequency", m_sync_current.maj_sync.form_a_format_info.audio_sampling_frequency, 1, 0, 1, 2));
                                            break;
                                        case 10:
                                            m_hz = 176400;
                                            warning_list.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, "audio_sampling_frequency", m_sync_current.maj_sync.form_a_format_info.audio_sampling_frequency, 1, 0, 1, 2));
                                            break;
                                        default:
                                            m_hz = 48000;
                                            warning_list.Add(new IndefiniteValueForFieldLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, "audio_sampling_frequency", 48000, 1, new NameValue("m_sync_current.maj_sync.form_a_format_info.audio_sampling_frequency", m_sync_current.maj_sync.form_a_format_info.audio_sampling_frequency)));
                                            break;
                                    }
                                }
                                else
                                {
                                    // Form B takes its rate from sample_rate_code, not from its
                                    // audio_sampling_frequency field, using the same code table
                                    // and warnings as form A.
                                    switch (m_sync_current.maj_sync.form_b_format_info.sample_rate_code)
                                    {
                                        case 0:
                                            m_hz = 48000;
                                            break;
                                        case 1:
                                            m_hz = 96000;
                                            break;
                                        case 2:
                                            m_hz = 192000;
                                            break;
                                        case 8:
                                            m_hz = 44100;
                                            warning_list.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, "audio_sampling_frequency", m_sync_current.maj_sync.form_b_format_info.sample_rate_code, 1, 0, 1, 2));
                                            break;
                                        case 9:
                                            m_hz = 88200;
                                            warning_list.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, "audio_sampling_frequency", m_sync_current.maj_sync.form_b_format_info.sample_rate_code, 1, 0, 1, 2));
                                            break;
                                        case 10:
                                            m_hz = 176400;
                                            warning_list.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, "audio_sampling_frequency", m_sync_current.maj_sync.form_b_format_info.sample_rate_code, 1, 0, 1, 2));
                                            break;
                                        default:
                                            m_hz = 48000;
                                            warning_list.Add(new IndefiniteValueForFieldLogItem(options.MLPOptions.FieldValueNotCoincideWithSpecification.audio_sampling_frequency, "audio_sampling_frequency", 48000, 1, new NameValue("m_sync_current.maj_sync.form_b_format_info.sample_rate_code", m_sync_current.maj_sync.form_b_format_info.sample_rate_code)));
                                            break;
                                    }
                                }
                                m_sync = sync.SaveMlpSync();
                                first_sync = true;
                            }
                            else
                                throw new NotExistValueException("m_sync.maj_sync == null");
                        }
                        else
                        {
                            // Later units without a major sync are not checked. Only form A's
                            // sampling frequency is compared here, and the item number cnt + 1 is
                            // one-based.
                            if (sync.maj_sync != null)
                            {
                                if (sync.maj_sync.MlpForm == MlpForm.FormA && sync.maj_sync.form_a_format_info.audio_sampling_frequency != m_sync.maj_sync.form_a_format_info.audio_sampling_frequency)
                                    warning_list.Add(new AudioHomogeneityErrorLogItem(options.MLPOptions.HomogeneityError.audio_sampling_frequency, "audio_sampling_frequency", sync.maj_sync.form_a_format_info.audio_sampling_frequency, (int)(cnt + 1), m_sync.maj_sync.form_a_format_info.audio_sampling_frequency));
                                if (sync.maj_sync.variable_bitrate != m_sync.maj_sync.variable_bitrate)
                                    warning_list.Add(new AudioHomogeneityErrorLogItem(options.MLPOptions.HomogeneityError.variable_rate, "variable_bitrate", sync.maj_sync.variable_bitrate, (int)(cnt + 1), m_sync.maj_sync.variable_bitrate));
                                if (sync.maj_sync.num_substreams != m_sync.maj_sync.num_substreams)
                                    warning_list.Add(new AudioHomogeneityErrorLogItem(options.MLPOptions.HomogeneityError.substreams, "num_substreams", sync.maj_sync.num_substreams, (int)(cnt + 1), m_sync.maj_sync.num_substreams));
                                if (sync.maj_sync.substream_end_ptr != m_sync.maj_sync.substream_end_ptr)
                                    warning_list.Add(new AudioHomogeneityErrorLogItem(options.MLPOptions.HomogeneityError.substream_info, "substream_end_ptr", sync.maj_sync.substream_end_ptr, (int)(cnt + 1), m_sync.maj_sync.substream_end_ptr));
                                m_sync = sync.SaveMlpSync();
                            }

                        }

                        // cnt is incremented after use, so the first unit gets TS 131070 and each
                        // following unit 75 ticks more.
                        ts = convert45ktimestamp(cnt++);
                        timestamp = DetectTimestampByHz(sync);

                        if (outFile != null)
                        {
                            // High nibble 1 marks a unit that carries a major sync and 0 one that
                            // does not; the low nibble (pts_flag) is 0. MomItem.Read expects this
                            // 25-byte layout: flag byte, 5-byte length, 8-byte offset, 5-byte
                            // timestamp, 5-byte TS and a closing byte.
                            outFile.Write((byte)((sync.maj_sync != null ? 1 : 0) << 4));
                            outFile.Write((byte)0);
                            // AccessUnitLength counts 16-bit words, so its byte size is twice
                            // that, stored in the 5-byte field after a zero high byte.
                            outFile.Write((uint)(sync.AccessUnitLength * 2));
                            // The unit's byte offset in the MLP file goes into the 8-byte field
                            // that MomItem reads as DTS.
                            outFile.Write(written_bytes);
                            // The timestamp from DetectTimestampByHz goes into the 40-bit field
                            // that MomItem reads as PTS, high byte first.
                            outFile.Write((byte)(timestamp >> 32));
                            outFile.Write((uint)timestamp);
                            outFile.Write((byte)(ts >> 32));
                            outFile.Write((uint)ts);
                            outFile.Write((byte)0);
                        }

                        // skipped is moved past the prefix so that the length skip below is
                        // measured from the unit header, matching how AccessUnitLength is counted.
                        if (sync.mp)
                            skipped += 16;
                        br.SkipBytes(1);
                        // This skip is computed from the Position left after the one-byte skip, so
                        // together the two aim the reader at skipped + 2*AccessUnitLength however
                        // much of the unit Init consumed. For example, with a unit at 1000, length
                        // 160 and 40 bytes consumed, the reader goes to 1041 and then skips 320 -
                        // 41 = 279, reaching 1320.
                        br.SkipBytes(sync.AccessUnitLength * 2 - (br.Position - skipped));
                        skipped = br.Position;
                        written_bytes = written_bytes + sync.AccessUnitLength * 2;

                        // Reports every 4096 units (cnt & 0xFFF == 0), giving progress in MiB of
                        // written_bytes and letting the UI pump messages in between.
                        if (OnProgress != null && (cnt & 0xFFF) == 0)
                        {
                            bool abort;
                            OnProgress((int)(written_bytes >> 20), out abort, warning_list);
                            warning_list = new ErrorWarningList();
                            if (abort)
                            {
                                aborted = true;
                                return;
                            }
                            Application.DoEvents();
                        }

                    }
                }
                catch (UeofException ex)
                {
                    // Running out of input while reading a unit is logged as non-fatal, and the
                    // units mapped so far are kept.
                    warning_list.Add(new ExceptionLogItem(false, ex));
                }
                catch (Exception ex)
                {
                    // Any other failure, including a first unit without a major sync, is logged as
                    // fatal and sets aborted so that the caller discards the partial map.
                    warning_list.Add(new ExceptionLogItem(true, ex));
                    aborted = true;
                }
                finally
                {
                    InFile.Close();
                }
                // A last report hands over any remaining warnings; its abort answer is ignored
                // because the scan has already ended.
                if (OnProgress != null)
                {
                    bool abort;
                    OnProgress((int)(written_bytes >> 20), out abort, warning_list);
                    warning_list = new ErrorWarningList();
                }

                ts = convert45ktimestamp(cnt);
                // TimeSpan ticks are 100 ns and one 90 kHz tick is 1000/9 of them. For 1200 units:
                // (90000 * 1000) / 9 = 10,000,000 ticks, or one second. Duration depends only on
                // the unit count, not on m_hz.
                Duration = new TimeSpan((long)((ts - 131070) * 1000) / (long)9);
                if (outFile != null)
                {
                    // Closing record: flag byte 32 gives is_mlp_out 2 (MomItem.is_pts) with all
                    // other fields zero except TS, which is the TS just after the last unit.
                    outFile.Write((byte)32);
                    outFile.Write((byte)0);
                    outFile.Write((uint)0);
                    outFile.Write((long)0);
                    outFile.Write((byte)0);
                    outFile.Write((uint)0);
                    outFile.Write((byte)(ts >> 32));
                    outFile.Write((uint)ts);
                    outFile.Write((byte)0);
                }
            }

            /// <summary>
            /// One MLP access-unit header, plus the major sync parsed from it when one follows. The
            /// reader is left after the parsed fields, not at the end of the unit.
            /// </summary>
            public class mlp_sync
            {
                public byte signature;
                public short AccessUnitLength;
                public ushort input_timing;
                public major_sync_info maj_sync;
                public uint last_access_unit_input_timing;
                /// <summary>
                /// Set when the major sync was found 16 bytes further than expected, meaning the
                /// unit is preceded by a 16-byte block that CreateMaps counts into the offsets.
                /// </summary>
                public bool mp;

                public mlp_sync()
                {
                    last_access_unit_input_timing = 0x10000;
                }

                /// <summary>
                /// The default 0x10000 stays in place when the unit has no major sync or no timing
                /// field; DetectTimestampByHz then treats it as a full counter wrap.
                /// </summary>
                public mlp_sync(BitStreamReader br)
                {
                    last_access_unit_input_timing = 0x10000;
                    Init(br);
                }

                /// <summary>
                /// Reads the 4-bit signature, 12-bit word length and 16-bit input timing. If a
                /// major sync word follows, it also parses the major sync, steps over the
                /// per-substream fields and may read the last access unit's input timing.
                /// </summary>
                public void Init(BitStreamReader br)
                {
                    // Probing only happens when more than 24 bytes remain. Near the end of the
                    // file the header is read at the current position without looking for a
                    // prefix.
                    if (br.Position + 16 + 8 < br.Length)
                    {
                        // Checks whether a major sync starts just after the 4-byte header. If so,
                        // the reader goes back to the header; otherwise it checks 16 bytes
                        // further, and if nothing is found there either it returns to the start.
                        br.Position += 4;
                        if (br.NextBits(32) == SYNC_WORD_MAJOR || br.NextBits(32) == SYNC_WORD_MAJOR_2)
                            br.Position -= 4;
                        else
                        {
                            br.Position += 16;
                            if (br.NextBits(32) == SYNC_WORD_MAJOR || br.NextBits(32) == SYNC_WORD_MAJOR_2)
                            {
                                mp = true;
                                br.Position -= 4;
                            }
                            else
                                br.Position -= 20;
                        }
                    }

                    signature = (byte)br.GetBits(4);
                    AccessUnitLength = (short)br.GetBits(12);
                    input_timing = (ushort)br.GetBits(16);
                    // NextBits only peeks, so major_sync_info.Init reads the same sync word again
                    // as format_info.
                    if (br.NextBits(32) == SYNC_WORD_MAJOR || br.NextBits(32) == SYNC_WORD_MAJOR_2)
                        maj_sync = new major_sync_info(br);
                    // Units without a major sync end here, so the substream fields and
                    // last_access_unit_input_timing are read only for major-sync units.
                    if (maj_sync == null)
                        return;
                    // A form B match whose crc field is not 0xB752 is rejected. The reader rewinds
                    // 48, mp is cleared, the header is read again and maj_sync is dropped, so the
                    // unit is mapped as one without a major sync.
                    if (maj_sync.form_b_format_info != null && maj_sync.crc != 0xB752)
                    {
                        br.Position -= 48;
                        mp = false;
                        signature = (byte)br.GetBits(4);
                        AccessUnitLength = (short)br.GetBits(12);
                        input_timing = (ushort)br.GetBits(16);
                        maj_sync = null;
                        return;
                    }
                    // Each substream entry is a 1-bit flag and 15 bits, plus 16 more bits when the
                    // flag is set; the values are skipped so that the optional timing field below
                    // is reached.
                    for (int ss = 0; ss < maj_sync.num_substreams; ss++)
                    {
                        bool b = br.GetBits(1) == 1;
                        br.GetBits(15);
                        if (b)
                            br.GetBits(16);
                    }
                    // The field is read only when at least one substream exists and the next two
                    // bits are both 1. A read value of 0 becomes 0x10000, the same as a missing
                    // field.
                    if (maj_sync.num_substreams > 0)
                        if (br.NextBits(2) == 3)
                        {
                            br.GetBits(2);
                            br.GetBits(14);
                            last_access_unit_input_timing = (ushort)br.GetBits(16);
                            if (last_access_unit_input_timing == 0)
                                last_access_unit_input_timing = 0x10000;
                        }
                }

                /// <summary>
                /// Returns a new mlp_sync with the header fields and a copy of the major sync (via
                /// major_sync_info.SaveMlpSync), so snapshots kept by audio_sequence do not share
                /// the major-sync object with the unit that was parsed. mp is not copied.
                /// </summary>
                public mlp_sync SaveMlpSync()
                {
                    mlp_sync synk = new mlp_sync();
                    synk.signature = signature;
                    synk.AccessUnitLength = AccessUnitLength;
                    synk.input_timing = input_timing;
                    synk.last_access_unit_input_timing = last_access_unit_input_timing;
                    if (maj_sync != null)
                        synk.maj_sync = maj_sync.SaveMlpSync();
                    return synk;
                }
            }

            /// <summary>
            /// Fields of a major sync. Init sets only the form A or the form B info, never both;
            /// the other stays null, and MlpForm says which one is set.
            /// </summary>
            public class major_sync_info
            {
                public uint format_info;

                public MlpForm MlpForm;
                public form_a_format_info form_a_format_info = null;
                public form_b_format_info form_b_format_info = null;

                public ushort crc;
                public ushort StreamSize;
                public bool variable_bitrate;
                public ushort peak_bitrate;
                public byte num_substreams;
                public byte substream_end_ptr;

                public major_sync_info()
                {
                }

                public major_sync_info(BitStreamReader br)
                {
                    Init(br);
                }

                public void Init(BitStreamReader br)
                {
                    format_info = (uint)br.GetBits(32);
                    // The sync word decides the form. Any other word throws
                    // IncorrectValueException, which the general catch in CreateMaps treats as
                    // fatal.
                    switch ((uint)format_info)
                    {
                        case SYNC_WORD_MAJOR:
                            form_a_format_info = new form_a_format_info(br);
                            MlpForm = MlpForm.FormA;
                            break;
                        case SYNC_WORD_MAJOR_2:
                            form_b_format_info = new form_b_format_info(br);
                            MlpForm = MlpForm.FormB;
                            break;
                        default:
                            throw new IncorrectValueException("major_sync_info.format_info", "Value: " + format_info.ToString("X"));
                    }
                    // After the format info come crc, stream size, 16 ignored bits, a 1-bit
                    // variable-rate flag, a 15-bit peak rate, a 4-bit substream count, 4 reserved
                    // bits and an 8-bit end pointer, all read in that order.
                    crc = (ushort)br.GetBits(16);
                    StreamSize = (ushort)br.GetBits(16);
                    br.GetBits(16);
                    variable_bitrate = br.GetBits(1) == 1;
                    peak_bitrate = (ushort)br.GetBits(15);
                    num_substreams = (byte)br.GetBits(4);
                    br.GetBits(4);//reserved
                    substream_end_ptr = (byte)br.GetBits(8);

                    // Trailing fields differ in length by form. Form A skips 7 bytes and one byte
                    // of identifier and flag, and adds one 16-bit value per count in a 4-bit field
                    // when the flag is set; form B skips 8 bytes. A 16-bit parity ends both.
                    switch (MlpForm)
                    {
                        case MlpForm.FormA:
                            br.SkipBytes(7);// Reserved
                            br.GetBits(7);/* Extended substream info - substream identifier */
                            if (br.GetBits(1) == 1)
                            {/*match_token_flag */
                                byte huff_lsbs_4 = (byte)br.GetBits(4);
                                for (int ch = 0; ch < huff_lsbs_4; ch++)
                                {
                                    br.GetBits(16);/* Offset output timestamp */
                                }//ch/huff_lsb
                            }/* if Match Token */
                            break;
                        case MlpForm.FormB:
                            br.SkipBytes(8);// Reserved
                            break;
                    }
                    br.GetBits(16);//Parity
                }

                public major_sync_info SaveMlpSync()
                {
                    major_sync_info body = new major_sync_info();
                    body.format_info = format_info;
                    body.MlpForm = MlpForm;
                    if (form_a_format_info != null)
                        body.form_a_format_info = form_a_format_info.SaveForm_a_format();
                    if (form_b_format_info != null)
                        body.form_b_format_info = form_b_format_info.SaveForm_b_format();
                    body.crc = crc;
                    body.StreamSize = StreamSize;
                    body.variable_bitrate = variable_bitrate;
                    body.peak_bitrate = peak_bitrate;
                    body.num_substreams = num_substreams;
                    body.substream_end_ptr = substream_end_ptr;
                    return body;
                }
            }

            /// <summary>
            /// Form A format fields, read MSB first from 32 bits: 4-bit rate code, two flag bits, 2
            /// ignored bits, then 2, 2, 5, 2 and 13-bit fields.
            /// </summary>
            public class form_a_format_info
            {
                public byte audio_sampling_frequency;
                public bool six_ch_multichannel_type;//Bit 3 of channel meaning, only for 6 channels
                public bool _8_ch_multichannel_type;//Bit 2 of channel meaning, only for 8 channels
                public byte lsb_bit_depth;
                public byte source_format;
                public byte source_sample_frequency;
                public byte group1_ch_assign;
                public ushort matrix_coefs2;

                public form_a_format_info()
                {
                }

                public form_a_format_info(BitStreamReader br)
                {
                    Init(br);
                }

                public void Init(BitStreamReader br)
                {
                    audio_sampling_frequency = (byte)br.GetBits(4);
                    six_ch_multichannel_type = br.GetBits(1) == 1;
                    _8_ch_multichannel_type = br.GetBits(1) == 1;
                    br.GetBits(2);
                    lsb_bit_depth = (byte)br.GetBits(2);
                    source_format = (byte)br.GetBits(2);
                    source_sample_frequency = (byte)br.GetBits(5);
                    group1_ch_assign = (byte)br.GetBits(2);
                    matrix_coefs2 = (ushort)br.GetBits(13);
                }

                public form_a_format_info SaveForm_a_format()
                {
                    form_a_format_info n = new form_a_format_info();
                    n.audio_sampling_frequency = audio_sampling_frequency;
                    n.six_ch_multichannel_type = six_ch_multichannel_type;
                    n._8_ch_multichannel_type = _8_ch_multichannel_type;
                    n.lsb_bit_depth = lsb_bit_depth;
                    n.source_format = source_format;
                    n.source_sample_frequency = source_sample_frequency;
                    n.group1_ch_assign = group1_ch_assign;
                    n.matrix_coefs2 = matrix_coefs2;
                    return n;
                }
            }

            /// <summary>
            /// Form B format fields, read from 32 bits as 4-bit nibbles with two ignored groups (4
            /// and 5 bits) before the channel count and the 3-bit quantization value.
            /// </summary>
            public class form_b_format_info
            {
                public byte audio_sampling_frequency;
                public byte optional_frequency_2;
                public byte sample_rate_code;
                public byte channel_layout_code;
                public byte number_of_channels;
                public byte q_bit_audio;

                public form_b_format_info()
                {
                }

                public form_b_format_info(BitStreamReader br)
                {
                    Init(br);
                }

                public void Init(BitStreamReader br)
                {
                    audio_sampling_frequency = (byte)br.GetBits(4);
                    optional_frequency_2 = (byte)br.GetBits(4);
                    sample_rate_code = (byte)br.GetBits(4);
                    channel_layout_code = (byte)br.GetBits(4);
                    br.GetBits(4);
                    number_of_channels = (byte)br.GetBits(4);
                    br.GetBits(5);
                    q_bit_audio = (byte)br.GetBits(3);
                }

                public form_b_format_info SaveForm_b_format()
                {
                    form_b_format_info n = new form_b_format_info();
                    n.audio_sampling_frequency = audio_sampling_frequency;
                    n.optional_frequency_2 = optional_frequency_2;
                    n.sample_rate_code = sample_rate_code;
                    n.channel_layout_code = channel_layout_code;
                    n.number_of_channels = number_of_channels;
                    n.q_bit_audio = q_bit_audio;
                    return n;
                }
            }

            public enum MlpForm { FormA, FormB };
        }

        /// <summary>
        /// One 25-byte entry of the map files that ExtractMlpMom merges, with the same layout as
        /// written by audio_sequence.CreateMaps; the 5-byte fields are widened to long.
        /// </summary>
        private class MomItem
        {
            /// <summary>
            /// 1 marks an MLP unit with a major sync, 0 one without, and 2 a closing entry; the
            /// merge rewrites this value and counts entries equal to 1.
            /// </summary>
            public byte is_mlp_out;
            public byte pts_flag;
            public long nNByte;
            public long DTS;
            public long PTS;
            public long TS;
            public byte parity_and_seq;

            /// <summary>
            /// True for closing entries such as the one audio_sequence.CreateMaps writes after its
            /// last unit.
            /// </summary>
            public bool is_pts
            {
                get { return is_mlp_out == 2; }
            }

            /// <summary>
            /// Reads one entry, or returns null on any exception, including end of stream. The
            /// merge loop in ExtractMlpMom uses that null as the end of an input.
            /// </summary>
            public static MomItem Read(BinaryReader r)
            {
                try
                {
                    MomItem dec = new MomItem();
                    byte tmpByte;
                    tmpByte = r.ReadByte();
                    dec.is_mlp_out = (byte)(tmpByte >> 4);
                    dec.pts_flag = (byte)(tmpByte & 0x0F);
                    {
                        long l;
                        // Each 40-bit field is assembled as a high byte shifted left 32 and ORed
                        // with a little-endian uint, matching the byte-plus-uint pairs that Write
                        // produces.
                        l = r.ReadByte();
                        l <<= 32;
                        l |= r.ReadUInt32();
                        dec.nNByte = l;
                    }
                    dec.DTS = r.ReadInt64();
                    {
                        long l;
                        l = r.ReadByte();
                        l <<= 32;
                        l |= r.ReadUInt32();
                        dec.PTS = l;
                    }

                    {
                        long l;
                        l = r.ReadByte();
                        l <<= 32;
                        l |= r.ReadUInt32();
                        dec.TS = l;
                    }
                    // ExtractMlpMom sets this to 1 for entries from the AC3 map; entries from the
                    // MLP map keep the 0 written by audio_sequence.
                    dec.parity_and_seq = r.ReadByte();

                    return dec;
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            /// Writes the same 25-byte layout that Read parses, so entries pass through the merge
            /// unchanged except for the fields the merge edits. A null writer is ignored.
            /// </summary>
            public void Write(BinaryWriter w)
            {
                if (w != null)
                {
                    w.Write((byte)(((byte)is_mlp_out << 4) | pts_flag));
                    w.Write((byte)((long)nNByte >> 32));
                    w.Write((uint)nNByte);
                    w.Write((long)DTS);
                    w.Write((byte)((long)PTS >> 32));
                    w.Write((uint)PTS);
                    w.Write((byte)((long)TS >> 32));
                    w.Write((uint)TS);
                    w.Write((byte)parity_and_seq);
                }
            }
            /// <summary>
            /// Text form for the .mlp.mom.txt file: one tab-separated line per entry. PTS and TS
            /// are also shown with three zero decimals, for example 131070 becomes 131070.000.
            /// </summary>
            public void Write(StreamWriter w)
            {
                if (w != null)
                {
                    w.WriteLine(((byte)is_mlp_out).ToString() + "\t" +
                                ((byte)pts_flag).ToString() + "\t" +
                                ((long)nNByte).ToString().PadLeft(13) + "\t" +
                                ((long)DTS).ToString().PadLeft(20) + "\t" +
                                ((long)PTS).ToString().PadLeft(13) + " ; " + ((long)PTS).ToString(@"0.000") + "\t" +
                                ((long)TS).ToString().PadLeft(13) + " ; " + ((long)TS).ToString(@"0.000") + "\t" +
                                ((byte)parity_and_seq).ToString());
                }
            }
        }

        /// <summary>
        /// Opened read-only in the constructor and closed by the MLP scan in CreateMaps, so
        /// CreateMaps can run only once per instance.
        /// </summary>
        protected FileStream InFile;
        protected long Ac3Length;
        protected long MlpLength;
        /// <summary>
        /// False during the AC3 pass and true once the MLP pass starts; OnProgressAc3 uses it to
        /// put MLP progress after the AC3 part of the scale.
        /// </summary>
        private bool extract_mom = false;
        /// <summary>
        /// Requires the .ac3 file with the same base name next to the MLP file and throws if it is
        /// missing. It records both file lengths for the progress scale, then keeps the MLP file
        /// open for reading.
        /// </summary>
        public Mlp(string FileName)
            : base(FileName)
        {
            String ac3name = Path.ChangeExtension(FileName, ".ac3");

            if (File.Exists(ac3name))
            {
                FileStream fin = null;
                try
                {
                    fin = new FileStream(FileName, FileMode.Open);
                    MlpLength = fin.Length;
                }
                finally
                {
                    fin.Close();
                }
                try
                {
                    fin = new FileStream(ac3name, FileMode.Open);
                    Ac3Length = fin.Length;
                }
                finally
                {
                    fin.Close();
                }
            }
            else
                throw new Exception(string.Format("AC3 file not found: {0}", ac3name));

            InFile = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// Progress maximum in MiB: 180% of the combined size. For example, 300 MiB of AC3 and 700
        /// MiB of MLP give 1800, with 0 to 1000 for the scans and 1000 to 1800 for the merge.
        /// </summary>
        public override int MaxProgress()
        {
            return (int)(((((long)Ac3Length + (long)MlpLength) * 180) / 100) >> 20);
        }

        /// <summary>
        /// Shared callback for both scans. In the AC3 pass pos is passed through, except that 0 is
        /// reported as the full AC3 size. In the MLP pass the AC3 size is added as an offset, so 50
        /// MiB into the MLP file after a 200 MiB AC3 file reports 250.
        /// </summary>
        private void OnProgressAc3(int pos, out bool abort, ErrorWarningList ewl)
        {
            abort = false;
            if (progress != null)
                progress((extract_mom ? (int)(Ac3Length >> 20) : 0) + (!extract_mom && pos == 0 ? (int)(Ac3Length >> 20) : pos), out abort, ewl);
        }

        private void createAC3(Options options, string FileName, ref Ac3 ac3, bool useMESManager)
        {
            String ac3name = Path.ChangeExtension(FileName, ".ac3");

            if (File.Exists(ac3name))
            {
                ac3 = new Ac3(ac3name);
                ac3.progress = OnProgressAc3;
                // A null directory leaves the MES manager temp directory as Mlp.CreateMaps set it.
                ac3.CreateMaps(options, useMESManager, null);
            }
            else
                throw new Exception(string.Format("AC3 file not found: {0}", ac3name));
        }

        /// <summary>
        /// Merges the AC3 map (A) and the MLP map (B) by TS into the MOM and/or .mlp.mom.txt.
        /// mamFileName is always deleted afterwards, even on failure.
        /// </summary>
        private void ExtractMlpMom(Options options, String FileName, string mamFileName, ref long Ac3Count, ref long MlpCount, bool useMESManager)
        {
            // The MOM is written beside the MLP input as <input>.mpm. With the MES manager it goes
            // into a subfolder of TempDir named by the first two hash characters, with a .MOM
            // extension.
            string outFileName = this.FileName;
            if (useMESManager)
            {
                string hash = MESManager.MESManager.GetHashFileName(this.FileName);
                string dir = hash.Substring(0, 2);
                Directory.CreateDirectory(
                    MESManager.MESManager.TempDir + @"\" + dir);

                outFileName = MESManager.MESManager.TempDir + @"\" + dir + @"\" + hash;
            }
            // The merge covers the 80% of the scale above the scan total. With 1000 MiB combined,
            // range is 800 and start is 1000, so halfway through the AC3 entries reports 1400.
            int range = (int)((((this.Ac3Length + this.MlpLength) * 180 / 100) >> 20) - ((this.Ac3Length + this.MlpLength) >> 20));
            int start = (int)((this.Ac3Length + this.MlpLength) >> 20);
            ErrorWarningList warning_list = new ErrorWarningList();

            // The AC3 map written by the AC3 pass is found as <name>.ac3.mpm, or by its MES
            // manager MOM name.
            String srcFileName = Path.ChangeExtension(this.FileName, ".ac3") + ".mpm";
            if (useMESManager)
                srcFileName = MESManager.MESManager.GetMOMFileName(Path.ChangeExtension(this.FileName, ".ac3"));
            FileStream inFile = new FileStream(srcFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            // Entry count is used only for progress; both inputs start with a 7-byte header that
            // is skipped before the 25-byte entries.
            int numEntries = (int)(inFile.Length - 7) / 25; // Read in the header...
            int rc = 0;
            inFile.Seek(7, SeekOrigin.Begin);
            // Using a BufferedStream is significantly faster than working directly with the
            // raw FileStream, so we'll create a FileStream and use that to create a normal
            // BufferedStream.  We'll give the BufferedStream a 64k buffer (the default is
            // 4k) since we read in larger pieces of binary data.
            BinaryReader A = new BinaryReader(new BufferedStream(inFile, 65536));

            FileStream inMam = new FileStream(mamFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            inMam.Seek(7, SeekOrigin.Begin);
            BinaryReader B = new BinaryReader(new BufferedStream(inMam, 65536));

            FileStream outFile = null;
            FileStream txtout = null;
            BinaryWriter binLog = null;
            StreamWriter plainLog = null;
            bool badSync = false;
            // The output MOM gets the same 7-byte header as the .mlp.mam file, written as seven
            // single-byte characters.
            if (options.OutputFilesOptions.Mom)
            {
                outFile = new FileStream(outFileName + (useMESManager ? ".MOM" : ".mpm"), FileMode.Create, FileAccess.Write, FileShare.Read);
                binLog = new BinaryWriter(new BufferedStream(outFile, 65536));
                binLog.Write('m');
                binLog.Write('o');
                binLog.Write('m');
                binLog.Write('0');
                binLog.Write('2');
                binLog.Write('0');
                binLog.Write('0');
            }
            if (options.OutputFilesOptions.MomTxt)
            {
                txtout = new FileStream(outFileName + ".mlp.mom.txt", FileMode.Create, FileAccess.Write, FileShare.Read);
                plainLog = new StreamWriter(new BufferedStream(txtout, 65536));
                plainLog.WriteLine("IsMlpOut\tpts_flag\tnNByte\t\tDTS\t\tPTS\t\tTS(PTS for TS)");
            }
            try
            {
                // AC3 entries are tagged with parity_and_seq 1 as they are read, which tells them
                // apart from MLP entries in the merged output.
                MomItem a1 = MomItem.Read(A);
                if (a1 != null)
                    a1.parity_and_seq = 1;

                MomItem b1 = MomItem.Read(B);

                // Merges the two maps in TS order; ties go to the AC3 entry. MlpCount counts
                // written entries whose is_mlp_out is 1, and Ac3Count counts every written entry
                // that is not a closing entry.
                while (a1 != null || b1 != null)
                {
                    // Only the first closing entry met from either input is dropped and sets
                    // badSync; closing entries met after that are written like any other entry.
                    if (a1 != null && a1.is_pts && !badSync)
                    {
                        a1 = null;
                        badSync = true;
                    }
                    if (b1 != null && b1.is_pts && !badSync)
                    {
                        b1 = null;
                        badSync = true;
                    }

                    if (a1 == null)
                    {
                        if (b1.is_mlp_out == 1)
                            MlpCount++;
                        if (!b1.is_pts)
                            Ac3Count++;

                        if (options.OutputFilesOptions.Mom)
                            b1.Write(binLog);
                        if (options.OutputFilesOptions.MomTxt)
                            b1.Write(plainLog);
                        b1 = MomItem.Read(B);
                    }
                    else if ((b1 == null))
                    {
                        if (a1.is_mlp_out == 1)
                            MlpCount++;
                        if (!a1.is_pts)
                            Ac3Count++;

                        if (options.OutputFilesOptions.Mom)
                            a1.Write(binLog);
                        if (options.OutputFilesOptions.MomTxt)
                            a1.Write(plainLog);
                        a1 = MomItem.Read(A);
                        if (a1 != null)
                            a1.parity_and_seq = 1;
                        // Progress advances only as AC3 entries are consumed, every 256 of them;
                        // abort leaves the loop, and the finally block still closes the files and
                        // deletes the temporary map.
                        if (progress != null && (rc & 0xFF) == 0)
                        {
                            bool abort;
                            progress((int)(range * ((long)rc) / numEntries + start), out abort, warning_list);
                            warning_list = new ErrorWarningList();
                            if (abort)
                            {
                                break;
                            }
                            Application.DoEvents();
                        }
                        rc++;
                    }
                    else if (a1.TS <= b1.TS)
                    {
                        // The AC3 entry keeps is_mlp_out only when the next MLP entry carries a
                        // major sync; otherwise the flag is cleared so the entry is not counted as
                        // MLP.
                        if (b1.is_mlp_out != 1)
                        {
                            a1.is_mlp_out = 0;
                        }

                        if (a1.is_mlp_out == 1)
                            MlpCount++;
                        if (!a1.is_pts)
                            Ac3Count++;

                        if (options.OutputFilesOptions.Mom)
                            a1.Write(binLog);
                        if (options.OutputFilesOptions.MomTxt)
                            a1.Write(plainLog);
                        a1 = MomItem.Read(A);
                        if (a1 != null)
                            a1.parity_and_seq = 1;
                        if (progress != null && (rc & 0xFF) == 0)
                        {
                            bool abort;
                            progress((int)(range * ((long)rc) / numEntries + start), out abort, warning_list);
                            warning_list = new ErrorWarningList();
                            if (abort)
                            {
                                break;
                            }
                            Application.DoEvents();
                        }
                        rc++;
                    }
                    else
                    {
                        // MLP entries that come before the next AC3 entry always lose their flag,
                        // so in this branch they add to Ac3Count but never to MlpCount.
                        b1.is_mlp_out = 0;
                        if (!b1.is_pts)
                            Ac3Count++;

                        if (options.OutputFilesOptions.Mom)
                            b1.Write(binLog);
                        if (options.OutputFilesOptions.MomTxt)
                            b1.Write(plainLog);
                        b1 = MomItem.Read(B);
                    }
                }
            }
            finally
            {
                inFile.Close();
                inMam.Close();
                // The temporary .mlp.mam file is removed before the output writers are closed; it
                // is deleted whether the merge finished, was aborted or threw.
                File.Delete(mamFileName);
                if (options.OutputFilesOptions.Mom)
                {
                    binLog.Close();
                    outFile.Close();
                }
                if (options.OutputFilesOptions.MomTxt)
                {
                    plainLog.Close();
                    txtout.Close();
                }
            }
        }

        /// <summary>
        /// Runs the full pipeline: AC3 map, MLP scan into .mlp.mam, merge into the MOM, then the
        /// optional .mes file. An aborted or failed MLP scan deletes the temporary file and returns
        /// before the merge.
        /// </summary>
        public override void CreateMaps(Options options, bool UseMESManager, string MESManagerDir)
        {
            string FileName = this.FileName;
            // With the MES manager, the base name for the temporary map and the .mes file becomes
            // TempDir, a two-character subfolder and the hash of the input path.
            if (UseMESManager)
            {
                if (MESManagerDir != null)
                    MESManager.MESManager.TempDir = MESManagerDir;
                string hash = MESManager.MESManager.GetHashFileName(this.FileName);
                string dir = hash.Substring(0, 2);
                Directory.CreateDirectory(
                    MESManager.MESManager.TempDir + @"\" + dir);

                FileName = MESManager.MESManager.TempDir + @"\" + dir + @"\" + hash;
            }

            // Create audio mom            
            Ac3 ac3 = null;
            bool mes_opt = options.OutputFilesOptions.Mes;
            bool mom_opt = options.OutputFilesOptions.Mom;
            bool mom_txt_opt = options.OutputFilesOptions.MomTxt;
            // The AC3 pass is forced to write only its binary map, because ExtractMlpMom reads
            // that file; the caller's output choices are restored right after it.
            options.OutputFilesOptions.Mes = false;
            options.OutputFilesOptions.Mom = true;
            options.OutputFilesOptions.MomTxt = false;
            this.createAC3(options, this.FileName, ref ac3, UseMESManager);

            // Set after the AC3 pass so that MLP scan progress continues above the AC3 part of the
            // scale.
            extract_mom = true;

            options.OutputFilesOptions.Mes = mes_opt;
            options.OutputFilesOptions.Mom = mom_opt;
            options.OutputFilesOptions.MomTxt = mom_txt_opt;
            audio_sequence seq = new audio_sequence();
            seq.OnProgress = OnProgressAc3;
            seq.ac3 = ac3;
            BinaryWriter audioLog = null;
            FileStream aout = new FileStream(FileName + ".mlp.mam", FileMode.Create, FileAccess.Write, FileShare.Read);
            audioLog = new BinaryWriter(new BufferedStream(aout, 65536));
            audioLog.Write('m');
            audioLog.Write('o');
            audioLog.Write('m');
            audioLog.Write('0');
            audioLog.Write('2');
            audioLog.Write('0');
            audioLog.Write('0');

            // The scan writes one record per access unit plus a closing record, and it closes
            // InFile itself.
            seq.CreateMaps(InFile, audioLog, options, this.FileName);
            InFile.Close();

            audioLog.Close();
            aout.Close();
            // aborted is set by a user abort or by a fatal parse error; in either case no MOM is
            // produced from this MLP scan.
            if (seq.aborted)
            {
                File.Delete(FileName + ".mlp.mam");
                return;
            }

            // The counters are audio_sequence fields passed by ref, so the merge fills
            // seq.MlpCount and seq.Ac3Count for the .mes file below.
            this.ExtractMlpMom(options, Path.ChangeExtension(this.FileName, ""), FileName + ".mlp.mam", ref seq.Ac3Count, ref seq.MlpCount, UseMESManager);

            // The .mes statistics use the first major sync (m_sync_current) and the AC3 map's
            // first header, so they describe the start of each stream.
            if (options.OutputFilesOptions.Mes)
            {

                using (StreamWriter stat = new StreamWriter(FileName + (UseMESManager ? ".MESTR1" : ".mes")))
                {
                    stat.WriteLine("File=Mlp");
                    stat.WriteLine("File_type=MLP_audio");
                    stat.WriteLine("Codec_MLP=" + seq.MlpCount.ToString());
                    stat.WriteLine("Codec_AC3=" + seq.Ac3Count.ToString());
                    stat.WriteLine("Stream=AC3");
                    stat.WriteLine("AC3_Sampling_frequency=" + ac3.sequence.firstAC3Header.FsCode);
                    stat.WriteLine("AC3_Frame_size_code=" + ac3.sequence.firstAC3Header.FrameSizeCode);
                    stat.WriteLine("AC3_Frame_size_code_bytes=" + (ac3.sequence.firstAC3Header.FrameSizeCode >> 1));
                    stat.WriteLine("AC3_Bitstream_ID_code=" + ac3.sequence.firstAC3Header.BsId);
                    stat.WriteLine("AC3_Bit_stream_mode=" + ac3.sequence.firstAC3Header.BsMode);
                    stat.WriteLine("AC3_Audio_coding_mode=" + ac3.sequence.firstAC3Header.AcMode);
                    // Any stream that is not form A gets the second label, and the form B fields
                    // follow.
                    stat.WriteLine("MLP_form=" + (seq.m_sync_current.maj_sync.MlpForm == audio_sequence.MlpForm.FormA ? "Form_A" : "Dolby_TrueHD"));
                    if (seq.m_sync_current.maj_sync.MlpForm == audio_sequence.MlpForm.FormA)
                    {
                        stat.WriteLine("MLP_Sampling_frequency=" + seq.m_sync_current.maj_sync.form_a_format_info.audio_sampling_frequency);
                        stat.WriteLine("MLP_Six_channel_multichannel_type=" + (seq.m_sync_current.maj_sync.form_a_format_info.six_ch_multichannel_type ? "Yes" : "No"));
                        stat.WriteLine("MLP_Eight_channel_multichannel_type=" + (seq.m_sync_current.maj_sync.form_a_format_info._8_ch_multichannel_type ? "Yes" : "No"));
                        stat.WriteLine("MLP_Lsb_bit_depth=" + seq.m_sync_current.maj_sync.form_a_format_info.lsb_bit_depth);
                        stat.WriteLine("MLP_Source_format=" + seq.m_sync_current.maj_sync.form_a_format_info.source_format);
                        stat.WriteLine("MLP_Source_sample_frequency=" + seq.m_sync_current.maj_sync.form_a_format_info.source_sample_frequency);
                        stat.WriteLine("MLP_Group_1_channel_assign=" + seq.m_sync_current.maj_sync.form_a_format_info.group1_ch_assign);
                        stat.WriteLine("MLP_Matrix_coefs_2=" + seq.m_sync_current.maj_sync.form_a_format_info.matrix_coefs2);
                    }
                    else
                    {
                        stat.WriteLine("MLP_Sampling_frequency=" + seq.m_sync_current.maj_sync.form_b_format_info.audio_sampling_frequency);
                        stat.WriteLine("MLP_Optional_frequency_2=" + seq.m_sync_current.maj_sync.form_b_format_info.optional_frequency_2);
                        stat.WriteLine("MLP_Sample_rate_code=" + seq.m_sync_current.maj_sync.form_b_format_info.sample_rate_code);
                        stat.WriteLine("MLP_Channel_layout_code=" + seq.m_sync_current.maj_sync.form_b_format_info.channel_layout_code);
                        stat.WriteLine("MLP_Number_of_channels=" + seq.m_sync_current.maj_sync.form_b_format_info.number_of_channels);
                        stat.WriteLine("MLP_Quantization_bits=" + seq.m_sync_current.maj_sync.form_b_format_info.q_bit_audio);
                    }
                    // The reported duration is the longer of the MLP duration (unit count times 75
                    // ticks) and the AC3 map's duration.
                    stat.WriteLine("Duration=" + TimeSpanConverter.ToString(seq.Duration < ac3.sequence.duration ? ac3.sequence.duration : seq.Duration));
                    String origin = Path.GetFileName(this.FileName);
                    origin = Path.ChangeExtension(origin, ".ac3");
                    stat.WriteLine("Workspace_Origin=" + origin);
                    // For form B this uses audio_sampling_frequency, not the sample_rate_code that
                    // set m_hz during the scan.
                    int fs = seq.m_sync_current.maj_sync.MlpForm == audio_sequence.MlpForm.FormA ? seq.m_sync_current.maj_sync.form_a_format_info.audio_sampling_frequency : seq.m_sync_current.maj_sync.form_b_format_info.audio_sampling_frequency;
                    // The rate passed last is bits per second: the combined byte size of the MLP
                    // and AC3 files times 8, divided by the AC3 duration in seconds.
                    WriteAudioMes(stat, 0x83, Ac3PresentationType(ac3.sequence.firstAC3Header.AcMode), fs == 1 ? 14 : fs == 2 ? 12 : 1, seq.MlpCount, seq.Duration < ac3.sequence.duration ? ac3.sequence.duration : seq.Duration, (long)((new FileInfo(this.FileName).Length + new FileInfo(Path.ChangeExtension(this.FileName, ".ac3")).Length) * 8 / ac3.sequence.duration.TotalSeconds));
                    // Maps the AC3 presentation type to thd_format_info: type 1 gives 1, type 3
                    // gives 2, and any other type gives 3.
                    stat.WriteLine("thd_format_info=" + (Ac3PresentationType(ac3.sequence.firstAC3Header.AcMode) == 1 ? 1 : Ac3PresentationType(ac3.sequence.firstAC3Header.AcMode) == 3 ? 2 : 3));
                    WriteAc3Mes(stat, ac3.sequence.firstAC3Header.FrameSizeCode, ac3.sequence.firstAC3Header.AcMode, ac3.sequence.firstAC3Header.BsId, ac3.sequence.firstAC3Header.BsMode, ac3.sequence.firstAC3Header.langCodePresent, ac3.sequence.firstAC3Header.langCode);
                    stat.Close();
                }
            }
        }
    }

}
