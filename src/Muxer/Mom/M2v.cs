/*
 * Scans an MPEG-2 video elementary stream one start code at a time. For each picture it writes an
 * index record holding the picture's byte span and its decode and presentation times on a 90 kHz
 * clock. It can also write a text listing of that index and a key = value summary of the stream
 * parameters. CreateMaps opens whichever outputs the options ask for, loads optional SPI data for
 * the same input and hands everything to video_sequence.Parse. Parse drives the nested header
 * classes, which all read from the one shared BitStreamReader and mostly finish by moving to the
 * next start code. The summary is written last, because it reads the counters and flags that Parse
 * leaves on the video_sequence.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


using System.Windows.Forms;

using Muxer.Utils;

namespace Muxer.Mom
{
  /// <summary>
  /// Turns one MPEG-2 elementary video stream into a binary picture map (.mpm), a text listing of
  /// it (.mpl) and a summary of sequence parameters (.mes). Which files are written depends on
  /// Options.OutputFilesOptions.
  /// </summary>
  public class M2v : MediaFile
  {
    /// <summary>
    /// Bit reader over the input file, opened in the constructor. CreateMaps also uses its FileName
    /// to name the outputs and to look for SPI data.
    /// </summary>
    protected BitStreamReader InFile;
    protected Stream TmpStream;

    /// <summary>
    /// The input is opened read-only with FileShare.Read. It stays open until Parse closes it in
    /// its finally block.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public M2v(string FileName)
      : base(FileName)
    {
      InFile = new BitStreamReader(new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read));
    }

    /// <summary>
    /// Progress is measured in mebibytes: the length shifted right by 20, so a 3 GiB file gives
    /// 3072. Parse reports inFile.Position &gt;&gt; 20 on the same scale.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int MaxProgress()
    {
      return (int)(InFile.Length >> 20);
    }

    /// <summary>
    /// Adapter handed to video_sequence.OnProgress. abort is set to false first, so parsing
    /// continues when no inherited progress callback is set.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void VideoSequenceProgress(int value, out bool abort, ErrorWarningList ewl)
    {
      abort = false;
      if (progress != null)
        progress(value, out abort, ewl);
    }

    /// <summary>
    /// Order matters here. Outputs are opened and their headers written before Parse, the outputs
    /// are closed after it, and the summary is built last from the state Parse left on vs. If Parse
    /// returns early because the callback asked to abort, the files are still closed and the
    /// summary is still written from the partial counts.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CreateMaps(Options options, bool UseMESManager, string MESManagerDir)
    {
      // Base path for all outputs. Without the MES manager, each output sits next to the input
      // with the input's full name plus a new extension.
      string FileName = InFile.FileName;

      // With the MES manager, outputs go to TempDir\XX\name, where name is what GetHashFileName
      // returns for the input and XX is its first two characters. The .mpm and .mes extensions
      // become .MOM and .MESTR1, while .mpl is unchanged.
      if (UseMESManager)
      {
        // A null directory keeps whatever TempDir the manager already holds.
        if (MESManagerDir != null)
          MESManager.MESManager.TempDir = MESManagerDir;

        string Hash = MESManager.MESManager.GetHashFileName(InFile.FileName);
        string Dir0 = Hash.Substring(0, 2);
        // CreateDirectory does nothing when the folder already exists, so repeated runs reuse it.
        Directory.CreateDirectory(MESManager.MESManager.TempDir + "\\" + Dir0);

        FileName = MESManager.MESManager.TempDir + "\\" + Dir0 + "\\" + Hash;
      }

      video_sequence vs = new video_sequence();
      // Routes Parse's progress reports through VideoSequenceProgress so that the inherited
      // callback can stop the scan.
      vs.OnProgress = VideoSequenceProgress;

      // Each writer stays null when its output is not requested. Parse checks each one for null
      // before writing to it.
      FileStream momFile = null;
      BinaryWriter momBinaryFile = null;
      FileStream momtxtFile = null;
      StreamWriter momtxtStreamFile = null;

      SpiReader spireader = null;

      if (options.OutputFilesOptions.Mom)
      {
        // FileMode.Create truncates an existing map. The 64 KiB BufferedStream batches the many
        // small per-picture writes.
        momFile = new FileStream(FileName + (UseMESManager ? ".MOM" : ".mpm"), FileMode.Create, FileAccess.Write, FileShare.Read);
        momBinaryFile = new BinaryWriter(new BufferedStream(momFile, 65536));
        // Writes a seven-character signature. BinaryWriter.Write(char) uses its default UTF-8
        // encoding, so each of these ASCII characters takes one byte.
        momBinaryFile.Write('m');
        momBinaryFile.Write('o');
        momBinaryFile.Write('m');
        momBinaryFile.Write('0');
        momBinaryFile.Write('2');
        momBinaryFile.Write('0');
        momBinaryFile.Write('0');
      }

      if (options.OutputFilesOptions.MomTxt)
      {
        momtxtFile = new FileStream(FileName + ".mpl", FileMode.Create, FileAccess.Write, FileShare.Read);
        momtxtStreamFile = new StreamWriter(new BufferedStream(momtxtFile, 65536));
        // The first line identifies the listing format. Parse then appends one line per picture
        // and a closing line.
        momtxtStreamFile.WriteLine("momtxt-1.0");
      }

      // Checks for SPI data under the input's file name and loads it when present. A null result
      // turns off the SPI time shift in Parse and writes spi_present = 0 in the summary.
      spireader = SpiReader.TestSpiExistAndLoadIfIs(InFile.FileName);

      // Parse fills the counters and flags on vs and closes InFile in its finally block. An
      // exception from Parse's SPI count check after its loop propagates out of CreateMaps.
      vs.Parse(this.InFile, momBinaryFile, momtxtStreamFile, options, spireader);

      InFile.Close();

      // Closing the BinaryWriter flushes its 64 KiB buffer and closes the streams beneath it.
      if (options.OutputFilesOptions.Mom)
      {
        momBinaryFile.Close();
        momFile.Close();
      }

      if (options.OutputFilesOptions.MomTxt)
      {
        momtxtStreamFile.Close();
        momtxtFile.Close();
      }

      // The summary must come after Parse, because every value in it is read from vs. Boolean
      // flags are written as 1 or 0.
      if (options.OutputFilesOptions.Mes)
      {
        using (StreamWriter mesfile = new StreamWriter(FileName + (UseMESManager ? ".MESTR1" : ".mes")))
        {
          mesfile.WriteLine("mesg=1.0");
          mesfile.WriteLine();
          mesfile.WriteLine("checksum_present         = 0;");
          // spi_present holds the SpiReader's Type as an integer, or 0 when no SPI data was found.
          mesfile.WriteLine("spi_present              = " + (spireader == null ? "0" : ((int)spireader.Type).ToString()));
          // closed_gop_struct is taken from is_SD. Parse clears is_SD only for 720-wide
          // progressive streams of 480 or 576 lines.
          mesfile.WriteLine("closed_gop_struct        = " + (vs.is_SD ? "1" : "0"));
          mesfile.WriteLine("stream_fixed_bitrate     = " + (vs.stream_fixed_bitrate ? "1" : "0"));
          mesfile.WriteLine("gop_count                = " + vs.gop_count);
          mesfile.WriteLine("frame_count              = " + vs.frame_count);
          mesfile.WriteLine("video_format             = " + vs.video_format.ToString());
          mesfile.WriteLine("frame_rate_code          = " + vs.frame_rate_code.ToString());
          // aspect_ratio is the code after Parse's fallback. aspect_ratio_information is the code
          // exactly as read from the stream.
          mesfile.WriteLine("aspect_ratio             = " + vs.aspect_ratio_information.ToString());
          mesfile.WriteLine("aspect_ratio_information = " + vs.stream_aspect_ratio_information.ToString());
          mesfile.WriteLine("video_format_valid       = " + (vs.has_video_format ? "1" : "0"));
          mesfile.WriteLine("frame_rate_valid         = " + (vs.frame_rate_valid ? "1" : "0"));
          mesfile.WriteLine("aspect_ratio_valid       = " + (vs.aspect_ratio_valid ? "1" : "0"));
          mesfile.WriteLine("format_frame_rate_valid  = " + (vs.fixed_frame_rate ? "1" : "0"));
          mesfile.WriteLine("horizontal_size_value    = " + vs.horizontal_size_value.ToString());
          mesfile.WriteLine("vertical_size_value      = " + vs.vertical_size_value.ToString());
          mesfile.WriteLine("progressive_sequence     = " + (vs.progressive_sequence ? "1" : "0"));
          mesfile.WriteLine("display_size_valid       = " + (vs.display_size_valid ? "1" : "0"));
          mesfile.WriteLine("variable_bitrate         = " + (vs.variable_bitrate ? "1" : "0"));
          // tc_hour is the stream duration computed from the final presentation time.
          // time_code_offset is the first run's GOP time code, printed as two-digit
          // hours:minutes:seconds:pictures.
          mesfile.WriteLine("tc_hour                  = " + TimeSpanConverter.ToString(vs.time_code));
          mesfile.WriteLine("time_code_offset         = " + vs.tc_hours.ToString("00") + ":" + vs.tc_minutes.ToString("00") + ":" + vs.tc_seconds.ToString("00") + ":" + vs.tc_pictures.ToString("00"));
          // Profile and level are printed as two hex digits, so 4 and 8 become 04 and 08.
          mesfile.WriteLine("profile                  = " + vs.profile.ToString("X2"));
          mesfile.WriteLine("level                    = " + vs.level.ToString("X2"));
          mesfile.WriteLine("has_pulldown             = " + (vs.has_pulldown ? "1" : "0"));
          mesfile.WriteLine("drop_frame_flag          = " + (vs.drop_frame_flag ? "1" : "0"));
          mesfile.WriteLine("colour_valid             = " + (vs.colour_valid ? "1" : "0"));
          mesfile.WriteLine("fixed_bitrate            = " + vs.bit_rate_value.ToString());
          mesfile.WriteLine("bit_rate_valid           = " + (vs.bit_rate_valid ? "1" : "0"));
          mesfile.WriteLine("vbv_buffer_size          = " + vs.vbv_buffer_size_value.ToString());
          mesfile.WriteLine("vbv_buffer_size_valid    = " + (vs.vbv_buffer_size_valid ? "1" : "0"));
          mesfile.WriteLine("max_gop_len              = " + vs.max_gop_size.ToString());
          mesfile.WriteLine("gop_len_valid            = " + (vs.gop_size_valid ? "1" : "0"));
          mesfile.WriteLine("max_vbvdelay             = " + vs.max_b_frames.ToString());
          mesfile.WriteLine("b_frames_valid           = " + (vs.b_frames_valid ? "1" : "0"));
          mesfile.WriteLine("last_gop_defective       = " + (vs.last_gop_defective ? "1" : "0"));
          mesfile.WriteLine("frame_rate               = " + vs.frame_rate_code.ToString());
          // max_gop_size counts pictures and is passed to WriteVideoMes doubled, after the
          // constant 0x02 and the corrected format, rate and aspect codes.
          WriteVideoMes(mesfile, 0x02, vs.video_format, vs.frame_rate_code, vs.aspect_ratio_information, vs.progressive_sequence, vs.gop_count, vs.frame_count, vs.max_gop_size * 2, vs.profile, vs.level, 0, (long)vs.bit_rate_value);
          mesfile.WriteLine();
          mesfile.Close();
        }
      }
    }

    /// <summary>
    /// Holds the whole-stream state for one parse. This covers the header copies, validity flags
    /// that start true and are cleared when a check logs a problem, running counters, and the tick
    /// rate used for time stamps. Parse is the entry point, and the private checks need
    /// video_format and frame_rate_code to be set before they run.
    /// </summary>
    private class video_sequence
    {
      /// <summary>
      /// Warnings collected since the last progress report. Each report passes the list to
      /// OnProgress and starts a new one, so each item is handed over once.
      /// </summary>
      protected ErrorWarningList ewl;

      public OnProgressDelegate OnProgress;

      /// <summary>
      /// Sequence header and extension read at the start of the stream. Parse validates them once
      /// and passes the same objects to every picture run.
      /// </summary>
      public sequence_header hdr;
      public sequence_extension hdr_ext;

      public bool is_SD = true;
      public bool stream_fixed_bitrate = true;

      // index of the first frame of the next GOP
      public long gop_first_frame = 1;
      /// <summary>
      /// frame_count counts pictures. field_count counts display fields: 2 per picture, or 3 when
      /// repeat_first_field is set. gop_count counts the picture runs read by video_sequence_loop1.
      /// </summary>
      public long frame_count;
      public long field_count;
      public long gop_count;

      /// <summary>
      /// A code from 1 to 7 that Parse picks from the picture size and progressive_sequence.
      /// has_video_format is cleared when the size matched no table entry exactly.
      /// </summary>
      public int video_format;
      public bool has_video_format = true;

      /// <summary>
      /// Forced to 1 when the stream's code is not 1-4, 6 or 7, so SetTickRate always finds a
      /// matching case.
      /// </summary>
      public int frame_rate_code;
      public bool frame_rate_valid = true;

      /// <summary>
      /// May be corrected to 2 or 3 by Parse. stream_aspect_ratio_information keeps the raw code.
      /// </summary>
      public int aspect_ratio_information;
      public bool aspect_ratio_valid = true;
      public int stream_aspect_ratio_information;

      /// <summary>
      /// Cleared when video_format and frame_rate_code are not an allowed pair.
      /// </summary>
      public bool fixed_frame_rate = true;

      /// <summary>
      /// Longest run of consecutive B pictures (coding type 3) that ended at a non-B picture. A run
      /// longer than 2 clears b_frames_valid.
      /// </summary>
      public int max_b_frames;
      public bool b_frames_valid = true;

      public bool has_pulldown;

      // largest GOP allowed for the video format
      public int max_extension_drop_frame_flag = int.MaxValue;
      /// <summary>
      /// Largest picture count of any run so far. It is compared against
      /// max_extension_drop_frame_flag, which stays int.MaxValue when the format and rate pair was
      /// rejected, so no size limit applies then.
      /// </summary>
      public int max_gop_size;
      public bool gop_size_valid = true;

      /// <summary>
      /// The 18-bit header value and the 12-bit extension are joined and then multiplied by 400.
      /// </summary>
      public long bit_rate_value;
      public bool bit_rate_valid = true;

      /// <summary>
      /// The 10-bit header value and the 8-bit extension are joined and then multiplied by 16384.
      /// </summary>
      public long vbv_buffer_size_value;
      public bool vbv_buffer_size_valid = true;

      /// <summary>
      /// Stays false until the first picture of the first run has been time-stamped. It selects the
      /// first-run branch in Parse and the one-time rounding of the first decode time.
      /// </summary>
      public bool first_gop_parsed;
      /// <summary>
      /// Set only from the first picture: true when its vbv_delay is 0xFFFF.
      /// </summary>
      public bool variable_bitrate;
      public bool drop_frame_flag;

      /// <summary>
      /// Unpacked from the 25-bit time code in the GOP header of the first run's first picture.
      /// </summary>
      public byte tc_hours;
      public byte tc_minutes;
      public byte tc_seconds;
      public byte tc_pictures;

      /// <summary>
      /// The display sizes and colour bytes come from the first run's sequence display extension.
      /// has_display_extension is cleared when that extension is absent.
      /// </summary>
      public bool has_display_extension = true;
      public int d_horisontal_size;
      public int d_vertical_size;
      public bool display_size_valid = true;

      public int horizontal_size_value;
      public int vertical_size_value;
      public bool progressive_sequence;

      public bool last_gop_defective;

      public byte colour_description;
      public byte colour_primaries;
      public byte transfer_characteristics;
      public byte matrix_coefficients;
      public bool colour_valid = true;

      /// <summary>
      /// Stream duration, derived from the final presentation time after the loop.
      /// </summary>
      public TimeSpan time_code;

      /// <summary>
      /// Ticks of a 90 kHz clock per field, kept as a numerator and denominator and set by
      /// SetTickRate. For example, 25 fps gives 45000 / 25 = 1800 ticks per field.
      /// </summary>
      private long tick_numerator;
      private long tick_denominator;

      public byte profile;
      public byte level;

      /// <summary>
      /// Display time, in fields, that every time stamp is measured from. Parse loads it from a
      /// run's first picture while it is still zero.
      /// </summary>
      private long first_pts;

      /// <summary>
      /// Uses the same mebibyte scale as M2v.MaxProgress.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public static int MaxProgress(BitStreamReader f)
      {
        return (int)(f.Length >> 20);
      }

      /// <summary>
      /// Converts frame_rate_code into a field duration in 90 kHz ticks: the frame period num/den
      /// seconds times 45000, because a frame is two fields. Code 4 gives 1001 * 45000 / 30000 =
      /// 1501.5 ticks per field, or 3003 per frame. Parse forces frame_rate_code into the six
      /// listed codes first, so both fields are always assigned.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void SetTickRate()
      {
        switch (frame_rate_code)
        {
          case 1:
            tick_numerator = 1001;
            tick_denominator = 24000;
            break;
          case 2:
            tick_numerator = 1;
            tick_denominator = 24;
            break;
          case 3:
            tick_numerator = 1;
            tick_denominator = 25;
            break;
          case 4:
            tick_numerator = 1001;
            tick_denominator = 30000;
            break;
          case 6:
            tick_numerator = 1;
            tick_denominator = 50;
            break;
          case 7:
            tick_numerator = 1001;
            tick_denominator = 60000;
            break;
        }

        // Scaling only the numerator keeps the ratio exact in longs. The division is done later,
        // in ToTimeStamp, as a double.
        tick_numerator *= 45000;
      }

      /// <summary>
      /// Converts a field position into a 90 kHz time stamp relative to first_pts, plus a fixed
      /// offset of 131070. With 1800 ticks per field and first_pts = 6, field 0 gives (0 - 6) *
      /// 1800 + 131070 = 120270 and field 6 gives 131070. The cast truncates the double product.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private ulong ToTimeStamp(long fields)
      {
        return (ulong)((fields - first_pts) * ((double)tick_numerator / (double)tick_denominator) + 131070d);
      }

      /// <summary>
      /// Checks the frame rate against what each video_format allows, and on a mismatch logs it and
      /// clears fixed_frame_rate. On a match it sets max_extension_drop_frame_flag, the run size
      /// limit that Parse applies. For example, format 2 with code 3 gives 50 and format 4 with
      /// code 4 gives 60. Formats 3 and 7 are logged for every rate, and formats outside 1-7 are
      /// not checked.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void CheckVideoFormatFrameRate(Options options)
      {
        switch (video_format)
        {
          case 1:
            if (frame_rate_code != 4)
            {
              ewl.Add(new CombinationIncorrectLogItem(
                options.M2VOptions.CombinationIncorrect.video_format_frame_rate,
                new NameValue("video_format", MediaFile.VideoFormatText(video_format)),
                new NameValue("frame_rate_code", MediaFile.FrameRateText(frame_rate_code))
              ));
              fixed_frame_rate = false;
            }
            else
              max_extension_drop_frame_flag = 60;
            break;
          case 2:
            if (frame_rate_code != 3)
            {
              ewl.Add(new CombinationIncorrectLogItem(
                options.M2VOptions.CombinationIncorrect.video_format_frame_rate,
                new NameValue("video_format", MediaFile.VideoFormatText(video_format)),
                new NameValue("frame_rate_code", MediaFile.FrameRateText(frame_rate_code))
              ));
              fixed_frame_rate = false;
            }
            else
              max_extension_drop_frame_flag = 50;
            break;
          case 3:
            ewl.Add(new CombinationIncorrectLogItem(
              options.M2VOptions.CombinationIncorrect.video_format_frame_rate,
              new NameValue("video_format", MediaFile.VideoFormatText(video_format)),
              new NameValue("frame_rate_code", MediaFile.FrameRateText(frame_rate_code))
            ));
            fixed_frame_rate = false;
            break;
          case 4:
            if (frame_rate_code != 3 && frame_rate_code != 4)
            {
              ewl.Add(new CombinationIncorrectLogItem(
                options.M2VOptions.CombinationIncorrect.video_format_frame_rate,
                new NameValue("video_format", MediaFile.VideoFormatText(video_format)),
                new NameValue("frame_rate_code", MediaFile.FrameRateText(frame_rate_code))
              ));
              fixed_frame_rate = false;
            }
            else if (frame_rate_code == 3)
              max_extension_drop_frame_flag = 50;
            else
              max_extension_drop_frame_flag = 60;
            break;
          case 5:
            if (frame_rate_code != 1 && frame_rate_code != 2 && frame_rate_code != 6 && frame_rate_code != 7)
            {
              ewl.Add(new CombinationIncorrectLogItem(
                options.M2VOptions.CombinationIncorrect.video_format_frame_rate,
                new NameValue("video_format", MediaFile.VideoFormatText(video_format)),
                new NameValue("frame_rate_code", MediaFile.FrameRateText(frame_rate_code))
              ));
              fixed_frame_rate = false;
            }
            else
              switch (frame_rate_code)
              {
                case 3:
                case 4:
                case 5:
                  break;
                case 1:
                case 2:
                  max_extension_drop_frame_flag = 24;
                  break;
                case 6:
                  max_extension_drop_frame_flag = 50;
                  break;
                case 7:
                  max_extension_drop_frame_flag = 60;
                  break;
              }
            break;
          case 6:
            if (frame_rate_code != 1 && frame_rate_code != 2)
            {
              ewl.Add(new CombinationIncorrectLogItem(
                options.M2VOptions.CombinationIncorrect.video_format_frame_rate,
                new NameValue("video_format", MediaFile.VideoFormatText(video_format)),
                new NameValue("frame_rate_code", MediaFile.FrameRateText(frame_rate_code))
              ));
              fixed_frame_rate = false;
            }
            else
              max_extension_drop_frame_flag = 24;
            break;
          case 7:
            ewl.Add(new CombinationIncorrectLogItem(
              options.M2VOptions.CombinationIncorrect.video_format_frame_rate,
              new NameValue("video_format", MediaFile.VideoFormatText(video_format)),
              new NameValue("frame_rate_code", MediaFile.FrameRateText(frame_rate_code))
            ));
            fixed_frame_rate = false;
            break;
        }
      }

      /// <summary>
      /// When the display extension carries colour data, all three colour bytes must equal one
      /// expected value: 5 for formats 2 and 7, or 1 for formats 1 and 3 to 6. Any mismatch logs
      /// the three bytes and clears colour_valid. Other formats return without a check.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void CheckColourDescription(Options options)
      {
        byte expected;

        switch (video_format)
        {
          case 1:
          case 3:
          case 4:
          case 5:
          case 6:
            expected = 1;
            break;
          case 2:
          case 7:
            expected = 5;
            break;
          default:
            return;
        }

        // When colour_description is 0 the colour bytes were never read and remain 0, so they are
        // not compared.
        if (colour_description == 1)
        {
          if (colour_primaries != expected || transfer_characteristics != expected || matrix_coefficients != expected)
          {
            ewl.Add(new CombinationIncorrectLogItem(
              options.M2VOptions.FieldValueNotCoincideWithSpecification.display_extension_parameters,
              new NameValue("video_format", MediaFile.VideoFormatText(video_format)),
              new NameValue("chroma_format_ext", 1),
              new NameValue("display_horisontal_size_ext", colour_primaries),
              new NameValue("display_vertical_size_ext", transfer_characteristics),
              new NameValue("low_delay_ext", matrix_coefficients)
            ));
            colour_valid = false;
          }
        }
      }

      /// <summary>
      /// Reads the first sequence header and extension, derives and validates the stream
      /// parameters, then loops over picture runs until the input ends. For each run it records
      /// first-run details or compares the headers, assigns display times, tracks run and B-run
      /// sizes, applies the SPI shift, and writes one map record and one listing line per picture.
      /// A closing record with the end presentation time follows the loop. Errors inside the loop
      /// are caught and logged, but the initial header reads and the SPI check after the loop sit
      /// outside the try and reach the caller.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Parse(BitStreamReader inFile, BinaryWriter out_mom, StreamWriter out_txt, Options options, SpiReader spireader)
      {
        long read_position = 0;
        // Resets the counters so that they describe only this input.
        gop_first_frame = 2;
        frame_count = 0;
        field_count = 0;
        gop_count = 0;
        long gop_number = 0;

        // Skips to the first start code. The sequence header and its extension are read straight
        // after it.
        inFile.M2vNextStartCode(); // sequence header start code

        hdr = new sequence_header(inFile);
        hdr_ext = new sequence_extension(inFile);

        // Maps the picture size to a video_format code. 720x480 gives 3 when progressive,
        // otherwise 1; 720x576 gives 7 or 2; 1280x720 gives 5; 1920x1080 gives 6 or 4. A known
        // height with another width, interlaced 1280x720, or any other height still gets a code,
        // but has_video_format is cleared and the case is logged.
        switch (hdr.vertical_size_value)
        {
          case 480:
            if (hdr.horizontal_size_value == 720)
            {
              if (hdr_ext.progressive_sequence == 1)
              {
                video_format = 3;
                is_SD = false;
              }
              else
                video_format = 1;
            }
            else
            {
              video_format = (hdr_ext.progressive_sequence == 1) ? 3 : 1;
              has_video_format = false;
              ewl.Add(
                new IndefiniteValueForFieldLogItem(
                  options.M2VOptions.IndefiniteValueForField.video_format,
                  "video_format",
                  MediaFile.VideoFormatText(video_format),
                  1,
                  new NameValue("horizontal_size_value", hdr.vertical_size_value),
                  new NameValue("vertical_size_value", hdr.horizontal_size_value),
                  new NameValue("progressive_sequence", hdr_ext.progressive_sequence)
                )
              );
            }
            break;
          case 576:
            if (hdr.horizontal_size_value == 720)
            {
              if (hdr_ext.progressive_sequence == 1)
              {
                video_format = 7;
                is_SD = false;
              }
              else
                video_format = 2;
            }
            else
            {
              video_format = (hdr_ext.progressive_sequence == 1) ? 7 : 2;
              has_video_format = false;
              ewl.Add(
                new IndefiniteValueForFieldLogItem(
                  options.M2VOptions.IndefiniteValueForField.video_format,
                  "video_format",
                  MediaFile.VideoFormatText(video_format),
                  1,
                  new NameValue("horizontal_size_value", hdr.vertical_size_value),
                  new NameValue("vertical_size_value", hdr.horizontal_size_value),
                  new NameValue("progressive_sequence", hdr_ext.progressive_sequence)
                )
              );
            }
            break;
          case 720:
            if (hdr.horizontal_size_value == 1280)
            {
              if (hdr_ext.progressive_sequence == 1)
                video_format = 5;
              else
              {
                video_format = 5;
                has_video_format = false;
                ewl.Add(
                  new IndefiniteValueForFieldLogItem(
                    options.M2VOptions.IndefiniteValueForField.video_format,
                    "video_format",
                    MediaFile.VideoFormatText(video_format),
                    1,
                    new NameValue("horizontal_size_value", hdr.vertical_size_value),
                    new NameValue("vertical_size_value", hdr.horizontal_size_value),
                    new NameValue("progressive_sequence", hdr_ext.progressive_sequence)
                  )
                );
              }
            }
            else
            {
              video_format = 5;
              has_video_format = false;
              ewl.Add(
                new IndefiniteValueForFieldLogItem(
                  options.M2VOptions.IndefiniteValueForField.video_format,
                  "video_format",
                  MediaFile.VideoFormatText(video_format),
                  1,
                  new NameValue("horizontal_size_value", hdr.vertical_size_value),
                  new NameValue("vertical_size_value", hdr.horizontal_size_value),
                  new NameValue("progressive_sequence", hdr_ext.progressive_sequence)
                )
              );
            }
            break;
          case 1080:
            if (hdr.horizontal_size_value == 1920)
              video_format = (hdr_ext.progressive_sequence == 1) ? 6 : 4;
            else
            {
              video_format = (hdr_ext.progressive_sequence == 1) ? 6 : 4;
              has_video_format = false;
              ewl.Add(
                new IndefiniteValueForFieldLogItem(
                  options.M2VOptions.IndefiniteValueForField.video_format,
                  "video_format",
                  MediaFile.VideoFormatText(video_format),
                  1,
                  new NameValue("horizontal_size_value", hdr.vertical_size_value),
                  new NameValue("vertical_size_value", hdr.horizontal_size_value),
                  new NameValue("progressive_sequence", hdr_ext.progressive_sequence)
                )
              );
            }
            break;
          default:
            video_format = (hdr_ext.progressive_sequence == 1) ? 3 : 1;
            has_video_format = false;
            ewl.Add(
              new IndefiniteValueForFieldLogItem(
                options.M2VOptions.IndefiniteValueForField.video_format,
                "video_format",
                MediaFile.VideoFormatText(video_format),
                1,
                new NameValue("horizontal_size_value", hdr.vertical_size_value),
                new NameValue("vertical_size_value", hdr.horizontal_size_value),
                new NameValue("progressive_sequence", hdr_ext.progressive_sequence)
              )
            );
            break;
        }

        frame_rate_code = hdr.frame_rate_code;
        // Codes 1-4, 6 and 7 are accepted. Anything else, including 5, is logged and replaced by 1
        // so that tick rates stay defined.
        if (frame_rate_code < 1 || frame_rate_code == 5 || frame_rate_code > 7)
        {
          ewl.Add(
            new FieldValueNotCoincideWithSpecificationEnumLogItem(
              options.M2VOptions.FieldValueNotCoincideWithSpecification.frame_rate_code,
              "frame_rate_code",
              hdr.frame_rate_code,
              1,
              1, 2, 3, 4, 6, 7
            )
          );
          frame_rate_code = 1;
          frame_rate_valid = false;
        }

        aspect_ratio_information = hdr.aspect_ratio_information;
        stream_aspect_ratio_information = hdr.aspect_ratio_information;

        // Only codes 2 and 3 are accepted. Otherwise the code defaults to 2 and becomes 3 when
        // width/height, rounded to three places, equals 16/9 rounded the same way. For example,
        // 1920x1080 gives 1.778 and selects 3, while 720x576 gives 1.25 and stays 2.
        if (aspect_ratio_information != 2 && aspect_ratio_information != 3)
        {
          ewl.Add(
            new FieldValueNotCoincideWithSpecificationEnumLogItem(
              options.M2VOptions.FieldValueNotCoincideWithSpecification.aspect_ration,
              "aspect_ratio_information",
              hdr.aspect_ratio_information,
              1,
              2, 3
            )
          );
          aspect_ratio_information = 2;
          if (Math.Round(hdr.horizontal_size_value / (double)hdr.vertical_size_value, 3) == Math.Round(4 / (double)3, 3))
            aspect_ratio_information = 2;
          if (Math.Round(hdr.horizontal_size_value / (double)hdr.vertical_size_value, 3) == Math.Round(16 / (double)9, 3))
            aspect_ratio_information = 3;
          aspect_ratio_valid = false;
        }

        // A non-zero low_delay is logged and parsing carries on.
        if (hdr_ext.low_delay != 0)
        {
          ewl.Add(
            new FieldValueNotCoincideWithSpecificationLogItem(
              options.M2VOptions.FieldValueNotCoincideWithSpecification.low_delay,
              "low_delay",
              hdr_ext.low_delay,
              0
            )
          );
        }

        // Profile is bits 4-6 and level is bits 0-3 of the indicator, so 0x48 gives profile 4 and
        // level 8.
        profile = (byte)((hdr_ext.profile_and_level_indicator >> 4) & 0x7);
        level = (byte)(hdr_ext.profile_and_level_indicator & 0x0F);

        // Accepted values are profiles 1-5 and an even level whose half is 2-5, that is, level 4,
        // 6, 8 or 10. A failing indicator is logged in hex, but the decoded values are kept.
        if (profile < 1 || profile > 5 || (level & 1) == 1 || (level >> 1) < 2 || (level >> 1) > 5)
        {
          ewl.Add(
            new FieldValueNotCoincideWithSpecificationWithOutValueLogItem(
              options.M2VOptions.FieldValueNotCoincideWithSpecification.profile_and_level_indicator,
              "profile_and_level_indicator",
              "0x" + hdr_ext.profile_and_level_indicator.ToString("X2")
            )
          );
        }

        // The 12-bit extension supplies bit 18 and up. For example, a value of 15000 with
        // extension 0 gives 400 * 15000 = 6,000,000.
        bit_rate_value = 400 * (hdr.bit_rate_value | (((long)hdr_ext.bit_rate_ext) << 18));

        if (bit_rate_value > 40000000)
        {
          bit_rate_valid = false;
          ewl.Add(
            new BigValueLogItem(
              options.M2VOptions.BigValue.bit_rate,
              "bit_rate",
              bit_rate_value,
              1,
              40000000
            )
          );
        }

        // The 8-bit extension supplies bit 10 and up. For example, a value of 112 with extension 0
        // gives 16384 * 112 = 1,835,008.
        vbv_buffer_size_value = 16384 * (hdr.vbv_buffer_size_value | (((long)hdr_ext.vbv_buffer_size_ext) << 10));

        if (vbv_buffer_size_value > 9781248)
        {
          vbv_buffer_size_valid = false;
          ewl.Add(
            new BigValueLogItem(
              options.M2VOptions.BigValue.vbv_buffer_size,
              "vbv_buffer_size",
              vbv_buffer_size_value,
              1,
              9781248
            )
          );
        }

        horizontal_size_value = hdr.horizontal_size_value;
        vertical_size_value = hdr.vertical_size_value;
        progressive_sequence = (hdr_ext.progressive_sequence == 1);

        // Runs only after video_format and frame_rate_code are final, so the run size limit
        // matches both.
        CheckVideoFormatFrameRate(options);

        // Must come before the loop, because every ToTimeStamp call uses the tick rate it sets.
        SetTickRate();

        ulong decode_ts, present_ts;
        // Highest presentation time written so far. Without SPI data, the end time is clamped
        // against it.
        ulong last_present_ts = 0;
        bool unexpected_eof = false;

        video_sequence_loop1 gop = null;

        // Copies of the header fields, taken at the end of each run and compared with hdr and
        // hdr_ext during the next run.
        byte saved_profile_and_level = 0;
        ushort saved_horizontal_size = 0;
        ushort saved_vertical_size = 0;
        byte saved_aspect_ratio = 0;
        byte saved_frame_rate_code = 0;
        uint saved_bit_rate = 0;
        ushort saved_bit_rate_ext = 0;
        ushort saved_vbv_buffer_size = 0;
        byte saved_vbv_buffer_size_ext = 0;
        byte saved_progressive_sequence = 0;

        // Counters as they stood before the current run. They are restored when the run turns out
        // to be defective.
        long saved_frame_count = 0;
        long saved_gop_count = 0;
        // apply_spi marks that the previous run ended with a sequence end code while SPI data
        // exists. spi_shift is the accumulated shift, in fields, added to every time stamp.
        // last_decode_time is the decode field of the previous run's last picture.
        bool apply_spi = false;
        long last_decode_time = 0;
        long spi_shift = 0;
        int sequence_count = 0;

        try
        {
          do
          {
            // Taken before the run constructor advances frame_count through its ref parameter.
            saved_frame_count = frame_count;
            saved_gop_count = gop_count;

            // Reads one run of pictures, up to a sequence end code or the next non-picture start
            // code. It advances read_position, frame_count and field_count by ref.
            gop = new video_sequence_loop1(
              inFile, ref read_position, ref gop_first_frame, ref frame_count, ref field_count,
              hdr, hdr_ext
            );

            gop_first_frame = frame_count + 1;
            gop_count++;

            if (gop.ends_with_sequence_end)
              sequence_count++;

            // Every 4th run yields to the UI message loop, and every 8th run also reports the read
            // position in mebibytes. A report hands over the current warnings and starts a new
            // list. An abort request ends Parse at once, without the closing record.
            if ((gop_number & 3) == 0)
            {
              if (OnProgress != null && (gop_number & 7) == 0)
              {
                bool abort;
                OnProgress((int)(inFile.Position >> 20), out abort, ewl);
                ewl = new ErrorWarningList();
                if (abort) return;
              }
              Application.DoEvents();
            }

            gop_number++;

            // Only the first run is used for the time code, the bit rate mode and the display
            // extension. Later runs go to the header comparisons instead.
            if (!first_gop_parsed)
            {
              // Time code layout: bit 24 is the drop frame flag, hours are bits 19-23, minutes
              // 13-18, seconds 6-11 and pictures 0-5; bit 12 is not read. For example, 01:02:03:04
              // packs as 1<<19 | 2<<13 | 3<<6 | 4.
              drop_frame_flag = (gop.container[0].group_of_pictures_header.time_code & 0x1000000) != 0;
              tc_hours = (byte)((gop.container[0].group_of_pictures_header.time_code >> 19) & 31);
              tc_minutes = (byte)((gop.container[0].group_of_pictures_header.time_code >> 13) & 63);
              tc_seconds = (byte)((gop.container[0].group_of_pictures_header.time_code >> 6) & 63);
              tc_pictures = (byte)(gop.container[0].group_of_pictures_header.time_code & 63);

              variable_bitrate = gop.container[0].picture_header.vbv_delay == 0xFFFF;

              extension_and_user_data sequence_ext = gop.sequence_extension_and_user_data;

              // Uses only the first display extension of the first extension block. If any level
              // is missing, has_display_extension is cleared.
              if (sequence_ext != null
                && sequence_ext.extension_data != null
                && sequence_ext.extension_data.Length != 0
                && sequence_ext.extension_data[0].sequence_display_extension != null
                && sequence_ext.extension_data[0].sequence_display_extension.Count > 0)
              {
                sequence_display_extension display = sequence_ext.extension_data[0].sequence_display_extension[0];

                d_horisontal_size = display.display_horizontal_size;
                d_vertical_size = display.display_vertical_size;
                colour_description = display.colour_description;
                colour_primaries = display.colour_primaries;
                transfer_characteristics = display.transfer_characteristics;
                matrix_coefficients = display.matrix_coefficients;

                // Display sizes must equal the coded sizes. Each difference is logged and clears
                // display_size_valid.
                if (d_vertical_size != vertical_size_value)
                {
                  ewl.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.M2VOptions.FieldValueNotCoincideWithSpecification.display_vertical_size,
                    "display_vertical_size", d_vertical_size, vertical_size_value));
                  display_size_valid = false;
                }
                if (d_horisontal_size != horizontal_size_value)
                {
                  ewl.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.M2VOptions.FieldValueNotCoincideWithSpecification.display_horisontal_size,
                    "display_horisontal_size", d_horisontal_size, horizontal_size_value));
                  display_size_valid = false;
                }

                CheckColourDescription(options);
              }
              else
                has_display_extension = false;
            }
            else
            {
              // Each header field that differs from its saved copy is logged together with the run
              // number and the earlier value.
              if (saved_profile_and_level != hdr_ext.profile_and_level_indicator)
              {
                ewl.Add(new HomogeneityErrorLogItem(options.M2VOptions.HomogeneityError.profile_and_level_indicator,
                  "profile_and_level_indicator", hdr_ext.profile_and_level_indicator,
                  (int)gop_number, saved_profile_and_level));
              }

              if (saved_horizontal_size != hdr.horizontal_size_value)
              {
                ewl.Add(new HomogeneityErrorLogItem(options.M2VOptions.HomogeneityError.horizontal_size_value,
                  "horizontal_size_value", hdr.horizontal_size_value, (int)gop_number, saved_horizontal_size));
              }

              if (saved_vertical_size != hdr.vertical_size_value)
              {
                ewl.Add(new HomogeneityErrorLogItem(options.M2VOptions.HomogeneityError.vertical_size_value,
                  "vertical_size_value", hdr.vertical_size_value, (int)gop_number, saved_vertical_size));
              }

              if (saved_aspect_ratio != hdr.aspect_ratio_information)
              {
                ewl.Add(new HomogeneityErrorLogItem(options.M2VOptions.HomogeneityError.aspect_ratio_information,
                  "aspect_ratio_information", hdr.aspect_ratio_information, (int)gop_number, saved_aspect_ratio));
              }

              if (saved_frame_rate_code != hdr.frame_rate_code)
              {
                ewl.Add(new HomogeneityErrorLogItem(options.M2VOptions.HomogeneityError.frame_rate_code,
                  "frame_rate_code", hdr.frame_rate_code, (int)gop_number, saved_frame_rate_code));
              }

              if (saved_bit_rate != hdr.bit_rate_value)
              {
                ewl.Add(new HomogeneityErrorLogItem(options.M2VOptions.HomogeneityError.bit_rate_value,
                  "bit_rate_value", hdr.bit_rate_value, (int)gop_number, saved_bit_rate));
              }

              if (saved_bit_rate_ext != hdr_ext.bit_rate_ext)
              {
                ewl.Add(new HomogeneityErrorLogItem(options.M2VOptions.HomogeneityError.bit_rate_extension,
                  "bit_rate_ext", hdr_ext.bit_rate_ext, (int)gop_number, saved_bit_rate_ext));
              }

              if (saved_vbv_buffer_size != hdr.vbv_buffer_size_value)
              {
                ewl.Add(new HomogeneityErrorLogItem(options.M2VOptions.HomogeneityError.vbv_buffer_size_value,
                  "vbv_buffer_size_value", hdr.vbv_buffer_size_value, (int)gop_number, saved_vbv_buffer_size));
              }

              if (saved_vbv_buffer_size_ext != hdr_ext.vbv_buffer_size_ext)
              {
                ewl.Add(new HomogeneityErrorLogItem(options.M2VOptions.HomogeneityError.vbv_buffer_size_extension,
                  "vbv_buffer_size_ext", hdr_ext.vbv_buffer_size_ext, (int)gop_number, saved_vbv_buffer_size_ext));
              }

              if (saved_progressive_sequence != hdr_ext.progressive_sequence)
              {
                ewl.Add(new HomogeneityErrorLogItem(options.M2VOptions.HomogeneityError.progressive_sequence,
                  "progressive_sequence", hdr_ext.progressive_sequence, (int)gop_number, saved_progressive_sequence));
              }
            }

            // Turns temporal_reference into a display time in fields. The picture at display
            // position t gets the decode time of the picture at decode index t+1, and the last
            // position gets the field count at the end of the run. For example, with I2 B0 B1 P5
            // B3 B4 decoded at fields 0, 2, 4, 6, 8 and 10, display positions 0-5 get 2, 4, 6, 8,
            // 10 and 12.
            foreach (video_sequence_loop2 picture in gop.container)
            {
              // A temporal_reference past the run's last index is logged. The next test then gives
              // it the end-of-run field count, the same as the last position.
              if (picture.picture_header.temporal_reference > gop.container.Count - 1)
              {
                ewl.Add(new IncorrectFileFormatLogItem(
                  string.Format("Неправильный temporal_reference в PTS ein №{0}.", gop_number))
                );
              }

              if (picture.picture_header.temporal_reference >= gop.container.Count - 1)
                picture.display_time = field_count;
              else
                picture.display_time = gop.container[picture.picture_header.temporal_reference + 1].decode_time;
            }

            // In the example above first_pts becomes 6, the display time of I2, so I2 gets
            // presentation stamp 131070.
            if (first_pts == 0)
              first_pts = gop.container[0].display_time;

            // Each new maximum run size above the format's limit is logged and clears
            // gop_size_valid.
            if (gop.container.Count > max_gop_size)
            {
              max_gop_size = gop.container.Count;
              if (max_gop_size > max_extension_drop_frame_flag)
              {
                ewl.Add(new BigValueLogItem(
                  options.M2VOptions.BigValue.number_of_field_in_GOP,
                  "number_of_field_in_GOP",
                  max_gop_size,
                  (int)gop_number,
                  max_extension_drop_frame_flag
                ));
                gop_size_valid = false;
              }
            }

            // Counts B pictures (coding type 3) between non-B pictures. For I B B P B B B P the
            // runs are 2 and 3, so max_b_frames becomes 3 and is logged as above 2. B pictures
            // after a run's last non-B picture are not counted.
            int b_frames = 0;
            foreach (video_sequence_loop2 picture in gop.container)
            {
              if (picture.picture_header.picture_coding_type == 3)
                b_frames++;
              else
              {
                if (b_frames > max_b_frames)
                {
                  max_b_frames = b_frames;
                  if (max_b_frames > 2)
                  {
                    ewl.Add(new BigValueLogItem(
                      options.M2VOptions.BigValue.number_of_B_frames,
                      "number_of_B_frames",
                      max_b_frames,
                      (int)gop_number,
                      2
                    ));
                    b_frames_valid = false;
                  }
                }
                b_frames = 0;
              }
            }

            // After a sequence end, the field gap between the previous run's last picture and this
            // run's first picture is replaced by twice the next SPI value. For example, with last
            // decode 100, first decode 102 and SPI value 3, spi_shift grows by 6 - 2 = 4 fields.
            // Running out of SPI entries throws an exception, which the general catch below logs.
            if (apply_spi)
            {
              if (spireader.Finish)
                throw new Exception(string.Format("Кол-во ein в SPI-файле не совпадает с кол-вом ein ({0}) в видеофайле.", spireader.Count));
              spi_shift += 2L * spireader.GetCurrentAndJumpToNext() - (gop.container[0].decode_time - last_decode_time);
            }

            foreach (video_sequence_loop2 picture in gop.container)
            {
              // decode_time counts fields from the start of the stream, and the SPI shift moves
              // the whole run in time.
              decode_ts = ToTimeStamp(picture.decode_time + spi_shift);

              // Only the very first picture's decode stamp is rounded down to even, so 122061
              // becomes 122060.
              if (!first_gop_parsed && (decode_ts & 1) == 1)
                decode_ts--;
              first_gop_parsed = true;

              last_decode_time = picture.decode_time;

              present_ts = ToTimeStamp(picture.display_time + spi_shift);

              // Keeps the highest presentation time rather than the latest one, because B pictures
              // are presented out of decode order.
              if (present_ts > last_present_ts)
                last_present_ts = present_ts;

              // Writes a 25-byte record. It holds a flag byte (bit 4 for sequence start, bit 0 for
              // reference picture), the 40-bit length as a high byte followed by the low 32 bits,
              // the 64-bit offset, the decode and presentation times as 40-bit values split the
              // same way, and a zero byte. BinaryWriter is little-endian, so 0x100000010 is stored
              // as 01, then 10 00 00 00.
              if (out_mom != null)
              {
                out_mom.Write((byte)(((picture.sequence_start ? 1 : 0) << 4) | (picture.reference_picture ? 1 : 0)));
                out_mom.Write((byte)(picture.PacketLength >> 32));
                out_mom.Write((uint)picture.PacketLength);
                out_mom.Write(picture.FileOffset);
                out_mom.Write((byte)(decode_ts >> 32));
                out_mom.Write((uint)decode_ts);
                out_mom.Write((byte)(present_ts >> 32));
                out_mom.Write((uint)present_ts);
                out_mom.Write((byte)0);
              }

              // Writes one tab-separated line per picture: the sequence start and reference flags,
              // the length, the offset, then each time stamp both as a plain number and through a
              // custom numeric format.
              if (out_txt != null)
              {
                out_txt.WriteLine(
                  ((picture.sequence_start) ? "\t1" : "\t0")
                  +
                  ((picture.reference_picture) ? "\t1" : "\t0")
                  +
                  picture.PacketLength.ToString().PadLeft(13) + "\t"
                  +
                  picture.FileOffset.ToString().PadLeft(20) + "\t"
                  +
                  decode_ts.ToString().PadLeft(13) + " = "
                  +
                  decode_ts.ToString("d02 d02 d04 d01") + " || "
                  +
                  present_ts.ToString().PadLeft(13) + " = "
                  +
                  present_ts.ToString("d02 d02 d04 d01") + "  ");
              }
            }

            // Applies to the next iteration: the next run gets an SPI shift only when this run
            // ended with a sequence end code.
            apply_spi = spireader != null && gop.ends_with_sequence_end;

            // Saved after the comparisons, so that the next run is compared against this run's
            // values.
            saved_profile_and_level = hdr_ext.profile_and_level_indicator;
            saved_horizontal_size = hdr.horizontal_size_value;
            saved_vertical_size = hdr.vertical_size_value;
            saved_aspect_ratio = hdr.aspect_ratio_information;
            saved_frame_rate_code = hdr.frame_rate_code;
            saved_bit_rate = hdr.bit_rate_value;
            saved_bit_rate_ext = hdr_ext.bit_rate_ext;
            saved_vbv_buffer_size = hdr.vbv_buffer_size_value;
            saved_vbv_buffer_size_ext = hdr_ext.vbv_buffer_size_ext;
            saved_progressive_sequence = hdr_ext.progressive_sequence;

          } while (!inFile.Eof);
        }
        catch (LastGOPDefective e)
        {
          // The incomplete GOP's pictures were already counted before the failure, so frame_count
          // and gop_count are rolled back to cover only complete GOPs.
          last_gop_defective = true;

          frame_count = saved_frame_count;
          gop_count = saved_gop_count;

          ewl.Add(
            new ExceptionLogItem(
              false,
              e
            )
          );
        }
        catch (UeofException e)
        {
          // Logged the same way as the defective-run case. unexpected_eof later pins the end time
          // to one frame after the highest presentation time whenever the computed end lies beyond
          // that point.
          unexpected_eof = true;
          ewl.Add(
            new ExceptionLogItem(
              false,
              e
            )
          );
        }
        catch (Exception e)
        {
          // Any other failure, including a shortage of SPI entries inside the loop, ends the loop
          // and is logged with its flag set to true.
          ewl.Add(
            new ExceptionLogItem(
              true,
              e
            )
          );
        }
        finally
        {
          // The input is closed whether the loop finished, failed or returned on an abort.
          inFile.Close();
        }

        // A final report, with value 0, hands over the remaining warnings. An abort here skips the
        // closing record.
        if (OnProgress != null)
        {
          bool abort;
          OnProgress(0, out abort, ewl);
          ewl = new ErrorWarningList();
          if (abort) return;
        }

        Application.DoEvents();

        // gop is null only when the first run failed before it was built, and then no closing
        // record is written.
        if (gop != null)
        {
          // The last run counts as a sequence unless it already ended with a sequence end code.
          // sequence_count is used only in the SPI mismatch message.
          if (!gop.ends_with_sequence_end)
            sequence_count++;

          // Every SPI entry must have been consumed. Leftover entries throw out of Parse, because
          // this code is outside the try.
          if (spireader != null)
          {
            if (!spireader.Finish)
              throw new Exception(string.Format("Кол-во ein видеофайла ({0}) меньше кол-ва ein в SPI-файле ({1})", spireader.Count, sequence_count));

            // Passing field_count + first_pts makes ToTimeStamp measure the total field count. For
            // example, 250 fields at 1800 ticks give 450000 + 131070 = 581070. The accumulated SPI
            // shift is added on top.
            present_ts = ToTimeStamp(field_count + first_pts + spi_shift);
          }
          else
          {
            present_ts = ToTimeStamp(field_count + first_pts);
            // One frame in 90 kHz ticks: 3600 for code 3, or 90000 * 1001 / 30000 = 3003 for code
            // 4.
            long frame_ticks = 90000L * (tick_numerator / 45000L) / tick_denominator;
            ulong expected_end = last_present_ts + (ulong)frame_ticks;
            // When the end lies beyond one frame after the highest presentation time, it is
            // clamped to that point. This happens if the excess is at most three frames plus three
            // ticks (10803 for code 3), or whenever the stream ended early.
            if (present_ts > expected_end)
            {
              if (present_ts - expected_end <= (ulong)((frame_ticks + 1L) * 3L))
                present_ts = expected_end;
              // stream ended unexpectedly: end after the last frame
              if (unexpected_eof)
                present_ts = expected_end;
            }
          }

          // Converting 90 kHz ticks to TimeSpan's 100 ns units is a factor of 1000/9. For example,
          // 581070 - 131070 = 450000 ticks gives 50,000,000 units, which is 5 seconds.
          time_code = new TimeSpan((long)((present_ts - 131070ul) * 1000ul) / 9L);

          // Closing record: flag byte 0x20, zero length, offset and decode time, with only the end
          // presentation time filled in.
          if (out_mom != null)
          {
            out_mom.Write((byte)(0x20));
            out_mom.Write((byte)(0));
            out_mom.Write((uint)0);
            out_mom.Write(0L);
            out_mom.Write((byte)(0));
            out_mom.Write((uint)0);
            out_mom.Write((byte)(present_ts >> 32));
            out_mom.Write((uint)present_ts);
            out_mom.Write((byte)(0));
          }

          // Matching closing line for the listing: zeros everywhere except the end time.
          if (out_txt != null)
          {
            out_txt.WriteLine("\t" + 0.ToString().PadLeft(13) + "\t"
                                   + 0.ToString().PadLeft(20) + "\t"
                                   + 0.ToString().PadLeft(13) + " = "
                                   + 0.ToString("d02 d02 d04 d01") + " || "
                                   + present_ts.ToString().PadLeft(13) + " = "
                                   + present_ts.ToString("d02 d02 d04 d01") + "  ");
          }
        }
      }

      /// <summary>
      /// Each instance starts with its own warning list. Parse adds to it, and every progress
      /// report replaces it.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public video_sequence()
      {
        ewl = new ErrorWarningList();
      }

      /// <summary>
      /// abort is an out parameter, so every callback must set it. ewl carries the warnings
      /// gathered since the previous call.
      /// </summary>
      public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);
    }

    /// <summary>
    /// One run of pictures: the sequence-level extension and user data, then pictures while the
    /// next start code is 0x100 (picture) or 0x1B8 (GOP header), then an optional sequence end
    /// code. If input remains, the following sequence header and extension are read as well.
    /// Several GOP headers can therefore fall into one run.
    /// </summary>
    private class video_sequence_loop1
    {
      /// <summary>
      /// Parsed with id 0, so only display and scalable extensions are collected here. Parse reads
      /// the display extension from the first run only.
      /// </summary>
      public extension_and_user_data sequence_extension_and_user_data;

      public List<video_sequence_loop2> container;

      /// <summary>
      /// Reading these moves the stream on to the next run's extension data. Parse keeps checking
      /// against the first header it read.
      /// </summary>
      public sequence_header next_sequence_header;
      public sequence_extension next_sequence_extension;

      /// <summary>
      /// Sum of the pictures' spans. These include any headers in front of each picture and a
      /// trailing sequence end code.
      /// </summary>
      public long PacketLength
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
          long value = 0;

          foreach (video_sequence_loop2 picture in container)
          {
            value += picture.PacketLength;
          }

          return value;
        }
      }

      /// <summary>
      /// Offset of the first picture's span, which starts where the previous run's data ended.
      /// </summary>
      public long FileOffset
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
          return container[0].FileOffset;
        }
      }

      /// <summary>
      /// The constructor sets this flag on the last picture when a sequence end code follows it.
      /// The do loop always adds at least one picture, so the index is valid.
      /// </summary>
      public bool ends_with_sequence_end
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
          return container[container.Count - 1].sequence_end;
        }
      }

      /// <summary>
      /// read_position marks where the next picture's span begins, which is the end of the previous
      /// span. A picture's FileOffset and PacketLength therefore cover any sequence header,
      /// extensions and GOP header in front of it. The stream's first picture starts at position 0,
      /// so its span includes the initial sequence header.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public video_sequence_loop1(
        BitStreamReader inFile,
        ref long read_position,
        ref long gop_first_frame,
        ref long frame_count,
        ref long field_count,
        sequence_header hdr,
        sequence_extension hdr_ext
      )
      {
        container = new List<video_sequence_loop2>();

        sequence_extension_and_user_data = new extension_and_user_data(inFile, 0, 0);

        // At least one picture is read. More follow while input remains and the next code is a
        // picture or GOP start.
        do
        {
          video_sequence_loop2 container_item = new video_sequence_loop2(
            inFile, read_position,
            gop_first_frame, frame_count, ref field_count,
            hdr, hdr_ext
          );
          container.Add(container_item);

          // The next picture's span starts where this picture's data ended.
          read_position = inFile.Position;
          frame_count = frame_count + 1;

        } while (!inFile.Eof && (inFile.NextBits(32) == 0x100 || inFile.NextBits(32) == 0x1B8));

        // sequence end code
        if (!inFile.Eof && inFile.NextBits(32) == 0x1B7)
        {
          // The four code bytes are added to the last picture's span and to read_position, so the
          // spans stay contiguous.
          inFile.GetBits(32);
          container[container.Count - 1].sequence_end = true;
          container[container.Count - 1].PacketLength += 4;
          read_position = read_position + 4;
        }

        if (!inFile.Eof)
        {
          next_sequence_header = new sequence_header(inFile);
          next_sequence_extension = new sequence_extension(inFile);
        }

        // The first picture is marked as the start of a sequence and as a reference picture,
        // whatever its coding type.
        if (container.Count > 0)
        {
          container[0].sequence_start = true;
          container[0].reference_picture = true;
        }
      }
    }

    private class video_sequence_loop2
    {
      public group_of_pictures_header group_of_pictures_header;
      public extension_and_user_data gop_extension_and_user_data;
      public picture_header picture_header;
      public picture_coding_extension picture_coding_extension;
      public extension_and_user_data picture_extension_and_user_data;
      public picture_data picture_data;

      public long FileOffset;
      public long PacketLength;
      public long decode_time;
      public long display_time;
      public bool sequence_start;
      public bool reference_picture;
      public bool sequence_end;
      /// <summary>
      /// Bytes from start_position to the end of the GOP header's extension and user data. It stays
      /// 0 when no GOP header precedes the picture.
      /// </summary>
      public long gop_header_length;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public video_sequence_loop2(
        BitStreamReader inFile,
        long start_position,
        long gop_first_frame,
        long frame_number,
        ref long field_count,
        sequence_header hdr,
        sequence_extension hdr_ext
      )
      {
        if (inFile.NextBits(32) == 0x1B8)
        {
          group_of_pictures_header = new group_of_pictures_header(inFile);
          gop_extension_and_user_data = new extension_and_user_data(inFile, 1, 0);
          gop_header_length = inFile.Position - start_position;
        }

        picture_header = new picture_header(inFile);
        picture_coding_extension = new picture_coding_extension(inFile);
        // The picture display extension needs the count of frame centre offsets, which depends on
        // the coding extension just read.
        picture_extension_and_user_data = new extension_and_user_data(inFile, 2, picture_coding_extension.number_of_frame_centre_offsets(hdr_ext.progressive_sequence));
        picture_data = new picture_data(
          inFile,
          hdr,
          picture_header, picture_coding_extension,
          picture_extension_and_user_data
        );

        FileOffset = start_position;
        PacketLength = inFile.Position - start_position;

        // decode_time is the field count before this picture. A picture with repeat_first_field
        // advances the count by 3, others by 2. For example, pictures with flags 0, 1, 0 get 0, 2
        // and 5, and leave the count at 7.
        decode_time = field_count;
        field_count = field_count + ((picture_coding_extension.repeat_first_field == 1) ? 3 : 2);

        // Provisional value only: Parse replaces it with a value computed from the run's decode
        // times.
        display_time = gop_first_frame + picture_header.temporal_reference;

        // Coding types 1 and 2 count as reference pictures, while type 3 does not.
        reference_picture =
          picture_header.picture_coding_type == 2
          ||
          picture_header.picture_coding_type == 1;
      }
    }

    /// <summary>
    /// Reads the sequence header fields in bit order, then up to two 64-byte quantiser matrices,
    /// each present only when its load flag is 1. A matrix that is not loaded stays zero-filled.
    /// Finishes at the next start code.
    /// </summary>
    private class sequence_header
    {
      public uint sequence_header_code;
      public ushort horizontal_size_value;
      public ushort vertical_size_value;
      public byte aspect_ratio_information;
      public byte frame_rate_code;
      public uint bit_rate_value;
      public byte marker_bit;
      public ushort vbv_buffer_size_value;
      public byte constrained_parameters_flag;
      public byte load_intra_quantiser_matrix;
      public byte[] intra_quantiser_matrix;
      public byte load_non_intra_quantiser_matrix;
      public byte[] non_intra_quantiser_matrix;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public sequence_header(BitStreamReader MainBitStream)
      {
        intra_quantiser_matrix = new byte[64];
        non_intra_quantiser_matrix = new byte[64];

        sequence_header_code = (uint)MainBitStream.GetBits(32);
        horizontal_size_value = (ushort)MainBitStream.GetBits(12);
        vertical_size_value = (ushort)MainBitStream.GetBits(12);
        aspect_ratio_information = (byte)MainBitStream.GetBits(4);
        frame_rate_code = (byte)MainBitStream.GetBits(4);
        bit_rate_value = (uint)MainBitStream.GetBits(18);
        marker_bit = (byte)MainBitStream.GetBits(1);
        vbv_buffer_size_value = (ushort)MainBitStream.GetBits(10);
        constrained_parameters_flag = (byte)MainBitStream.GetBits(1);
        load_intra_quantiser_matrix = (byte)MainBitStream.GetBits(1);
        int i;
        if (load_intra_quantiser_matrix == 1)
          for (i = 0; i < 64; i++)
            intra_quantiser_matrix[i] = (byte)MainBitStream.GetBits(8);

        load_non_intra_quantiser_matrix = (byte)MainBitStream.GetBits(1);

        if (load_non_intra_quantiser_matrix == 1)
          for (i = 0; i < 64; i++)
            non_intra_quantiser_matrix[i] = (byte)MainBitStream.GetBits(8);

        MainBitStream.M2vNextStartCode();
      }
    }

    /// <summary>
    /// Reads the extension fields in order, consuming the 32-bit start code without checking it.
    /// Parse uses the profile and level byte, progressive_sequence, the bit rate and buffer size
    /// extensions, and low_delay.
    /// </summary>
    private class sequence_extension
    {
      public uint extension_start_code;
      public byte extension_start_code_identifier;
      public byte profile_and_level_indicator;
      public byte progressive_sequence;
      public byte chroma_format;
      public byte horizontal_size_ext;
      public byte vertical_size_ext;
      public ushort bit_rate_ext;
      public byte marker_bit;
      public byte vbv_buffer_size_ext;
      public byte low_delay;
      public byte frame_rate_ext_n;
      public byte frame_rate_ext_d;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public sequence_extension(BitStreamReader MainBitStream)
      {
        extension_start_code = (uint)MainBitStream.GetBits(32);
        extension_start_code_identifier = (byte)MainBitStream.GetBits(4);
        profile_and_level_indicator = (byte)MainBitStream.GetBits(8);
        progressive_sequence = (byte)MainBitStream.GetBits(1);
        chroma_format = (byte)MainBitStream.GetBits(2);
        horizontal_size_ext = (byte)MainBitStream.GetBits(2);
        vertical_size_ext = (byte)MainBitStream.GetBits(2);
        bit_rate_ext = (ushort)MainBitStream.GetBits(12);
        marker_bit = (byte)MainBitStream.GetBits(1);
        vbv_buffer_size_ext = (byte)MainBitStream.GetBits(8);
        low_delay = (byte)MainBitStream.GetBits(1);
        frame_rate_ext_n = (byte)MainBitStream.GetBits(2);
        frame_rate_ext_d = (byte)MainBitStream.GetBits(5);
        MainBitStream.M2vNextStartCode();
      }
    }

    /// <summary>
    /// Collects extension and user data blocks after a header, until the next code is neither 0x1B5
    /// nor 0x1B2. id gives the level: 0 after the sequence extension, 1 after a GOP header, and 2
    /// after a picture coding extension. With id 1 only user data is parsed.
    /// </summary>
    private class extension_and_user_data
    {
      public extension_data[] extension_data;
      public user_data[] user_data;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public extension_and_user_data(BitStreamReader MainBitStream, byte id, byte frame_centre_offsets)
      {
        List<extension_data> extensions = new List<extension_data>();
        List<user_data> users = new List<user_data>();

        while (MainBitStream.NextBits(32) == 0x1B5 || MainBitStream.NextBits(32) == 0x1B2)
        {
          if (id != 1 && MainBitStream.NextBits(32) == 0x1B5)
            extensions.Add(new extension_data(MainBitStream, id, frame_centre_offsets));

          if (MainBitStream.NextBits(32) == 0x1B2)
            users.Add(new user_data(MainBitStream));
        }

        this.extension_data = extensions.ToArray();
        this.user_data = users.ToArray();
      }
    }

    private class extension_data
    {
      public uint extension_start_code;
      public List<sequence_display_extension> sequence_display_extension;
      public List<sequence_scalable_extension> sequence_scalable_extension;
      public List<quant_matrix_extension> quant_matrix_extension;
      public List<copyright_extension> copyright_extension;
      public List<picture_display_extension> picture_display_extension;
      public List<picture_spatial_scalable_extension> picture_spatial_scalable_extension;
      public List<picture_temporal_scalable_extension> picture_temporal_scalable_extension;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public extension_data(BitStreamReader MainBitStream, byte id, byte frame_centre_offsets)
      {
        sequence_display_extension = new List<sequence_display_extension>();
        sequence_scalable_extension = new List<sequence_scalable_extension>();
        quant_matrix_extension = new List<quant_matrix_extension>();
        copyright_extension = new List<copyright_extension>();
        picture_display_extension = new List<picture_display_extension>();
        picture_spatial_scalable_extension = new List<picture_spatial_scalable_extension>();
        picture_temporal_scalable_extension = new List<picture_temporal_scalable_extension>();

        while (MainBitStream.NextBits(32) == 0x1B5)
        {
          extension_start_code = (uint)MainBitStream.GetBits(32);

          if (id == 0)
          {
            // Each sub-parser finishes at a start code whose first four bits are zero, so the
            // later identifier tests in the same pass do not match.
            if (MainBitStream.NextBits(4) == 2) // SEQUENCE_DISPLAY_EXTENSION_ID
              sequence_display_extension.Add(new sequence_display_extension(MainBitStream));
            if (MainBitStream.NextBits(4) == 5) // SEQUENCE_SCALABLE_EXTENSION_ID
              sequence_scalable_extension.Add(new sequence_scalable_extension(MainBitStream));
          }

          if (id == 2)
          {
            if (MainBitStream.NextBits(4) == 3) // QUANT_MATRIX_EXTENSION_ID
              quant_matrix_extension.Add(new quant_matrix_extension(MainBitStream));
            if (MainBitStream.NextBits(4) == 4) // COPYRIGHT_EXTENSION_ID
              copyright_extension.Add(new copyright_extension(MainBitStream));
            if (MainBitStream.NextBits(4) == 7) // PICTURE_DISPLAY_EXTENSION_ID
              picture_display_extension.Add(new picture_display_extension(MainBitStream, frame_centre_offsets));
            if (MainBitStream.NextBits(4) == 9) // PICTURE_SPATIAL_SCALABLE_EXTENSION_ID
              picture_spatial_scalable_extension.Add(new picture_spatial_scalable_extension(MainBitStream));
            if (MainBitStream.NextBits(4) == 10) // PICTURE_TEMPORAL_SCALABLE_EXTENSION_ID
              picture_temporal_scalable_extension.Add(new picture_temporal_scalable_extension(MainBitStream));
          }
        }
      }

      private enum Ids
      {
        SEQUENCE_DISPLAY_EXTENSION_ID = 2,
        QUANT_MATRIX_EXTENSION_ID = 3,
        COPYRIGHT_EXTENSION_ID = 4,
        SEQUENCE_SCALABLE_EXTENSION_ID = 5,
        PICTURE_DISPLAY_EXTENSION_ID = 7,
        PICTURE_CODING_EXTENSION_ID = 8,
        PICTURE_SPATIAL_SCALABLE_EXTENSION_ID = 9,
        PICTURE_TEMPORAL_SCALABLE_EXTENSION_ID = 10,
      }
    }

    /// <summary>
    /// Colour bytes are present only when colour_description is 1, and otherwise stay 0. The two
    /// display sizes are 14-bit values separated by a marker bit.
    /// </summary>
    private class sequence_display_extension
    {
      public byte extension_start_code_identifier;
      public byte video_format;
      public byte colour_description;

      public byte colour_primaries;
      public byte transfer_characteristics;
      public byte matrix_coefficients;

      public ushort display_horizontal_size;
      public byte marker_bit;
      public ushort display_vertical_size;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public sequence_display_extension(BitStreamReader str)
      {
        extension_start_code_identifier = (byte)str.GetBits(4);
        video_format = (byte)str.GetBits(3);
        colour_description = (byte)str.GetBits(1);

        if (colour_description == 1)
        {
          colour_primaries = (byte)str.GetBits(8);
          transfer_characteristics = (byte)str.GetBits(8);
          matrix_coefficients = (byte)str.GetBits(8);
        }

        display_horizontal_size = (ushort)str.GetBits(14);
        marker_bit = (byte)str.GetBits(1);
        display_vertical_size = (ushort)str.GetBits(14);
        str.M2vNextStartCode();
      }
    }

    /// <summary>
    /// The fields that follow depend on scalable_mode. Spatial mode (1) reads the lower layer sizes
    /// and subsampling factors. Temporal mode (3) reads the picture mux fields, including
    /// mux_to_progressive_sequence only when picture_mux_enable is 1. Other modes read nothing
    /// more.
    /// </summary>
    private class sequence_scalable_extension
    {
      public byte extension_start_code_identifier;
      public byte scalable_mode;
      public byte layer_id;

      public ushort lower_layer_prediction_horizontal_size;
      public byte marker_bit;
      public ushort lower_layer_prediction_vertical_size;
      public byte horizontal_subsampling_factor_m;
      public byte horizontal_subsampling_factor_n;
      public byte vertical_subsampling_factor_m;
      public byte vertical_subsampling_factor_n;

      public byte picture_mux_enable;
      public byte mux_to_progressive_sequence;
      public byte picture_mux_order;
      public byte picture_mux_factor;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public sequence_scalable_extension(BitStreamReader s)
      {
        extension_start_code_identifier = (byte)s.GetBits(4);
        scalable_mode = (byte)s.GetBits(2);
        layer_id = (byte)s.GetBits(4);

        if (scalable_mode == 1) // SPATIAL_SCALABILITY
        {
          lower_layer_prediction_horizontal_size = (ushort)s.GetBits(14);
          marker_bit = (byte)s.GetBits(1);
          lower_layer_prediction_vertical_size = (ushort)s.GetBits(14);
          horizontal_subsampling_factor_m = (byte)s.GetBits(5);
          horizontal_subsampling_factor_n = (byte)s.GetBits(5);
          vertical_subsampling_factor_m = (byte)s.GetBits(5);
          vertical_subsampling_factor_n = (byte)s.GetBits(5);
        }

        if (scalable_mode == 3) // TEMPORAL_SCALABILITY
        {
          picture_mux_enable = (byte)s.GetBits(1);
          if (picture_mux_enable == 1)
            mux_to_progressive_sequence = (byte)s.GetBits(1);
          picture_mux_order = (byte)s.GetBits(3);
          picture_mux_factor = (byte)s.GetBits(3);
        }

        s.M2vNextStartCode();
      }

      private enum Ids
      {
        SPATIAL_SCALABILITY = 1, SNR_SCALABILITY = 2, TEMPORAL_SCALABILITY = 3,
      }
    }

    /// <summary>
    /// Four optional 64-entry matrices, each preceded by its load flag. A matrix that is not loaded
    /// stays zero-filled.
    /// </summary>
    private class quant_matrix_extension
    {
      public byte extension_start_code_identifier;
      public byte load_intra_quantiser_matrix;
      public byte[] intra_quantiser_matrix;
      public byte load_non_intra_quantiser_matrix;
      public byte[] non_intra_quantiser_matrix;
      public byte load_chroma_intra_quantiser_matrix;
      public byte[] chroma_intra_quantiser_matrix;
      public byte load_chroma_non_intra_quantiser_matrix;
      public byte[] chroma_non_intra_quantiser_matrix;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public quant_matrix_extension(BitStreamReader s)
      {
        intra_quantiser_matrix = new byte[64];
        non_intra_quantiser_matrix = new byte[64];
        chroma_intra_quantiser_matrix = new byte[64];
        chroma_non_intra_quantiser_matrix = new byte[64];

        extension_start_code_identifier = (byte)s.GetBits(4);
        load_intra_quantiser_matrix = (byte)s.GetBits(1);
        int n;

        if (load_intra_quantiser_matrix == 1)
          for (n = 0; n < 64; n++)
            intra_quantiser_matrix[n] = (byte)s.GetBits(8);

        load_non_intra_quantiser_matrix = (byte)s.GetBits(1);
        if (load_non_intra_quantiser_matrix == 1)
          for (n = 0; n < 64; n++)
            non_intra_quantiser_matrix[n] = (byte)s.GetBits(8);

        load_chroma_intra_quantiser_matrix = (byte)s.GetBits(1);
        if (load_chroma_intra_quantiser_matrix == 1)
          for (n = 0; n < 64; n++)
            chroma_intra_quantiser_matrix[n] = (byte)s.GetBits(8);

        load_chroma_non_intra_quantiser_matrix = (byte)s.GetBits(1);
        if (load_chroma_non_intra_quantiser_matrix == 1)
          for (n = 0; n < 64; n++)
            chroma_non_intra_quantiser_matrix[n] = (byte)s.GetBits(8);

        s.M2vNextStartCode();
      }
    }

    /// <summary>
    /// Reads the flag, the identifier and original_or_copy, skips 7 reserved bits, then reads a
    /// 64-bit number in parts of 20, 22 and 22 bits, each preceded by a skipped bit.
    /// </summary>
    private class copyright_extension
    {
      public byte extension_start_code_identifier;
      public byte copyright_flag;
      public byte copyright_identifier;
      public byte original_or_copy;
      public uint copyright_number_1;
      public uint copyright_number_2;
      public uint copyright_number_3;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public copyright_extension(BitStreamReader s)
      {
        extension_start_code_identifier = (byte)s.GetBits(4);
        copyright_flag = (byte)s.GetBits(1);
        copyright_identifier = (byte)s.GetBits(8);
        original_or_copy = (byte)s.GetBits(1);
        s.GetBits(7); // reserved
        s.GetBits(1); // marker_bit
        copyright_number_1 = (uint)s.GetBits(20);

        s.GetBits(1);
        copyright_number_2 = (uint)s.GetBits(22);

        s.GetBits(1);
        copyright_number_3 = (uint)s.GetBits(22);

        s.M2vNextStartCode();
      }
    }

    private class picture_display_extension
    {
      public byte extension_start_code_identifier;
      public ushort[] frame_centre_horizontal_offset;
      public ushort[] frame_centre_vertical_offset;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public picture_display_extension(BitStreamReader s, byte number_of_frame_centre_offsets)
      {
        extension_start_code_identifier = (byte)s.GetBits(4);
        // The count comes from number_of_frame_centre_offsets, and each offset pair is followed by
        // a marker bit. This parser ends by aligning to the next start code.
        frame_centre_horizontal_offset = new ushort[number_of_frame_centre_offsets];
        frame_centre_vertical_offset = new ushort[number_of_frame_centre_offsets];

        for (int i = 0; i < number_of_frame_centre_offsets; i++)
        {
          frame_centre_horizontal_offset[i] = (ushort)s.GetBits(16);
          s.GetBits(1);
          frame_centre_vertical_offset[i] = (ushort)s.GetBits(16);
          s.GetBits(1);
        }
        s.M2vNextStartCode();
      }
    }

    /// <summary>
    /// Fixed-layout picture spatial scalable extension. The two single bits that are skipped
    /// separate the temporal reference and the two offsets.
    /// </summary>
    private class picture_spatial_scalable_extension
    {
      public byte extension_start_code_identifier;
      public ushort lower_layer_temporal_reference;
      public ushort lower_layer_horizontal_offset;
      public ushort lower_layer_vertical_offset;
      public byte spatial_temporal_weight_code_table_index;
      public byte lower_layer_progressive_frame;
      public byte lower_layer_deinterlaced_field_select;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public picture_spatial_scalable_extension(BitStreamReader s)
      {
        extension_start_code_identifier = (byte)s.GetBits(4);
        lower_layer_temporal_reference = (ushort)s.GetBits(10);
        s.GetBits(1);
        lower_layer_horizontal_offset = (ushort)s.GetBits(15);
        s.GetBits(1);
        lower_layer_vertical_offset = (ushort)s.GetBits(15);
        spatial_temporal_weight_code_table_index = (byte)s.GetBits(2);
        lower_layer_progressive_frame = (byte)s.GetBits(1);
        lower_layer_deinterlaced_field_select = (byte)s.GetBits(1);
        s.M2vNextStartCode();
      }
    }

    /// <summary>
    /// Fixed-layout picture temporal scalable extension. One skipped bit separates the forward and
    /// backward references.
    /// </summary>
    private class picture_temporal_scalable_extension
    {
      public byte extension_start_code_identifier;
      public byte reference_select_code;
      public ushort forward_temporal_reference;
      public ushort backward_temporal_reference;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public picture_temporal_scalable_extension(BitStreamReader s)
      {
        extension_start_code_identifier = (byte)s.GetBits(4);
        reference_select_code = (byte)s.GetBits(2);
        forward_temporal_reference = (ushort)s.GetBits(10);
        s.GetBits(1);
        backward_temporal_reference = (ushort)s.GetBits(10);
        s.M2vNextStartCode();
      }
    }

    /// <summary>
    /// Collects bytes after the user data start code until the next three bytes are 0x000001, so
    /// the payload runs up to the next start code prefix.
    /// </summary>
    private class user_data
    {
      public uint user_data_start_code;
      public byte[] data;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public user_data(BitStreamReader str)
      {
        List<byte> user_data_bytes = new List<byte>();

        user_data_start_code = (uint)str.GetBits(32);

        while (str.NextBits(24) != 1)
          user_data_bytes.Add((byte)str.GetBits(8));

        data = user_data_bytes.ToArray();
        str.M2vNextStartCode();
      }
    }

    /// <summary>
    /// A 25-bit time code followed by closed_gop and broken_link. Parse unpacks the time code only
    /// for the first run.
    /// </summary>
    private class group_of_pictures_header
    {
      public uint group_start_code;
      public uint time_code;
      public byte closed_gop;
      public byte broken_link;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public group_of_pictures_header(BitStreamReader str)
      {
        group_start_code = (uint)str.GetBits(32);
        time_code = (uint)str.GetBits(25);
        closed_gop = (byte)str.GetBits(1);
        broken_link = (byte)str.GetBits(1);
        str.M2vNextStartCode();
      }
    }

    /// <summary>
    /// Forward vector fields are present for coding types 2 and 3, and backward ones for type 3
    /// only. Each extra_bit_picture of 1 is followed by a byte that is kept in
    /// extra_information_picture.
    /// </summary>
    private class picture_header
    {
      public uint picture_start_code;
      public ushort temporal_reference;
      public byte picture_coding_type;
      public ushort vbv_delay;

      public byte full_pel_forward_vector;
      public byte forward_f_code;
      public byte full_pel_backward_vector;
      public byte backward_f_code;

      public byte[] extra_information_picture;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public picture_header(BitStreamReader MainBitStream)
      {
        picture_start_code = (uint)MainBitStream.GetBits(32);
        temporal_reference = (ushort)MainBitStream.GetBits(10);
        picture_coding_type = (byte)MainBitStream.GetBits(3);
        vbv_delay = (ushort)MainBitStream.GetBits(16);

        if (picture_coding_type == 2 || picture_coding_type == 3)
        {
          full_pel_forward_vector = (byte)MainBitStream.GetBits(1);
          forward_f_code = (byte)MainBitStream.GetBits(3);
        }

        if (picture_coding_type == 3)
        {
          full_pel_backward_vector = (byte)MainBitStream.GetBits(1);
          backward_f_code = (byte)MainBitStream.GetBits(3);
        }

        List<byte> extra_information = new List<byte>();

        // extra_bit_picture
        while (MainBitStream.NextBits(1) == 1)
        {
          MainBitStream.GetBits(1);
          extra_information.Add((byte)MainBitStream.GetBits(8));
        }

        // Consumes the 0 bit that ends the extra_information_picture list.
        MainBitStream.GetBits(1);

        this.extra_information_picture = extra_information.ToArray();
        MainBitStream.M2vNextStartCode();
      }
    }

    /// <summary>
    /// Reads the picture coding extension. The five composite display fields are present only when
    /// composite_display_flag is 1.
    /// </summary>
    private class picture_coding_extension
    {
      public uint extension_start_code;
      public byte extension_start_code_identifier;
      public byte[,] f_code;
      public byte intra_dc_precision;
      public byte picture_structure;
      public byte top_field_first;
      public byte frame_pred_frame_dct;
      public byte concealment_motion_vectors;
      public byte q_scale_type;
      public byte intra_vlc_format;
      public byte alternate_scan;
      public byte repeat_first_field;
      public byte chroma_420_type;
      public byte progressive_frame;
      public byte composite_display_flag;
      public byte v_axis;
      public byte field_sequence;
      public byte sub_carrier;
      public byte burst_amplitude;
      public byte sub_carrier_phase;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public picture_coding_extension(BitStreamReader MainBitStream)
      {
        f_code = new byte[2, 2];

        extension_start_code = (uint)MainBitStream.GetBits(32);
        extension_start_code_identifier = (byte)MainBitStream.GetBits(4);
        f_code[0, 0] = (byte)MainBitStream.GetBits(4);
        f_code[0, 1] = (byte)MainBitStream.GetBits(4);
        f_code[1, 0] = (byte)MainBitStream.GetBits(4);
        f_code[1, 1] = (byte)MainBitStream.GetBits(4);
        intra_dc_precision = (byte)MainBitStream.GetBits(2);
        picture_structure = (byte)MainBitStream.GetBits(2);
        top_field_first = (byte)MainBitStream.GetBits(1);
        frame_pred_frame_dct = (byte)MainBitStream.GetBits(1);
        concealment_motion_vectors = (byte)MainBitStream.GetBits(1);
        q_scale_type = (byte)MainBitStream.GetBits(1);
        intra_vlc_format = (byte)MainBitStream.GetBits(1);
        alternate_scan = (byte)MainBitStream.GetBits(1);
        repeat_first_field = (byte)MainBitStream.GetBits(1);
        chroma_420_type = (byte)MainBitStream.GetBits(1);
        progressive_frame = (byte)MainBitStream.GetBits(1);
        composite_display_flag = (byte)MainBitStream.GetBits(1);

        if (composite_display_flag == 1)
        {
          v_axis = (byte)MainBitStream.GetBits(1);
          field_sequence = (byte)MainBitStream.GetBits(3);
          sub_carrier = (byte)MainBitStream.GetBits(1);
          burst_amplitude = (byte)MainBitStream.GetBits(7);
          sub_carrier_phase = (byte)MainBitStream.GetBits(8);
        }

        MainBitStream.M2vNextStartCode();
      }

      /// <summary>
      /// Number of frame centre offsets in the picture display extension. Progressive sequences
      /// give 1, or 2 with repeat_first_field, or 3 when top_field_first is also set. Otherwise
      /// field pictures (structure 1 or 2) give 1, and frame pictures give 3 with
      /// repeat_first_field or 2 without.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public byte number_of_frame_centre_offsets(byte progressive_sequence)
      {
        if (progressive_sequence == 1)
        {
          if (repeat_first_field == 1)
          {
            if (top_field_first == 1)
              return 3;
            return 2;
          }
          return 1;
        }

        if (picture_structure == 1 || picture_structure == 2)
          return 1;
        if (repeat_first_field == 1)
          return 3;
        return 2;
      }
    }

    /// <summary>
    /// Reads one slice, then more while the next code is a slice start code between 0x101 and
    /// 0x1AF. Macroblock data is never decoded, because each slice skips ahead to the next start
    /// code.
    /// </summary>
    private class picture_data
    {
      public slice[] slices;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public picture_data(
        BitStreamReader MainBitStream,
        sequence_header hdr,
        picture_header picture_header,
        picture_coding_extension picture_coding_extension,
        extension_and_user_data extension_and_user_data
      )
      {
        List<slice> slice_list = new List<slice>();

        do
        {
          slice_list.Add(new slice(MainBitStream, hdr, picture_header, picture_coding_extension, extension_and_user_data));

        } while (!MainBitStream.Eof && (MainBitStream.NextBits(32) >= 0x101 && MainBitStream.NextBits(32) <= 0x1AF));

        this.slices = slice_list.ToArray();

        MainBitStream.M2vNextStartCode();
      }
    }

    /// <summary>
    /// Reads only the slice header, then skips to the next start code.
    /// slice_vertical_position_extension is present for heights above 2800 lines.
    /// </summary>
    private class slice
    {
      public uint slice_start_code;
      public byte slice_vertical_position_extension;
      public byte priority_breakpoint;
      public byte quantiser_scale_code;
      public byte intra_slice_flag;
      public byte intra_slice;
      public byte[] extra_information_slice;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public slice(
          BitStreamReader MainBitStream,
          sequence_header hdr,
          picture_header picture_header,
          picture_coding_extension picture_coding_extension,
          extension_and_user_data extension_and_user_data
        )
      {
        slice_start_code = (uint)MainBitStream.GetBits(32);

        if (hdr.vertical_size_value > 2800)
          slice_vertical_position_extension = (byte)MainBitStream.GetBits(3);

        // only the first sequence scalable extension is taken into account
        foreach (extension_data data in extension_and_user_data.extension_data)
        {
          if (data.sequence_scalable_extension.Count > 0)
          {
            if (data.sequence_scalable_extension[0].scalable_mode == 0)
              priority_breakpoint = (byte)MainBitStream.GetBits(7);
            break;
          }
        }

        quantiser_scale_code = (byte)MainBitStream.GetBits(5);

        // A leading 1 bit means intra_slice_flag is set. intra_slice, 7 skipped bits and the
        // extra_information_slice bytes follow, each byte preceded by a 1 bit.
        if (MainBitStream.NextBits(1) == 1)
        {
          intra_slice_flag = (byte)MainBitStream.GetBits(1);
          intra_slice = (byte)MainBitStream.GetBits(1);
          MainBitStream.GetBits(7);

          List<byte> extra_information = new List<byte>();

          while (MainBitStream.NextBits(1) == 1)
          {
            MainBitStream.GetBits(1);
            extra_information.Add((byte)MainBitStream.GetBits(8));
          }

          this.extra_information_slice = extra_information.ToArray();
        }

        // Consumes the 0 bit that ends the extra_information_slice list.
        MainBitStream.GetBits(1);
        MainBitStream.M2vNextStartCode();
      }
    }
  }
}
