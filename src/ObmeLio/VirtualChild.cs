using TelleRia;
using ObmeLio;

namespace ObmeLio
{
  internal abstract class VirtualChild : VirtualNode
  {
    // Constructors

    protected VirtualChild(VirtualVolume vvol, string name)
      : base(vvol, name)
    {
    }
    internal VirtualChild(VirtualChild original, VirtualSubstitutions substs)
      : base(original, substs)
    {
      // A copy starts detached; the caller attaches it to a directory, so it never points at the
      // original's parent.
      parent = null;
      isInRecords = original.isInRecords;
      Opaque = original.Opaque;
    }

    // Properties

    internal VirtualDirectory parent { get; set; }
    internal bool isInRecords { get; set; }
    // Left out of the directory records, as the hidden copy-protection folders are.
    internal bool Opaque { get; set; }
  }
}
