/*
 * Backs a virtual file with any source promiser: the file's size comes from the promiser, and
 * reads and streams are passed straight to it. Duplicates share the same promiser object rather
 * than a substituted one.
 */
using System;
using TelleRia;
using ObmeLio;
using btFy13pd5uf4WC4h18;

namespace ObmeLio
{
  internal partial class VirtualPromiseFile : VirtualFile
  {
    // Constructors

    protected VirtualPromiseFile(string name, VirtualVolume vvol, ISourcePromiser target)
      : base(vvol, name, target.Size)
    {
      target_ = target;
    }

    internal VirtualPromiseFile(VirtualPromiseFile original, VirtualSubstitutions substs)
      : base(original, substs)
    {
      target_ = original.target_;
    }

    // Properties

    internal ISourcePromiser target
    {
      get { return target_; }
      set
      {
        target_ = value;
        // Reassigning the target also resizes the file and its single segment through the base
        // setter.
        sizeInBytes = target_.Size;
      }
    }

    // Methods

    internal static VirtualPromiseFile Create(string name, VirtualVolume vvol, ISourcePromiser target)
    {
      return new VirtualPromiseFile(name, vvol, target);
    }
    internal static VirtualPromiseFile CreateIn(string name, VirtualDirectory pDir, ISourcePromiser target)
    {
      VirtualPromiseFile newChild = Create(name, pDir.Volume, target);
      pDir.Children.Add(newChild);
      return newChild;
    }

    internal override VirtualNode Duplicate(VirtualSubstitutions substs)
    {
      return new VirtualPromiseFile(this, substs);
    }

    internal override byte[] ReadAllBytes()
    {
      TelleRia.IByteStream stream1 = target.OpenStream(0, null);
      uint size = (uint)target.Size;
      // A whole-file read needs a buffer sized by a uint, so a size above the uint range fails
      // here instead of being cut short.
      if (size != target.Size) throw new ArgumentException(kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(SPC_CLASS));
      // Reads the full size from offset zero into a new buffer and returns whatever the stream's
      // Read gives back.
      return stream1.Read(0, new byte[size], 0, size);
    }

    // Implement ISourcePromiser

    public override IByteStream OpenStream(ulong offsetWithinSource, ulong? optionalLength)
    {
      return target.OpenStream(offsetWithinSource, optionalLength);
    }

    // Data

    private ISourcePromiser target_;
    private const int SPC_CLASS = 108192;
  }
}
