/*
 * Parses the per-stream records of a clip from a big reader into typed stream objects.
 * ReadStreamInfo reads a 4-byte header holding the PID, a length byte that must be nonzero, and
 * the coding. The resulting StreamInfo is passed to the Parse method of the audio, video, text, PG
 * or IG class. Each Parse builds the object, whose base constructor stores the PID and coding, and
 * then its Read consumes a 20-byte attribute block using the shared ReadLanguage and ReadLabel
 * helpers. Callers test each stream against UHD rules through the virtual RequiresUhd and
 * NotAllowedInUhd, which both default to false.
 */
using StringResources = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9;

namespace BlbObjects
{
  // Audio stream ///////////////////////////////////////////////////////////
  internal class BlbClipAudioStream : BlbClipStream
  {
    /// <summary>
    /// Taken from the high nibble of the first attribute byte, while rate comes from the low
    /// nibble.
    /// </summary>
    private Blb.AudioFormat format;
    private Blb.AudioRate rate;

    /// <summary>
    /// Only these two codings are rejected, so any other audio coding passes the UHD check.
    /// </summary>
    protected internal override bool NotAllowedInUhd()
    {
      return GetCoding() == Blb.StreamCoding.DolbyDigitalPlus2
        || GetCoding() == Blb.StreamCoding.DTSHD2;
    }

    internal Blb.AudioFormat GetFormat() { return format; }

    void SetFormat(Blb.AudioFormat value) { format = value; }

    internal Blb.AudioRate GetRate() { return rate; }

    void SetRate(Blb.AudioRate value) { rate = value; }

    BlbClipAudioStream(StreamInfo info) : base(info)
    {
    }

    /// <summary>
    /// Consumes 1 + 3 + 12 + 4 = 20 bytes, matching the Fill request. For example, a first byte of
    /// 0x31 gives format 3 and rate 1.
    /// </summary>
    BlbClipAudioStream Read(TelleRia.IBigReader reader, int itemIndex, int streamIndex)
    {
      reader.Fill(20);
      byte value = reader.ReadByte();
      SetFormat((Blb.AudioFormat)((value >> 4) & 0b1111));
      SetRate((Blb.AudioRate)(value & 0b1111));
      ReadLanguage(reader); // 3bytes
      ReadLabel(reader); // 12bytes
      reader.ReadByte(); // reserved
      reader.ReadByte(); // reserved
      reader.ReadByte(); // reserved
      reader.ReadByte(); // reserved

      return this; // Final 32bit unuse
    }

    /// <summary>
    /// The constructor is private, so this is the way to get an audio stream; it builds the object
    /// and reads its block in one step.
    /// </summary>
    internal static BlbClipAudioStream Parse(TelleRia.IBigReader reader, StreamInfo info, int itemIndex, int streamIndex)
    {
      return new BlbClipAudioStream(info).Read(reader, itemIndex, streamIndex);
    }
  }

  // PG/IG stream //////////////////////////////////////////////////////////
  internal class BlbClipPGIGStream : BlbClipStream
  {
    internal BlbClipPGIGStream(StreamInfo info)
      : base(info)
    {
    }

    /// <summary>
    /// The layout differs from audio: language comes first, then one reserved byte, then the label.
    /// That totals 3 + 1 + 12 + 4 = 20 bytes.
    /// </summary>
    protected BlbClipPGIGStream Read(TelleRia.IBigReader reader, int itemIndex, int streamIndex)
    {
      reader.Fill(20);
      ReadLanguage(reader); // 3bytes
      reader.ReadByte(); // reserved
      ReadLabel(reader); // 12bytes
      reader.ReadByte(); // reserved
      reader.ReadByte(); // reserved
      reader.ReadByte(); // reserved
      reader.ReadByte(); // reserved
      return this; // Final 32bit unuse
    }
  }

