/*
 * Builds a read-only volume model from a UDF image file. CreateFromPath opens the file, reads the
 * anchor at block 256, and scans the main volume descriptor sequence for the volume identifier,
 * the partition values and the logical volume value. It then follows the file set descriptor to
 * the root entry and has AddExtentsUDF walk the directory tree recursively. That walk creates
 * SourceDirectory and SourceFileUDF objects and fills one shared extent list through
 * MakeUDFExtent. The constructor exposes those extents sorted by block address, and
 * OpenReadStreamForUdfFile serves a file's bytes through a VirtualByteStream over the same open
 * source stream.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BriveVel;
using TelleRia;
using ObmeLio.Udf;

namespace ObmeLio
{
    /// <summary>
    /// The volume keeps the stream that CreateFromPath opened, and every stream returned by
    /// OpenReadStreamForUdfFile reads through it.
    /// </summary>
    internal class SourceVolumeUDF : SourceVolume
    {
        /// <summary>
        /// Set from the partition descriptor's IsBlsPartition flag. CreateFromPath also uses that
        /// flag to choose how IcdRecordLength is computed.
        /// </summary>
        internal Boolean IsPartOfSoundMisc
        {
            get { return isPartOfSoundMisc; }
            private set { isPartOfSoundMisc = value; }
        }

        /// <summary>
        /// Holds the recordLength computed in CreateFromPath. The same value is the partitionEnd
        /// bound that MakeUDFExtent checks every file extent against.
        /// </summary>
        internal UInt32 IcdRecordLength
        {
            get { return icdRecordLength; }
            private set { icdRecordLength = value; }
        }

        /// <summary>
        /// Holds the primary volume descriptor's VolumeIdentifier as read. The volume name passed
        /// to the base class may instead be replaced by the file name when that identifier is
        /// empty.
        /// </summary>
        internal String IcdRecordingDevice
        {
            get { return icdRecordingDevice; }
            private set { icdRecordingDevice = value; }
        }

        private Collection<SourceExtentUDF> ExtentWriteList
        {
            get { return extentWriteList; }
            set { extentWriteList = value; }
        }

        /// <summary>
        /// Every file extent of the volume, ordered by BlockAddress. The list is filled once in the
        /// constructor.
        /// </summary>
        internal ReadOnlyCollection<SourceExtentUDF> Extents
        {
            get { return extents; }
            private set { extents = value; }
        }

        /// <summary>
        /// Block number where the partition begins. VirtualByteStream adds it to each extent's
        /// BlockAddress to reach the byte position in the source.
        /// </summary>
        internal UInt32 PartitionStart
        {
            get { return partitionStart; }
            private set { partitionStart = value; }
        }

        /// <summary>
        /// Block used as the base for the root entry location and for every directory and entry
        /// location found during the walk.
        /// </summary>
        internal UInt32 FileSetLocation
        {
            get { return fileSetLocation; }
            private set { fileSetLocation = value; }
        }

        /// <summary>
        /// The path that was passed to CreateFromPath.
        /// </summary>
        internal String Id
        {
            get { return id; }
            private set { id = value; }
        }

        private IByteStream SourceStream
        {
            get { return sourceStream; }
            set { sourceStream = value; }
        }

        private Boolean isPartOfSoundMisc;
        private UInt32 icdRecordLength;
        private String icdRecordingDevice;
        private Collection<SourceExtentUDF> extentWriteList;
        private ReadOnlyCollection<SourceExtentUDF> extents;
        private UInt32 partitionStart;
        private UInt32 fileSetLocation;
        private String id;
        private IByteStream sourceStream;

        /// <summary>
        /// Records one allocation of a file, with length in 2048-byte sectors and streamLength in
        /// bytes. It rejects a sector count that does not fit in 32 bits. It also rejects any
        /// extent where partitionStart + partitionOffset + sectorLength exceeds partitionEnd: start
        /// 257, offset 1000 and 3 sectors against an end of 1258 gives 1260 and throws. When the
        /// file's last extent has BlockAddress + ByteLength equal to partitionOffset, that extent
        /// is grown and returned, and nothing is added to either list.
        /// </summary>
        private static SourceExtentUDF MakeUDFExtent(String name, UInt32 partitionOffset,
                                                     UInt64 length, UInt64 streamLength,
                                                     Collection<SourceExtentUDF> fileExtents, UInt32 partitionEnd,
                                                     UInt32 partitionStart,
                                                     Collection<SourceExtentUDF> allExtents)
        {
            var sectorLength = (UInt32) length;
            // The narrowing cast changes the value only when length exceeds UInt32.MaxValue, and
            // this comparison catches that case.
            if (sectorLength != length)
            {
                throw new ReportableException("udf extent sizes too large while constructing udf volume", name);
            }
            if (partitionStart + partitionOffset + sectorLength > partitionEnd)
            {
                throw new ReportableException("udf extents outside partition while constructing udf volume",
                                              name);
            }
            if (fileExtents.Count > 0)
            {
                SourceExtentUDF previousExtent = fileExtents[fileExtents.Count - 1];
                if (previousExtent.BlockAddress + previousExtent.ByteLength == partitionOffset)
                {
                    previousExtent.ByteLength += sectorLength;
                    previousExtent.ByteLength += streamLength;
                    return previousExtent;
                }
            }
            // The new extent goes into both the per-file list and the volume-wide list as the same
            // object, so later growth through the merge path shows in both.
            SourceExtentUDF extent = SourceExtentUDF.Create(partitionOffset, sectorLength, streamLength);
            fileExtents.Add(extent);
            allExtents.Add(extent);
            return extent;
        }

        /// <summary>
        /// Starts a walk at a directory with an empty visited set. The recursive overload shares
        /// that set across every subdirectory reached from here.
        /// </summary>
        private static void AddExtentsUDF(SourceDirectory directory, UInt32 partitionEnd, UInt32 locationBase, UInt32 partitionStart,
                                          Collection<FileEntryAllocation> allocations,
                                          Collection<SourceExtentUDF> extentList, IByteStream stream)
        {
            AddExtentsUDF(directory, partitionEnd, locationBase, partitionStart, allocations, extentList, stream,
                          new HashSet<UInt32>());
        }

        /// <summary>
        /// Reads each file identifier descriptor in the directory's data. For a directory entry it
        /// creates a child SourceDirectory and recurses; for a file entry it creates a
        /// SourceFileUDF under directory. locationBase is added to in-partition block numbers, and
        /// extentList collects the extents of all files.
        /// </summary>
        private static void AddExtentsUDF(SourceDirectory directory, UInt32 partitionEnd, UInt32 locationBase, UInt32 partitionStart,
                                          Collection<FileEntryAllocation> allocations,
                                          Collection<SourceExtentUDF> extentList, IByteStream stream,
                                          HashSet<UInt32> visitedDirectories)
        {
            // Directory data must sit in exactly one allocation. Zero allocations, or several,
            // throw rather than being joined together.
            if (allocations.Count != 1)
            {
                throw new ReportableException("non-single-step directory encoding is not supported", directory.Name);
            }
            UInt32 directoryLocation = locationBase + allocations[0].Location;
            // HashSet.Add returns false for a block already seen. A directory reached twice,
            // including through a loop in the tree, therefore throws instead of recursing without
            // end.
            if (!visitedDirectories.Add(directoryLocation))
            {
                throw new ReportableException("directory ICB is referenced more than once", directory.Name);
            }
            UInt32 directoryLength = allocations[0].Length;
            // Tracks where the previous file in this directory ended; a file with no data is
            // placed there.
            UInt32 nextLocation = partitionStart;
            for (UInt32 position = 0; position < directoryLength; )
            {
                UInt64 fidOffset = Utilities.BlocksToBytes(directoryLocation, position);
                TagIdentifier tag = DescriptorTag.Peek(stream, fidOffset);
                if (tag != TagIdentifier.FileIdentifierDescriptor)
                {
                    throw new ReportableException("non-FID descriptor found in directory ICB");
                }
                FileIdentifierDescriptor.Result fid = FileIdentifierDescriptor.ReadBlock(stream, fidOffset);
                // Advancing by the descriptor's own length keeps the loop in step. This holds also
                // for entries that are neither file nor directory, which are skipped below.
                position += fid.Length;
                if (fid.FidType == FidType.Directory || fid.FidType == FidType.File)
                {
                    if (fid.FileName == null)
                    {
                        throw new ReportableException("directory FID has no name");
                    }
                    if (fid.FileName.Contains("/") || fid.FileName.Contains("\\"))
                    {
                        throw new ReportableException("directory or file has slash in name");
                    }
                    // fid.Content is relative to locationBase, the same base used for the
                    // directory location.
                    UInt64 entryOffset = Utilities.BlocksToBytes(locationBase + fid.Content, 0);
                    tag = DescriptorTag.Peek(stream, entryOffset);

                    BaseFileEntryDescriptor.Result entry;
                    if (tag == TagIdentifier.FileEntryDescriptor)
                    {
                        entry = FileEntryDescriptor.ReadBlock(stream, entryOffset);
                    }
                    else if (tag == TagIdentifier.ExtendedFileEntryDescriptor)
                    {
                        entry = ExtendedFileEntryDescriptor.ReadBlock(stream, entryOffset);
                    }
                    else
                    {
                        throw new ReportableException("fid points at something other than fe/efe");
                    }
                    Collection<FileEntryAllocation> entryAllocations = entry.AllocationList;
                    AllocType allocationType = entry.AllocationType;
                    // An allocation list can continue in chained allocation extent descriptors.
                    // Each descriptor's allocations are appended to the first entry's list, and
                    // the loop follows each descriptor's own next pointer until one has zero
                    // length.
                    while (entry.NextAllocationExtent.Length != 0)
                    {
                        UInt32 extentLocation = entry.NextAllocationExtent.Location;
                        // A nonzero partition reference marks a location relative to locationBase.
                        // With a zero reference the value is used as an absolute block number.
                        if (entry.NextAllocationExtent.PartitionReferenceNumber != 0)
                        {
                            extentLocation += locationBase;
                        }
                        UInt64 extentOffset = Utilities.BlocksToBytes(extentLocation, 0);
                        tag = DescriptorTag.Peek(TagIdentifier.AllocationExtentDescriptor, stream, extentOffset);
                        entry = AllocationExtentDescriptor.Decode(stream, extentOffset, allocationType);
                        foreach (FileEntryAllocation allocation in entry.AllocationList)
                        {
                            entryAllocations.Add(allocation);
                        }
                    }
                    if (fid.FidType == FidType.Directory)
                    {
                        // The recursion shares the visited set and extentList, so extents from
                        // every depth land in the one volume-wide list.
                        AddExtentsUDF(SourceDirectory.Create(fid.FileName, directory), partitionEnd, locationBase, partitionStart, entryAllocations, extentList, stream, visitedDirectories);
                    }
                    else
                    {
                        Collection<SourceExtentUDF> fileExtents = new Collection<SourceExtentUDF>();
                        UInt32 fileStart = nextLocation;
                        UInt64 sectorCount = 0;
                        UInt64 byteCount = 0;
                        foreach (FileEntryAllocation allocation in entryAllocations)
                        {
                            if (allocation.PartitionReferenceNumber != 0)
                            {
                                throw new ReportableException("file allocations are assumed to be in this parition");
                            }
                            UInt32 location = allocation.Location;
                            UInt64 allocationLength = allocation.Length;
                            // Rounds the byte length up to whole 2048-byte sectors: 5000 bytes
                            // gives (5000 + 2047) / 2048 = 3. A zero-length allocation gives 0 and
                            // is skipped entirely.
                            UInt64 allocationSectors = ((allocationLength + 2048 - 1) / 2048);
                            if (allocationSectors != 0)
                            {
                                sectorCount += allocationSectors;
                                byteCount += allocationLength;
                                // After the loop, fileStart holds the lowest location among the
                                // file's non-empty allocations.
                                if (fileExtents.Count == 0)
                                {
                                    fileStart = location;
                                }
                                else
                                {
                                    if (location < fileStart)
                                    {
                                        fileStart = location;
                                    }
                                }
                                MakeUDFExtent(fid.FileName, location, allocationSectors, allocationLength, fileExtents, partitionEnd, partitionStart, extentList);
                            }
                        }
                        SourceExtentUDF lastExtent = fileExtents.LastOrDefault();
                        foreach (SourceExtentUDF extent in fileExtents)
                        {
                            // Every extent except the last must cover its whole block run, with
                            // ByteLength equal to BlockRunLength * 2048. Padding inside a
                            // non-final extent is rejected.
                            if (extent != lastExtent && extent.ByteLength != extent.BlockRunLength * 2048UL)
                            {
                                throw new ReportableException("map file contains fragmented padded extent", fid.FileName);
                            }
                        }
                        // A file with no data still gets one zero-length extent at fileStart.
                        // Because no allocation set fileStart here, it is still nextLocation.
                        if (fileExtents.Count == 0)
                        {
                            MakeUDFExtent(fid.FileName, fileStart, 0, 0, fileExtents, partitionEnd, partitionStart, extentList);
                        }
                        SourceFileUDF.Create(fid.FileName, fileStart, (UInt32)sectorCount, byteCount, fileExtents, directory);
                        // The next file without data is placed right after this one: fileStart 300
                        // with 3 sectors gives 303.
                        nextLocation = fileStart + (UInt32)sectorCount;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the parsed values into the fields and publishes extentList sorted by
        /// BlockAddress.
        /// </summary>
        private SourceVolumeUDF(IByteStream stream, String path, Boolean partOfSoundMisc, String volumeName, String recordingDevice, UInt32 recordLength,
                               UInt32 fileSetStart, UInt32 partitionBegin, SourceDirectory root, Collection<SourceExtentUDF> extentList):
            base(path, volumeName, root)
        {
            sourceStream = stream;
            id = path;
            isPartOfSoundMisc = partOfSoundMisc;
            icdRecordingDevice = recordingDevice;
            icdRecordLength = recordLength;
            fileSetLocation = fileSetStart;
            partitionStart = partitionBegin;
            Collection<SourceExtentUDF> sortedExtents = new Collection<SourceExtentUDF>();
            // The read-only wrapper is a view over sortedExtents, so the extents added by the loop
            // below are visible through it.
            extents =
                new ReadOnlyCollection<SourceExtentUDF>(sortedExtents);
            foreach (SourceExtentUDF extent in extentList.OrderBy(x => x.BlockAddress))
            {
                sortedExtents.Add(extent);
            }
        }

        /// <summary>
        /// Parses the image at path into a volume. It throws ReportableException when the file
        /// cannot be opened, or when a required descriptor is missing or of the wrong kind. The
        /// opened stream is handed to the returned volume and is not closed here.
        /// </summary>
        internal static SourceVolume CreateFromPath(String path)
        {
            IByteStream stream;
            TagIdentifier tag;
            UInt32 mainVdsLocation;
            UInt32 mainVdsSectors;
            UInt32 reserveVdsLocation;
            String volumeIdLatin1;
            String volumeIdUdf;
            Boolean residesInFreeSpace;
            UInt32 partitionStart;
            UInt32 partitionSize;
            UInt32 partitionNumber;
            UInt32 fileSetLocation;
            UInt32 recordLength;
            UInt64 descriptorOffset;
            UInt32 rootLocation;
            BaseFileEntryDescriptor.Result rootEntry;
            Collection<SourceExtentUDF> extentList;
            SourceDirectory root;
            try
            {
                stream = StorageFile.FromPath(path).Open(FileAccessMode.Read);
            }
            catch (Exception e)
            {
                throw new ReportableException("could not open source volume", e, path, null);
            }
            // The anchor is read at block 256. Peek is given the tag expected at that block.
            tag = DescriptorTag.Peek(TagIdentifier.AnchorVolumeDescriptor, stream, Utilities.BlocksToBytes(256, 0));
            AnchorVolumeDescriptor.Result anchor = AnchorVolumeDescriptor.Decode(stream, Utilities.BlocksToBytes(256, 0));
            mainVdsLocation = anchor.MainVdsLocation;
            // The main sequence length is in bytes; dividing by 2048 gives the number of sectors
            // the loop scans.
            mainVdsSectors = anchor.MainVdsLength / 2048;
            reserveVdsLocation = anchor.ReserveVdsLocation;
            volumeIdLatin1 = null;
            volumeIdUdf = null;
            residesInFreeSpace = false;
            partitionStart = 0;
            partitionSize = 0;
            // These start values let the check after the loop tell whether the partition and
            // logical volume descriptors were found.
            partitionNumber = UInt32.MaxValue;
            fileSetLocation = 0;
            for (UInt32 sector = mainVdsLocation; sector < mainVdsLocation + mainVdsSectors; sector++)
            {
                UInt64 sectorOffset = Utilities.BlocksToBytes(sector, 0);
                tag = DescriptorTag.Peek(stream, sectorOffset);
                switch (tag)
                {
                    case TagIdentifier.PrimaryVolumeDescriptor:
                        PrimaryVolumeDescriptor.Result primary = PrimaryVolumeDescriptor.Read(stream, sectorOffset);
                        volumeIdLatin1 = primary.VolumeIdentifier;
                        volumeIdUdf = primary.VolumeIdentifier;
                        break;
                    case TagIdentifier.PartitionVolumeDescriptor:
                        PartitionVolumeDescriptor.Result partition =
                            PartitionVolumeDescriptor.GetNextMetadataBlock(stream, sectorOffset);
                        residesInFreeSpace = partition.IsBlsPartition;
                        partitionStart = partition.StartingLocation;
                        partitionSize = partition.Length;
                        break;
                    case TagIdentifier.LogicalVolumeDescriptor:
                        partitionNumber = LogicalVolumeDescriptor.GetNextMetadataBlock(stream, sectorOffset);
                        break;
                    case TagIdentifier.TerminatingDescriptor:
                        // A break inside the switch only leaves the switch. The terminator is
                        // therefore signalled by this sentinel tag, and the check below ends the
                        // scan.
                        tag = TagIdentifier.NotSpecifiedDescriptor;
                        break;
                    case TagIdentifier.UnallocatedSpaceDescriptor:
                        break;
                    default:
                        break;
                }
                if (tag == TagIdentifier.NotSpecifiedDescriptor)
                {
                    break;
                }
            }
            // A volume identifier, a nonzero partition start and a logical volume value are all
            // required.
            if (volumeIdLatin1 == null || partitionStart == 0 || partitionNumber == UInt32.MaxValue)
            {
                throw new ReportableException("vds is missing required descriptor(s)");
            }
            // The result serves as the upper bound for file extents. For example, partitionStart
            // 257 with partitionSize 1000 gives 1258; in the other branch, a reserve location of
            // 500 gives 756.
            recordLength = residesInFreeSpace ? reserveVdsLocation + 256 : partitionSize + partitionStart + 1;
            fileSetLocation = partitionStart;
            // The first descriptor is looked for at partitionStart + partitionNumber. If it is an
            // extended file entry, it must have file type 250, and its first allocation moves
            // fileSetLocation to the actual file set descriptor.
            descriptorOffset = Utilities.BlocksToBytes(partitionStart + partitionNumber, 0);
            tag = DescriptorTag.Peek(stream, descriptorOffset);
            if (tag == TagIdentifier.ExtendedFileEntryDescriptor)
            {
                BaseFileEntryDescriptor.Result fileSetEntry = ExtendedFileEntryDescriptor.ReadBlock(stream, descriptorOffset);
                if (fileSetEntry.FileType != 250)
                {
                    throw new ReportableException("udf main ae fsd in non-directory icb");
                }
                fileSetLocation += partitionNumber + fileSetEntry.AllocationList[0].Location;
                descriptorOffset = Utilities.BlocksToBytes(fileSetLocation, 0);
                tag = DescriptorTag.Peek(stream, descriptorOffset);
            }
            // After the optional redirect above, the block must hold a file set descriptor.
            if (tag != TagIdentifier.FileSetDescriptor)
            {
                throw new ReportableException("udf main ae fsd in non-directory icb");
            }
            rootLocation = FileSetDescriptor.ReadBlock(stream, descriptorOffset);
            // The root entry location read from the file set descriptor is relative to
            // fileSetLocation.
            descriptorOffset = Utilities.BlocksToBytes(fileSetLocation + rootLocation, 0);
            tag = DescriptorTag.Peek(stream, descriptorOffset);
            if (tag == TagIdentifier.FileEntryDescriptor)
            {
                rootEntry = FileEntryDescriptor.ReadBlock(stream, descriptorOffset);
            }
            else if (tag == TagIdentifier.ExtendedFileEntryDescriptor)
            {
                rootEntry = ExtendedFileEntryDescriptor.ReadBlock(stream, descriptorOffset);
            }
            else
            {
                throw new ReportableException("udf main ae root fsd is not pointing to a FileEntryDescriptor");
            }
            extentList = new Collection<SourceExtentUDF>();
            root = SourceDirectory.Create();
            // recordLength is passed as the partition end bound, and fileSetLocation as the base
            // for every entry location.
            AddExtentsUDF(root, recordLength, fileSetLocation, partitionStart, rootEntry.AllocationList, extentList, stream);
            if (String.IsNullOrEmpty(volumeIdLatin1))
            {
                // An empty identifier is replaced by the file name for the volume name only;
                // volumeIdUdf keeps the identifier as read.
                volumeIdLatin1 = StorageFile.FromPath(path).FileName;
            }
            return new SourceVolumeUDF(stream, path, residesInFreeSpace, volumeIdLatin1, volumeIdUdf, recordLength, fileSetLocation,
                                      partitionStart, root, extentList);
        }

        /// <summary>
        /// Returns a read-only stream over the file's UdfChildren extents. It reads from this
        /// volume's source stream, offset by the partition start of the file's own volume.
        /// </summary>
        internal IByteStream OpenReadStreamForUdfFile(SourceFileUDF file)
        {
            return new VirtualByteStream(SourceStream, file.UdfChildren, ((file.Volume as SourceVolumeUDF).PartitionStart));
        }
    }
}
