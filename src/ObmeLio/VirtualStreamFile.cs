/*
 * A source-backed file that also carries a stream type, and the type chooses its kind label at
 * construction. Both mono types share one label and stereo has another. Copies keep the type as it
 * is.
 */
using System;
using ObmeLio;
using btFy13pd5uf4WC4h18;

namespace ObmeLio
{
  internal class VirtualStreamFile : VirtualSourceFile
  {
    // Constructors

    private VirtualStreamFile(SourceFile source, StreamFileType streamFileType, VirtualVolume vvol)  // we have to ctor thus to be able to re-use SourceFile + VirtualVol -based factory for VirtualSourceFile
      : base(source, vvol)
    {
      this.streamFileType = streamFileType;
      // This kind replaces the plain file kind that VirtualFile's constructor set.
      switch (streamFileType)
      {
        case StreamFileType.UnsegmentedMono:
        case StreamFileType.SegmentedMono:
          kind = BriveVel.ObmeLio.Strings.MonoStreamKind;
          break;
        case StreamFileType.Stereo:
          kind = BriveVel.ObmeLio.Strings.StereoStreamKind;
          break;
        // Any value outside the three enum members, which a cast can produce, is rejected.
        default:
          throw new ArgumentException(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(SPC_CLASS));
      }
    }
    internal VirtualStreamFile(VirtualStreamFile original, VirtualSubstitutions substs)
      : base(original, substs)
    {
      streamFileType = original.streamFileType;
    }

    // Properties

    internal StreamFileType streamFileType { get; set; }

    /// <summary>
    /// The values are given explicitly, so stored or cast numbers keep their meaning if the members
    /// are reordered.
    /// </summary>
    internal enum StreamFileType
    {
      UnsegmentedMono = 0,
      SegmentedMono = 1,
      Stereo = 2,
    }

    // Methods

    internal static VirtualStreamFile Create(SourceFile source, StreamFileType streamFileType, VirtualVolume vvol)
    {
      return new VirtualStreamFile(source, streamFileType, vvol);
    }
    internal static VirtualStreamFile CreateIn(SourceFile source, StreamFileType streamFileType, VirtualDirectory pDir)
    {
      // The file is built against the directory's volume and then added to that directory's
      // children.
      VirtualStreamFile newChild = Create(source, streamFileType, pDir.Volume);
      pDir.Children.Add(newChild);
      return newChild;
    }

    internal override VirtualNode Duplicate(VirtualSubstitutions substs)
    {
      return new VirtualStreamFile(this, substs);
    }

    // Data

    private const int SPC_CLASS = 108342;
  }
}