  // PG stream //////////////////////////////////////////////////////////
  internal class BlbClipPGStream : BlbClipPGIGStream
  {
    private BlbClipPGStream(StreamInfo info)
      : base(info)
    {
    }

    internal static BlbClipPGStream Parse(TelleRia.IBigReader reader, StreamInfo info, int itemIndex, int streamIndex)
    {
      // Read returns the object typed as the shared base, and the as-cast gives back the same PG
      // instance created here.
      return new BlbClipPGStream(info).Read(reader, itemIndex, streamIndex) as BlbClipPGStream;
    }
  }

  // IG stream //////////////////////////////////////////////////////////
  internal class BlbClipIGStream : BlbClipPGIGStream
  {
    private BlbClipIGStream(StreamInfo info)
      : base(info)
    {
    }

    internal static BlbClipIGStream Parse(TelleRia.IBigReader reader, StreamInfo info, int itemIndex, int streamIndex)
    {
      // Same as the PG path; only the concrete type differs, since both share the PG/IG layout.
      return new BlbClipIGStream(info).Read(reader, itemIndex, streamIndex) as BlbClipIGStream;
    }
  }

  // Base stream ///////////////////////////////////////////////////////////
  internal class BlbClipStream
  {
    /// <summary>
    /// Carries the header fields from ReadStreamInfo to the stream constructors, which copy them
    /// into pid and coding.
    /// </summary>
    internal struct StreamInfo
    {
      internal uint Pid;
      internal Blb.StreamCoding Coding;
    };
    uint pid;
    Blb.StreamCoding coding;
    string language;
    string label;

    //Properties////////////////////////
    protected internal uint GetPid() { return pid; }
    protected void SetPid(uint value) { pid = value; }

    protected internal Blb.StreamCoding GetCoding() { return coding; }
    protected void SetCoding(Blb.StreamCoding value) { coding = value; }

    protected internal string GetLanguage() { return language; }
    protected void SetLanguage(string value) { language = value; }

    protected internal string GetLabel() { return label; }
    protected void SetLabel(string value) { label = value; }

    //VirtualFunction//////////////////
    protected internal virtual bool RequiresUhd() { return false; }

    /// <summary>
    /// Base default; the audio, text and video classes override it, while the PG and IG classes
    /// keep false.
    /// </summary>
    protected internal virtual bool NotAllowedInUhd() { return false; }

    /// <summary>
    /// Type tests, so callers can tell the kind of stream without casting.
    /// </summary>
    internal bool IsVideoStream() { return this is BlbClipVideoStream; }

    internal bool IsAudioStream() { return this is BlbClipAudioStream; }

    internal BlbClipStream(StreamInfo info)
    {
      SetPid(info.Pid);
      SetCoding(info.Coding);
    }

    /// <summary>
    /// Reads 2 + 1 + 1 = 4 bytes, matching Fill(4). The length byte is only checked for zero and is
    /// otherwise discarded.
    /// </summary>
    internal static StreamInfo ReadStreamInfo(TelleRia.IBigReader reader, int itemIndex, int streamIndex)
    {
      StreamInfo info;

      reader.Fill(4); // 4 bytes
      info.Pid = reader.ReadUInt16();

      byte length = reader.ReadByte(); // 1 byte
      info.Coding = (Blb.StreamCoding)reader.ReadByte();

      // A zero length aborts with the item and stream indices as message arguments, and no
      // StreamInfo is returned.
      if (length == 0b00000000)
      {
        throw new BriveVel.ReportableException(StringResources.GXRNFAoi8iN(118668), itemIndex.ToString(), streamIndex.ToString(), null);
      }
      return info;
    }

