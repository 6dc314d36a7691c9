/*
 * Splits a VC-1 stream into GOPs and derives per-frame data. GOPsMaker reads the input byte by
 * byte up to each sequence-header start code (00 00 01 0F), cuts that chunk into units at every 00
 * 00 01 marker, and strips emulation-prevention bytes so each unit's payload can be read as a bit
 * stream. Units are then grouped into frames, sequence headers are parsed into SEQUENCE_LAYER with
 * HRD_PARAM, and picture types are read from picture units. Each frame gets decode and
 * presentation times in field units that continue from one GOP to the next. Read is called
 * repeatedly while it reports more data.
 */
using System;
using Muxer.Utils;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Muxer.Mom
{
    public partial class Vc1
    {
        private partial class video_sequence
        {
            /// <summary>
            /// Fields of one sequence header in bitstream order; optional parts stay at their
            /// defaults when their flag bit is 0.
            /// </summary>
            private class SEQUENCE_LAYER
            {
                public byte Profile;
                public byte Level;
                public byte ColorDiffFormat;
                public byte FrameRateQPostProc;
                public byte BitRateQPostProc;
                public bool PostProcFlag;
                public ushort MaxCodedWidth;
                public ushort MaxCodedHeight;
                public bool Pulldown;
                public bool Interlace;
                public bool FrameCounterFlag;
                public bool FrameInterpolationFlag;
                public bool ProgressiveSegmentedFrame;
                public bool DisplayExtension;
                public ushort DisplayWidth;
                public ushort DisplayHeight;
                public bool AspectRatioFlag;
                public byte AspectRatio;
                public byte AspectWidth;
                public byte AspectHeight;
                public bool FrameRateFlag;
                public bool FrameRateIndicator;
                public byte FrameRateNr;
                public byte FrameRateDr;
                public ushort FrameRateExp;
                public bool ColorFormatFlag;
                public byte ColorPrimaries;
                public byte TransferCharacteristics;
                public byte MatrixCoefficients;
                public bool HrdParamFlag;
                public HRD_PARAM Hrd;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public SEQUENCE_LAYER(nal_unit nal)
                {
                    Parse(nal);
                }

                /// <summary>
                /// Reads the fields in fixed order from the payload, starting right after the type
                /// byte. Each width must match exactly, because every later field depends on the
                /// bit position.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void Parse(nal_unit nal_)
                {
                    Profile = (byte)nal_.Bits.GetBits(2);
                    Level = (byte)nal_.Bits.GetBits(3);
                    ColorDiffFormat = (byte)nal_.Bits.GetBits(2);
                    FrameRateQPostProc = (byte)nal_.Bits.GetBits(3);
                    BitRateQPostProc = (byte)nal_.Bits.GetBits(5);
                    PostProcFlag = nal_.Bits.GetBits(1) == 1;
                    MaxCodedWidth = (ushort)nal_.Bits.GetBits(12);
                    MaxCodedHeight = (ushort)nal_.Bits.GetBits(12);
                    Pulldown = nal_.Bits.GetBits(1) == 1;
                    Interlace = nal_.Bits.GetBits(1) == 1;
                    FrameCounterFlag = nal_.Bits.GetBits(1) == 1;
                    FrameInterpolationFlag = nal_.Bits.GetBits(1) == 1;
                    // One reserved bit is read and dropped.
                    nal_.Bits.GetBits(1);
                    ProgressiveSegmentedFrame = nal_.Bits.GetBits(1) == 1;
                    DisplayExtension = nal_.Bits.GetBits(1) == 1;
                    // Display metadata is present only when DisplayExtension is set; otherwise all
                    // its fields, including AspectRatioFlag and FrameRateFlag, stay false or 0,
                    // which Work treats as missing.
                    if (DisplayExtension)
                    {

                        // DISPLAY METADATA 
                        DisplayWidth = (ushort)nal_.Bits.GetBits(14);
                        DisplayHeight = (ushort)nal_.Bits.GetBits(14);
                        AspectRatioFlag = nal_.Bits.GetBits(1) == 1;
                        if (AspectRatioFlag)
                        {
                            AspectRatio = (byte)nal_.Bits.GetBits(4);
                            // Aspect code 0xF carries an explicit width and height as two 8-bit
                            // values.
                            if (AspectRatio == 0xF)
                            {
                                AspectWidth = (byte)nal_.Bits.GetBits(8);
                                AspectHeight = (byte)nal_.Bits.GetBits(8);
                            }
                        }
                        FrameRateFlag = nal_.Bits.GetBits(1) == 1;
                        if (FrameRateFlag)
                        {
                            FrameRateIndicator = nal_.Bits.GetBits(1) == 1;
                            // The frame rate is either an 8-bit numerator code with a 4-bit
                            // divisor code, or a 16-bit exponent form.
                            if (FrameRateIndicator == false)
                            {
                                FrameRateNr = (byte)nal_.Bits.GetBits(8);
                                FrameRateDr = (byte)nal_.Bits.GetBits(4);
                            }
                            else
                            {
                                FrameRateExp = (ushort)nal_.Bits.GetBits(16);
                            }
                        }
                        ColorFormatFlag = nal_.Bits.GetBits(1) == 1;
                        if (ColorFormatFlag)
                        {
                            ColorPrimaries = (byte)nal_.Bits.GetBits(8);
                            TransferCharacteristics = (byte)nal_.Bits.GetBits(8);
                            MatrixCoefficients = (byte)nal_.Bits.GetBits(8);
                        }
                    }
                    HrdParamFlag = nal_.Bits.GetBits(1) == 1;
                    if (HrdParamFlag)
                    {
                        Hrd = new HRD_PARAM(nal_.Bits);
                    }
                }

                /// <summary>
                /// With HRD data, the first leaky bucket gives both values: rate 624 with exponent
                /// 9 gives (624 + 1) &lt;&lt; 15 = 20,480,000.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void GetBitRateAndBufferSize(out ulong br, out ulong bs)
                {
                    // bit_rate = (rate + 1) << (6 + bit_rate_exponent)
                    // buffer_size = (buffer + 1) << (4 + buffer_size_exponent)

                    if (Hrd != null)
                    {
                        byte bitRateExponent = Hrd.BitRateExponent;
                        byte bufferSizeExponent;

                        ulong rate = Hrd.Rates[0];        bufferSizeExponent = Hrd.BufferSizeExponent;            ulong buffer = Hrd.BufferSizes[0];

                        br = (rate + 1) << (6 + bitRateExponent);
                        bs = (buffer + 1) << (4 + bufferSizeExponent);
                    }
                    else
                    {
                        // if HRD is not set then use Level
                        if (Level == 2)
                            br = 20000000;
                        else
                            br = 40000000;

                        bs = 30000000; // always max
                    }
                }
            }

            /// <summary>
            /// Rates and BufferSizes hold one pair per leaky bucket, both sized by
            /// LeakyBucketCount, which is 0 to 31 from a 5-bit field.
            /// </summary>
            private class HRD_PARAM
            {
                public byte LeakyBucketCount;
                public byte BitRateExponent;
                public byte BufferSizeExponent;
                public ushort[] Rates;
                public ushort[] BufferSizes;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public HRD_PARAM(BitArrayReader bitArray)
                {
                    Parse(bitArray);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void Parse(BitArrayReader bitArray)
                {
                    LeakyBucketCount = (byte)bitArray.GetBits(5);
                    BitRateExponent = (byte)bitArray.GetBits(4);
                    BufferSizeExponent = (byte)bitArray.GetBits(4);
                    Rates = new ushort[LeakyBucketCount];
                    BufferSizes = new ushort[LeakyBucketCount];
                    // Each bucket reads a 16-bit rate and then a 16-bit buffer size, interleaved.
                    for (int i = 0; i < LeakyBucketCount; i++)
                    {
                        Rates[i] = (ushort)bitArray.GetBits(16);
                        BufferSizes[i] = (ushort)bitArray.GetBits(16);
                    }
                }
            }

            /// <summary>
            /// One unit cut at a start code: Size and Position count file bytes including the start
            /// code, and Bits reads the payload after the type byte.
            /// </summary>
            private class nal_unit
            {
                public byte Type;
                public byte ZeroBytes;
                public long Size;
                public long Position;
                public BitArrayReader Bits;

                /// <summary>
                /// Copies from offset onward, dropping each 03 byte that follows two zero bytes, so
                /// 00 00 03 01 becomes 00 00 01. The test looks at the unfiltered input, and the
                /// result is trimmed to the bytes kept. The callers' offset is at least 4, so the
                /// two-byte look-back stays inside the array.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private byte[] RemoveEmulationPrevention(byte[] array, int offset)
                {
                    var ret = new byte[array.Length];
                    var toRet = 0;

                    for (var i = offset; i < array.Length; i++)
                    {
                        if (array[i] == 3 && array[i - 1] == 0 && array[i - 2] == 0) continue;
                        ret[toRet++] = array[i];
                    }
                    Array.Resize(ref ret, toRet);
                    return ret;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public nal_unit(byte[] d, long pos_)
                {
                    Position = pos_;
                    Size = d.Length;
                    // A third byte of 1 means a three-byte start code 00 00 01 with the type at
                    // index 3; otherwise a four-byte code is assumed, with the type at index 4.
                    int aux = (d[2] == 1 ? 3 : 4);
                    ZeroBytes = (byte)(aux - 1);
                    Type = d[aux];
                    Bits = new BitArrayReader(RemoveEmulationPrevention(d, aux + 1));
                }
            }

            /// <summary>
            /// Per-frame result handed to Work: Dts and Pts are in field units, two per frame, and
            /// Header is set only on the frame that carried a sequence header.
            /// </summary>
            private class frame_info
            {
                public SEQUENCE_LAYER Header;
                public long Size;
                public long Position;
                public long Dts;
                public long Pts;
                public int BFrameCount;
                public bool EndOfSequence;
                public byte PictureType;
                public bool HasEntryPoint;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public frame_info()
                {
                }
            }

            private class GOPsMaker
            {
                /// <summary>
                /// buffer holds the current chunk; bufferLength is its used length and
                /// bufferCapacity its allocated size.
                /// </summary>
                private int bufferCapacity;
                private byte[] buffer;
                private int bufferLength;
                /// <summary>
                /// Running field count across all GOPs read so far, so Dts continues from one GOP
                /// into the next.
                /// </summary>
                private long fieldBase;
                private int gopFieldCount;
                private System.IO.BufferedStream input;
                private System.Collections.Generic.List<FrameNals> frames;

                /// <summary>
                /// Appends input bytes to buffer until the last four are 00 00 01 0F or the input
                /// ends. pos is the file offset of buffer[0], found by subtracting the bytes
                /// already held. The method returns true when a header start code was found,
                /// leaving those four bytes at the end of buffer, and size then excludes them.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private bool ReadUntilSequenceHeader(System.IO.BufferedStream infile, out long pos, out long size)
                {
                    long baseToRec = infile.Position, sz = infile.Length;
                    pos = baseToRec - bufferLength;
                    while (baseToRec < sz)
                    {
                        // Grows by 100 KiB whenever the buffer fills; it never shrinks.
                        if (bufferLength == bufferCapacity)
                        {
                            bufferCapacity += 100 * 1024;
                            Array.Resize(ref buffer, bufferCapacity);
                        }

                        buffer[bufferLength] = (byte)infile.ReadByte();
                        baseToRec++;

                        // bufferLength > 3 stops a start code at the very beginning of the input,
                        // in buffer[0..3], from ending the first chunk with nothing in it.
                        if ((bufferLength > 3)
                            && (buffer[bufferLength - 3] == 0
                            && buffer[bufferLength - 2] == 0
                            && buffer[bufferLength - 1] == 1
                            && buffer[bufferLength] == 0xF))
                        {
                            bufferLength++;
                            size = infile.Position - pos - 4;
                            return true;
                        }

                        bufferLength++;
                    }
                    size = (infile.Position - pos);
                    return false;
                }

                /// <summary>
                /// Fills buffer up to the next sequence header and cuts it into units at each 00 00
                /// 01 marker. Each unit runs from one marker to the next, and Position advances by
                /// each unit's size from the chunk's file offset. Returns true when another
                /// sequence header follows.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private bool ReadNalUnits(System.IO.BufferedStream infile, out System.Collections.Generic.List<nal_unit> l_nal)
                {
                    long pos, size;
                    bool eofAux = ReadUntilSequenceHeader(infile, out pos, out size);
                    var crtPos = pos;


                    long chunkSize = 0;
                    l_nal = new System.Collections.Generic.List<nal_unit>();
                    int previousIndex = 0, indexOfNextMarker = 0;
                    // Scanning starts at index 5 so the start code at the head of the chunk is not
                    // taken as a boundary, and it stops before the last three bytes. When a header
                    // ended the read, its start code at the end is found as the final boundary but
                    // is not emitted as a unit.
                    for (int i = 5; i < bufferLength - 3; i++)
                    {
                        if (buffer[i] == 0 && buffer[i + 1] == 0 && buffer[i + 2] == 1)
                        {
                            indexOfNextMarker = i;
                            var nalSize = indexOfNextMarker - previousIndex;
                            var nalBts = new byte[nalSize];

                            Array.Copy(buffer, previousIndex, nalBts, 0, nalSize);
                            chunkSize = nalBts.Length;
                            l_nal.Add(new nal_unit(nalBts, crtPos));
                            crtPos += chunkSize;
                            previousIndex = indexOfNextMarker;
                        }
                    }

                    // At end of input no marker closes the last unit, so the rest of the buffer
                    // becomes the final unit.
                    if (eofAux == false && previousIndex < bufferLength)
                    {
                        indexOfNextMarker = bufferLength;
                        var nalSize = indexOfNextMarker - previousIndex;
                        var nalBts = new byte[nalSize];

                        Array.Copy(buffer, previousIndex, nalBts, 0, nalSize);
                        chunkSize = nalBts.Length;
                        l_nal.Add(new nal_unit(nalBts, crtPos));
                        crtPos += chunkSize;
                    }

                    // When the chunk began with a sequence start code, its first four bytes equal
                    // the header just found, so cutting the length to 4 leaves that code at the
                    // start of the next chunk.
                    if (eofAux)
                        // keep the start code of the next sequence header
                        bufferLength = 4;

                    return eofAux;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public GOPsMaker(System.IO.BufferedStream infile)
                {
                    // Starts with a 1 MiB buffer and reads the stream from its current position.
                    bufferCapacity = 1024 * 1024;
                    buffer = new byte[bufferCapacity];
                    input = infile;
                }

                /// <summary>
                /// Fills in a frame's position and size, then reads each of its units: a picture
                /// unit gives the picture type, an end-of-sequence unit sets the end flags, and a
                /// sequence header is parsed and stored. hdr is passed by ref, so a header parsed
                /// here stays in effect for later frames of the same Read call. A picture that
                /// comes before any header throws VC1NotAdvancedProfile.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                private void ParseFrame(ref FrameNals x, ref SEQUENCE_LAYER hdr, long frameSize, long crtPos)
                {
                    x.Position = crtPos;
                    x.Size = frameSize;
                    foreach (var nal_ in x.Nals)
                    {
                        switch (nal_.Type)
                        {
                            case 0x0D /*VC1PictureCoding*/:
                                if (hdr == null)
                                    throw new VC1NotAdvancedProfile();

                                // For interlaced sequences, a leading 1 bit is followed by one
                                // more bit that is skipped, so the picture-type bits start right
                                // after.
                                if (hdr.Interlace && nal_.Bits.GetBits(1) == 1)
                                    nal_.Bits.GetBits(1);

                                int length = 0;

                                // The picture type is the count of leading 1 bits, capped at 4: a
                                // count of 2 gives type 0, 0 or 4 give type 1, and 1 or 3 give
                                // type 2. Types 0 and 1 are the anchors that Read counts B frames
                                // against.
                                while (nal_.Bits.GetBits(1) == 1)
                                {
                                    length++;
                                    if (length >= 4)
                                        break;
                                }

                                switch (length)
                                {
                                    case 2:
                                        x.PictureType = 0;
                                        break;
                                    case 0:
                                        x.PictureType = 1;
                                        break;
                                    case 4:
                                        x.PictureType = 1;
                                        break;
                                    default:
                                        x.PictureType = 2;
                                        break;
                                }
                                continue;
                            case 0x0A /*VC1EndOfSequence*/:
                                // HasEntryPoint also marks the end of sequence: the SPI step and
                                // LastFrameHasEntryPoint read it so.
                                x.HasEntryPoint = true;
                                x.EndOfSequence = true;
                                continue;
                            case 0x0F /*VC1Sequence */:
                                // A sequence header replaces hdr for the rest of this Read and is
                                // attached to the frame that holds it.
                                hdr = new SEQUENCE_LAYER(nal_);
                                x.Header = hdr;
                                continue;
                        }
                    }
                }

                /// <summary>
                /// Reads one chunk and returns its frames in file order, with more true while
                /// another sequence header follows. On UeofException it returns null with more
                /// false.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public frame_info[] Read(out bool more)
                {
                    frames = new System.Collections.Generic.List<FrameNals>();
                    more = false;
                    var result = new System.Collections.Generic.List<frame_info>();

                    try
                    {
                        System.Collections.Generic.List<nal_unit> l_nals;

                        more = ReadNalUnits(input, out l_nals);

                        var frame = new FrameNals();
                        SEQUENCE_LAYER curentHdr = null;
                        long frameSize = 0;
                        // The chunk's first unit gives the file offset of the first frame; each
                        // later frame starts where the previous frame's size ends.
                        long crtPos = l_nals[0].Position;

                        bool aux = false;
                        // every picture after the first one starts a new frame
                        for (int i = 0; i < l_nals.Count; i++)
                        {
                            // aux turns true at the first picture unit. From then on, each picture
                            // unit closes the current frame and starts a new one, while other
                            // units join the current frame. Units before the first picture, such
                            // as the sequence header, belong to the first frame, and an
                            // end-of-sequence unit joins the last frame.
                            if (l_nals[i].Type == 0xD && aux)
                            {
                                ParseFrame(ref frame, ref curentHdr, frameSize, crtPos);
                                frames.Add(frame);

                                frame = new FrameNals();
                                crtPos = crtPos + frameSize;

                                frame.Nals.Add(l_nals[i]);
                                frameSize = l_nals[i].Size;
                            }
                            else
                            {
                                frame.Nals.Add(l_nals[i]);
                                frameSize = frameSize + l_nals[i].Size;
                                if (l_nals[i].Type == 0xD)
                                {
                                    aux = true;
                                }
                            }
                        }

                        ParseFrame(ref frame, ref curentHdr, frameSize, crtPos);

                        frames.Add(frame);
                        frames[0].IsFirst = true;

                        var anchor = 0;
                        var bRec = 0;

                        for (var i = 1; i < frames.Count; i++)
                        {
                            if (frames[i].PictureType < 2)
                            {
                                frames[anchor].FollowingBFrames = bRec;
                                anchor = i;
                                bRec = 0;
                            }
                            else
                            {
                                frames[i].FollowingBFrames = -1;
                                bRec++;
                            }
                        }

                        frames[anchor].FollowingBFrames = bRec;

                        gopFieldCount = 0;

                        // Each frame takes two field units in file order. Dts is fieldBase plus 2
                        // per earlier frame, and Pts adds (FollowingBFrames + 1) * 2, so a B
                        // frame's Pts equals its Dts. For I B B P from fieldBase 0, Dts is 0, 2,
                        // 4, 6 and Pts is 6, 2, 4, 8.
                        for (var i = 0; i < frames.Count; i++)
                        {
                            var r = frames[i];

                            var fieldOffset = gopFieldCount;
                            frame_info fi = new frame_info();
                            fi.Header = r.Header;
                            fi.Size = r.Size;
                            fi.PictureType = r.PictureType;
                            fi.Position = r.Position;
                            fi.EndOfSequence = r.EndOfSequence;
                            fi.HasEntryPoint = r.HasEntryPoint;

                            gopFieldCount += 2;

                            fi.Dts = fieldBase + fieldOffset;
                            fi.Pts = fi.Dts + (r.FollowingBFrames + 1) * 2;
                            fi.BFrameCount = r.FollowingBFrames;

                            result.Add(fi);
                        }

                        // Advances the base by this GOP's fields so the next call continues the
                        // count.
                        fieldBase += gopFieldCount;

                        return result.ToArray();
                    }
                    catch (UeofException)
                    {
                        more = false;
                        return null;
                    }
                }

                /// <summary>
                /// Working record for one frame while a chunk is grouped: its units, file span,
                /// picture type and B-frame count, before they are copied into frame_info.
                /// </summary>
                private class FrameNals
                {
                    public SEQUENCE_LAYER Header;
                    public System.Collections.Generic.List<nal_unit> Nals;
                    public long Position;
                    public long Size;
                    public bool IsFirst;
                    public byte PictureType;
                    public int FollowingBFrames;
                    public bool EndOfSequence;
                    public bool HasEntryPoint;

                    [MethodImpl(MethodImplOptions.NoInlining)]
                    public FrameNals()
                    {
                        Nals = new System.Collections.Generic.List<nal_unit>();
                    }
                }
            }
        }
    }
}
