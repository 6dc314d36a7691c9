/*
 * Parses one subpath entry and its subplayitems from a reader that the caller has already
 * positioned. The entry is rejected when its leading 32-bit value is zero or when it declares no
 * subplayitems. Each subplayitem is read in turn from the same reader.
 */
using BriveVel;
using TelleRia;
using ObmeLio;
using System;

namespace BlbObjects
{
    class BlbSubpath
    {
        /// <summary>
        /// The type comes from a plain cast of one byte. A value not listed here still casts
        /// without error.
        /// </summary>
        internal enum Type { Audio1 = 2, IG = 3, Text = 4, NonMuxSync = 5, NonMuxAsync = 6, MuxSync = 7, Dependent = 8, IGStereo = 9 }
        private BlbSubpath()
        {
            subplayitems = new System.Collections.ObjectModel.Collection<BlbSubplayitem>();
            SubplayitemsRO = new System.Collections.ObjectModel.ReadOnlyCollection<BlbSubplayitem>(subplayitems);
        }

        /// <summary>
        /// The index and playlist_file_index values appear in both error messages. Here they are
        /// passed to BlbSubplayitem.Read in the order playlist, subpath, item.
        /// </summary>
        private BlbSubpath Init(IBigReader r, int index, int playlist_file_index)
        {
            r.Fill(0x0a);

            if (r.ReadUInt32() == 0)
            {
                throw new ReportableException(Strings.S(119224), index.ToString(), playlist_file_index.ToString());
            }

            r.ReadByte();

            Sp_Type = (Type)r.ReadByte();

            r.ReadByte();

            // Only the lowest bit of this byte sets Is_Repeat; the other seven bits are ignored.
            Is_Repeat = (r.ReadByte() & 0x01) != 0;

            r.ReadByte();

            // The count is a single byte and zero is rejected, so a subpath holds 1 to 255
            // subplayitems.
            byte subplayitem_count = r.ReadByte();

            if (subplayitem_count == 0)
            {
                throw new ReportableException(Strings.S(119264), index.ToString(), playlist_file_index.ToString());
            }

            for (int i = 0; i < subplayitem_count; i++)
            {
                subplayitems.Add(BlbSubplayitem.Read(r, playlist_file_index, index, i));
            }

            return this;
        }
        /// <summary>
        /// The index comes before playlist_file_index here. That is the reverse of the order used
        /// for BlbSubplayitem.Read.
        /// </summary>
        internal static BlbSubpath Instance_AA(IBigReader r, int index, int playlist_file_index)
        {
            return new BlbSubpath().Init(r, index, playlist_file_index);
        }

        Type _sp_Type;
        internal Type Sp_Type
        {
            get { return _sp_Type; }
            private set { _sp_Type = value; }
        }
        bool sp_isRepeat;
        internal bool Is_Repeat
        {
            get { return sp_isRepeat; }
            private set { sp_isRepeat = value; }
        }

        System.Collections.ObjectModel.Collection<BlbSubplayitem> subplayitems;
        System.Collections.ObjectModel.ReadOnlyCollection<BlbSubplayitem> subplayitems_ro;
        internal System.Collections.ObjectModel.ReadOnlyCollection<BlbSubplayitem> SubplayitemsRO
        {
            get { return subplayitems_ro; }
            private set { subplayitems_ro = value; }
        }
    }
}