    /// <summary>
    /// Always reads all 12 bytes. Zero bytes are skipped wherever they appear instead of ending the
    /// label, so 'A', 0, 'B' gives "AB" and twelve zeros give an empty label. Any other byte
    /// outside 0x20 to 0x7E throws, leaving the label partly built.
    /// </summary>
    protected void ReadLabel(TelleRia.IBigReader reader)
    {
      SetLabel("");
      for (int index = 0; index < 12; ++index)
      {
        char character = (char)reader.ReadByte();
        if (character != 0x00)
        {
          if (character < ' ' || 0x7F <= character)
          {
            throw new BriveVel.ReportableException(StringResources.GXRNFAoi8iN(118714), null, null, null);
          }
          SetLabel(GetLabel() + character.ToString());
        }
      }
    }

    /// <summary>
    /// Reads exactly 3 bytes, each of which must be in 0x20 to 0x7E. Unlike ReadLabel, a zero byte
    /// is not skipped here and throws.
    /// </summary>
    protected void ReadLanguage(TelleRia.IBigReader reader)
    {
      SetLanguage("");
      for (int index = 0; index < 3; ++index)
      {
        char character = (char)reader.ReadByte();
        if (character < ' ' || 0x7F <= character)
        {
          throw new BriveVel.ReportableException(StringResources.GXRNFAoi8iN(118760), null, null, null);
        }
        SetLanguage(GetLanguage() + character.ToString());
      }
    }
  }

  // Text stream /////////////////////////////////////////////////////////
  internal class BlbClipTextStream : BlbClipStream
  {
    Blb.TextCharacterCode characterCode;

    /// <summary>
    /// Text streams are rejected in UHD whatever their character code.
    /// </summary>
    protected internal override bool NotAllowedInUhd()
    {
      return true;
    }

    internal Blb.TextCharacterCode GetCharacterCode() { return characterCode; }

    void SetCharacterCode(Blb.TextCharacterCode value) { characterCode = value; }

    BlbClipTextStream(StreamInfo info) : base(info)
    {
    }

    /// <summary>
    /// The character code byte comes before the language: 1 + 3 + 12 + 4 = 20 bytes.
    /// </summary>
    BlbClipTextStream Read(TelleRia.IBigReader reader, int itemIndex, int streamIndex)
    {
      reader.Fill(20);
      SetCharacterCode((Blb.TextCharacterCode)reader.ReadByte());
      ReadLanguage(reader); // 3bytes
      ReadLabel(reader); // 12bytes
      reader.ReadByte(); // reserved
      reader.ReadByte(); // reserved
      reader.ReadByte(); // reserved
      reader.ReadByte(); // reserved

      return this; // final 32 bit unuse
    }

    internal static BlbClipTextStream Parse(TelleRia.IBigReader reader, StreamInfo info, int itemIndex, int streamIndex)
    {
      return new BlbClipTextStream(info).Read(reader, itemIndex, streamIndex);
    }
  }

  // Video stream ///////////////////////////////////////////////////////
  internal class BlbClipVideoStream : BlbClipStream
  {
    Blb.VideoFormat format;
    Blb.VideoRate rate;
    Blb.VideoAspect aspect;
    /// <summary>
    /// Together with dynamicRange and colorSpace, this is filled from the third attribute byte only
    /// for HEVC; for other codings Read sets fixed defaults.
    /// </summary>
    bool rangeFlag;
    Blb.DynamicRange dynamicRange;
    uint colorSpace;
    bool aspectFlag;

