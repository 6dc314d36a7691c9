/*
 * Model enums and helpers for measuring and describing the volume. BDCounts takes every file under
 * the model's virtual volume, sorted by path, and measures each in whole units of 96 sectors of
 * 2048 bytes. It splits those units between the part before a boundary node and the part after it,
 * recording a segment for each side. SourceExtentsComparer orders extent dictionaries by their
 * offset entry, and BDCertificateDataPromiser supplies a fixed 104-byte block as a stream.
 */
using BlbObjects;
using TelleRia;
using ObmeLio;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace BriveVel
{
    partial class Model
    {
        /// <summary>
        /// Only Minimal changes BDCounts behaviour here: it leaves the counts empty.
        /// </summary>
        internal enum Strategy
        {
            Exact,
            Minimal,
            Maximal,
        }

        enum ISANResult
        {
            Valid,
            InvalidCharacter,
            InvalidCheckDigit,
        }

        partial class BDCounts
        {
            private Collection<VirtualFile> fileList;

            private ReadOnlyCollection<VirtualFile> readOnlyFileList;

            // Segments and sectors of the files outside and inside the dotted area.
            internal uint NoDotCount { get; private set; }

            internal uint NoDotSectors { get; private set; }

            internal uint DotCount { get; private set; }

            internal uint DotSectors { get; private set; }

            internal ReadOnlyCollection<VirtualSegment> NoDots
            {
                get { return readOnlySegments; }
                private set { readOnlySegments = value; }
            }

            internal ReadOnlyCollection<VirtualSegment> Dots
            {
                get { return readOnlyOtherSegments; }
                private set { readOnlyOtherSegments = value; }
            }

            protected ReadOnlyCollection<VirtualFile> Files
            {
                get { return readOnlyFileList; }
                private set { readOnlyFileList = value; }
            }

            /// <summary>
            /// Each read-only property wraps its backing collection once, so later Add calls show
            /// through it. With Strategy.Minimal the constructor returns at this point, leaving
            /// every count zero and every list empty.
            /// </summary>
            internal BDCounts(Model model, Strategy strategy)
            {
                this.segments = new Collection<VirtualSegment>();
                this.NoDots = new ReadOnlyCollection<VirtualSegment>(segments);
                this.otherSegments = new Collection<VirtualSegment>();
                this.Dots = new ReadOnlyCollection<VirtualSegment>(otherSegments);
                this.fileList = new Collection<VirtualFile>();
                this.Files = new ReadOnlyCollection<VirtualFile>(fileList);

                if (strategy == Strategy.Minimal)
                {
                    return;
                }

                // With a bitrate value of at most 1 the volume break is chosen, but the segment
                // search below runs only above 1, so no file crosses a boundary and every counted
                // file is NoDot.
                VirtualNode boundaryNode = model.BdmvBitrate <= 1u ? model.Vv.VolumeBreak : model.Vv.LayerBreak;

                List<KeyValuePair<VirtualFile, string>> fileToDumpPath = new List<KeyValuePair<VirtualFile, string>>();
                // Collects every VirtualFile under the root; a path that Blb.ClassifyPath rates
                // below zero aborts with an ArgumentException.
                foreach (var t in model.Vv.RootDirectory.EnumerateDescendants())
                {
                    if (t is VirtualFile)
                    {
                        VirtualFile f = t as VirtualFile;
                        if (Blb.ClassifyPath(f.Path) < 0)
                        {
                            throw new ArgumentException(Resources.BDMVPathRevertError);
                        }
                        fileToDumpPath.Add(new KeyValuePair<VirtualFile, string>(f, f.Path));
                    }
                }

                // Files are kept in path order, using LINQ's default string comparer, so counts
                // and segment lists follow that order.
                foreach (var a in from a in fileToDumpPath orderby a.Value select a)
                {
                    VirtualFile b = a.Key;

                    fileList.Add(b);
                }

                foreach (var c in Files)
                {
                    VirtualSegment second = null;
                    if (model.BdmvBitrate > 1u)
                    {
                        foreach (VirtualSegment d in c.vsegs)
                        {
                            // Keeps the first segment in list order that starts at or after the
                            // boundary; the null test ignores later ones.
                            if (d.GetDisplayStart() >= boundaryNode.GetDisplayStart() && second == null)
                            {
                                second = d;
                            }
                        }
                    }

                    // Counts whole 96-sector units: 1,000,000 bytes is 488 sectors, which is 5
                    // units. A file under 196,608 bytes has no full unit and is skipped, adding no
                    // counts or segments.
                    uint index = (uint)(c.sizeInBytes / 2048ul) / 96;
                    if (index == 0)
                    {
                        continue;
                    }

                    uint u = 0;
                    if (second != null)
                    {
                        // Units before the boundary, rounded up, but no more than the file's
                        // whole units when the boundary falls in its last, partial unit. For
                        // example, an offset of 200 gives (200 + 95) / 96 = 3.
                        u = Math.Min((second.firstLba + 95) / 96, index);
                    }
                    // A file with no segment past the boundary counts wholly as NoDot, recorded by
                    // its first segment. A file that crosses the boundary counts as NoDot only if
                    // it has units before it, recorded by the segment before the boundary.
                    if (second == null)
                    {
                        NoDotCount++;
                        NoDotSectors += index;
                        segments.Add(c.vsegs[0]);
                    }
                    else if (u > 0)
                    {
                        NoDotCount++;
                        NoDotSectors += u;
                        segments.Add(c.vsegs[c.vsegs.IndexOf(second) - 1]);
                    }

                    if (second != null)
                    {
                        // A crossing file counts once as Dot with its remaining units; for
                        // example, 5 units with u = 3 add 2 and record the first segment past the
                        // boundary.
                        DotCount++;
                        DotSectors += (index - u);
                        otherSegments.Add(second);
                    }
                }
            }
        }

        class SourceExtentsComparer : IComparer<Dictionary<string, object>>
        {
            /// <summary>
            /// Orders by the value under Resources.SourceExtentKeyOffset, with equal offsets
            /// comparing as 0. The unboxing cast throws unless that value is a boxed uint, and a
            /// missing key throws from the indexer.
            /// </summary>
            public int Compare(Dictionary<string, object> x, Dictionary<string, object> y)
            {
                if ((uint)x[Resources.SourceExtentKeyOffset] < (uint)y[Resources.SourceExtentKeyOffset])
                {
                    return -1;
                }
                else if ((uint)x[Resources.SourceExtentKeyOffset] > (uint)y[Resources.SourceExtentKeyOffset])
                {
                    return +1;
                }
                else
                {
                    return 0;
                }
            }
        }

        class BDCertificateDataPromiser : ISourcePromiser
        {
            public ulong LengthInBytes
            {
                get;
                private set;
            }

            internal BDCertificateDataPromiser()
            {
                // 0x68 is 104, the size of the buffer built in OpenStream.
                this.LengthInBytes = 0x68ul;
            }

            public ulong Size { get { return LengthInBytes; } }

            public IByteStream OpenStream(ulong offset = 0, ulong? length = null)
            {
                // A fresh in-memory stream is built on each call. The first eight bytes are fixed
                // and the other 96 stay zero, and the returned sub-stream starts at offset and is
                // limited by length.
                InMemoryStream stream = new InMemoryStream(null, 0, null, true);
                byte[] bytes = new byte[104];
                bytes[0x0] = 0x42; //B
                bytes[0x1] = 0x44; //D
                bytes[0x2] = 0x49; //I
                bytes[0x3] = 0x44; //D
                bytes[0x4] = 0x30; //0
                bytes[0x5] = 0x32; //2
                bytes[0x6] = 0x30; //0
                bytes[0x7] = 0x30; //0
                stream.Write(0, bytes, 0u, (uint)bytes.Length);
                return stream.CreateSubStream(offset, length, false);
            }
        }
    }
}
