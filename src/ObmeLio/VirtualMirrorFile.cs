/*
 * Adds another entry that reads through to an existing virtual file: reads and streams are
 * forwarded to the target. The mirror's own size and single segment follow the target's size
 * whenever the target is set. Duplicates look the target up in the substitutions, so a copied
 * mirror can point at the copied target.
 */
using TelleRia;
using ObmeLio;

namespace ObmeLio
{
  internal partial class VirtualMirrorFile : VirtualFile
  {
    // Constructors

    private VirtualMirrorFile(VirtualFile target, string name, ulong sizeInBytes)
      : base(target.Volume, name, sizeInBytes)
    {
      target_ = target;
    }

    internal VirtualMirrorFile(VirtualMirrorFile original, VirtualSubstitutions substs)
      : base(original, substs)
    {
      target = substs.Lookup(original.target);
    }

    // Properties

    internal VirtualFile target
    {
      get { return target_; }
      set
      {
        // The size is set first, through the base setter that also resizes the one segment, so a
        // segmented mirror throws here before the target changes.
        sizeInBytes = value.sizeInBytes;
        target_ = value;
      }
    }

    // Methods

    internal static VirtualMirrorFile Create(VirtualFile target, string name)
    {
      return new VirtualMirrorFile(target, name, target.sizeInBytes);
    }
    internal static VirtualMirrorFile CreateIn(VirtualFile target, string name, VirtualDirectory pDir)
    {
      VirtualMirrorFile newChild = Create(target, name);
      pDir.Children.Add(newChild);
      return newChild;
    }

    internal override VirtualNode Duplicate(VirtualSubstitutions substs)
    {
      return new VirtualMirrorFile(this, substs);
    }

    internal override byte[] ReadAllBytes()
    {
      return target.ReadAllBytes();
    }

    // Implement ISourcePromiser

    public override IByteStream OpenStream(ulong offsetWithinSource, ulong? optionalLength)
    {
      return target.OpenStream(offsetWithinSource, optionalLength);
    }

    // Data

    private VirtualFile target_;
  }
}
