/*
 * Parses a clip info byte source into a BlbClipInfoFile and answers questions about its streams
 * and extensions. Parse creates an instance whose constructor wraps each private collection in a
 * read-only view. ParseInfoFile then fills those collections, so the views that the accessors
 * return show the parsed data. It reads the header sequentially from offset 0. It then opens
 * separate readers at three addresses taken from the header, in this order: sequence info, stream
 * list, program table. Extension data is decoded only when its header address is nonzero.
 * BlbClipSequence reads one fixed 14-byte record from the sequence reader.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BlbObjects
{
    /// <summary>
    /// Holds one parsed clip. Every field is set by ParseInfoFile, and Parse is the only way to
    /// create an instance because the constructor is private.
    /// </summary>
    internal class BlbClipInfoFile
    {
        int clipFileId;
        uint serviceTime;
        Blb.ApplicationType applicationType;
        uint streamInfoAddress;
        uint sequenceInfoAddress;
        uint programInfoAddress;
        uint extensionsAddress;
        /// <summary>
        /// Streams keyed by the PID that each parsed stream reports. A later stream with the same
        /// PID replaces the earlier one.
        /// </summary>
        Dictionary<uint, BlbClipStream> streamInfos;
        /// <summary>
        /// A view over streamInfos rather than a copy, so entries added during parsing appear in
        /// it.
        /// </summary>
        ReadOnlyDictionary<uint, BlbClipStream> streamInfosReadOnly;

        Collection<BlbClipAtcDelta> atcDeltas;
        ReadOnlyCollection<BlbClipAtcDelta> atcDeltasReadOnly;

        Collection<int> fontIds;
        ReadOnlyCollection<int> fontIdsReadOnly;

        Collection<BlbClipSequence> sequences;
        ReadOnlyCollection<BlbClipSequence> sequencesReadOnly;

        /// <summary>
        /// Stays null unless the header's extension data address is nonzero, and callers such as
        /// ExtensionSectorsClipMark check for that.
        /// </summary>
        BlbExtensionSet extensions;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int ClipFileId() { return this.clipFileId; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal uint ServiceTime() { return this.serviceTime; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Blb.ApplicationType ApplicationType() { return this.applicationType; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal uint StreamInfoAddress() { return this.streamInfoAddress; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal uint SequenceInfoAddress() { return this.sequenceInfoAddress; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal uint ProgramInfoAddress() { return this.programInfoAddress; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal uint ExtensionsAddress() { return this.extensionsAddress; }
        /// <summary>
        /// Hands out the read-only wrapper, so callers cannot add or remove streams.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ReadOnlyDictionary<uint, BlbClipStream> StreamInfos() { return this.streamInfosReadOnly; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ReadOnlyCollection<BlbClipAtcDelta> AtcDeltas() { return this.atcDeltasReadOnly; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ReadOnlyCollection<int> FontIds() { return this.fontIdsReadOnly; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ReadOnlyCollection<BlbClipSequence> Sequences() { return this.sequencesReadOnly; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal BlbExtensionSet Extensions() { return this.extensions; }

        /// <summary>
        /// Each read-only wrapper is built once over its live collection. Assigning a new
        /// collection to a backing field later would leave the wrapper pointing at the old one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        BlbClipInfoFile()
        {
            this.streamInfos = new Dictionary<uint, BlbClipStream>();
            this.streamInfosReadOnly = new ReadOnlyDictionary<uint, BlbClipStream>(this.streamInfos);
            this.atcDeltas = new Collection<BlbClipAtcDelta>();
            this.atcDeltasReadOnly = new ReadOnlyCollection<BlbClipAtcDelta>(this.atcDeltas);
            this.fontIds = new Collection<int>();
            this.fontIdsReadOnly = new ReadOnlyCollection<int>(this.fontIds);
            this.sequences = new Collection<BlbClipSequence>();
            this.sequencesReadOnly = new ReadOnlyCollection<BlbClipSequence>(this.sequences);
        }

        /// <summary>
        /// Fills this instance from sourceInfo and returns it. Because it adds to the existing
        /// collections, it expects a freshly constructed object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        BlbClipInfoFile ParseInfoFile(ObmeLio.SourceFile sourceInfo, int clipFileId)
        {
            this.clipFileId = clipFileId;
            string clipFileIdString = clipFileId.ToString();
            // The header reader starts at byte 0 of the source with no length limit. The reader is
            // sequential, so the order of the reads below fixes which bytes land in which field.
            TelleRia.BigReader binInfo = new TelleRia.BigReader(sourceInfo.GetByteStream(0, (Nullable<ulong>)null), 0, (Nullable<ulong>)null);

            //// Header.

            binInfo.Fill(222);
            // The first four bytes must be the characters H, D, M and V, and any other value
            // aborts with an exception carrying the clip id.
            var type = binInfo.ReadByte();
            var ext1 = binInfo.ReadByte();
            var ext2 = binInfo.ReadByte();
            var ext3 = binInfo.ReadByte();
            if (type != 'H' || ext1 != 'D' || ext2 != 'M' || ext3 != 'V')
            {
                throw new BriveVel.ReportableException("14UX1xcK2x4bgTzr7SwIMYtLP*nyFC36", clipFileIdString);
            }
            this.serviceTime = binInfo.ReadUInt32();
            // These header addresses are byte offsets into the same source. Each one later becomes
            // the start of its own reader.
            uint menuInfoAddress = binInfo.ReadUInt32();
            uint streamListAddress = binInfo.ReadUInt32();
            uint programTableAddress = binInfo.ReadUInt32();
            // An unnamed 32-bit header field is read only to advance the position.
            binInfo.ReadUInt32();
            uint extensionDataAddress = binInfo.ReadUInt32();

            binInfo.Discard(12);

            // A zero in this 32-bit field is rejected.
            if (binInfo.ReadUInt32() == 0)
            {
                throw new BriveVel.ReportableException("41bi4bVu09(0xowHQXlUCc|w)l6HgOsUs76+tSXUSDuulZ70ij*ktKU4HClmB&12r72VxOk6zF9WyIcMrulWo8PcEft8", clipFileIdString);
            }

            binInfo.ReadByte();
            binInfo.ReadByte();

            // Only the value 1 is accepted for this byte.
            byte type2 = binInfo.ReadByte();
            if (type2 != 1)
            {
                throw new BriveVel.ReportableException("51YP69chKOh7dBk4co0rkJQCf{T9rRXsii4h3g{jhkXT0txuZXG9", clipFileIdString);
            }
            // The byte is cast straight to the enum without a range check, so a value with no
            // named member is kept as is.
            this.applicationType = (Blb.ApplicationType)binInfo.ReadByte();

            binInfo.Discard(3);

            // Only bit 0 of flags is used. For example, 0x03 gives true and 0x02 gives false.
            byte flags = binInfo.ReadByte();
            bool hasAtcDeltas = (flags & 1) != 0;

            this.streamInfoAddress = binInfo.ReadUInt32();
            this.sequenceInfoAddress = binInfo.ReadUInt32();

            binInfo.Discard(128);

            // This 16-bit value must be exactly 30, and it reuses the same exception message as
            // the zero check above.
            int type3 = binInfo.ReadUInt16();
            if (type3 != 30)
            {
                throw new BriveVel.ReportableException("41bi4bVu09(0xowHQXlUCc|w)l6HgOsUs76+tSXUSDuulZ70ij*ktKU4HClmB&12r72VxOk6zF9WyIcMrulWo8PcEft8", clipFileIdString);
            }
            binInfo.ReadByte();
            binInfo.ReadUInt32();
            // Skips 25 bytes one at a time to reach the optional ATC delta block.
            for (int i = 0; i < 25; i++)
            {
                binInfo.ReadByte();
            }

            if (hasAtcDeltas)
            {
                binInfo.ReadByte();
                // The count is a single byte, so at most 255 deltas are read. Each
                // BlbClipAtcDelta.read call consumes its bytes from the same header reader.
                byte count = binInfo.ReadByte();
                for (int i = 0; i < count; i++)
                {
                    this.atcDeltas.Add(BlbClipAtcDelta.read(binInfo));
                }
            }

            // Font ids are parsed only for the SubTextSubtitle application type, and the list
            // stays empty for every other type.
            if (this.ApplicationType() == Blb.ApplicationType.SubTextSubtitle)
            {
                binInfo.Fill(2);
                binInfo.ReadByte();
                byte fontIdCount = binInfo.ReadByte();
                // The multiplier is 6u, so the product is unsigned. For example, 3 fonts fill 18
                // bytes.
                binInfo.Fill(fontIdCount * 6u);
                for (int i = 0; i < fontIdCount; i++)
                {
                    this.fontIds.Add(Blb.ParsePrefix(binInfo.ReadString(5)));
                }
            }

            //// Sequence info.

            TelleRia.BigReader binMenu = new TelleRia.BigReader(sourceInfo.GetByteStream(menuInfoAddress, (Nullable<ulong>)null), 0, (Nullable<ulong>)null);
            // This is a new reader positioned at the menu info address from the header. It is
            // independent of the header reader's position.
            binMenu.Fill(12);
            if (binMenu.ReadUInt32() == 0)
            {
                throw new BriveVel.ReportableException("01VI1tiB5dhyl4AfLt(FvYm+xik*H5)iyJZm&yZWen6ov365lb*twHhEJ&Kfv8(nl5TkWLZ)JzSf6b8nLvS8qOnNJUH1&Ari)nbGXmGEjJnU7w", clipFileIdString);
            }
            binMenu.ReadByte();
            // The second byte of this block must be 1.
            if (binMenu.ReadByte() != 1)
            {
                throw new BriveVel.ReportableException("01VI1tiB5dhyl4AfLt(FvYm+xik*H5)iyJZm&yZWen6ov365lb*twHhEJ&Kfv8(nl5TkWLZ)JzSf6b8nLvS8qOnNJUH1&Ari)nbGXmGEjJnU7w", clipFileIdString);
            }
            binMenu.ReadUInt32();
            binMenu.ReadByte();
            binMenu.ReadByte();
            // Exactly one sequence is parsed and added, even though Sequences is exposed as a
            // collection.
            this.sequences.Add(BlbClipSequence.Parse(binMenu));

            //// Stream info.

            TelleRia.BigReader binStreams = new TelleRia.BigReader(sourceInfo.GetByteStream(streamListAddress, (Nullable<ulong>)null), 0, (Nullable<ulong>)null);
            // Fills the 14 bytes read before the loop: 4 + 1 + 1 + 4 + 2 + 1 + 1.
            binStreams.Fill(14);
            if (binStreams.ReadUInt32() == 0)
            {
                throw new BriveVel.ReportableException("31gAQQrcEvAAhp68abon7.jZuvwcKBbwADwukPphr9umf*Rtr&BIhVAE+xcUJlt7)JIc{q6wf(0r6PfpX7FdO9wi6o65yxe4TcPm", clipFileIdString);
            }
            binStreams.ReadByte();
            if (binStreams.ReadByte() != 1)
            {
                throw new BriveVel.ReportableException("31gAQQrcEvAAhp68abon7.jZuvwcKBbwADwukPphr9umf*Rtr&BIhVAE+xcUJlt7)JIc{q6wf(0r6PfpX7FdO9wi6o65yxe4TcPm", clipFileIdString);
            }
            binStreams.ReadUInt32();
            // The 16-bit value is stored as extensionsAddress. It is separate from
            // extensionDataAddress, the header field that controls extension decoding below.
            this.extensionsAddress = binStreams.ReadUInt16();
            // The element count is one byte, so there are at most 255 streams, and a count of 0
            // leaves StreamInfos empty.
            byte elementCount = binStreams.ReadByte();
            binStreams.ReadByte();
            for (int elementIndex = 0; elementIndex < elementCount; elementIndex++)
            {
                // ReadStreamInfo reads the part common to every stream. The parser chosen by
                // coding then continues on the same reader, so each one must consume exactly its
                // own bytes for the next element to line up.
                var streamInfo = BlbClipStream.ReadStreamInfo(binStreams, clipFileId, elementIndex);
                BlbClipStream stream;

                // Each coding maps to exactly one stream parser. For example, HEVC goes to
                // BlbClipVideoStream and DTSHDXLL goes to BlbClipAudioStream.
                switch (streamInfo.Coding)
                {
                case Blb.StreamCoding.Mpeg2:
                case Blb.StreamCoding.Mpeg4:
                case Blb.StreamCoding.HEVC:
                case Blb.StreamCoding.VC1:
                    stream = BlbClipVideoStream.Parse(binStreams, streamInfo, clipFileId, elementIndex);
                    break;
                case Blb.StreamCoding.LPCM:
                case Blb.StreamCoding.AC3:
                case Blb.StreamCoding.DTS:
                case Blb.StreamCoding.DolbyLossless:
                case Blb.StreamCoding.DolbyDigitalPlus:
                case Blb.StreamCoding.DTSHD:
                case Blb.StreamCoding.DTSHDXLL:
                case Blb.StreamCoding.DRA:
                case Blb.StreamCoding.DRAExtension:
                case Blb.StreamCoding.DolbyDigitalPlus2:
                case Blb.StreamCoding.DTSHD2:
                    stream = BlbClipAudioStream.Parse(binStreams, streamInfo, clipFileId, elementIndex);
                    break;
                case Blb.StreamCoding.PG:
                    stream = BlbClipPGStream.Parse(binStreams, streamInfo, clipFileId, elementIndex);
                    break;
                case Blb.StreamCoding.IG:
                    stream = BlbClipIGStream.Parse(binStreams, streamInfo, clipFileId, elementIndex);
                    break;
                case Blb.StreamCoding.Text:
                    stream = BlbClipTextStream.Parse(binStreams, streamInfo, clipFileId, elementIndex);
                    break;
                default:
                    // An unrecognised coding stops the whole parse, and the exception reports both
                    // the clip id and the element index.
                    throw new BriveVel.ReportableException("14ehiLdv+8ocqC6x8*58E+FHjI+UGWxiblGSfk7p_CID2XltZaY7UIsKgwUwzJT&(7j6+", clipFileIdString, elementIndex.ToString());
                }
                // Indexing rather than Add means a duplicate PID does not throw; the last stream
                // with that PID wins.
                this.streamInfos[stream.GetPid()] = stream;
            }

            //// Program info.

            TelleRia.BigReader binMenuTable = new TelleRia.BigReader(sourceInfo.GetByteStream(programTableAddress, (Nullable<ulong>)null), 0, (Nullable<ulong>)null);
            // Fills the 4-byte value plus the two bytes read when it is nonzero.
            binMenuTable.Fill(6);
            // When this 32-bit value is zero, the rest of the program table is not examined.
            if (binMenuTable.ReadUInt32() != 0)
            {
                binMenuTable.ReadByte();

                // Only the low four bits are tested. For example, 0x21 passes and 0x12 throws.
                if ((binMenuTable.ReadByte() & 0xf) != 1)
                {
                    throw new BriveVel.ReportableException("31b00v1OlavOdBBkdU8XPPr0jMF3{b3J1JA8f2zN*oYHvNCBB7XAudwsubRhnBMC_SCAfPQKFyPvPNpjpCw1d_AevBR4", clipFileIdString);
                }
            }

            //// Extension info.

            if (extensionDataAddress != 0)
            {
                // Decoding reads directly from sourceInfo at extensionDataAddress rather than from
                // any reader opened above.
                this.extensions = BlbExtensionSet.Decode(sourceInfo, extensionDataAddress);
            }

            // Returning this lets Parse construct and fill an instance in a single expression.
            return this;
        }

        /// <summary>
        /// Parses Blu-ray {id}.clpi.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static BlbClipInfoFile Parse(ObmeLio.SourceFile sourceInfo, int clipFileId)
        {
            // The constructor is private, so this is the only place a BlbClipInfoFile is created.
            return new BlbClipInfoFile().ParseInfoFile(sourceInfo, clipFileId);
        }

        /// <summary>
        /// Returns optional extension clip mark (physical sectors of mark positions).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ReadOnlyCollection<uint> ExtensionSectorsClipMark()
        {
            // Returns null when the clip has no extension data at all.
            if (this.Extensions() == null)
            {
                return null;
            }
            foreach(var ext in this.Extensions().Items)
            {
                // Only the first item with Id1 2 and Id2 4 is decoded, and any later matches are
                // ignored.
                if (ext.Id1 == 2 && ext.Id2 == 4)
                {
                    // Wraps the item's raw bytes in an in-memory stream so the same BigReader
                    // calls can parse them.
                    var source = new TelleRia.InMemoryStream(ext.ExtensionData, 0, null, true);
                    var data = new TelleRia.BigReader(source, 0, (Nullable<ulong>)null);
                    // The 8-byte fill covers a 32-bit field, a 16-bit field and the 16-bit count,
                    // and the first two are skipped.
                    data.Fill(8);
                    data.ReadUInt32();
                    data.ReadUInt16();
                    var count = data.ReadUInt16();
                    // A count of 0 yields an empty collection, which differs from the null
                    // returned when no item matches.
                    var sectors = new uint[count];
                    // Each sector is 4 bytes. For example, a count of 3 fills 12 bytes and yields
                    // three values.
                    data.Fill(count * 4u);
                    for (int i = 0; i < count; i++)
                    {
                        sectors[i] = data.ReadUInt32();
                    }
                    return new ReadOnlyCollection<uint>(sectors);
                }
            }
            // Returns null when extensions exist but none has the matching ids.
            return null;
        }

        /// <summary>
        /// Returns whether this clip holds a video stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool HasVideoStream()
        {
            // Stops at the first video stream found, and an empty stream table gives false.
            foreach (var stream in this.StreamInfos())
            {
                if (stream.Value.IsVideoStream())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when a stream needs a UHD player, which the HD library cannot decode.
        /// </summary>
        internal bool LibD1D3MessageFileNotDecoded_Get()
        {
            // Returns true as soon as any stream reports RequiresUhd, and false for an empty
            // table.
            foreach (var stream in this.StreamInfos())
            {
                if (stream.Value.RequiresUhd())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when a stream is not allowed on a UHD disc.
        /// </summary>
        internal bool UhdMessageFileNotDecoded_Get()
        {
            // Returns true as soon as any stream reports NotAllowedInUhd, and false for an empty
            // table.
            foreach (var stream in this.StreamInfos())
            {
                if (stream.Value.NotAllowedInUhd())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns whether this clip holds an audio stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool HasAudioStream()
        {
            // Stops at the first audio stream found, and an empty stream table gives false.
            foreach (var stream in this.StreamInfos())
            {
                if (stream.Value.IsAudioStream())
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Holds one sequence record as four integer fields, created only through Parse.
    /// </summary>
    internal class BlbClipSequence
    {
        uint keyframe;
        uint lastStreamInfoAddress;
        uint firstProgramInfoAddress;
        uint lastProgramInfoAddress;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal uint KeyFrame() { return this.keyframe; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal uint LastStreamInfoAddress() { return this.lastStreamInfoAddress; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal uint FirstProgramInfoAddress() { return this.firstProgramInfoAddress; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal uint LastProgramInfoAddress() { return this.lastProgramInfoAddress; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        BlbClipSequence()
        {
        }

        /// <summary>
        /// Parses sequence info.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        BlbClipSequence ParseSequence(TelleRia.IBigReader data)
        {
            // The record is 14 bytes: a 16-bit value followed by three 32-bit values, read in that
            // order.
            data.Fill(14);
            // The 16-bit value is widened to uint, so the stored range is 0 to 65535.
            this.keyframe = data.ReadUInt16();
            this.lastStreamInfoAddress = data.ReadUInt32();
            this.firstProgramInfoAddress = data.ReadUInt32();
            this.lastProgramInfoAddress = data.ReadUInt32();
            return this;
        }

        /// <summary>
        /// Parses sequence info.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static BlbClipSequence Parse(TelleRia.IBigReader data)
        {
            // Reads from wherever the caller's reader currently stands, so the caller must have
            // consumed all preceding fields first.
            return new BlbClipSequence().ParseSequence(data);
        }
    }
}
