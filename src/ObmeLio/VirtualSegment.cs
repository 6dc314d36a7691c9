/*
 * Describes one run of sectors within a virtual file, given by a first sector and a length in
 * sectors, and serves its bytes by opening a stream on the owning file. Its byte size is clipped
 * at the file's end. A last segment that covers a partly used sector therefore counts only the
 * bytes the file really has.
 */
using System;
using TelleRia;
using ObmeLio;
using btFy13pd5uf4WC4h18;

namespace ObmeLio
{
  internal class VirtualSegment : VirtualNode, ISourcePromiser
  {
    // Constructors

    private VirtualSegment(VirtualSegment original, VirtualSubstitutions substs)
      : base(original, substs)
    {
      // The owning file is looked up as well, and VirtualFile's copy constructor then points the
      // segment at the new file in any case.
      vfile = substs.Lookup(original.vfile);
      firstLba = original.firstLba;
      extent = original.extent;
    }

    internal VirtualSegment(VirtualFile file, uint firstLba, uint extent)
      : base(file.Volume, null)
    {
      vfile = file;
      this.firstLba = firstLba;
      this.extent = extent;
    }

    // Properties

    internal VirtualFile vfile { get; set; }
    internal uint firstLba { get; private set; }
    // The segment's length in sectors is its size in the volume's layout.
    internal uint extent { get { return GetDisplaySize(); } set { SetDisplaySize(value); } }

    // Methods

    internal override VirtualNode Duplicate(VirtualSubstitutions substs)
    {
      return new VirtualSegment(this, substs);
    }

    // Moves the segment to start at the given sector.
    internal void MoveTo(uint firstLba)
    {
      this.firstLba = firstLba;
    }

    // Implement ISourcePromiser

    public ulong Size { get { return sizeInBytes; } }

    public ulong sizeInBytes
    {
      get
      {
        ulong firstByte = VirtualVolume.UdfByteFromSector(firstLba);
        ulong afterLastByte = VirtualVolume.UdfByteFromSector(firstLba + extent);
        if (afterLastByte > vfile.sizeInBytes) afterLastByte = vfile.sizeInBytes;
        // A segment that starts past the end of the file has no valid size.
        if (afterLastByte < firstByte) throw new InvalidOperationException(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(SPC_CALL));
        return afterLastByte - firstByte;
      }
    }

    public IByteStream OpenStream(ulong offset, ulong? optionalLength)
    {
      // The segment fixes its own length, so a length supplied by the caller is refused.
      if (optionalLength.HasValue) throw new ArgumentException();
      // The offset is relative to the segment, and the file stream starts at the segment's first
      // sector times 2048 bytes.
      return vfile.OpenStream(offset + firstLba * 2048ul, sizeInBytes);
    }

    // Data

    private const int SPC_CALL = 108282;
  }
}
