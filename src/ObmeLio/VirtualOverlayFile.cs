using TelleRia;
using ObmeLio;

namespace ObmeLio
{
  internal class VirtualOverlayFile : VirtualSourceFile
  {
    // Constructors

    private VirtualOverlayFile(SourceFile source, VirtualStreamFile target, VirtualVolume vvol)  // we have to ctor thus to be able to re-use SourceFile + VirtualVol -based factory for VirtualSourceFile
      : base(source, vvol)
    {
      this.target = target;
    }
    internal VirtualOverlayFile(VirtualOverlayFile original, VirtualSubstitutions substs)
      : base(original, substs)
    {
      // The target is shared, not substituted, so a clone still refers to the original stream
      // file.
      target = original.target;
    }

    // Properties

    internal VirtualStreamFile target { get; private set; }

    // Methods

    internal static VirtualOverlayFile Create(SourceFile sourceFile, VirtualStreamFile targetFile, VirtualVolume vvol)
    {
      return new VirtualOverlayFile(sourceFile, targetFile, vvol);
    }

    internal override VirtualNode Duplicate(VirtualSubstitutions substs)
    {
      return new VirtualOverlayFile(this, substs);
    }
  }
}