    /// <summary>
    /// Any one of the three conditions is enough, so the order of the checks does not change the
    /// result.
    /// </summary>
    protected internal override bool RequiresUhd()
    {
      if (GetCoding() == Blb.StreamCoding.HEVC)
      {
        return true;
      }
      if (GetFormat() == Blb.VideoFormat.P2160)
      {
        return true;
      }
      if (GetRate() == Blb.VideoRate.Fps60)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// This is independent of RequiresUhd, so a stream can return true for both; for example, HEVC
    /// at I1080.
    /// </summary>
    protected internal override bool NotAllowedInUhd()
    {
      if (GetCoding() == Blb.StreamCoding.Mpeg2
        || GetCoding() == Blb.StreamCoding.VC1)
      {
        return true;
      }
      if (GetFormat() == Blb.VideoFormat.I480
        || GetFormat() == Blb.VideoFormat.I576
        || GetFormat() == Blb.VideoFormat.I1080)
      {
        return true;
      }
      if (GetFormat() == Blb.VideoFormat.P480 || GetFormat() == Blb.VideoFormat.P574 || GetFormat() == Blb.VideoFormat.P720)
      {
        return true;
      }
      if (GetRate() == Blb.VideoRate.Fps2997)
      {
        return true;
      }
      if (GetAspect() == Blb.VideoAspect.Ratio4to3)
      {
        return true;
      }
      return false;
    }

    internal Blb.VideoFormat GetFormat() { return format; }

    void SetFormat(Blb.VideoFormat value) { format = value; }

    internal Blb.VideoRate GetRate() { return rate; }

    void SetRate(Blb.VideoRate value) { rate = value; }

    internal Blb.VideoAspect GetAspect() { return aspect; }

    void SetAspect(Blb.VideoAspect value) { aspect = value; }

    internal bool GetRangeFlag() { return rangeFlag; }

    void SetRangeFlag(bool value) { rangeFlag = value; }

    internal Blb.DynamicRange GetDynamicRange() { return dynamicRange; }

    void SetDynamicRange(Blb.DynamicRange value) { dynamicRange = value; }

    internal uint GetColorSpace() { return colorSpace; }

    void SetColorSpace(uint value) { colorSpace = value; }

    internal bool GetAspectFlag() { return aspectFlag; }

    void SetAspectFlag(bool value) { aspectFlag = value; }

    BlbClipVideoStream(StreamInfo info)
      : base(info)
    {
    }

    /// <summary>
    /// Four attribute bytes, a 12-byte label and four reserved bytes make 20. The first byte splits
    /// into format and rate nibbles. The second gives aspect from its high nibble and aspectFlag
    /// from bit 1, and its other bits are ignored.
    /// </summary>
    BlbClipVideoStream Read(TelleRia.IBigReader reader, int itemIndex, int streamIndex)
    {
      reader.Fill(20);
      byte value = reader.ReadByte();
      SetFormat((Blb.VideoFormat)((value >> 4) & 0b1111));
      SetRate((Blb.VideoRate)(value & 0b1111));

      value = reader.ReadByte();
      SetAspect((Blb.VideoAspect)((value >> 4) & 0b1111));
      SetAspectFlag((value >> 1 & 0b1) != 0);

      value = reader.ReadByte();
      // For HEVC, a third byte of 0x21 gives dynamic range 2, color space 1 and range flag true.
      // Bit 0 feeds both the range flag and the low color-space nibble. For other codings the byte
      // is consumed but not used.
      if (GetCoding() == Blb.StreamCoding.HEVC)
      {
        SetRangeFlag((value & 0b1) != 0);
        SetDynamicRange((Blb.DynamicRange)((value >> 4) & 0b1111));
        SetColorSpace((uint)(value & 0b1111));
      }
      else
      {
        SetRangeFlag(false);
        SetDynamicRange(Blb.DynamicRange.SDR);
        SetColorSpace(0); // 4bit (Reserved)
      }

      // Video reads no language; this reserved byte sits where other stream kinds keep language
      // data, just before the label.
      reader.ReadByte(); // reserved
      ReadLabel(reader); // 12bytes
      reader.ReadByte(); // reserved
      reader.ReadByte(); // reserved
      reader.ReadByte(); // reserved
      reader.ReadByte(); // reserved

      return this; // Final 32bit unuse
    }

    internal static BlbClipVideoStream Parse(TelleRia.IBigReader reader, StreamInfo info, int itemIndex, int streamIndex)
    {
      // Video streams are built only through this path, since the constructor and Read are
      // private.
      return new BlbClipVideoStream(info).Read(reader, itemIndex, streamIndex);
    }
  }
}
