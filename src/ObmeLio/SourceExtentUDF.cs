/*
 * Holds one extent of a UDF file: its starting block, its length in blocks and in bytes, and the
 * file it belongs to.
 */
namespace ObmeLio
{
    internal class SourceExtentUDF
    {
        private uint OldBlockAddress;
        private uint OldBlockRunLength;

        private ulong OldByteLength;
        private SourceFileUDF OldParent;

        internal uint BlockAddress
        {
            get { return this.OldBlockAddress; }
            set { this.OldBlockAddress = value; }
        }
        internal uint BlockRunLength
        {
            get { return this.OldBlockRunLength; }
            set { this.OldBlockRunLength = value; }
        }
        internal ulong ByteLength
        {
            get { return this.OldByteLength; }
            set { this.OldByteLength = value; }
        }

        /// <summary>
        /// Set by the SourceFileUDF constructor for every extent it receives.
        /// </summary>
        internal SourceFileUDF Parent
        {
            get { return this.OldParent; }
            set { this.OldParent = value; }
        }

        private SourceExtentUDF(uint BlockAddress, uint BlockRunLength, ulong ByteLength)
        {
            this.BlockAddress = BlockAddress;
            this.BlockRunLength = BlockRunLength;
            this.ByteLength = ByteLength;
        }

        /// <summary>
        /// Performs no consistency checks; SourceFileUDF rejects extents whose byte and block
        /// lengths disagree given 2048-byte blocks.
        /// </summary>
        internal static SourceExtentUDF Create(uint BlockAddress, uint BlockRunLength, ulong ByteLength)
        {
            return new SourceExtentUDF(BlockAddress, BlockRunLength, ByteLength);
        }
    }
}
