/*
 * File node whose data comes from a UDF volume as a list of extents. The constructor attaches each
 * extent to the file and checks that the extents add up to the declared lengths, and reads go
 * through the owning volume.
 */
using BriveVel;
using TelleRia;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObmeLio
{
    internal class SourceFileUDF : SourceFile
    {
        private uint OldinformationLength;
        private Collection<SourceExtentUDF> OldChildren;
        private ReadOnlyCollection<SourceExtentUDF> UDFChildren = null;

        internal uint informationLengthUDF
        {
            get { return this.OldinformationLength; }
            private set { this.OldinformationLength = value; }
        }
        private Collection<SourceExtentUDF> GetExtents()
        {
            return this.OldChildren;
        }
        private void SetExtents(Collection<SourceExtentUDF> value)
        {
            this.OldChildren = value;
        }
        internal ReadOnlyCollection<SourceExtentUDF> UdfChildren
        {
            get { return this.UDFChildren; }
        }
        private void SetUdfChildren(ReadOnlyCollection<SourceExtentUDF> value)
        {
            this.UDFChildren = value;
        }

        /// <summary>
        /// The base Lbn takes the Lbn argument.
        /// </summary>
        protected SourceFileUDF(string Name, uint Lbn, uint informationLength, ulong InformationLength, Collection<SourceExtentUDF> Children, SourceDirectory Parent) : base(Name, Lbn, InformationLength, Parent)
        {
            // informationLength is compared with the sum of the block counts, and
            // InformationLength, which becomes Length, with the sum of the byte lengths.
            this.informationLengthUDF = informationLength;
            this.SetExtents(Children);
            this.SetUdfChildren(new ReadOnlyCollection<SourceExtentUDF>(this.GetExtents()));

            //testy celistvosti
            ulong cInfoSize = 0;
            uint cInfoLen = 0;

            //odkladaci priestor
            SourceExtentUDF cLastExtent = this.GetExtents().LastOrDefault();

            // Every extent but the last must fill whole 2048-byte blocks, so 3 blocks mean exactly
            // 6144 bytes. The last may be partial, and its block count is the byte count rounded
            // up, e.g. 5000 bytes gives (5000 + 2047) / 2048 = 3 blocks.
            foreach (SourceExtentUDF extent in this.GetExtents())
            {
                //zadanie jej parenta na kazdu mapu suboru zadane dole v parametri Children
                extent.Parent = this;

                //testy celistvosti

                if (extent != cLastExtent && extent.ByteLength != extent.BlockRunLength * 2048ul)
                    throw new ArgumentException("Nak definovaná mapa súboru nesúhlasí.");

                if (extent == cLastExtent && (extent.ByteLength + 2048ul - 1ul) / 2048ul != extent.BlockRunLength)
                    throw new ArgumentException("Nak definovaná mapa súboru nesúhlasí.");

                cInfoSize = cInfoSize + extent.ByteLength;
                cInfoLen = cInfoLen + extent.BlockRunLength;
            }

            // With an empty list the loop is skipped and both totals stay zero, so only a file
            // declared with zero blocks and zero bytes passes.
            if (cInfoSize != InformationLength || cInfoLen != informationLength)
                throw new ArgumentException("Nak definovaná mapa súboru nesúhlasí.");
        }

        internal static SourceFileUDF Create(string Name, uint Lbn, uint informationLength, ulong InformationLength, Collection<SourceExtentUDF> Children, SourceDirectory Parent)
        {
            return new SourceFileUDF(Name, Lbn, informationLength, InformationLength, Children, Parent);
        }

        public override IByteStream GetByteStream(ulong Offset = 0, ulong? Length = null)
        {
            // Expects Volume to be a SourceVolumeUDF; the requested window is cut from the
            // volume's stream for this file.
            return (this.Volume as SourceVolumeUDF).OpenReadStreamForUdfFile(this).CreateSubStream(Offset, Length, false);
        }

    }
}
