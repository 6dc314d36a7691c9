namespace ObmeLio
{
    /// <summary>
    /// The file-system structures at the start of the volume; the layout grows its size as it
    /// places directories and file entries.
    /// </summary>
    internal sealed class VirtualVolumePreamble : VirtualNode
    {
        private VirtualVolumePreamble(VirtualVolume volume) : base(volume, null)
        {
        }

        private VirtualVolumePreamble(VirtualVolumePreamble original, VirtualSubstitutions substitutions) : base(original, substitutions)
        {
        }

        internal static VirtualVolumePreamble Create(VirtualVolume volume)
        {
            return new VirtualVolumePreamble(volume);
        }

        internal override VirtualNode Duplicate(VirtualSubstitutions substitutions)
        {
            return new VirtualVolumePreamble(this, substitutions);
        }
    }

    /// <summary>
    /// The file-system structures at the end of the volume.
    /// </summary>
    internal sealed class VirtualVolumePostamble : VirtualNode
    {
        private VirtualVolumePostamble(VirtualVolume volume) : base(volume, null)
        {
        }

        private VirtualVolumePostamble(VirtualVolumePostamble original, VirtualSubstitutions substitutions) : base(original, substitutions)
        {
        }

        internal static VirtualVolumePostamble Create(VirtualVolume volume)
        {
            return new VirtualVolumePostamble(volume);
        }

        internal override VirtualNode Duplicate(VirtualSubstitutions substitutions)
        {
            return new VirtualVolumePostamble(this, substitutions);
        }
    }

    /// <summary>
    /// The running end of the placed data; writing stops when it is reached.
    /// </summary>
    internal sealed class VirtualVolumeBreak : VirtualNode
    {
        private VirtualVolumeBreak(VirtualVolume volume) : base(volume, null)
        {
        }

        private VirtualVolumeBreak(VirtualVolumeBreak original, VirtualSubstitutions substitutions) : base(original, substitutions)
        {
        }

        internal static VirtualVolumeBreak Create(VirtualVolume volume)
        {
            return new VirtualVolumeBreak(volume);
        }

        internal override VirtualNode Duplicate(VirtualSubstitutions substitutions)
        {
            return new VirtualVolumeBreak(this, substitutions);
        }
    }

    /// <summary>
    /// The boundary between layer 0 and layer 1 of a dual-layer volume.
    /// </summary>
    internal sealed class VirtualLayerBreak : VirtualNode
    {
        private VirtualLayerBreak(VirtualVolume volume) : base(volume, null)
        {
        }

        private VirtualLayerBreak(VirtualLayerBreak original, VirtualSubstitutions substitutions) : base(original, substitutions)
        {
        }

        internal static VirtualLayerBreak Create(VirtualVolume volume)
        {
            return new VirtualLayerBreak(volume);
        }

        internal override VirtualNode Duplicate(VirtualSubstitutions substitutions)
        {
            return new VirtualLayerBreak(this, substitutions);
        }
    }

    /// <summary>
    /// How node paths are shown: parts joined by a slash.
    /// </summary>
    internal static class VirtualNodeDisplayMode
    {
        internal const string SlashCharacterStr = "/";
    }

    [System.Flags]
    internal enum VirtualNodeFlags
    {
        None = 0,
        IsWritable = 1,
    }
}
