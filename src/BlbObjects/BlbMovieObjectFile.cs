/*
 * Reads a movie-object file. It checks a four-byte signature, keeps the version and the extension
 * offset, skips 28 bytes, checks a minimum length, and then walks a counted list of objects. Each
 * object has a 4-byte header holding three flag bits and a command count, followed by commands of
 * three 32-bit words each. The commands are read and discarded; only the flags and the object's
 * position are kept as BlbMovieObject entries, exposed through a read-only view. Extensions are
 * decoded only when their offset is nonzero.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using BriveVel;
using TelleRia;
using ObmeLio;
using System.Runtime.CompilerServices;

namespace BlbObjects
{
  internal class BlbMovieObjectFile
  {
    private Collection<BlbMovieObject> objects;
    private ReadOnlyCollection<BlbMovieObject> readOnlyObjects;
    private uint version;
    private BlbExtensionSet extensions;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private Collection<BlbMovieObject> GetObjectList() => objects;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetObjectList(Collection<BlbMovieObject> value) => objects = value;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    internal ReadOnlyCollection<BlbMovieObject> GetObjects() => readOnlyObjects;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    private void SetObjects(ReadOnlyCollection<BlbMovieObject> value) => readOnlyObjects = value;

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
    private BlbMovieObjectFile()
    {
      
      SetObjectList(new Collection<BlbMovieObject>());
      SetObjects(new ReadOnlyCollection<BlbMovieObject>((IList<BlbMovieObject>)
        GetObjectList()));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static BlbMovieObjectFile Read(SourceFile file)
    {
      BlbMovieObjectFile result = new BlbMovieObjectFile();
      
      BigReader reader = new BigReader(file.GetByteStream(0UL), 0UL);

      // 50 bytes = 4 signature + 4 version + 4 extension offset + 28 skipped + 4 length + 4
      // skipped + 2 object count.
      reader.Fill(50U);

      byte magic0 = reader.ReadByte();
      byte magic1 = reader.ReadByte();
      byte magic2 = reader.ReadByte();
      byte magic3 = reader.ReadByte();

      if (magic0 != 77 ||
        magic1 != 79 ||
        magic2 != 66 ||
        magic3 != 74)
        throw new ReportableException(ResourceStrings.Get(118074));

      result.SetVersion(reader.ReadUInt32());
      uint extensionStart = reader.ReadUInt32();

      for (int n = 0; n < 28; ++n)
        reader.ReadByte();

      // The minimum of 6 covers the four skipped bytes plus the 2-byte object count read next.
      if (reader.ReadUInt32() < 6U)
        throw new ReportableException(ResourceStrings.Get(118130));

      reader.ReadByte();
      reader.ReadByte();
      reader.ReadByte();
      reader.ReadByte();
      ushort objectCount = reader.ReadUInt16();

      for (int objectId = 0; objectId < objectCount; ++objectId)
      {
        // Covers the flag byte, one skipped byte and the 2-byte command count.
        reader.Fill(4U);

        byte flags = reader.ReadByte();
        // Bits 7, 6 and 5 of the flag byte; for example, 0xA0 gives resume true, menu-call mask
        // false and title-search mask true.
        bool resumeIntention = (flags >> 7 & 1) > 0;
        bool menuCallMask = (flags >> 6 & 1) > 0;
        bool titleSearchMask = (flags >> 5 & 1) > 0;
        reader.ReadByte();

        ushort commandCount = reader.ReadUInt16();
        
        // Each command is three 32-bit words, so 5 commands need 60 bytes and 15 reads; the 16-bit
        // count keeps the product within uint.
        reader.Fill((uint) commandCount * 3U * 4U);

        for (int n = 0; n < commandCount * 3; ++n)
          reader.ReadUInt32();

        // The id is the loop position, so objects are numbered from 0 in file order.
        result.GetObjectList().Add(BlbMovieObject.Create(objectId, resumeIntention, menuCallMask, titleSearchMask));
      }

      if (extensionStart != 0U)
        result.SetExtensions(BlbExtensionSet.Decode(file, extensionStart));
      
      return result;
    }
  }
}
