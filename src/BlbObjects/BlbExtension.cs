/*
 * Decodes one extension entry. Two identifiers, an offset and a length are read in turn from the
 * shared reader. The payload is then read from the source file at the caller's base position plus
 * that offset, so the reader moves only past the entry's fields.
 */
namespace BlbObjects
{
    using BriveVel;
    using TelleRia;
    using ObmeLio;

    internal class BlbExtension
    {
        internal uint Id1
        {
            get; private set;
        }

        internal uint Id2
        {
            get; private set;
        }

        internal byte[] ExtensionData
        {
            get; private set;
        }

        internal static BlbExtension Decode(IBigReader bigReader, SourceFile sourceFile, ulong extensionOffset)
        {
            BlbExtension ret = new BlbExtension();

            bigReader.Fill(12);

            ret.Id1 = bigReader.ReadUInt16();
            ret.Id2 = bigReader.ReadUInt16();

            uint offset = bigReader.ReadUInt32();
            uint length = bigReader.ReadUInt32();

            ulong fileLength = sourceFile.Length;
            ulong dataStart = extensionOffset + offset;

            // The first test short-circuits, so the subtraction cannot underflow. For example,
            // with file length 100, base 40 and offset 50, the data starts at 90: a length of 10
            // passes and 11 throws.
            if (dataStart > fileLength || length > fileLength - dataStart)
            {
                throw new ReportableException(
                    StringObfuscator.SFL("WG`SV_MBQeT`RUWLP@TaWafh`VgDNUT]U_E\\KWWY"),
                    extensionOffset.ToString(), sourceFile.Name, null);
            }

            IByteStream thisFile = sourceFile.GetByteStream(0);
            ret.ExtensionData = thisFile.Read(
                dataStart, new byte[length], 0, length);

            return ret;
        }
    }
}
