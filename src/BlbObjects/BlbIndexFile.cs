/*
 * Parses an index file into a BlbIndexFile. Read checks a four-byte signature and a fixed header
 * length, then decodes the 3D flags, the video format and rate, and 32 bytes of user data. It then
 * opens a second reader at the offset stored in the header and decodes the first-play entry, the
 * top-menu entry and a counted list of titles through ReadTitle. Every setter is private, so the
 * state is filled only during Read; callers reach the titles through a read-only view over the
 * internal list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using BriveVel;
using TelleRia;
using ObmeLio;
using System.Runtime.CompilerServices;

namespace BlbObjects
{
  internal class BlbIndexFile
  {
    private uint version;
    private BlbExtensionSet extensions;
    private bool stereoscopicContent;
    private bool initialOutputMode3D;
    private Blb.VideoFormat videoFormat;
    private Blb.VideoRate videoRate;
    private byte[] userData;
    private BlbTitle firstPlay;
    private BlbTitle topMenu;
    private Collection<BlbTitle> titles;
    /// <summary>
    /// View over titles, created once in the constructor, so titles that Read adds to titles show
    /// up through GetTitles; replacing titles later would leave this view on the old list.
    /// </summary>
    private ReadOnlyCollection<BlbTitle> readOnlyTitles;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal uint GetVersion() => version;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetVersion(uint value) => version = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal BlbExtensionSet GetExtensions() => extensions;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetExtensions(BlbExtensionSet value) => extensions = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal bool GetStereoscopicContent() => stereoscopicContent;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetStereoscopicContent(bool value) => stereoscopicContent = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal bool GetInitialOutputMode3D() => initialOutputMode3D;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetInitialOutputMode3D(bool value) => initialOutputMode3D = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal Blb.VideoFormat GetVideoFormat() => videoFormat;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetVideoFormat(Blb.VideoFormat value) => videoFormat = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal Blb.VideoRate GetVideoRate() => videoRate;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetVideoRate(Blb.VideoRate value) => videoRate = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal byte[] GetUserData() => userData;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetUserData(byte[] value) => userData = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal BlbTitle GetFirstPlay() => firstPlay;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetFirstPlay(BlbTitle value) => firstPlay = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal BlbTitle GetTopMenu() => topMenu;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetTopMenu(BlbTitle value) => topMenu = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private Collection<BlbTitle> GetTitleList() => titles;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetTitleList(Collection<BlbTitle> value) => titles = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal ReadOnlyCollection<BlbTitle> GetTitles() => readOnlyTitles;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetTitles(ReadOnlyCollection<BlbTitle> value) => readOnlyTitles = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private BlbIndexFile()
    {
      
      SetTitleList(new Collection<BlbTitle>());
      // The list must exist before it is wrapped, which is why SetTitleList runs first.
      SetTitles(new ReadOnlyCollection<BlbTitle>((IList<BlbTitle>) GetTitleList()));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static BlbIndexFile Read(SourceFile file)
    {
      BlbIndexFile index = new BlbIndexFile();
      BigReader reader = new BigReader(file.GetByteStream(0UL), 0UL);
      // 78 is the byte count of the header fields read below: 4 signature + 4 version + 4 + 4
      // offsets + 24 skipped + 4 length + 2 flag bytes + 32 user data.
      reader.Fill(78U);
      byte magic0 = reader.ReadByte();
      byte magic1 = reader.ReadByte();
      byte magic2 = reader.ReadByte();
      byte magic3 = reader.ReadByte();

      // Any byte differing from the expected signature rejects the file before anything else is
      // decoded.
      if (magic0 != 73 ||
        magic1 != 78 ||
        magic2 != 68 ||
        magic3 != 88)
        throw new ReportableException(ResourceStrings.Get(117810));

      index.SetVersion(reader.ReadUInt32());
      uint indexesStart = reader.ReadUInt32();
      uint extensionStart = reader.ReadUInt32();
      reader.Discard(24U);

      // Must be exactly 34, which matches the two flag bytes plus the 32 user-data bytes read
      // after it.
      if (reader.ReadUInt32() != 34U)
        throw new ReportableException(ResourceStrings.Get(117854));

      byte flags = reader.ReadByte();
      // Bit 6 gives the initial 3D mode and bit 5 gives stereoscopic content; for example, flags
      // 0x60 sets both to true.
      index.SetInitialOutputMode3D((flags >> 6 & 1) > 0);
      index.SetStereoscopicContent((flags >> 5 & 1) > 0);
      flags = reader.ReadByte();
      // High nibble is the format and low nibble is the rate, so 0x13 gives format 1 and rate 3;
      // the casts do no range check, so any value from 0 to 15 passes.
      index.SetVideoFormat((Blb.VideoFormat) (flags >> 4 & 15));
      index.SetVideoRate((Blb.VideoRate) (flags & 15));
      index.SetUserData(reader.ReadBytes(32U));
      BigReader indexesReader = new BigReader(file.GetByteStream(0UL), indexesStart);
      // 30 bytes = 4 length + 12 first-play record + 12 top-menu record + 2 title count.
      indexesReader.Fill(30U);

      // The minimum of 26 covers the two 12-byte records plus the 2-byte count.
      if (indexesReader.ReadUInt32() < 26U)
        throw new ReportableException(ResourceStrings.Get(117898));

      index.SetFirstPlay(ReadTitle(indexesReader, BlbTitle.Number.FirstPlay));
      index.SetTopMenu(ReadTitle(indexesReader, BlbTitle.Number.TopMenu));
      uint titleCount = indexesReader.ReadUInt16();
      // Each title record is 12 bytes; the count is 16-bit, so the product stays below 786,432 and
      // cannot overflow uint.
      indexesReader.Fill(titleCount * 12U);

      for (int n = 0; n < titleCount; ++n)
      {
        // Titles are numbered from 1 in file order, so n = 0 becomes title 1, and that 1-based
        // number appears in the error text.
        BlbTitle title = ReadTitle(indexesReader, (BlbTitle.Number) (1 + n));

        if (!title.IsMovieObject() && title.GetPlaylist() < 0)
          throw new ReportableException(ResourceStrings.Get(117942), (1 + n).ToString());
        
        index.GetTitleList().Add(title);
      }

      // An offset of 0 means there are no extensions, and extensions then stays null.
      if (extensionStart != 0U)
        index.SetExtensions(BlbExtensionSet.Decode(file, extensionStart));
      
      return index;
    }

    /// <summary>
    /// Decodes one 12-byte record. Bits 7–6 of the first byte give the object type, bits 5–4 the
    /// search/access type, and bits 7–6 of the fifth byte the playback type. Type 1 yields a movie
    /// title and type 2 a time-based title. The playback flag passed on is true for playback type 1
    /// in the movie case and for type 3 in the time-based case. Any other object type throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static BlbTitle ReadTitle(IBigReader reader, BlbTitle.Number number)
    {
      byte first = reader.ReadByte();
      int objectType = first >> 6 & 3;
      int accessType = first >> 4 & 3;
      reader.ReadByte();
      reader.ReadByte();
      reader.ReadByte();
      int playbackType = reader.ReadByte() >> 6 & 3;
      reader.ReadByte();

      switch (objectType)
      {
        case 1:
          int movieObjectId = reader.ReadUInt16();
          reader.ReadByte();
          reader.ReadByte();
          reader.ReadByte();
          reader.ReadByte();

          // A 16-bit value cannot exceed 65535, so only 65535 maps to -1.
          if (movieObjectId >= 65535)
            movieObjectId = -1;
          
          return BlbTitle.CreateMovie(number, movieObjectId, playbackType == 1, (BlbTitle.Search) accessType);

        case 2:
          byte[] name = new byte[5];
          int x;

          for (x = 0; x < 5; ++x)
            name[x] = reader.ReadByte();
          
          reader.ReadByte();
          // x is reused to hold the parse result of the 5 name bytes; a negative result rejects
          // the title, reporting its number.
          x = Blb.ParsePrefix(name);

          if (x < 0)
            throw new ReportableException(ResourceStrings.Get(117986), ((uint) number).ToString());
          
          return BlbTitle.CreateTimeBased(number, x, playbackType == 3, (BlbTitle.Search) accessType);

        default:
          throw new ReportableException(ResourceStrings.Get(118030), ((uint) number).ToString());
      }
    }
  }
}
