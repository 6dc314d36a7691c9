/*
 * Parses a playlist file in three passes, each with its own reader over the SourceFile. The header
 * at offset 0 is checked for a signature and yields three section offsets plus playback settings
 * and flag bits. The list section at listStart holds the play items and then the subpaths. The
 * section at pathsStart is only checked for a nonzero leading value. An extension set is decoded
 * only when its offset is nonzero. FilledSubpaths and the two Has_ properties then work on what
 * Init stored.
 */
using BriveVel;
using TelleRia;
using ObmeLio;
using System;

namespace BlbObjects
{
    class BlbPlaylistFile
    {
        /// <summary>
        /// The read-only views wrap the same collections that Init fills. Items added later
        /// therefore show up through PlayitemsRO and SubpathsRO without rebuilding the views.
        /// </summary>
        private BlbPlaylistFile()
        {
            playitems = new System.Collections.ObjectModel.Collection<BlbPlayitem>();
            PlayitemsRO = new System.Collections.ObjectModel.ReadOnlyCollection<BlbPlayitem>(playitems);
            subpath_list = new System.Collections.ObjectModel.Collection<BlbSubpath>();
            SubpathsRO = new System.Collections.ObjectModel.ReadOnlyCollection<BlbSubpath>(subpath_list);
        }

        /// <summary>
        /// Values come from a plain cast of one byte. A byte outside 1–3 still casts without error
        /// and yields an unnamed Playback value.
        /// </summary>
        internal enum Playback { Sequential = 1, Random = 2, Shuffle = 3 }

        private BlbPlaylistFile Init(SourceFile s, int index)
        {
            Index = index;

            string index_string = index.ToString();

            // This first reader starts at offset 0 of the file. The later sections get new readers
            // at absolute offsets, so reading them does not depend on where r stopped.
            IBigReader r = new BigReader(s.GetByteStream(0, null), 0, null);
            r.Fill(0x3a);

            byte magic1 = r.ReadByte();
            byte magic2 = r.ReadByte();
            byte magic3 = r.ReadByte();
            byte magic4 = r.ReadByte();

            if (magic1 != 0x4D || magic2 != 0x50 || magic3 != 0x4C || magic4 != 0x53)
            {
                throw new ReportableException(Strings.S(119024), index_string);
            }

            // The four 32-bit values are read in sequence. Only PlaylistStart is kept, and the
            // other three are section offsets used later in Init.
            PlaylistStart = r.ReadUInt32();
            uint listStart = r.ReadUInt32();
            uint pathsStart = r.ReadUInt32();
            uint extensionsStart = r.ReadUInt32();

            // These 20 bytes are read and discarded to move past fields that are not stored.
            for (int i = 0; i < 20; i++)
            {
                r.ReadByte();
            }

            // A zero value at this position is rejected before the playback fields are read.
            if (r.ReadUInt32() == 0)
            {
                throw new ReportableException(Strings.S(119074), index_string);
            }

            r.ReadByte();

            Plb_Playback = (Playback)r.ReadByte();
            // The 16-bit value is widened into a uint, so Plb_DataSpeed ranges from 0 to 65535.
            Plb_DataSpeed = r.ReadUInt16();
            UhdFrameRate = r.ReadUInt64();

            byte flags = r.ReadByte();

            // Each flag takes one high bit of the byte. For example, flags 0xA0 gives
            // Plb_Auto_Brightness true, Plb_SdrWhiteAdjustment false and HdrDownconversion true.
            Plb_Auto_Brightness = (flags & 0x80) != 0;
            Plb_SdrWhiteAdjustment = (flags & 0x40) != 0;
            HdrDownconversion = (flags & 0x20) != 0;

            r.ReadByte();

            IBigReader r2 = new BigReader(s.GetByteStream(listStart, null), 0, null);

            r2.Fill(0x0a);

            if (r2.ReadUInt32() == 0)
            {
                throw new ReportableException(Strings.S(119124), index_string);
            }

            r2.ReadByte();
            r2.ReadByte();

            // The two counts are read back to back. The loops below read all play items first and
            // then all subpaths from the same r2, so each read must leave r2 at the start of the
            // next entry.
            ushort playitems_count = r2.ReadUInt16();
            ushort subpath_count = r2.ReadUInt16();

            for (int i = 0; i < playitems_count; i++)
            {
                playitems.Add(BlbPlayitem.Read(r2, index, i));
            }

            for (int i = 0; i < subpath_count; i++)
            {
                subpath_list.Add(BlbSubpath.Instance_AA(r2, i, index));
            }

            // The r2 variable is reused for the third section. Nothing past its first 32-bit value
            // is read here; it is only checked for zero.
            r2 = new BigReader(s.GetByteStream(pathsStart, null), 0, null);
            r2.Fill(6);

            if (r2.ReadUInt32() == 0)
            {
                throw new ReportableException(Strings.S(119174), index_string);
            }

            // An offset of zero means there are no extensions, so ExtensionSet stays null.
            if (extensionsStart != 0)
            {
                ExtensionSet = BlbExtensionSet.Decode(s, extensionsStart);
            }

            return this;
        }

