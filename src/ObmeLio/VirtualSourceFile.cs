/*
 * Turns a source file into a virtual file named after it, with the source itself as the promiser
 * behind reads and size. It also records the source's volume path and name, which copies carry
 * along unchanged.
 */
using ObmeLio;

namespace ObmeLio
{
  internal partial class VirtualSourceFile : VirtualPromiseFile
  {
    // Constructors

    protected VirtualSourceFile(SourceFile source, VirtualVolume vvol)
      : base(source.Name, vvol, source)
    {
      sourcePath = source.Volume.GetPath();
      sourceName = source.Name;
    }

    internal static VirtualSourceFile Create(SourceFile source, VirtualVolume vvol)
    {
      return new VirtualSourceFile(source, vvol);
    }
    internal static VirtualSourceFile CreateIn(SourceFile source, VirtualDirectory pDir)
    {
      // The file is built against the directory's volume and then added to that directory's
      // children.
      VirtualSourceFile newChild = Create(source, pDir.Volume);
      pDir.Children.Add(newChild);
      return newChild;
    }

    internal VirtualSourceFile(VirtualSourceFile original, VirtualSubstitutions substs)
      : base(original, substs)
    {
      sourcePath = original.sourcePath;
      sourceName = original.sourceName;
    }

    // Properties

    internal string sourcePath { get; private set; }
    internal string sourceName { get; private set; }

    // Methods

    internal override VirtualNode Duplicate(VirtualSubstitutions substs)
    {
      return new VirtualSourceFile(this, substs);
    }
  }
}
