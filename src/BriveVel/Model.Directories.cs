using System;
using System.Collections.ObjectModel;
using BlbObjects;
using ObmeLio;

namespace BriveVel
{
    /**
     * The directories, clip lists and helpers that the copy-protection and title-volume steps
     * (Model.TitleVolume.cs, Model.FileSystem.cs) use under their own names.
     */
    internal partial class Model
    {
        // The directories that setupDirectories sets up.

        private VirtualDirectory BdmvDir { get; set; }

        private VirtualDirectory CertificateDir { get; set; }

        private VirtualDirectory ExtraDir { get; set; }

        private VirtualDirectory DiscDir { get; set; }

        private VirtualDirectory PlaylistDir { get; set; }

        private VirtualDirectory BdmvBackupDir { get; set; }

        private VirtualDirectory StreamDir { get; set; }

        private VirtualDirectory ClipInfoDir { get; set; }

        private VirtualDirectory AuxDataDir { get; set; }

        private VirtualDirectory CertificateRootEntry { get; set; }

        private VirtualDirectory CertificateBuEntry { get; set; }

        private VirtualDirectory CertificateBackupDir { get; set; }

        private VirtualDirectory CertificateStreamDir { get; set; }

        private VirtualDirectory VolumeDataDir { get; set; }

        private VirtualDirectory MirrorAuxDataDir { get; set; }

        private VirtualDirectory MirrorDir { get; set; }

        private VirtualDirectory VolumeMetaDir { get; set; }

        private VirtualDirectory TopLevelDir { get; set; }

        // The BDMV folder and what it holds, as the file-system build and the layout name them.

        private VirtualDirectory GetBdmvDir() { return BdmvDir; }

        private VirtualDirectory GetPlaylistDir() { return PlaylistDir; }

        private VirtualDirectory GetClipInfoDir() { return ClipInfoDir; }

        // The stream folder; before setupDirectories has run it is looked up in the volume.
        internal VirtualDirectory GetStreamDir()
        {
            return StreamDir ?? Vv.GetDirectoryByPath("/" + Tr.BdmvDirName + "/" + Tr.StreamDirName);
        }

        private VirtualDirectory GetAuxDataDir() { return AuxDataDir; }

        private VirtualDirectory GetBdjoDir() { return FindOrCreateSubdirectory(Tr.BdjoDirName, BdmvDir); }

        private VirtualDirectory GetJarDir() { return FindOrCreateSubdirectory(Tr.JarDirName, BdmvDir); }

        private VirtualDirectory GetMetaDir() { return FindOrCreateSubdirectory(Tr.MetaDirName, BdmvDir); }

        private VirtualDirectory GetBackupDir() { return BdmvBackupDir; }

        private VirtualDirectory GetBackupPlaylistDir() { return FindOrCreateSubdirectory(Tr.PlaylistDirName, BdmvBackupDir); }

        private VirtualDirectory GetBackupClipInfoDir() { return FindOrCreateSubdirectory(Tr.ClipInfoDirName, BdmvBackupDir); }

        private VirtualDirectory GetBackupBdjoDir() { return FindOrCreateSubdirectory(Tr.BdjoDirName, BdmvBackupDir); }

        // The backup of the JAR folder, present only when the disc has one.
        private VirtualDirectory GetBackupJarDir() { return createEntry(Tr.JarDirName, BdmvBackupDir); }

        // The interleaved stream folder under the stream folder, present only on a 3D disc.
        private VirtualDirectory GetSsifDir() { return createEntry(Tr.SsifDirName, StreamDir); }

        // The certificate folder; before setupDirectories has run it is looked up in the volume.
        private VirtualDirectory GetCertificateDir()
        {
            return CertificateDir ?? Vv.GetDirectoryByPath("/" + Tr.CertificateDirName);
        }

        private VirtualDirectory GetCertificateBackupDir() { return CertificateBackupDir; }

        private VirtualDirectory GetAacsDir() { return AacsDirectory; }

        private VirtualDirectory GetAacsDuplicateDir() { return AacsDuplicateDirectory; }

