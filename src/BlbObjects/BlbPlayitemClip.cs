/*
 * Parses one clip reference from an IBigReader in a fixed order. It calls Fill(0x0a), reads a
 * five-character string through Blb.ParsePrefix into C25Id, checks four signature bytes, then
 * reads one byte as Stc_Id. A signature mismatch throws a ReportableException that carries the
 * entry index.
 */
using BriveVel;
using TelleRia;

namespace BlbObjects
{
    class BlbPlayitemClip
    {
        int _c25Id;
        internal int C25Id { get { return _c25Id; } private set { _c25Id = value; } }
        uint _stc_id;
        internal uint Stc_Id { get { return _stc_id; } private set { _stc_id = value; } }
        private BlbPlayitemClip()
        {
        }
        internal BlbPlayitemClip(int c25Id, uint stcId)
        {
            C25Id = c25Id;
            Stc_Id = stcId;
        }

        /// <summary>
        /// Reads from r's current position, so the caller must pass a reader placed at a clip
        /// entry. The index is used only in the error message.
        /// </summary>
        private BlbPlayitemClip Init(IBigReader r, int index)
        {
            r.Fill(0x0a);

            C25Id = Blb.ParsePrefix(r.ReadString(5));

            byte magic1 = r.ReadByte();
            byte magic2 = r.ReadByte();
            byte magic3 = r.ReadByte();
            byte magic4 = r.ReadByte();

            if (magic1 != 0x4D || magic2 != 0x32 || magic3 != 0x54 || magic4 != 0x53)
            {
                throw new ReportableException(Strings.S(118974), index.ToString());
            }

            // Only one byte is read, so Stc_Id stays within 0–255 even though it is stored as a
            // uint.
            Stc_Id = r.ReadByte();

            return this;
        }

        internal static BlbPlayitemClip Instance(IBigReader r, int index)
        {
            // The parameterless constructor is private. Outside code gets a clip either through
            // Instance, which reads it fully, or through the two-value constructor.
            return new BlbPlayitemClip().Init(r, index);
        }
    }
}
