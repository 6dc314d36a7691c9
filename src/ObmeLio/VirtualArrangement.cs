/*
 * Lays out and writes a UDF file system image: sector arithmetic places every structure, and a
 * two-phase write fills them in. The constructor fixes the character-set mode, the directory and
 * file sector counts and the creation time, and every size and location property is derived from
 * those through the static Compute methods. StartWriting must run first. It creates an in-memory
 * stream for the metadata sectors, walks the directory tree depth-first writing directory and file
 * entries while counting them and handing out unique IDs, and then writes the recognition, volume
 * descriptor, integrity, anchor and file set structures. FinishWriting sets that stream aside and
 * replaces FileSystemImage with a second stream that runs from the end of the file area to the end
 * of the volume, then writes the trailing structures there. GetWriter and GetReader turn absolute
 * sector numbers into byte positions in whichever stream is current.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using TelleRia;
using ObmeLio.Udf;
using System.Reflection;

namespace ObmeLio
{
    /// <summary>
    /// Besides the three constructor inputs, the mutable state is the current stream, its base
    /// sector, the entry counters and the unique-ID counter, all changed by StartWriting,
    /// WriteDirectory and FinishWriting.
    /// </summary>
    internal class VirtualArrangement
    {
        /// <summary>
        /// Selects between two layouts. When true: long allocation descriptors, NSR03, a mirrored
        /// directory area and a reserve descriptor sequence at the partition end. When false: short
        /// descriptors, NSR02 and the reserve sequence at sector 48.
        /// </summary>
        private bool utfSixteenCharSet;

        /// <summary>
        /// Appended after the packed timestamp to form the volume set name.
        /// </summary>
        private string cdRomDeviceVolumeSetIdentifier;

        /// <summary>
        /// Holds the metadata stream from StartWriting after FinishWriting has replaced
        /// FileSystemImage, so the directory sectors can still be read for the mirror copy.
        /// </summary>
        private IByteStream intermediateImage;

        /// <summary>
        /// The stream that GetWriter and GetReader address; byte 0 stands for sector
        /// LogicalVolumeSpaceOffset.
        /// </summary>
        private IByteStream fileSystemImage;

        /// <summary>
        /// Absolute sector that byte 0 of FileSystemImage stands for: 0 during StartWriting, the
        /// end of the file area after FinishWriting.
        /// </summary>
        private uint logicalVolumeSpaceOffset;

        /// <summary>
        /// Set once in the constructor, so every timestamp derived from this instance gives the
        /// same value.
        /// </summary>
        private DateTimeOffset creationTime;

        /// <summary>
        /// Caller-supplied directory sector count; it drives the directory area size and every
        /// later position.
        /// </summary>
        private uint directorySectorCount;

        /// <summary>
        /// Caller-supplied file sector count; together with the directory count it sets the file
        /// area length and everything after it.
        /// </summary>
        private uint fileSectorCount;

        /// <summary>
        /// Next unique ID to hand out; starts at 20 and advances once for each non-opaque child in
        /// WriteDirectory.
        /// </summary>
        private uint logicalVolumeDescriptorSequence;

        /// <summary>
        /// Directories written so far, counting the root.
        /// </summary>
        private uint logicalVolumeDirectoryCount;

        /// <summary>
        /// Files written so far.
        /// </summary>
        private uint logicalVolumeFileCount;

        internal bool UtfSixteenCharSet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return utfSixteenCharSet;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                utfSixteenCharSet = value;
            }
        }

        internal string CdRomDeviceVolumeSetIdentifier
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return cdRomDeviceVolumeSetIdentifier;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                cdRomDeviceVolumeSetIdentifier = value;
            }
        }

        /// <summary>
        /// Packs the creation time into one number. Bits 25 and up hold the year minus 1980, masked
        /// to 7 bits, so years outside 1980 to 2107 wrap instead of failing. Below that come 4 bits
        /// of month, 5 of day, 5 of hour, 6 of minute and 5 of seconds halved, so odd seconds round
        /// down. For example, 10:30:15 gives (10&lt;&lt;11)+(30&lt;&lt;5)+7 = 20480+960+7 = 21447
        /// in the low 16 bits.
        /// </summary>
        internal string PrimaryVolumeDescriptorSetIdentifier
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This is somewhat arbitrary
                Int64 epoch = ((CreationTime.Year - 1980 & 0x7fL) << 25)
                    + ((CreationTime.Month & 15L) << 21)
                    + ((CreationTime.Day & 31L) << 16)
                    + ((CreationTime.Hour & 31L) << 11)
                    + ((CreationTime.Minute & 63L) << 5)
                    + (CreationTime.Second / 2 & 31L);
                // Printed as plain decimal, then joined to the device identifier with a hyphen.
                return epoch.ToString("d") + "-" + this.CdRomDeviceVolumeSetIdentifier;
            }
        }

        /// <summary>
        /// Replaced as a whole by StartWriting and FinishWriting; writers always go through
        /// whatever stream is set here at call time.
        /// </summary>
        internal IByteStream FileSystemImage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return fileSystemImage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                fileSystemImage = value;
            }
        }

        internal uint LogicalVolumeSpaceOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return logicalVolumeSpaceOffset;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                logicalVolumeSpaceOffset = value;
            }
        }

        internal DateTimeOffset CreationTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return creationTime;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                creationTime = value;
            }
        }

        /// <summary>
        /// Fixed name followed by the assembly version, printed in the order major, minor,
        /// revision, build rather than the usual major, minor, build, revision.
        /// </summary>
        internal string VolumeSetIdentifier
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Do not change this
                Version version = typeof(ObmeLio.VirtualVolume).Assembly.GetName().Version;
                return string.Format("{0} {1}.{2}.{3}.{4}", "ObmeLio", version.Major, version.Minor, version.Revision, version.Build);
            }
        }

        /// <summary>
        /// Returns 288 sectors whatever the flag; file data positions are made relative to this
        /// sector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint ComputeNonTerminatingVolumeDescriptorSize(bool utfSixteenCharSet)
        {
            return 288;
        }
        /// <summary>
        /// Start of the metadata partition: the 288 fixed sectors plus, in UTF-16 mode only, one
        /// long allocation descriptor size, where StartWriting writes the extended file entry at
        /// sector 288.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint ComputeVolumeSequenceInformationSize(bool utfSixteenCharSet)
        {
            return ComputeNonTerminatingVolumeDescriptorSize(utfSixteenCharSet)
                + (utfSixteenCharSet ? Utilities.GetLongAllocationDescriptorSize(utfSixteenCharSet) : 0);
        }
        /// <summary>
        /// Adds the two sectors of the file set descriptor and its terminator, which
        /// WriteFileSetDescriptorSequence puts at the metadata partition start.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint ComputeVolumeDescriptorSequenceSize(bool utfSixteenCharSet)
        {
            return ComputeVolumeSequenceInformationSize(utfSixteenCharSet) + 2;
        }
        /// <summary>
        /// The caller's directory sector count plus three, rounded by
        /// GetLengthRoundedToNearestBlock.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint ComputeLogicalVolumeDirectoryLength(uint directoryCount, bool utfSixteenCharSet)
        {
            return Utilities.GetLengthRoundedToNearestBlock(directoryCount + 3, utfSixteenCharSet);
        }
        /// <summary>
        /// End of the first-phase stream: partition start, directory area, then one long allocation
        /// descriptor size. GetDataStart returns the same value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint ComputeMetadataLength(uint directoryCount, bool utfSixteenCharSet)
        {
            return ComputeVolumeSequenceInformationSize(utfSixteenCharSet)
                + ComputeLogicalVolumeDirectoryLength(directoryCount, utfSixteenCharSet)
                + Utilities.GetLongAllocationDescriptorSize(utfSixteenCharSet);
        }
        /// <summary>
        /// Rounded end of the file area, the metadata length plus the file sector count.
        /// FinishWriting uses it as the tail stream's base, and GetMetadataFilePosition reports it
        /// as the mirror's entry sector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint ComputeLogicalVolumeFileLengthImpl(uint directoryCount, uint fileCount, bool utfSixteenCharSet)
        {
            return Utilities.GetLengthRoundedToNearestBlock(
                ComputeMetadataLength(directoryCount, utfSixteenCharSet)
                + fileCount,
                utfSixteenCharSet);
        }
        /// <summary>
        /// Pass-through to the Impl method; LogicalVolumeFilesLength and GetPostambleStart both
        /// reach the same value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint ComputeLogicalVolumeFilesLength(uint directoryCount, uint fileCount, bool utfSixteenCharSet)
        {
            return ComputeLogicalVolumeFileLengthImpl(directoryCount, fileCount, utfSixteenCharSet);
        }
        /// <summary>
        /// In UTF-16 mode one long allocation descriptor size follows the file area, and the
        /// mirrored directories start right after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint ComputeLogicalVolumeLength(uint directoryCount, uint fileCount, bool utfSixteenCharSet)
        {
            return ComputeLogicalVolumeFilesLength(directoryCount, fileCount, utfSixteenCharSet)
                + (utfSixteenCharSet ? Utilities.GetLongAllocationDescriptorSize(utfSixteenCharSet) : 0);
        }
        /// <summary>
        /// Whole image length in sectors. In UTF-16 mode the tail after LogicalVolumeLength holds a
        /// copy of the directory area and one more long-descriptor size. Both modes then add 256
        /// sectors ending with the last anchor. With the flag false this is LogicalVolumeLength +
        /// 256, so PartitionEndLocation equals LogicalVolumeLength and the closing anchor lands on
        /// sector LogicalVolumeLength + 255, the final one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint ComputeTotalVolumeLength(uint directoryCount, uint fileCount, bool utfSixteenCharSet)
        {
            if (utfSixteenCharSet)
            {
                return ComputeLogicalVolumeLength(directoryCount, fileCount, utfSixteenCharSet)
                    + ComputeLogicalVolumeDirectoryLength(directoryCount, utfSixteenCharSet)
                    + Utilities.GetLongAllocationDescriptorSize(utfSixteenCharSet)
                    + 256;
            }
            return ComputeLogicalVolumeLength(directoryCount, fileCount, utfSixteenCharSet) + 256;
        }
        /// <summary>
        /// Returns the 288-sector value from ComputeNonTerminatingVolumeDescriptorSize, not the +2
        /// length from ComputeVolumeDescriptorSequenceSize; file allocation locations are made
        /// relative to it.
        /// </summary>
        internal uint VolumeDescriptorSequenceSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return ComputeNonTerminatingVolumeDescriptorSize(UtfSixteenCharSet);
            }
        }
        /// <summary>
        /// Metadata partition start; the root position in the file set descriptor and the
        /// continuation pointers in file entries are made relative to it.
        /// </summary>
        internal uint VolumeSequenceInformationSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return ComputeVolumeSequenceInformationSize(UtfSixteenCharSet);
            }
        }
        internal uint LogicalVolumeFilesLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return ComputeLogicalVolumeFilesLength(
                    directorySectorCount,
                    fileSectorCount,
                    UtfSixteenCharSet);
            }
        }
        internal uint LogicalVolumeLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return ComputeLogicalVolumeLength(
                    directorySectorCount,
                    fileSectorCount,
                    UtfSixteenCharSet);
            }
        }
        /// <summary>
        /// 256 sectors before the volume end. In UTF-16 mode the reserve descriptor sequence starts
        /// here with an anchor one sector before it, and in both modes PartitionEndLocation + 255
        /// is the last sector.
        /// </summary>
        internal uint PartitionEndLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return ComputeTotalVolumeLength(
                    directorySectorCount,
                    fileSectorCount,
                    UtfSixteenCharSet) - 256;
            }
        }
        internal uint LogicalVolumeDirectoryLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return ComputeLogicalVolumeDirectoryLength(
                    directorySectorCount,
                    UtfSixteenCharSet);
            }
        }
        /// <summary>
        /// The main descriptor sequence fills sectors 32 to 37.
        /// </summary>
        internal uint MainVolumeDescriptorSequenceLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return 32;
            }
        }
        /// <summary>
        /// Without UTF-16 the reserve copy sits at 48 to 53 inside the first stream. With it, the
        /// copy goes at PartitionEndLocation and is written by FinishWriting, because that sector
        /// exists only in the tail stream.
        /// </summary>
        internal uint ReserveVolumeDescriptorSequenceLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                if (!UtfSixteenCharSet)
                {
                    return 48;
                }
                return ComputeTotalVolumeLength(
                    directorySectorCount,
                    fileSectorCount,
                    UtfSixteenCharSet) - 256;
            }
        }
        internal uint LogicalVolumeDescriptorSequence
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return logicalVolumeDescriptorSequence;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                logicalVolumeDescriptorSequence = value;
            }
        }
        internal uint LogicalVolumeDirectoryCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return logicalVolumeDirectoryCount;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                logicalVolumeDirectoryCount = value;
            }
        }
        internal uint LogicalVolumeFileCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return logicalVolumeFileCount;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                logicalVolumeFileCount = value;
            }
        }

        // Names the descriptors and the volume's layout use for the values above.
        internal string VolumeIdentifier { get; set; }

        /// <summary>
        /// Same flag under another name: UTF-16 mode also means long allocation descriptors
        /// throughout.
        /// </summary>
        internal bool AllLongAllocationDescriptors { get { return UtfSixteenCharSet; } }

        /// <summary>
        /// Returns the construction time, not the current clock.
        /// </summary>
        internal DateTimeOffset Now { get { return CreationTime; } }

        // First sector of the physical partition, where file data is addressed from.
        internal uint ReservedBlocks { get { return VolumeDescriptorSequenceSize; } }

        // First sector of the partition that holds the directories.
        internal uint JustReservedBlocks { get { return VolumeSequenceInformationSize; } }

        // Length in sectors of the metadata file that holds the directories.
        internal uint LongAndShortFELinkCount { get { return LogicalVolumeDirectoryLength; } }

        internal bool IsBlsCompatible() { return UtfSixteenCharSet; }

        internal uint GetMetadataStart() { return JustReservedBlocks; }

        internal uint GetPartitionStart() { return ReservedBlocks; }

        internal uint GetPartitionEnd() { return PartitionEndLocation; }

        // Where the mirror of the metadata file lies, after the files.
        internal uint GetMetadataFilePosition() { return LogicalVolumeFilesLength; }

        internal uint GetMetadataPartitionSize() { return LogicalVolumeDirectoryLength; }

        internal uint GetFileCount() { return LogicalVolumeFileCount; }

        internal uint GetDirectoryCount() { return LogicalVolumeDirectoryCount; }

        /// <summary>
        /// Next ID WriteDirectory would assign; read after StartWriting, it is one past the last ID
        /// handed out.
        /// </summary>
        internal ulong GetNextUniqueId() { return LogicalVolumeDescriptorSequence; }

        internal DateTimeOffset GetRecordingTime() { return CreationTime; }

        internal string GetVolumeName() { return VolumeIdentifier; }

        /// <summary>
        /// Packed timestamp plus device identifier, taken from
        /// PrimaryVolumeDescriptorSetIdentifier.
        /// </summary>
        internal string GetVolumeSetName() { return PrimaryVolumeDescriptorSetIdentifier; }

        internal string GetApplicationId() { return VolumeSetIdentifier; }

        /// <summary>
        /// First phase; it must run before Postamble.
        /// </summary>
        internal void FromPreamble(VirtualDirectory root) { StartWriting(root); }

        /// <summary>
        /// Second phase; it throws if FromPreamble has not created the first stream.
        /// </summary>
        internal void Postamble() { FinishWriting(); }

        /// <summary>
        /// After Postamble this is only the tail stream starting at LogicalVolumeSpaceOffset; the
        /// metadata stream is held in intermediateImage.
        /// </summary>
        internal IByteStream ToStream() { return FileSystemImage; }

        // Up to the first directory: the volume structures, then the file set descriptor and its
        // terminator.
        internal static uint GetWriteVolumeDescriptorSequenceSize(bool utfSixteenCharSet)
        {
            return ComputeVolumeDescriptorSequenceSize(utfSixteenCharSet);
        }

        internal static uint GetDataStart(uint directoryCount, bool utfSixteenCharSet)
        {
            return ComputeMetadataLength(directoryCount, utfSixteenCharSet);
        }

        internal static uint GetPostambleStart(uint directoryCount, uint fileCount, bool utfSixteenCharSet)
        {
            return ComputeLogicalVolumeFileLengthImpl(directoryCount, fileCount, utfSixteenCharSet);
        }

        internal static uint GetVolumeEnd(uint directoryCount, uint fileCount, bool utfSixteenCharSet)
        {
            return ComputeTotalVolumeLength(directoryCount, fileCount, utfSixteenCharSet);
        }

        /// <summary>
        /// Sectors a directory needs; the out collection lists names that need sparse encoding and
        /// is null if there are none.
        /// </summary>
        internal static uint GetDirectorySize(VirtualDirectory directory, out Collection<String> overlongIdentifiers)
        {
            return ComputeLogicalVolumeDirectoryContentLength(directory, out overlongIdentifiers);
        }

        /// <summary>
        /// Sectors for a file's entry plus its allocation extent descriptors.
        /// </summary>
        internal static uint GetFileEntrySize(VirtualFile file, bool utfSixteenCharSet)
        {
            return ComputeFileDataSectorCount(file, utfSixteenCharSet);
        }

        /// <summary>
        /// File and directory counters stay 0 until StartWriting sets them. Children get unique IDs
        /// from 20 upward, while the root entry is written with ID 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal VirtualArrangement(bool utfSixteenCharSet, string cdRomDeviceVolumeSetIdentifier, uint directorySectorCount, uint fileSectorCount)
        {
            UtfSixteenCharSet = utfSixteenCharSet;
            CreationTime = DateTimeOffset.Now;
            CdRomDeviceVolumeSetIdentifier = cdRomDeviceVolumeSetIdentifier;
            this.directorySectorCount = directorySectorCount;
            this.fileSectorCount = fileSectorCount;
            LogicalVolumeDescriptorSequence = 20;
        }

        /** \return Something that permits writing to the location given
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ILittleWriter GetWriter(uint location, uint addedOffset = 0)
        {
            // Sectors below the current base are not in FileSystemImage, so once FinishWriting has
            // run, any metadata location throws here.
            if (location < LogicalVolumeSpaceOffset)
            {
                throw new ArgumentException("location");
            }

            // Example: after FinishWriting with base P, sector P+3 and addedOffset 16 map to
            // BlocksToBytes(3, 0) + 16 in the tail stream.
            ulong ipLocation = Utilities.BlocksToBytes(location - LogicalVolumeSpaceOffset, 0)
                + addedOffset;

            return new LittleWriter(this.FileSystemImage, ipLocation);
        }
        /** \return Something that permits reading from the location given
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ILittleReader GetReader(uint location, uint addedOffset = 0)
        {
            // Same translation as GetWriter. FinishWriting cannot use it for the mirror copy,
            // because the source sectors lie below the new base, so it reads intermediateImage
            // directly.
            if (location < LogicalVolumeSpaceOffset)
            {
                throw new ArgumentException("location");
            }

            ulong ipLocation = Utilities.BlocksToBytes(location - LogicalVolumeSpaceOffset, 0)
                + addedOffset;

            return new LittleReader(this.FileSystemImage, ipLocation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void StartWriting(VirtualDirectory root)
        {
            // A base of 0 makes sector numbers equal to positions in this first stream.
            LogicalVolumeSpaceOffset = 0;

            uint lengthInSectors = ComputeMetadataLength(
                directorySectorCount,
                UtfSixteenCharSet);

            InMemoryStream vs = new InMemoryStream();
            // Covers sectors 0 up to ComputeMetadataLength: the recognition and descriptor
            // sectors, the anchor at 256, the metadata partition and its directories.
            vs.ResizeStreamToNewLength(Utilities.BlocksToBytes(lengthInSectors - LogicalVolumeSpaceOffset, 0));

            this.FileSystemImage = vs;

            // The root counts as the first directory; WriteDirectory adds the rest.
            LogicalVolumeFileCount = 0;
            LogicalVolumeDirectoryCount = 1;

            // The tree is written first so the counters and next unique ID are final before any
            // descriptor written below can read them; the root takes unique ID 0.
            WriteDirectory(root, 0);

            // Occupies sectors 16 to 18.
            WriteVolumeSequenceRecognition(16);
            WriteVolumeDescriptorSequence(MainVolumeDescriptorSequenceLocation);
            // In UTF-16 mode the reserve sequence's sector lies past this stream, so FinishWriting
            // writes it instead.
            if (!UtfSixteenCharSet)
            {
                WriteVolumeDescriptorSequence(ReserveVolumeDescriptorSequenceLocation);
            }

            // Integrity descriptor and terminator at 64 and 65.
            WriteLogicalVolumeIntegritySequence(64);

            // First anchor at sector 256.
            AnchorVolumeDescriptor.Write(this, 256);

            if (UtfSixteenCharSet)
            {
                // UTF-16 only: the extended file entry at sector 288, in the space
                // ComputeVolumeSequenceInformationSize reserves before the metadata partition.
                ExtendedFileEntryDescriptor.Write(this, VolumeDescriptorSequenceSize, VolumeSequenceInformationSize, false);
            }

            // At the metadata partition start, followed by its terminator on the next sector.
            WriteFileSetDescriptorSequence(VolumeSequenceInformationSize, root);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void FinishWriting()
        {
            // StartWriting must have run. The first stream is kept because the mirror copy below
            // reads directories from it.
            intermediateImage = this.FileSystemImage;
            if (intermediateImage == null)
            {
                throw new ArgumentException("Cannot determine the intermediate stream");
            }
            this.FileSystemImage = null;

            // From here on, sectors map relative to the end of the file area, so the new stream
            // holds only the trailing structures.
            LogicalVolumeSpaceOffset = ComputeLogicalVolumeFileLengthImpl(directorySectorCount, fileSectorCount, UtfSixteenCharSet);

            uint lengthInSectors = ComputeTotalVolumeLength(directorySectorCount, fileSectorCount, UtfSixteenCharSet);

            InMemoryStream vs = new InMemoryStream();
            // Sized from the new base to the last sector of the volume.
            vs.ResizeStreamToNewLength(Utilities.BlocksToBytes(lengthInSectors - LogicalVolumeSpaceOffset, 0));

            this.FileSystemImage = vs;

            if (UtfSixteenCharSet)
            {
                // The mirror's entry, written at the end of the file area.
                ExtendedFileEntryDescriptor.Write(
                    this,
                    LogicalVolumeFilesLength,
                    LogicalVolumeLength,
                    true);

                // Source is the metadata partition start in the first stream, whose base is 0.
                // Dest is sector LogicalVolumeLength expressed relative to the new base, so the
                // directory area lands just after the gap that follows the files. Both use
                // 2048-byte sectors.
                ulong source = VolumeSequenceInformationSize * 2048UL;
                ulong dest = (LogicalVolumeLength - LogicalVolumeFilesLength) * 2048UL;

                byte[] buffer = null;

                // Copies in packets of at most 30 sectors, so a 70-sector directory area goes as
                // 30, 30, 10. The first packet is the largest, so the buffer is allocated once and
                // reused.
                uint blocksToCopy = LogicalVolumeDirectoryLength;
                while (blocksToCopy > 0)
                {
                    uint packetBlockCount = 30;
                    if (packetBlockCount > blocksToCopy)
                    {
                        packetBlockCount = blocksToCopy;
                    }
                    blocksToCopy -= packetBlockCount;
                    uint packetLength = packetBlockCount * 2048;
                    if (buffer == null || buffer.Length < (long)(ulong)packetLength)
                    {
                        buffer = new byte[(int)packetLength];
                    }
                    // The buffer returned by Read replaces the local reference.
                    buffer = intermediateImage.Read(source, buffer, 0, packetLength);
                    this.FileSystemImage.Write(dest, buffer, 0, packetLength);

                    source += packetLength;
                    dest += packetLength;
                }
                this.FileSystemImage.Flush();

                // Reserve descriptor sequence at PartitionEndLocation, then an anchor on the
                // sector just before it.
                WriteVolumeDescriptorSequence(ReserveVolumeDescriptorSequenceLocation);
                AnchorVolumeDescriptor.Write(this, PartitionEndLocation - 1);
            }
            // Closing anchor on the final sector of the volume, in both modes.
            AnchorVolumeDescriptor.Write(this, PartitionEndLocation + 255);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void WriteVolumeSequenceRecognition(uint location)
        {
            // Three recognition descriptors on consecutive sectors: begin, the version marker
            // chosen by the mode, then end.
            WriteVSD(location++, "BEA01");
            WriteVSD(location++, UtfSixteenCharSet ? "NSR03" : "NSR02");
            WriteVSD(location++, "TEA01");
        }

        // Write a Volume Structure Descriptor
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteVSD(uint location, String identifier)
        {
            // Writes only the first 7 bytes of the sector: type byte 0, five identifier characters
            // cast straight to bytes, and version 1. An identifier shorter than five characters
            // throws on indexing.
            const byte VSD_STRUCTURE_DESC_TYPE = 0;
            byte[] buffer = new byte[7];
            buffer[0] = VSD_STRUCTURE_DESC_TYPE;
            for (int i = 0; i < 5; i++)
            {
                buffer[1 + i] = (byte)identifier[i];
            }
            const byte VSD_STD_STRUCT_VER = 1;
            buffer[6] = VSD_STD_STRUCT_VER;
            this.FileSystemImage.Write(Utilities.BlocksToBytes(location, 0), buffer, 0, 7);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteVolumeDescriptorSequence(uint location)
        {
            // Six descriptors on consecutive sectors from location; each caller leaves room for
            // all six, as at 32 to 37 and 48 to 53.
            PrimaryVolumeDescriptor.Write(this, location++);
            ImplementationUseVolumeDescriptor.Write(this, location++);
            PartitionVolumeDescriptor.Write(this, location++);
            LogicalVolumeDescriptor.Write(this, location++);
            UnallocatedSpaceDescriptor.Write(this, location++);
            TerminatingDescriptor.Write(this, location++);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteLogicalVolumeIntegritySequence(uint location)
        {
            LogicalVolumeIntegrityDescriptor.Write(this, location++);
            TerminatingDescriptor.Write(this, location++);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteFileSetDescriptorSequence(uint location, VirtualDirectory root)
        {
            // The root's position is passed relative to the metadata partition start.
            FileSetDescriptor.Write(this, location++, root.GetDisplayStart() - VolumeSequenceInformationSize);
            // Uses WriteRelative, unlike the other terminators, which use Write.
            TerminatingDescriptor.WriteRelative(this, location++);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint ComputeLogicalVolumeDirectoryContentLength(VirtualDirectory directory, out Collection<String> overlongIdentifiers)
        {
            // Stays null unless some name needs sparse encoding; the collection is created on the
            // first such name.
            overlongIdentifiers = null;

            // Implicit parent identifier
            uint directoryFileIdentifierLength = FileIdentifierDescriptor.LengthOfAll();
            // Unlike ComputeLogicalVolumeDirectoryAllocation, this counts opaque children too.
            foreach (VirtualChild child in directory.Children)
            {
                bool requiresSparseEncoding;

                directoryFileIdentifierLength += FileIdentifierDescriptor.LengthOf(child.Name, out requiresSparseEncoding);

                if (requiresSparseEncoding)
                {
                    if (overlongIdentifiers == null)
                    {
                        overlongIdentifiers = new Collection<String>();
                    }
                    overlongIdentifiers.Add(child.Name);
                }
            }
            // Identifier bytes rounded up to sectors, plus one sector for the directory's own
            // entry. This matches WriteDirectory, which writes the entry at the directory start
            // and the identifiers from the next sector.
            return Utilities.BytesToBlocks(directoryFileIdentifierLength) + 1;
        }

        /// <summary>
        /// Returns bytes, not sectors, and skips opaque children exactly as WriteDirectory does;
        /// the result is the identifier length recorded in the directory's entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint ComputeLogicalVolumeDirectoryAllocation(VirtualDirectory directory)
        {
            // Implicit parent identifier
            uint directoryFileIdentifierLength = FileIdentifierDescriptor.LengthOfAll();

            bool requiresSparseEncoding;
            foreach (VirtualChild child in directory.Children)
            {
                if (child.Opaque)
                {
                    continue;
                }

                directoryFileIdentifierLength += FileIdentifierDescriptor.LengthOf(child.Name, out requiresSparseEncoding);
            }

            return directoryFileIdentifierLength;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteDirectory(VirtualDirectory directory, uint uniqueId)
        {
            // Link count: one for the directory itself, plus one for each subdirectory, whose
            // parent entry points back here.
            int directoryFileEntryLinkCountCounter = 1;

            // Sectors left for identifiers after the entry's own sector.
            uint logicalVolumeDirectoryLength_IDs_Length = directory.GetDisplaySize() - 1;

            uint fileIdentifierDescriptorsLength = ComputeLogicalVolumeDirectoryAllocation(directory);
            // Throws when the non-opaque children's identifiers need more sectors than the layout
            // assigned.
            if (Utilities.BytesToBlocks(fileIdentifierDescriptorsLength) > logicalVolumeDirectoryLength_IDs_Length)
            {
                throw new ArgumentException("Emergency - UDF 2.60 Main Volume Directory must be greater than a single sector to store its grid of FileEntryDescriptors");
            }

            uint logicalVolumeDirectoryFileEntryDescriptorsLengthSoFar = 0;
            // Byte bound checked after each identifier is written.
            uint directoryCapacity = directory.GetDisplaySize() * 2048;
            // Identifiers start one sector after the entry.
            uint selfLocation = directory.GetDisplayStart() + 1;

            // The parent entry of the root points to the root itself
            VirtualDirectory parentDirectory = directory.parent != null ? directory.parent : directory;
            // Each Write returns the bytes it wrote, which become the next identifier's offset
            // within the area.
            logicalVolumeDirectoryFileEntryDescriptorsLengthSoFar += FileIdentifierDescriptor.Write(this,
                selfLocation, logicalVolumeDirectoryFileEntryDescriptorsLengthSoFar,
                parentDirectory.GetDisplayStart(),
                FidType.Parent,
                null,
                0);
            if (logicalVolumeDirectoryFileEntryDescriptorsLengthSoFar > directoryCapacity)
            {
                throw new ArgumentException("UDF 2.60 Memory file length of directory exceeds its capacity");
            }

            // Depth-first: a subdirectory's whole subtree is written and numbered before the next
            // sibling. For root children A (a directory holding file x) and b, A gets 20, x gets
            // 21 and b gets 22.
            foreach (VirtualChild virtualChild in directory.Children)
            {
                if (virtualChild.Opaque)
                {
                    continue;
                }

                uint virtualChildUniqueId;
                FidType virtualChildType;

                // The ID is taken and the counter advanced before recursing, so IDs stay unique
                // across the whole tree.
                virtualChildUniqueId = LogicalVolumeDescriptorSequence;
                ++LogicalVolumeDescriptorSequence;

                if (virtualChild is VirtualDirectory)
                {
                    ++LogicalVolumeDirectoryCount;
                    directoryFileEntryLinkCountCounter++;
                    virtualChildType = FidType.Directory;
                    WriteDirectory(virtualChild as VirtualDirectory, virtualChildUniqueId);
                }
                else
                {
                    ++LogicalVolumeFileCount;
                    virtualChildType = FidType.File;
                    WriteFileWithEntry(virtualChild as VirtualFile, virtualChildUniqueId);
                }

                logicalVolumeDirectoryFileEntryDescriptorsLengthSoFar +=
                    FileIdentifierDescriptor.Write(this,
                        selfLocation, logicalVolumeDirectoryFileEntryDescriptorsLengthSoFar,
                        virtualChild.GetDisplayStart(),
                        virtualChildType,
                        virtualChild.Name,
                        virtualChildUniqueId);

                if (logicalVolumeDirectoryFileEntryDescriptorsLengthSoFar > directoryCapacity)
                {
                    throw new ArgumentException("UDF 2.60 Memory file length of directory exceeds its capacity");
                }
            }

            // The directory's entry is written last, once the link count is known; UTF-16 mode
            // uses the extended form.
            if (UtfSixteenCharSet)
            {
                ExtendedFileEntryDescriptor.Write(this,
                    directory.GetDisplayStart(),
                    (UInt16)directoryFileEntryLinkCountCounter,
                    fileIdentifierDescriptorsLength,
                    logicalVolumeDirectoryLength_IDs_Length,
                    uniqueId);
                return;
            }
            FileEntryDescriptor.Write(this,
                directory.GetDisplayStart(),
                (UInt16)directoryFileEntryLinkCountCounter,
                fileIdentifierDescriptorsLength,
                logicalVolumeDirectoryLength_IDs_Length,
                uniqueId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint ComputeFileDataSectorCount(VirtualFile file, bool utfSixteenCharSet)
        {
            // Sums per-segment counts from FileEntryAllocation.NumberOfBlocks. The result is one
            // sector for the file entry plus enough extent descriptors for whatever does not fit
            // in it.
            uint totalSegmentLength = 0;
            foreach (VirtualSegment vSegment in file.vsegs)
            {
                totalSegmentLength += FileEntryAllocation.NumberOfBlocks(vSegment.sizeInBytes);
            }

            AllocType allocationType = utfSixteenCharSet ? AllocType.Long : AllocType.Short;
            uint normalSingleExtentLength = utfSixteenCharSet ?
                ExtendedFileEntryDescriptor.MaxFileEntryAllocations(allocationType)
                : FileEntryDescriptor.MaxFileEntryAllocations(allocationType);
            if (normalSingleExtentLength == 0)
            {
                throw new ArgumentException("UDF 2.60 Computed zero expected maximum length fore a short allocation descriptor based - this is just a computer check");
            }
            // A count that fits in the entry, including a file with no segments, needs just one
            // sector.
            if (normalSingleExtentLength >= totalSegmentLength)
            {
                return 1;
            }
            // The entry keeps one slot for the pointer to the next descriptor, so it holds max - 1
            // allocations.
            totalSegmentLength -= (normalSingleExtentLength - 1);
            // Allocation extent descriptors extend immediately after a file's ExtentDescriptorLength
            uint allocationExtentLimit = AllocationExtentDescriptor.ComputeMaximumLengthOfDescriptorsAfterDescriptorTag(allocationType);
            if (allocationExtentLimit < 2)
            {
                throw new ArgumentException("UDF 2.60 Computed zero expected maximum length fore a short allocation descriptor based - this is just a computer check");
            }
            // Each extent descriptor likewise holds one fewer than its limit. A remainder of 1
            // adds no descriptor, because the last full descriptor needs no pointer and takes it
            // in that slot, as PackClustersPossible does. Example: max 10, limit 5, 25
            // allocations: 25 - 9 = 16, 16 / 4 = 4 remainder 0, so 5 sectors.
            allocationExtentLimit -= 1;
            uint allocationExtentCount = totalSegmentLength / allocationExtentLimit;
            if ((totalSegmentLength % allocationExtentLimit) >= 2)
            {
                ++allocationExtentCount;
            }
            return allocationExtentCount + 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteFileWithEntry(VirtualFile file, uint uniqueId)
        {
            if (file.Opaque)
            {
                return;
            }

            // The entry takes the first assigned sector and extent descriptors the following ones,
            // bounded by writeLimit.
            uint writeOffset = file.GetDisplayStart();
            uint writeLimit = writeOffset + file.GetDisplaySize();

            // An overlay with a target is classified by the target's type; the allocations below
            // still come from the overlay's own segments.
            VirtualFile inspectedContentFile = file;
            {
                VirtualOverlayFile overlayFile = file as VirtualOverlayFile;
                if (overlayFile != null && overlayFile.target != null)
                {
                    inspectedContentFile = overlayFile.target;
                }
            }

            // Type byte handed to the entry writer: 249 for stream-backed content, 5 otherwise.
            byte embeddedFileDataType = 5;
            if (inspectedContentFile is VirtualStreamFile)
            {
                embeddedFileDataType = 249;
            }

            UInt32 firstEntryAllocationLimit;
            AllocType allocationType;
            if (UtfSixteenCharSet)
            {
                allocationType = AllocType.Long;
                firstEntryAllocationLimit = ExtendedFileEntryDescriptor.MaxFileEntryAllocations(AllocType.Long);
            }
            else
            {
                allocationType = AllocType.Short;
                firstEntryAllocationLimit = FileEntryDescriptor.MaxFileEntryAllocations(AllocType.Short);
            }

            Collection<FileEntryAllocation> allocations = new Collection<FileEntryAllocation>();
            // Segment positions become partition-relative by subtracting the 288-sector partition
            // start.
            foreach (VirtualSegment verbatim in file.vsegs)
            {
                FileEntryAllocation.GenerateFileEntryAllocationForMultipleBlocks(allocations,
                    verbatim.sizeInBytes, verbatim.GetDisplayStart() - this.VolumeDescriptorSequenceSize, 0);
            }
            int allocationsLength = allocations.Count;
            int allocationsIterator = 0;
            // Fills the entry. If allocations remain, the last slot becomes a not-recorded extent
            // of length 1 pointing, relative to the metadata partition, at the next sector, where
            // the first extent descriptor goes.
            int count = PackClustersPossible(firstEntryAllocationLimit, allocationsLength);
            Collection<FileEntryAllocation> fileEntryAllocationSubCollection = new Collection<FileEntryAllocation>();
            for (int i = 0; i < count; ++i)
            {
                fileEntryAllocationSubCollection.Add(allocations[allocationsIterator++]);
            }
            if (count < allocationsLength)
            {
                fileEntryAllocationSubCollection.Add(
                    FileEntryAllocation.CreateForNotRecorded(
                        writeOffset + 1 - this.VolumeSequenceInformationSize,
                        1));
            }
            allocationsLength -= count;

            ulong informationLength = file.sizeInBytes;
            uint fileAttributes = file.sizeInLbas;
            // The entry goes at writeOffset, which then advances to the first extent descriptor's
            // sector.
            if (UtfSixteenCharSet)
            {
                ExtendedFileEntryDescriptor.WriteFile(this,
                    writeOffset++,
                    embeddedFileDataType,
                    informationLength,
                    fileAttributes,
                    uniqueId,
                    allocationType,
                    fileEntryAllocationSubCollection);
            }
            else
            {
                FileEntryDescriptor.WriteFile(this,
                    writeOffset++,
                    embeddedFileDataType,
                    informationLength,
                    fileAttributes,
                    uniqueId,
                    allocationType,
                    fileEntryAllocationSubCollection);
            }

            // Each pass writes one extent descriptor on the next sector, chaining to the following
            // one while allocations remain.
            while (allocationsLength > 0)
            {
                count = PackClustersPossible(AllocationExtentDescriptor.ComputeMaximumLengthOfDescriptorsAfterDescriptorTag(allocationType), allocationsLength);
                fileEntryAllocationSubCollection = new Collection<FileEntryAllocation>();
                for (int i = 0; i < count; ++i)
                {
                    fileEntryAllocationSubCollection.Add(allocations[allocationsIterator++]);
                }
                if (count < allocationsLength)
                {
                    // Continue the chain with one more allocation extent descriptor
                    fileEntryAllocationSubCollection.Add(
                        FileEntryAllocation.CreateForNotRecorded(
                            writeOffset + 1 - this.VolumeSequenceInformationSize,
                            1));
                }
                allocationsLength -= count;

                // Throws before writing past the sectors assigned to the file.
                if (writeOffset >= writeLimit)
                {
                    throw new ArgumentException("UDF 2.60 Memory file length of directory exceeds its capacity");
                }

                AllocationExtentDescriptor.Write(this,
                    writeOffset++,
                    allocationType,
                    fileEntryAllocationSubCollection);
            }
        }

        /// <summary>
        /// Returns how many allocations go in a descriptor with room for bitLengthLimit: all
        /// remaining if they fit, else one fewer than the limit to leave the pointer slot. With
        /// limit 10 that is 9 for 25 left, 10 for 10 left and 7 for 7 left.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int PackClustersPossible(/* const */uint bitLengthLimit, int allocationsLength)
        {
            // Nothing left means nothing to pack, which ends the caller's loop.
            if (allocationsLength == 0)
            {
                return 0;
            }

            int countImpl = (int)bitLengthLimit;
            if (countImpl > allocationsLength)
            {
                countImpl = allocationsLength;
            }
            // A limit of 0 would pack nothing and never finish, so it throws.
            if (countImpl < 1)
            {
                throw new ArgumentException("UDF 2.60 Computed bit count infinite loop due to a bad computed allocation limit or a bad size of the File Entry array - this is an computer logic check");
            }
            if (countImpl < allocationsLength) // Decrement on all but the last allocation extent
            {
                --countImpl;
            }
            return countImpl;
        }
    }
}
