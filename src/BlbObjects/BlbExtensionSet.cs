/*
 * Decodes the set of extension entries from a header at a given file position. A reader opened
 * there skips 12 bytes and reads a 32-bit offset, where zero means an empty set. It then skips
 * seven more bytes and reads an entry count. BlbExtension.Decode decodes each entry in turn from
 * the same reader, using the same file position as the base for payload offsets.
 */
namespace BlbObjects
{
    using System;
    using System.Collections.ObjectModel;
    using BriveVel;
    using TelleRia;
    using ObmeLio;

    internal class BlbExtensionSet
    {
        private Collection<BlbExtension> items;
        internal ReadOnlyCollection<BlbExtension> Items;

        private BlbExtensionSet()
        {
            items = new Collection<BlbExtension>();

            Items = new ReadOnlyCollection<BlbExtension>(items);
        }

        internal static BlbExtensionSet Decode(SourceFile sourceFile, uint fileOffset)
        {
            // A zero position is rejected at once, so callers must test for absence before
            // calling.
            if (fileOffset == 0)
            {
                throw new ArgumentException(StringObfuscator.SFL("Id`efoo_dmgiilYHWHgTOORRZUUTSURjflcd"));
            }

            // reader to be parsed
            BlbExtensionSet ret = new BlbExtensionSet();
            BigReader bigReader =
                    new BigReader(sourceFile.GetByteStream(fileOffset), 0, null);

            // skip the leading 12 bytes
            bigReader.Fill(12);

            uint offsetToExtensionData = bigReader.ReadUInt32();

            // 0 indicates no extension
            if (offsetToExtensionData > 0 && offsetToExtensionData < 8)
            {
                throw new ReportableException(
                    StringObfuscator.SFL("WG`SV_MBQeT`RUWLP@TaWafh`VgDNUT]U_E\\KWWY"),
                    fileOffset.ToString(), sourceFile.Name, null);
            }

            // only process extension data if there is any to process
            if (offsetToExtensionData > 0)
            {
                // unused 32-bit field
                bigReader.ReadUInt32();

                // unused 8-bit fields
                bigReader.ReadByte();
                bigReader.ReadByte();
                bigReader.ReadByte();

                // get the number of extension items
                byte extensionCount = bigReader.ReadByte();

                // The count is a single byte, so at most 255 entries are decoded. Each call moves
                // the shared reader past that entry's two 16-bit and two 32-bit fields.
                for (uint count = 0; count < extensionCount; count++)
                {
                    ret.items.Add(BlbExtension.Decode(bigReader, sourceFile, fileOffset));
                }
            }

            return ret;
        }
    }
}