        // The folders whose stream files back the clips: the stream folder, and the interleaved one.
        private VirtualDirectory VirtualSourceVolume { get { return StreamDir; } }

        private VirtualDirectory SourceVirtualVolume { get { return GetSsifDir(); } }

        private VirtualDirectory createRootDirectory(string name)
        {
            return FindOrCreateSubdirectory(name, Vv.RootDirectory);
        }

        private VirtualDirectory createDirectory(string name, VirtualDirectory parent)
        {
            return FindOrCreateSubdirectory(name, parent);
        }

        // An existing folder only; null when it or its parent is missing.
        private VirtualDirectory createEntry(string name, VirtualDirectory parent)
        {
            if (parent == null)
            {
                return null;
            }
            return Vv.GetDirectoryByPath(parent.Path + "/" + name);
        }

        /**
         * Sets the folder's children to exactly the given list, in its order; every child the
         * folder already holds must be in the list.
         */
        private void SetChildren(VirtualDirectory directory, Collection<VirtualChild> children)
        {
            AllChildrenAccounted(directory, children);
            directory.Children.Clear();
            foreach (VirtualChild child in children)
            {
                directory.Children.Add(child);
            }
        }

        // A file whose name is a clip-style number with the given type.
        private bool IsClipStyleFile(VirtualFile file, string type)
        {
            string fileType;
            return Blb.ParsePrefix(file.Name, out fileType) >= 0 && string.Equals(fileType, type, StringComparison.OrdinalIgnoreCase);
        }

        // Every file of the folder must be named as IsClipStyleFile accepts.
        private void CheckFilesOfType(VirtualDirectory directory, string type)
        {
            foreach (VirtualChild child in directory.Children)
            {
                VirtualFile file = child as VirtualFile;
                if (file != null && !IsClipStyleFile(file, type))
                {
                    throw new ReportableException("A file of another type was placed in the directory.", directory.Path, file.Name);
                }
            }
        }

        // Whether the interleaved stream folder is laid out with the other stream files.
        private bool hasInterleavedStreams;

        private void SetHasInterleavedStreams(bool value) { hasInterleavedStreams = value; }

        private bool HasInterleavedStreams() { return hasInterleavedStreams; }

        // The clip refs of each multi-clip main movie play item, and all of them together
        // (setupMissingClips).
        private ReadOnlyCollection<ReadOnlyCollection<int>> multiClipItemClipRefs = new ReadOnlyCollection<ReadOnlyCollection<int>>(new ReadOnlyCollection<int>[0]);

        private ReadOnlyCollection<int> allMultiClipRefs = new ReadOnlyCollection<int>(new int[0]);

        // The whole disc is one CPS unit.
        internal int CpsUnitCount
        {
            get { return 1; }
        }

        // A play item of the main movie: its first clip is a main movie clip.
        private bool IsMainMoviePlayitem(BlbPlayitem playItem)
        {
            BlbClipInfoFile clip;
            return playItem.ListOfAngles.Count > 0
                && Content.ClipInfoFiles.TryGetValue(playItem.ListOfAngles[0].C25Id, out clip)
                && clip.ApplicationType() == Blb.ApplicationType.MainMovie;
        }

        /**
         * The copy-protection group of the given kind: a child of the volume's root group, placed
         * where the kind asks; made when the root group no longer holds it.
         */
        private VirtualGroup GetPromise(AacsPromiser.Group group)
        {
            string name = AacsPromiser.ToName(group);
            VirtualGroup result = Vv.GetGroupByPath("/" + name);
            if (result != null)
            {
                return result;
            }
            result = VirtualGroup.Create(name, Vv);
            switch (group)
            {
                case AacsPromiser.Group.Start0:
                    result.PlacementRequest = VirtualVolume.PlacementRequest.Layer0Start;
                    break;
                case AacsPromiser.Group.Start1:
                    result.PlacementRequest = VirtualVolume.PlacementRequest.Layer1Start;
                    break;
                default:
                    result.PlacementRequest = VirtualVolume.PlacementRequest.Layer1End;
                    break;
            }
            Vv.RootGroup.Children.Add(result);
            return result;
        }
    }
}
