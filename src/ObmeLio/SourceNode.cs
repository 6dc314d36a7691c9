/*
 * Common base for nodes of a source tree, holding a name, a parent directory and the owning
 * volume, which is assigned from outside.
 */
namespace ObmeLio
{
    internal class SourceNode
    {
        private SourceVolume volume;
        private SourceDirectory foundParent;
        private string name;

        internal SourceVolume Volume
        {
            get { return this.volume; }
            set { this.volume = value; }
        }

        internal SourceDirectory Parent
        {
            get { return this.foundParent; }
            private set { this.foundParent = value; }
        }

        internal string Name
        {
            get { return this.name; }
            private set { this.name = value; }
        }

        protected SourceNode()
        {
            this.name = "";
            this.Parent = null;
        }
        /// <summary>
        /// Adds itself to Parent, so Parent must not be null; the root uses the parameterless
        /// constructor.
        /// </summary>
        protected SourceNode(string Name, SourceDirectory Parent)
        {
            this.Name = Name;
            this.Parent = Parent;
            Parent.Add(this);
        }
    }
}
