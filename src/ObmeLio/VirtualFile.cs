/*
 * Models a file in a virtual volume as a byte size plus an ordered list of segments, each a run of
 * 2048-byte sectors counted from the file's start. A new file gets one segment covering every
 * sector. SplitAt and MergeIntoPrevious cut that list and rejoin it, and ResetSegments returns it
 * to a single run. Reading is left to subclasses through ReadAllBytes and OpenStream. Duplicates
 * rebuild the list from substituted segments, so each copy owns its own list.
 */
using System;
using System.Collections.ObjectModel;
using TelleRia;
using ObmeLio;
using btFy13pd5uf4WC4h18;

namespace ObmeLio
{
  internal abstract class VirtualFile : VirtualChild, ISourcePromiser
  {
    // Constructors

    protected VirtualFile(VirtualVolume vvol, string name, ulong sizeInBytes)
      : base(vvol, name)
    {
      kind = BriveVel.ObmeLio.Strings.FileKind;
      extent = 1;
      sizeInBytes_ = sizeInBytes;
      // Rounds up so that a partial last sector still counts: 5000 bytes gives (5000 + 2047) /
      // 2048 = 3 sectors.
      sizeInLbas = (uint)((sizeInBytes + 2048ul - 1ul) / 2048ul);
      segments = new Collection<VirtualSegment>();
      // Callers get a read-only view over the same list, so later splits and merges show through
      // it.
      segments_ = new ReadOnlyCollection<VirtualSegment>(segments);
      segments.Add(new VirtualSegment(this, 0, sizeInLbas));
    }
    internal VirtualFile(VirtualFile original, VirtualSubstitutions substs)
      : base(original, substs)
    {
      sizeInBytes_ = original.sizeInBytes_;
      sizeInLbas = original.sizeInLbas;
      extent = original.extent;
      segments = new Collection<VirtualSegment>();
      foreach (VirtualSegment oldSegment in original.vsegs)
      {
        VirtualSegment newSegment = substs.Lookup(oldSegment);
        // Points each substituted segment back at this copy, so it no longer refers to the
        // original file.
        newSegment.vfile = this;
        segments.Add(newSegment);
      }
      segments_ = new ReadOnlyCollection<VirtualSegment>(segments);
    }

    // Properties

    internal uint sizeInLbas { get; private set; }

    public ulong Size { get { return sizeInBytes; } }

    public ulong sizeInBytes
    {
      get { return sizeInBytes_; }

      protected set
      {
        sizeInBytes_ = value;
        sizeInLbas = VirtualVolume.SectorFromUdfByte(value);
        // Resizing only fits a file that still has exactly one segment, and a split file is
        // rejected here.
        if (segments.Count != 1) throw new ArgumentException(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(SPC_ENUM_PARM));
        segments[0].extent = sizeInLbas;
      }
    }

    internal ReadOnlyCollection<VirtualSegment> vsegs { get { return segments_; } }

    internal string fourCC { get { return tag; } set { tag = value; } }

    // Methods

    internal abstract byte[] ReadAllBytes();

    internal int SplitAt(uint sectorOffsetWithinFile)
    {
      // The offset must fall inside the file's sectors.
      if (sectorOffsetWithinFile >= sizeInLbas) throw new ArgumentException(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(SPC_ENUM));
      int indexOfPrecedingSegment = 0;
      VirtualSegment segmentToSplit = null;
      foreach (VirtualSegment segment in vsegs)
      {
        // The offset is already a boundary, so no split is needed and the index of the segment
        // that starts there is returned.
        if (sectorOffsetWithinFile == segment.firstLba) return indexOfPrecedingSegment;
        if (sectorOffsetWithinFile > segment.firstLba && sectorOffsetWithinFile < segment.firstLba + segment.extent)
        {
          segmentToSplit = segment;
          break;
        }
        ++indexOfPrecedingSegment;
      }
      if (segmentToSplit == null) throw new ArgumentException(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(SPC_ENUM));  // seg containing fileOffset has to be in our segment list
      uint firstLbaOfOldSeg = segmentToSplit.firstLba;
      // Example: splitting a segment that starts at 0 and spans 10 sectors at sector 4 gives a
      // 4-sector part at 0 and a 6-sector part at 4.
      uint off1 = sectorOffsetWithinFile - firstLbaOfOldSeg;
      uint off2 = segmentToSplit.extent - off1;
      VirtualSegment newSeg1 = new VirtualSegment(this, firstLbaOfOldSeg, off1);
      VirtualSegment newSeg2 = new VirtualSegment(this, sectorOffsetWithinFile, off2);
      // The old segment is replaced in place and the tail is inserted right after it, so the order
      // and total coverage stay the same.
      segments[indexOfPrecedingSegment] = newSeg1;
      segments.Insert(indexOfPrecedingSegment + 1, newSeg2);
      // Returns the index of the segment that now starts at the requested sector.
      return indexOfPrecedingSegment + 1;
    }

    internal void MergeIntoPrevious(VirtualSegment segment)
    {
      int iSeg = segments.IndexOf(segment);
      if (iSeg < 0) throw new ArgumentException(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(SPC_ENUM_SEG));  // must pass us a segment we contain
      if (iSeg == 0) return;  // else nothing to merge into, so we're done
      VirtualSegment mergeTarget = segments[iSeg - 1];
      // The earlier segment keeps its start and takes on this one's length, which only adds up
      // when the two are adjacent, as SplitAt leaves them.
      mergeTarget.extent = mergeTarget.extent + segment.extent;
      segments.RemoveAt(iSeg);
    }

    internal void ResetSegments()
    {
      // A file that already has a single segment keeps that segment as it is, even if the segment
      // was moved.
      if (segments.Count == 1) return;
      segments.Clear();
      segments.Add(new VirtualSegment(this, 0, sizeInLbas));
    }

    // Implement ISourcePromiser

    public abstract TelleRia.IByteStream OpenStream(ulong offsetWithinSource = 0, ulong? optionalLength = null);

    // Data

    private ulong sizeInBytes_;
    internal string kind;
    private uint extent;
    private string tag;
    private Collection<VirtualSegment> segments;
    private ReadOnlyCollection<VirtualSegment> segments_;
    private const int SPC_ENUM = 108072;
    private const int SPC_ENUM_PARM = 107984;
    private const int SPC_ENUM_SEG = 108138;
  }
}
