/*
 * Writes a terminating descriptor, which consists only of a tag. Write records the tag location as
 * the absolute position. WriteRelative records it as an offset from the metadata start, for
 * example 1200 - 1024 = 176.
 */
using TelleRia;

namespace ObmeLio.Udf
{
    internal class TerminatingDescriptor
    {
        internal static void Write(VirtualArrangement arrangement, uint position)
        {
            WriteDescriptor(arrangement, position, position);
        }

        internal static void WriteRelative(VirtualArrangement arrangement, uint position)
        {
            uint descPosRelative = (position - arrangement.GetMetadataStart());
            WriteDescriptor(arrangement, position, descPosRelative);
        }

        /// <summary>
        /// The tag is written at the absolute position in both cases; only the recorded location
        /// differs, and the CRC length is fixed at 512.
        /// </summary>
        static void WriteDescriptor(VirtualArrangement arrangement, uint position, uint descPosRelative)
        {
            DescriptorTag.Write(arrangement, position, TagIdentifier.TerminatingDescriptor, descPosRelative, 512, 0);
        }
    }
}
