/*
 * Scans a VC-1 stream one GOP at a time, checks it against a fixed set of formats and limits, and
 * emits per-frame timing records. Work pulls GOPs from GOPsMaker. The first GOP's sequence header
 * fixes the frame rate used for timestamps and sets the video format, aspect ratio, frame-rate
 * code, profile, level, bit rate and buffer size, logging anything outside the accepted tables.
 * Each later GOP is compared with the previous GOP's header for changes. Every GOP is checked for
 * length and B-frame runs, and each frame goes to the optional MOM and text outputs with DTS and
 * PTS on a 90 kHz clock; the caller reads the public fields after Work returns.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Muxer.Mom
{
  public partial  class Vc1
  {
    private partial class video_sequence
    {
		/// <summary>
		/// Collects log items since the last progress report; Work hands it to Progress and then
		/// starts a new list, so each report carries only new items.
		/// </summary>
		protected ErrorWarningList ewl=new ErrorWarningList();

        public OnProgressDelegate Progress;
	    /// <summary>
	    /// Starts true in the constructor and is cleared only when the first header matches
	    /// progressive 720x480 or 720x576.
	    /// </summary>
	    public bool ClosedGop;
	    public bool BrokenLink;
	    public long FrameCount;
	    public long GopCount;
	    public int VideoFormat;
	    public bool VideoFormatCorrect;
	    public int FrameRate;
	    public bool FrameRateCorrect;
	    public int AspectRatio;
	    public bool AspectRatioCorrect;
	    public int Width;
	    public int Height;
	    public bool Progressive;
	    public int MaxGopLength;
	    public bool GopLengthCorrect;
	    public int MaxBFrames;
	    public bool BFramesCorrect;
	    public bool LastFrameHasEntryPoint;
	    public int AspectRatioCode;
	    public byte FrameRateNr;
	    public byte FrameRateDr;
	    public System.TimeSpan Duration;
	    public ulong BitRate;
	    public bool BitRateCorrect;
	    public ulong BufferSize;
	    public bool BufferSizeCorrect;
        /// <summary>
        /// Fr_d/Fr_n is the number of 90 kHz ticks per field unit; Fr_d already includes the factor
        /// 45000, half of 90000, because frames advance two field units each.
        /// </summary>
        private long Fr_d;
        private long Fr_n;
        private bool FrameRateNrCorrect;
        private bool FrameRateDrCorrect;
        public byte Profile;
        public byte Level;
        /// <summary>
        /// Pts of the first frame of the first GOP; every timestamp is measured from it.
        /// </summary>
        private long InitialPosition;
        private bool HeaderChecked;

        /// <summary>
        /// Converts a field index into 90 kHz ticks: the distance from InitialPosition times
        /// Fr_d/Fr_n, plus a start offset of 131070. At 25 fps (Fr_n 25000, Fr_d 1000*45000) the
        /// ratio is 1800, so index 2, one frame on, gives 3600 + 131070 = 134670. The cast
        /// truncates the double result toward zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ulong ToTimestamp(long pos)
        {
            return (ulong)((pos - InitialPosition) * (Fr_d /(double) Fr_n) + 131070.0);
        }

        /// <summary>
        /// Sums the Size of every frame in the array; a null or empty array gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private long TotalSize(frame_info[] frames)
        {
            long total = 0;
            if (frames == null)
            {
                return total;
            }

            foreach (var frame in frames)
            {
                total += frame.Size;
            }

            return total;
        }

        /// <summary>
        /// Call once per instance: it reads infile to the end and closes it in the finally block.
        /// Exceptions raised while scanning, including the SPI mismatch ones thrown here, become
        /// log items rather than reaching the caller. When a progress handler sets abort, it
        /// returns early without the end record.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Work(BufferedStream infile, BinaryWriter outmom, StreamWriter txt, Options options, string FileName, SpiReader SpiR)
		{
            // Zero-based GOP counter; log items report gopIndex + 1 as the GOP number.
            long gopIndex = 0;
            ulong dts;
			ulong pts;
			GOPsMaker gm=new GOPsMaker(infile);
			try
			{
				bool more;
				frame_info[] gop;
                // The prev* locals keep the previous GOP's header values for the homogeneity
                // checks; they are first compared on the second GOP, after the first pass has
                // filled them.
                ushort prevWidth = 0;
                ushort prevHeight = 0;
                byte prevAspectRatio = 0;
                bool prevFrameRateFlag = false;
				byte prevFrameRateNr = 0;
				byte prevFrameRateDr = 0;
                ulong prevBitRate = 0;
                ulong prevBufferSize = 0;
                bool prevInterlace = false;
                // checkSpi, lastDts and spiOffset carry SPI alignment from one GOP to the next;
                // spiOffset is added to every frame's Dts and Pts before conversion.
                bool checkSpi = false;
                long lastDts = 0;
                long spiOffset = 0;
                int sequenceCount = 0;

				do
				{
                    gop = gm.Read(out more);
					GopCount++;
					// Counts sequences closed by an end-of-sequence unit; after the loop, one more
					// is added when the last GOP lacks one.
					if(gop[gop.Length-1].EndOfSequence) {sequenceCount++;}
					
					FrameCount+=gop.Length;
					// MaxGopLength counts frames, not fields.
					if(gop.Length>MaxGopLength )
					{MaxGopLength=gop.Length;}

					SEQUENCE_LAYER header = gop[0].Header;
				
					// Only the first GOP's header is checked against the format tables; its
					// results stay the fixed reference for the rest of the scan.
					if (!HeaderChecked)
					{
						// Raw header codes kept as read, for the MES report.
						AspectRatioCode=header.AspectRatio;		FrameRateNr=header.FrameRateNr;		FrameRateDr=header.FrameRateDr;
						if(header.DisplayExtension && header.FrameRateFlag)
						{
							// With the indicator set, the rate is (FrameRateExp + 1)/32 frames per
							// second, so Fr_n is FrameRateExp + 1 and Fr_d is 32, scaled by 45000
							// below; FrameRateExp 799 gives 800/32 = 25 fps.
							if(header.FrameRateIndicator)
							{
								Fr_n=header.FrameRateExp+1;
								Fr_d=32;
							}
							else
							{
								// Table-coded rate: FrameRateNr picks the numerator and
								// FrameRateDr the divisor, so Nr 3 with Dr 2 gives 30000/1001.
								// Out-of-range codes fall back to 24000 or 1000 and are logged.
								switch(header.FrameRateNr)
								{
									case  1 : Fr_n=24000; break;
									case  2 : Fr_n=25000; break;
									case  3 : Fr_n=30000; break;
									case  4 : Fr_n=50000; break;
									case  5 : Fr_n=60000; break;
									case  6 : Fr_n=48000; break;
									case  7 : Fr_n=72000; break;
									default :
										Fr_n=24000;
										FrameRateNrCorrect=false;
										ewl.Add(new FieldValueNotCoincideWithSpecificationRangeLogItem(options.VC1Options.FieldValueNotCoincideWithSpecification.FRAMERATENR, "SEQUENCE.FRAMERATENR", header.FrameRateNr, 1, 1, 7));
										break;
								}

								switch(header.FrameRateDr)
								{
									case  1 : Fr_d=1000; break;
									case  2 : Fr_d=1001; break;
									default :
										Fr_d=1000;
										FrameRateDrCorrect=false;
										ewl.Add(new FieldValueNotCoincideWithSpecificationRangeLogItem(options.VC1Options.FieldValueNotCoincideWithSpecification.FRAMERATEDR, "SEQUENCE.FRAMERATEDR", header.FrameRateDr, 1, 1, 2));
										break;
								}
							}
						
							// Scales the denominator so that Fr_d/Fr_n gives 90 kHz ticks per
							// field unit: a frame spans two units, and 2 * 45000 = 90000.
							Fr_d*=45000;
							InitialPosition=gop[0].Pts;
						}
						else
						{
							// Without display metadata carrying a frame rate, 24 fps is assumed:
							// 45,000,000/24000 = 1875 ticks per field unit, 3750 per frame.
							Fr_n=24000;
							Fr_d=1000*45000;
							InitialPosition=gop[0].Pts;
						}

						Progressive=!header.Interlace;
						
						// Coded sizes are stored as half the pixel count minus one: 359 is 720
						// wide, 239 is 480 high and 287 is 576 high; 639 by 359 is 1280x720; 719
						// or 959 by 539 is 1440 or 1920 by 1080. Each recognised size picks a
						// format code: 1 is 720x480 interlaced, 3 is 720x480 progressive, 2 is
						// 720x576 interlaced, 7 is 720x576 progressive, 5 is 1280x720, 4 is 1080
						// interlaced and 6 is 1080 progressive. Anything else still gets a
						// fallback format and size, and the errors are logged.
						switch(header.MaxCodedWidth)
						{
							case 359:
								switch(header.MaxCodedHeight)
								{
									case 239:
										Width=720; Height=480;
										if(Progressive){VideoFormat=3; ClosedGop=false;}
										else VideoFormat=1;
										if(header.AspectRatioFlag)
										{
											switch(header.AspectRatio)
											{
												// For this size, header aspect code 3 maps to output
												// code 2 and code 5 to output code 3; the 576-line
												// branch accepts codes 2 and 4 instead.
												case 3  : AspectRatio=2;break;
												case 5  : AspectRatio=3;break;
												default : AddAspectRatioError(options, header); break;
											}
										}
										else
										{AspectRatio=3;AspectRatioCorrect=false; 
											// A missing aspect flag on 720x480 still sets the
											// fallback 3, but logs the flag itself, unlike the
											// other sizes, which log through AddAspectRatioError.
											ewl.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.VC1Options.FieldValueNotCoincideWithSpecification.ASPECT_RATIO_FLAG, "SEQUENCE.ASPECT_RATIO_FLAG does not coincide with specification", header.AspectRatioFlag, true));
										}
										break;
									case 287: 
										Width=720; Height=576;
										if(Progressive){VideoFormat=7; ClosedGop=false;}
										else VideoFormat=2;
										if(header.AspectRatioFlag)
										{
											switch(header.AspectRatio)
											{
												case 2 : AspectRatio=2;break;
												case 4 : AspectRatio=3;break;
												default : AddAspectRatioError(options, header); break;
											}
										}
										else
										{
											AddAspectRatioError(options, header);
										}
										break;
									default:
										if(Progressive) VideoFormat=3;
										else VideoFormat=1;
										Width=720; Height=480;
										AddVideoFormatError(options, header);
										AddAspectRatioError(options, header);
										break;
								}
								break;
							case 639:
								// 1280x720 is accepted only as progressive; an interlaced stream
								// or a height other than 359 keeps format 5 and that size but logs
								// both errors.
								if(header.MaxCodedHeight== 359 && Progressive)
								{
									VideoFormat=5;
									Width=1280; Height=720;
									if(header.AspectRatioFlag)
									{
										if(header.AspectRatio==1)
										{AspectRatio=3;}
										else
										{AddAspectRatioError(options, header);}
									}
									else 
									{AddAspectRatioError(options, header);}
								}
								else
								{
									VideoFormat=5;
									Width=1280; Height=720;
									AddVideoFormatError(options, header);
									AddAspectRatioError(options, header);
								}
								break;
							case 719:
								if(header.MaxCodedHeight== 539)
								{	
									if(Progressive) VideoFormat=6;
									else VideoFormat=4;
									Width=1440; Height=1080;
									if(header.AspectRatioFlag)
									{
										// 1440-wide 1080 needs the explicit aspect form: code 15
										// (0xF) with AspectWidth 3 and AspectHeight 2 read from
										// the header.
										if(header.AspectRatio==15 && header.AspectWidth==3 && header.AspectHeight==2)
										{AspectRatio=3;}
										else
										{AddAspectRatioError(options, header);}
									}
									else 
									{AddAspectRatioError(options, header);}
								}
								else
								{
									if(Progressive) VideoFormat=6;
									else VideoFormat=4;
									Width=1440; Height=1080;
									AddVideoFormatError(options, header);
									AddAspectRatioError(options, header);
								}
								break;
							case 959:
								if(header.MaxCodedHeight== 539)
								{	
									if(Progressive) VideoFormat=6;
									else VideoFormat=4;
									Width=1920; Height=1080;
									if(header.AspectRatioFlag)
									{
										if(header.AspectRatio==1)
										{AspectRatio=3;}
										else
										{AddAspectRatioError(options, header);}
									}
									else 
									{AddAspectRatioError(options, header);}
								}
								else
								{
									if(Progressive) VideoFormat=6;
									else VideoFormat=4;
									Width=1920; Height=1080;
									AddVideoFormatError(options, header);
									AddAspectRatioError(options, header);
								}
								break;
							default:
								if(Progressive) VideoFormat=3;
								else VideoFormat=1;
								Width=720; Height=480;
								AddVideoFormatError(options, header);
								AddAspectRatioError(options, header);
								break;
						}

						// The frame-rate code comes from the (FrameRateNr, FrameRateDr) pair:
						// (1,2) gives 1, (1,1) gives 2, (2,1) gives 3, (3,2) gives 4, (4,1) gives
						// 6 and (5,2) gives 7. Any other pair, the exponent form, and headers
						// without a frame rate all log an error and store the fallback code passed
						// to AddFrameRateError.
						if(header.DisplayExtension && header.FrameRateFlag && !header.FrameRateIndicator)
						{
							switch(header.FrameRateNr)
							{
								case 1 :
									switch(header.FrameRateDr)
									{
										case  1 : FrameRate=2; break;
										case  2 : FrameRate=1; break;
										default : AddFrameRateError(options, header, 2); break;
									}
									break;
								case 2 :
									if(header.FrameRateDr==1) FrameRate=3;
									else AddFrameRateError(options, header, 3);
									break;
								case 3 :
									if(header.FrameRateDr==2) FrameRate=4;
									else AddFrameRateError(options, header, 4);
									break;
								case 4 :
									if(header.FrameRateDr==1) FrameRate=6;
									else AddFrameRateError(options, header, 6);
									break;
								case 5 :
									if(header.FrameRateDr==2) FrameRate=7;
									else AddFrameRateError(options, header, 7);
									break;
								default :
									AddFrameRateError(options, header, 2);
									break;
							}
						}
						else
						{AddFrameRateError(options, header, 2);}
						
						Profile = header.Profile;
						Level = header.Level;

						// Only profile 3 passes; other values are logged but kept.
						if(Profile != 3)
						{
							ewl.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.VC1Options.FieldValueNotCoincideWithSpecification.Profile, "SEQUENCE.Profile does not coincide with specification", header.Profile, 3, 1));
						}
						
						// Level must be 2 or 3; the checks below then tie it to the format.
						if(Level != 2 && Level != 3)
						{
							ewl.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.VC1Options.FieldValueNotCoincideWithSpecification.Level, "SEQUENCE.Level does not coincide with specification", header.Level, 1, new object[] { 2, 3 }));
						}
						
						// COMPATIBILITIES VERIFICATIONS

						if (VideoFormat==4 || VideoFormat==5 || VideoFormat==6)  // 1080, 720
						{
							// Formats 4, 5 and 6 need level 3, and formats 1, 2, 3 and 7 need
							// level 2; a mismatch logs the level with the format's text.
							if (Level != 3) { ewl.Add(new CombinationIncorrectLogItem(options.VC1Options.CombinationIncorrect.level_video_format, new NameValue[] {
								new NameValue("level", Level), 
								new NameValue("video_format", MediaFile.VideoFormatText(VideoFormat)) } ) );}
						}						
						if (VideoFormat==1 || VideoFormat==2 || VideoFormat==3 || VideoFormat==7 )
						{
							if (Level != 2) { ewl.Add(new CombinationIncorrectLogItem(options.VC1Options.CombinationIncorrect.level_video_format, new NameValue[] {
								new NameValue("level", Level), 
								new NameValue("video_format", MediaFile.VideoFormatText(VideoFormat)) } ) );}
						}
						
						// Both values come from the first HRD leaky bucket or from level-based
						// defaults; BitRate also picks the limits in CheckGopLength and in the
						// B-frame check.
						header.GetBitRateAndBufferSize(out BitRate, out BufferSize);
						
						// 40,000,000 and 30,000,000 are the upper limits; equal values pass.
						if(BitRate  > 40000000)
						{BitRateCorrect=false; ewl.Add(new BigValueLogItem(options.VC1Options.BigValue.bit_rate, "bit_rate", BitRate, 1, 40000000)); }

						if(BufferSize  > 30000000)
						{BufferSizeCorrect=false; ewl.Add(new BigValueLogItem(options.VC1Options.BigValue.buffer_size, "buffer_size", BufferSize, 1, 30000000)); }

						HeaderChecked=true;
					}
					else
					{
						// Verify homogeneity of all sequence

                        if (prevWidth!= header.MaxCodedWidth)						{ewl.Add(new HomogeneityErrorLogItem(options.VC1Options.HomogeneityError.MAX_CODED_WIDTH, "SEQUENCE.MAX_CODED_WIDTH is diferent in another GroupOfFrame", header.MaxCodedWidth,(int)gopIndex+1, prevWidth));}
						if (prevHeight!= header.MaxCodedHeight)					{ewl.Add(new HomogeneityErrorLogItem(options.VC1Options.HomogeneityError.MAX_CODED_HEIGHT , "SEQUENCE.MAX_CODED_HEIGHT is diferent in another GroupOfFrame", header.MaxCodedHeight,(int)gopIndex+1, prevHeight));}
						if (prevAspectRatio != header.AspectRatio)				{ewl.Add(new HomogeneityErrorLogItem(options.VC1Options.HomogeneityError.ASPECT_RATIO , "SEQUENCE.ASPECT_RATIO is diferent in another GroupOfFrame", header.AspectRatio,(int)gopIndex+1, prevAspectRatio));}
						if (prevFrameRateFlag != header.FrameRateFlag)				{ewl.Add(new HomogeneityErrorLogItem(options.VC1Options.HomogeneityError.FRAMERATE_FLAG  , "SEQUENCE.FRAMERATE_FLAG is diferent in another GroupOfFrame", header.FrameRateFlag,(int)gopIndex+1, prevFrameRateFlag));}
						if (prevFrameRateNr != header.FrameRateNr)					{ewl.Add(new HomogeneityErrorLogItem(options.VC1Options.HomogeneityError.FRAMERATENR      , "SEQUENCE.FRAMERATENR", header.FrameRateNr,(int)gopIndex+1, prevFrameRateNr));}
						if (prevFrameRateDr != header.FrameRateDr)					{ewl.Add(new HomogeneityErrorLogItem(options.VC1Options.HomogeneityError.FRAMERATEDR      , "SEQUENCE.FRAMERATEDR", header.FrameRateDr,(int)gopIndex+1, prevFrameRateDr));}

						// Bit rate and buffer size are recomputed from this GOP's header, so a
						// change in HRD values or level is reported too.
						ulong tmp1,tmp2;
                        header.GetBitRateAndBufferSize(out tmp1, out tmp2);
						
						if (prevBitRate != tmp1)									{ewl.Add(new HomogeneityErrorLogItem(options.VC1Options.HomogeneityError.bit_rate        , "bit_rate", tmp1,(int)gopIndex+1, prevBitRate));}
						if (prevBufferSize != tmp2)									{ewl.Add(new HomogeneityErrorLogItem(options.VC1Options.HomogeneityError.buffer_size	  , "buffer_size", tmp2,(int)gopIndex+1, prevBufferSize));}
						if (prevInterlace != header.Interlace)					{ewl.Add(new HomogeneityErrorLogItem(options.VC1Options.HomogeneityError.INTERLACE		  , "SEQUENCE.INTERLACE is diferent in another GroupOfFrame", header.Interlace,(int)gopIndex+1, prevInterlace));}

					}
					
					// Analyze the field count of the GOP comparing with the limit in each profile

					CheckGopLength(options, gop, gopIndex, true);
					// The second call repeats the same checks with markIncorrect false, so it logs
					// again without touching GopLengthCorrect.
					CheckGopLength(options, gop, gopIndex, false);

					if (checkSpi)
					{
						// checkSpi is set only after a GOP ending in end-of-sequence; an SPI list
						// already used up at that point is a mismatch, and the exception is caught
						// below and logged.
						if (SpiR.Finish)
						{
                            throw new Exception(string.Format("SEQUENCE does not coincide with SPI. GOP count in SEQUENCE: {0}", SpiR.Count));
						}
						// Shifts later timestamps so the gap at this sequence boundary becomes
						// twice the SPI value instead of the actual Dts gap: with an SPI value of
						// 3 and a gap of 2 field units from the previous GOP's last frame,
						// spiOffset grows by 6 - 2 = 4.
						spiOffset += 2L * SpiR.GetCurrentAndJumpToNext() - (gop[0].Dts - lastDts);
					}

				    foreach(frame_info frame in gop ) 
					{
                        // MaxBFrames keeps the longest run of B frames after one anchor; B frames
                        // themselves carry -1, so they never raise it.
                        if (frame.BFrameCount > MaxBFrames) MaxBFrames = frame.BFrameCount;
                        
						// The B-frame limit depends on the first header's bit rate: more than 3 is
						// logged above 15,000,000, and more than 2 at or below it. Each offending
						// frame adds its own log item.
						if (BitRate>15000000 && frame.BFrameCount > 3 ||
							BitRate<=15000000 && frame.BFrameCount > 2)
						{ewl.Add(new BigValueLogItem(options.VC1Options.BigValue.number_of_B_frames, "Too much maximum consecutive B frames", MaxBFrames, (int)gopIndex+1, 3, new NameValue[] {
                            new NameValue("bit_rate", BitRate) } ) ); BFramesCorrect=false;}

						// spiOffset is added in field units before conversion, while lastDts keeps
						// the raw Dts for measuring the gap at the next boundary.
						dts=ToTimestamp(frame.Dts+spiOffset);
						lastDts=frame.Dts;

						pts = ToTimestamp(frame.Pts + spiOffset);

						if(outmom!=null)
						{
							// Each MOM record is 25 bytes. It holds a flag byte (0x10 for a GOP's
							// first frame, 0x01 for an anchor of picture type 0 or 1), the size as
							// a 40-bit value, the 8-byte file position, DTS and PTS as 40-bit
							// values, and a zero byte. Each 40-bit value is its top byte followed
							// by the low 32 bits, which BinaryWriter writes little-endian.
							outmom.Write((byte)(((frame==gop[0])?1:0)<<4 | (frame.PictureType==0 || frame.PictureType==1 ? 1:0)));
							outmom.Write((byte)(frame.Size >>32));
							outmom.Write((uint)frame.Size);
							outmom.Write(frame.Position);
							outmom.Write((byte)(dts >>32));
							outmom.Write((uint)dts);
							outmom.Write((byte)(pts >>32));
							outmom.Write((uint)pts);
							outmom.Write((byte)0);
						}
						
						// The text row repeats the record: two flag digits, padded size and
						// position, then DTS and PTS each in plain and digit-grouped form, and a
						// final 0.
						if(txt!=null)
						{txt.WriteLine(((frame==gop[0])?"1":"0") +  ((frame.PictureType==0 || frame.PictureType==1 ?"1":"0"))   + frame.Size.ToString().PadLeft(13) + "   " + frame.Position.ToString().PadLeft(20) + "   " + dts.ToString().PadLeft(13) + "  " + dts.ToString("###,###,###,###") + "   " + pts.ToString().PadLeft(13) + "  " + pts.ToString("###,###,###,###") + "   0");}
					}

					// Taken from this GOP's last frame, which has HasEntryPoint only when the GOP
					// ended with an end-of-sequence unit, so SPI alignment runs at the start of
					// the next GOP.
					checkSpi=(SpiR!=null) && gop[gop.Length-1].HasEntryPoint;

					// Stored only after this GOP's checks, so the next GOP is compared with this
					// one rather than with the first.
					prevWidth=header.MaxCodedWidth;
					prevHeight=header.MaxCodedHeight;
					prevAspectRatio=header.AspectRatio;
					prevFrameRateFlag=header.FrameRateFlag;
					prevFrameRateNr=header.FrameRateNr;
					prevFrameRateDr=header.FrameRateDr;
                    header.GetBitRateAndBufferSize(out prevBitRate, out prevBufferSize);
                    prevInterlace=header.Interlace;

					// RP2 Progress
					if(Progress!=null)
					{
						bool abort;
						// Reports whole mebibytes read, on the same scale as MaxProgress. Aborting
						// returns from inside the try, so the finally still closes infile, but no
						// end record, Duration or final report is produced.
						Progress((int)(infile.Position>>20), out abort, ewl);
						ewl=new ErrorWarningList();
						if(abort)
							return;
					}

					// Processes pending Windows messages between GOPs, since the scan runs on the
					// calling thread.
					Application.DoEvents();
					gopIndex++;
				} 
				while(more);

				// the frame presented last closes the stream
				int lastIndex=0;
				// The end time comes from the frame presented last, the one with the highest Pts
				// in the final GOP, which need not be last in file order.
				long maxPts=gop[0].Pts;
				for(int k=0; k<gop.Length; k++)
				{
                    if (gop[k].Pts > maxPts) { lastIndex = k; maxPts = gop[k].Pts; }
				}

				// Counts the trailing sequence when the stream does not close it with an
				// end-of-sequence unit.
				if(!gop[gop.Length-1].EndOfSequence) {sequenceCount++;}

				if(SpiR!=null)
				{
					// Every SPI entry must have been used; leftover entries throw, with both
					// counts in the message.
					if(!SpiR.Finish)
					{
						throw new System.Exception(string.Format("SEQUENCE does not coincide with SPI. GOP count in SPI: {0}, GOP count in SEQUENCE: {1}", SpiR.Count, sequenceCount));
					}
					// Adding 2 field units moves past the last frame's start, so the end timestamp
					// covers that frame's full duration.
					pts=ToTimestamp(gop[lastIndex].Pts + 2 + spiOffset);
				}
				else
				{
					pts=ToTimestamp(gop[lastIndex].Pts + 2);
				}

				// Removes the 131070 start offset and converts 90 kHz ticks into 100-ns TimeSpan
				// ticks, 1000/9 per tick. At 25 fps, an end 100 field units past InitialPosition
				// is 100 * 1800 = 180000 ticks, and 180000 * 1000 / 9 = 20,000,000, which is 2
				// seconds.
				Duration=new TimeSpan((long)((pts-131070)*1000)/9);

				// True only when the stream ends with an end-of-sequence unit.
				LastFrameHasEntryPoint=gop[gop.Length-1].HasEntryPoint;
				
				if(outmom!=null)
				{
					// End record in the same 25-byte layout: flag byte 32, zero size, position and
					// DTS, and only the end PTS filled in.
					outmom.Write((byte)32);
					outmom.Write((byte)0);
					outmom.Write((uint)0);
					outmom.Write((long)0);
					outmom.Write((byte)0);
					outmom.Write((uint)0);
					outmom.Write((byte)(pts >>32));
					outmom.Write((uint)pts);
					outmom.Write((byte)0);
				}
				
				// Text end row, marked "zzz", with zeros and the end PTS.
				if(txt!=null)
				{txt.WriteLine("zzz" + (0).ToString().PadLeft(13) + "   " + (0).ToString().PadLeft(20) + "   " + (0).ToString().PadLeft(13) + "  " + (0).ToString("###,###,###,###") + "   " + pts.ToString().PadLeft(13) + "  " + pts.ToString("###,###,###,###") + "   0");}
			}
			catch(UeofException exc)
			{
				// Both catch blocks turn the failure into a log item, with false as the first
				// argument for UeofException and true for anything else. The scan stops, and the
				// fields keep whatever was set so far.
				ewl.Add(new ExceptionLogItem(false, exc));
			}
			catch(Exception exc)
			{
				ewl.Add(new ExceptionLogItem(true, exc));
			}
			finally
			{
				// Closes the input on every path, including abort and exceptions.
				infile.Close();
		    }
		

			// RP2 Progress
			if(Progress!=null)
			{
				bool abort;
				// The final report, with value 0, hands over the items logged since the last GOP,
				// including any exception item.
				Progress(0, out abort, ewl);
				ewl=new ErrorWarningList();
				if(abort)
					return;
			}

			Application.DoEvents();
		}

        /// <summary>
        /// All correctness flags, along with ClosedGop and BrokenLink, start true; the checks in
        /// Work only ever set flags to false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public video_sequence()
        {
            ClosedGop = true;
            BrokenLink = true;
            VideoFormatCorrect = true;
            FrameRateCorrect = true;
            AspectRatioCorrect = true;
            GopLengthCorrect = true;
            BFramesCorrect = true;
            BitRateCorrect = true;
            BufferSizeCorrect = true;
            FrameRateNrCorrect = true;
            FrameRateDrCorrect = true;
        }

        /// <summary>
        /// Stores the fallback aspect code 3, clears AspectRatioCorrect, and logs the coded width,
        /// height and header aspect code.
        /// </summary>
        private void AddAspectRatioError(Options options, SEQUENCE_LAYER header)
        {
            AspectRatio=3;
            AspectRatioCorrect=false;
            ewl.Add(new IndefiniteValueForFieldLogItem(options.VC1Options.FieldValueNotCoincideWithSpecification.ASPECT_RATIO, "SEQUENCE.ASPECT_RATIO does not coincide with specification Range 1-3", MediaFile.AspectRatioText(AspectRatio), 1,
                new NameValue[] {
                    new NameValue("NP.PixelX", header.MaxCodedWidth),
                    new NameValue("NP.PixelY", header.MaxCodedHeight),
                    new NameValue("NP.PixelAspectRatio", header.AspectRatio) } ));
        }

        /// <summary>
        /// Logs the VideoFormat the caller has already set as its fallback, together with the coded
        /// size and interlace flag, so callers must set VideoFormat first.
        /// </summary>
        private void AddVideoFormatError(Options options, SEQUENCE_LAYER header)
        {
            VideoFormatCorrect=false;
            ewl.Add(new IndefiniteValueForFieldLogItem(options.VC1Options.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(VideoFormat), 1,
                new NameValue[] {
                    new NameValue("NP.PixelX", header.MaxCodedWidth),
                    new NameValue("NP.PixelY", header.MaxCodedHeight),
                    new NameValue("NP.Interlace", header.Interlace) } ));
        }

        /// <summary>
        /// Stores the caller's fallback frame-rate code before logging it with the header's Nr and
        /// Dr codes.
        /// </summary>
        private void AddFrameRateError(Options options, SEQUENCE_LAYER header, int frameRate)
        {
            FrameRate=frameRate;
            FrameRateCorrect=false;
            ewl.Add(new IndefiniteValueForFieldLogItem(options.VC1Options.IndefiniteValueForField.frame_rate, "frame_rate", MediaFile.FrameRateText(FrameRate), 1,
                new NameValue[] {
                    new NameValue("NP.PixelX", header.FrameRateNr),
                    new NameValue("PH.FrameRateDr", header.FrameRateDr) } ));
        }

        /// <summary>
        /// Compares the GOP's frame count with the limit; a count equal to the limit passes.
        /// </summary>
        private void GopTooLong(Options options, frame_info[] gop, long gopIndex, int limit, bool markIncorrect)
        {
            if(gop.Length > limit)
            {
                ewl.Add(new BigValueLogItem(options.VC1Options.BigValue.number_of_field_in_GOP, "SEQUENCE.count of field in GOP is very big", gop.Length, (int)gopIndex+1, limit,
                    new NameValue[] {
                        new NameValue("video_format", MediaFile.VideoFormatText(VideoFormat)),
                        new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)),
                        new NameValue("bit_rate", BitRate) } ));
                if(markIncorrect) GopLengthCorrect=false;
            }
        }

        private void FrameRateNotCompatible(Options options, bool markIncorrect)
        {
            ewl.Add(new CombinationIncorrectLogItem(options.VC1Options.CombinationIncorrect.video_format_frame_rate, new NameValue[] {
                new NameValue("video_format", MediaFile.VideoFormatText(VideoFormat)),
                new NameValue("frame_rate", MediaFile.FrameRateText(FrameRate)) } ));
            if(markIncorrect) GopLengthCorrect=false;
        }

        /// <summary>
        /// Picks the GOP length limit from the format, the frame-rate code and the bit rate; limits
        /// at or below 15,000,000 are double those above it. For example, format 4 at code 3 allows
        /// 50 frames above that rate and 100 at or below it. Formats 3 and 7 have no case and are
        /// never checked, and a format with an unlisted frame rate logs an incompatible combination
        /// instead of a length check.
        /// </summary>
        private void CheckGopLength(Options options, frame_info[] gop, long gopIndex, bool markIncorrect)
        {
            if (BitRate>15000000)
            {
                switch(VideoFormat)
                {
                    case 1:
                        if(FrameRate==4) GopTooLong(options, gop, gopIndex, 60, markIncorrect);
                        else FrameRateNotCompatible(options, markIncorrect);
                        break;
                    case 2:
                        if(FrameRate==3) GopTooLong(options, gop, gopIndex, 50, markIncorrect);
                        else FrameRateNotCompatible(options, markIncorrect);
                        break;
                    case 4:
                        switch(FrameRate)
                        {
                            case 3: GopTooLong(options, gop, gopIndex, 50, markIncorrect); break;
                            case 4: GopTooLong(options, gop, gopIndex, 60, markIncorrect); break;
                            default: FrameRateNotCompatible(options, markIncorrect); break;
                        }
                        break;
                    case 6:
                        switch(FrameRate)
                        {
                            case 1:
                            case 2: GopTooLong(options, gop, gopIndex, 24, markIncorrect); break;
                            default: FrameRateNotCompatible(options, markIncorrect); break;
                        }
                        break;
                    case 5:
                        switch(FrameRate)
                        {
                            case 7: GopTooLong(options, gop, gopIndex, 60, markIncorrect); break;
                            case 6: GopTooLong(options, gop, gopIndex, 50, markIncorrect); break;
                            case 1:
                            case 2: GopTooLong(options, gop, gopIndex, 24, markIncorrect); break;
                            default: FrameRateNotCompatible(options, markIncorrect); break;
                        }
                        break;
                }
            }
            else
            {
                switch(VideoFormat)
                {
                    case 1:
                        if(FrameRate==4) GopTooLong(options, gop, gopIndex, 120, markIncorrect);
                        else FrameRateNotCompatible(options, markIncorrect);
                        break;
                    case 2:
                        if(FrameRate==3) GopTooLong(options, gop, gopIndex, 100, markIncorrect);
                        else FrameRateNotCompatible(options, markIncorrect);
                        break;
                    case 4:
                        switch(FrameRate)
                        {
                            case 3: GopTooLong(options, gop, gopIndex, 100, markIncorrect); break;
                            case 4: GopTooLong(options, gop, gopIndex, 120, markIncorrect); break;
                            default: FrameRateNotCompatible(options, markIncorrect); break;
                        }
                        break;
                    case 6:
                        switch(FrameRate)
                        {
                            case 1:
                            case 2: GopTooLong(options, gop, gopIndex, 48, markIncorrect); break;
                            default: FrameRateNotCompatible(options, markIncorrect); break;
                        }
                        break;
                    case 5:
                        switch(FrameRate)
                        {
                            case 7: GopTooLong(options, gop, gopIndex, 120, markIncorrect); break;
                            case 6: GopTooLong(options, gop, gopIndex, 100, markIncorrect); break;
                            case 1:
                            case 2: GopTooLong(options, gop, gopIndex, 48, markIncorrect); break;
                            default: FrameRateNotCompatible(options, markIncorrect); break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Progress callback: value in mebibytes, abort set by the handler, and the log items since
        /// the last call.
        /// </summary>
        public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);
    }
  }
}