        internal static BlbPlaylistFile Instance(SourceFile s, int index)
        {
            return new BlbPlaylistFile().Init(s, index);
        }
        /// <summary>
        /// Builds a new list on each call, so the result does not change SubpathsRO. It copies the
        /// subpaths from the list section, then appends those found in the first extension whose
        /// Id1 and Id2 are both 0x02. The break means later matching extensions are ignored.
        /// Indices restart at 0 for the appended subpaths: 2 list subpaths plus 3 from the
        /// extension give 5 entries indexed 0, 1, 0, 1, 2.
        /// </summary>
        internal System.Collections.ObjectModel.ReadOnlyCollection<BlbSubpath> FilledSubpaths()
        {
            System.Collections.ObjectModel.Collection<BlbSubpath> filled_subpaths = new System.Collections.ObjectModel.Collection<BlbSubpath>();
            foreach (BlbSubpath s in SubpathsRO) { filled_subpaths.Add(s); }

            if (ExtensionSet != null)
            {
                foreach (BlbExtension e in ExtensionSet.Items)
                {
                    if (e.Id1 == 0x02 && e.Id2 == 0x02)
                    {
                        // The extension bytes are wrapped in an in-memory stream, so this reader
                        // starts at the extension's own offset 0.
                        IBigReader r = new BigReader(new InMemoryStream(e.ExtensionData, 0, null, true), 0, null);
                        r.Fill(6);
                        r.ReadUInt32();

                        ushort subpath_count = r.ReadUInt16();

                        for (int i = 0; i < subpath_count; i++)
                        {
                            filled_subpaths.Add(BlbSubpath.Instance_AA(r, i, Index));
                        }

                        break;
                    }
                }
            }

            return new System.Collections.ObjectModel.ReadOnlyCollection<BlbSubpath>(filled_subpaths);
        }

        int _index;
        internal int Index { get { return _index; } private set { _index = value; } }
        uint plb_PlaylistStart;
        internal uint PlaylistStart { get { return plb_PlaylistStart; } private set { plb_PlaylistStart = value; } }
        BlbExtensionSet _extensionSet;
        internal BlbExtensionSet ExtensionSet { get { return _extensionSet; } private set { _extensionSet = value; } }
        Playback plb_Playback;
        internal Playback Plb_Playback { get { return plb_Playback; } private set { plb_Playback = value; } }
        uint plb_DataSpeed;
        internal uint Plb_DataSpeed { get { return plb_DataSpeed; } private set { plb_DataSpeed = value; } }
        ulong uhdFrameRate;
        internal ulong UhdFrameRate { get { return uhdFrameRate; } private set { uhdFrameRate = value; } }
        bool plb_Auto_Brightness;
        internal bool Plb_Auto_Brightness { get { return plb_Auto_Brightness; } private set { plb_Auto_Brightness = value; } }
        bool plb_SdrWadj;
        internal bool Plb_SdrWhiteAdjustment { get { return plb_SdrWadj; } private set { plb_SdrWadj = value; } }
        bool hdrDownconversion;
        internal bool HdrDownconversion { get { return hdrDownconversion; } private set { hdrDownconversion = value; } }

        System.Collections.ObjectModel.Collection<BlbPlayitem> playitems;
        System.Collections.ObjectModel.ReadOnlyCollection<BlbPlayitem> playitems_ro;
        internal System.Collections.ObjectModel.ReadOnlyCollection<BlbPlayitem> PlayitemsRO
        {
            get { return playitems_ro; }
            private set { playitems_ro = value; }
        }
        System.Collections.ObjectModel.Collection<BlbSubpath> subpath_list;
        System.Collections.ObjectModel.ReadOnlyCollection<BlbSubpath> subpath_ro;
        internal System.Collections.ObjectModel.ReadOnlyCollection<BlbSubpath> SubpathsRO
        {
            get { return subpath_ro; }
            private set { subpath_ro = value; }
        }

        /// <summary>
        /// Returns true as soon as any play item has HasStreamError set. It returns false when
        /// there are no play items.
        /// </summary>
        internal bool Has_AA
        {
            get
            {
                foreach (BlbPlayitem p in PlayitemsRO)
                {
                    if (p.HasStreamError)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Same result as Has_AA.
        /// </summary>
        internal bool LibD1D3MessageFileNotDecoded_Get()
        {
            return Has_AA;
        }

        /// <summary>
        /// Same result as Has_Col_Auth.
        /// </summary>
        internal bool UhdMessageFileNotDecoded_Get()
        {
            return Has_Col_Auth;
        }

        /// <summary>
        /// Returns true as soon as any play item has HasStreamWarning set. It returns false when
        /// there are no play items.
        /// </summary>
        internal bool Has_Col_Auth
        {
            get
            {
                foreach (BlbPlayitem p in PlayitemsRO)
                {
                    if (p.HasStreamWarning)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
