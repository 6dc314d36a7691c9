/*
 * File node whose data is read from a directory on disk: it rebuilds the relative path from its
 * parent chain and opens that file under the volume's path.
 */
using BriveVel;
using TelleRia;
using System;

namespace ObmeLio
{
    internal class SourceFileFS : SourceFile
    {
        protected SourceFileFS(string Name, uint Lbn, ulong Length, SourceDirectory Parent)
            : base(Name, Lbn, Length, Parent)
        {

        }

        internal static SourceFileFS Create(string Name, uint Lbn, ulong Length, SourceDirectory Parent)
        {
            return new SourceFileFS(Name, Lbn, Length, Parent);
        }

        //vraciam proud dat suboru
        public override IByteStream GetByteStream(ulong cOffset = 0, ulong? cLength = null)
        {
            try
            {
                //ratam celu cestu k suboru s menom
                String s = this.Name;
                // Walks parents up to the volume root, which is left out; a file "a.txt" in "x"
                // under "d" under the root gives "d" + separator + "x" + separator + "a.txt".
                for (SourceDirectory sd = this.Parent; sd != this.Volume.GetRoot(); sd = sd.Parent)
                    s = sd.Name + Shared.DirectorySeparator + s;
                //vratim subor a v nom proud dat
                return StorageFile.FromPath(this.Volume.GetPath() + Shared.DirectorySeparator + s)
                    .Open(FileAccessMode.Read)
                    .CreateSubStream(cOffset, cLength, false);
            }
            catch (Exception ex) { throw new ReportableException("Neočakávaný systémový problém.", ex, this.Name); }
        }

    }
}
