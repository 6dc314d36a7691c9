/*
 * Writes FileInfo entries into a package XML element, either for ordinary files with their byte
 * segments or for read-only partitions, and holds a hash string that derived promisers set and
 * others read. Both writers refuse an empty collection and add one FileInfo per entry, in
 * collection order. Each entry gets the same two placeholder children, ExternalData and
 * CallbackList. Only file entries get a Size attribute and Segment children.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using ObmeLio;

namespace BriveVel
{
    internal partial class Model
    {
        internal partial class BdcmfCmfPromiser : BdcmfPromiser
        {
            // Hash of the package XML once the disc image's hash is in it; the hash file carries it.
            private string shaCalculationLimit;

            /// <summary>
            /// Returns null until a derived class calls SetShaCalculationLimit.
            /// </summary>
            internal string GetShaCalculationLimit()
            {
                return shaCalculationLimit;
            }

            protected void SetShaCalculationLimit(string hash)
            {
                shaCalculationLimit = hash;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected static void SetDataFilesToXml(Collection<VirtualFile> virtualFileCollection, XElement xElement)
            {
                // An empty list throws ArgumentException before anything is added, so the target
                // element is left unchanged.
                if (virtualFileCollection.Count == 0)
                {
                    throw new ArgumentException("What the fuck, virtualFileCollection?");
                }
                foreach (VirtualFile virtualFile in virtualFileCollection)
                {
                    XElement xElement2 = new XElement("FileInfo");
                    xElement2.SetAttributeValue("Type", "File");
                    xElement2.SetAttributeValue("UpperPathName", virtualFile.Name);
                    // Size is the file's full byte count, whatever way its segments are split
                    // below.
                    xElement2.SetAttributeValue("Size", virtualFile.sizeInBytes.ToString());
                    xElement2.SetAttributeValue("ReadOnly", "1");
                    xElement.Add(xElement2);
                    XElement xElement3 = new XElement("ExternalData", "BLOB-Data not to be saved here.");
                    xElement2.Add(xElement3);
                    xElement3 = new XElement("CallbackList", "Programmm aborted.");
                    xElement2.Add(xElement3);
                    // Each segment's display range is cut, in order, into Segment elements of at
                    // most 524256 bytes. A range starting at 0 with size 1000000 yields (0,
                    // 524256) and (524256, 475744), and a zero-size range adds none.
                    foreach (VirtualSegment virtualSegment in virtualFile.vsegs)
                    {
                        uint num3 = virtualSegment.GetDisplayStart();
                        uint num2 = virtualSegment.GetDisplaySize();
                        while (num2 > 0U)
                        {
                            uint num = 524256U;
                            if (num > num2)
                            {
                                num = num2;
                            }
                            xElement3 = new XElement("Segment");
                            xElement2.Add(xElement3);
                            xElement3.SetAttributeValue("Offset", num3.ToString());
                            xElement3.SetAttributeValue("Size", num.ToString());
                            num2 -= num;
                            // Moving the offset on by the chunk just written keeps consecutive
                            // Segment elements contiguous.
                            num3 = num3 + num;
                        }
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected static void AssignReadOnlyPartitionToXml(Collection<VirtualFile> virtualFileCollection, XElement xElement)
            {
                // Same empty-list rule as SetDataFilesToXml.
                if (virtualFileCollection.Count == 0)
                {
                    throw new ArgumentException("What the fuck, virtualFileCollection?");
                }
                foreach (VirtualFile virtualFile in virtualFileCollection)
                {
                    XElement xElement2 = new XElement("FileInfo");
                    // Partition entries get ReadOnly 2 instead of 1, no Size attribute and no
                    // Segment children.
                    xElement2.SetAttributeValue("Type", "Partition");
                    xElement2.SetAttributeValue("UpperPathName", virtualFile.Name);
                    xElement2.SetAttributeValue("ReadOnly", "2");
                    xElement.Add(xElement2);
                    XElement xElement3 = new XElement("ExternalData", "BLOB-Data not to be saved here.");
                    xElement2.Add(xElement3);
                    xElement3 = new XElement("CallbackList", "Programmm aborted.");
                    xElement2.Add(xElement3);
                }
            }
        }
    }
}
