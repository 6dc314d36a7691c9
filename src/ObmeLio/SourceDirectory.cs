/*
 * Directory node of a source tree. Child nodes fill its mutable child list by calling Add from
 * their own constructor, and the list is exposed through a read-only view that reflects later
 * additions.
 */
using System.Collections.ObjectModel;

namespace ObmeLio
{
    internal class SourceDirectory : SourceNode
    {
        private Collection<SourceNode> children;

        /// <summary>
        /// Wraps the same collection as children, so UDFChildren shows every child added after
        /// construction.
        /// </summary>
        private ReadOnlyCollection<SourceNode> Children;
        private string isoFileIdentifier;

        internal void Add(SourceNode Child)
        {
            this.children.Add(Child);
        }

        internal ReadOnlyCollection<SourceNode> UDFChildren
        {
            get { return this.Children; }
        }


        private void SetChildren(ReadOnlyCollection<SourceNode> Children)
        {
            this.Children = Children;
        }

        /// <summary>
        /// Used for the root: no name, no parent and no registration anywhere.
        /// </summary>
        protected SourceDirectory()
        {
            this.children = new Collection<SourceNode>();
            this.SetChildren(new ReadOnlyCollection<SourceNode>(this.children));
        }

        /// <summary>
        /// The base constructor adds this directory to Parent's children.
        /// </summary>
        protected SourceDirectory(string Name, SourceDirectory Parent) : base(Name, Parent)
        {
            this.children = new Collection<SourceNode>();
            this.SetChildren(new ReadOnlyCollection<SourceNode>(this.children));
        }

        internal static SourceDirectory Create()
        {
            return new SourceDirectory();
        }

        internal static SourceDirectory Create(string Name, SourceDirectory Parent)
        {
            return new SourceDirectory(Name, Parent);
        }

        /// <summary>
        /// Path from the volume root, set when the volume registers the directory.
        /// </summary>
        internal string DirectoryPath { get; set; }

        internal string IsoFileIdentifier
        {
            get { return this.isoFileIdentifier; }
            set { this.isoFileIdentifier = value; }
        }
    }
}
