/*
 * Base for file nodes that records a starting logical block number and a byte length, and leaves
 * the data source to subclasses.
 */
using TelleRia;

namespace ObmeLio
{
    internal abstract class SourceFile : SourceNode, ISourcePromiser
    {
        private uint LogicalBlockNumber;
        private ulong InformationLength;

        public abstract IByteStream GetByteStream(ulong offset = 0, ulong? length = null);

        public ulong Size { get { return Length; } }

        /// <summary>
        /// Forwards to GetByteStream, which each subclass implements to read from its own backing
        /// store.
        /// </summary>
        public IByteStream OpenStream(ulong offset = 0, ulong? length = null)
        {
            return GetByteStream(offset, length);
        }

        internal uint Lbn
        {
            get { return this.LogicalBlockNumber; }
            private set { this.LogicalBlockNumber = value; }
        }

        public ulong Length
        {
            get { return this.InformationLength; }
            private set { this.InformationLength = value; }
        }

        protected SourceFile(string Name, uint Lbn, ulong Length, SourceDirectory Parent) : base(Name, Parent)
        {
            this.Lbn = Lbn;
            this.Length = Length;
        }
    }
}
