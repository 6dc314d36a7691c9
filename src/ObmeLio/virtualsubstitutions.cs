using BriveVel;
using System.Collections.Generic;

namespace ObmeLio {
    /// <summary>Maps node objects of a source volume to target volume.</summary>
    internal class VirtualSubstitutions {
        /// <summary>Initializes the substitution maps from source to target volume.</summary>
        internal VirtualSubstitutions(VirtualVolume source, VirtualVolume target)
        {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
            targetVolume = target;
            Source = source;
            map = new Dictionary<VirtualNode, VirtualNode>();
        }
        /// <summary>Returns the mapped target object for the given source object.</summary>
        /// <param name="src">The source object.</param>
        /// <exception cref="ReportableException">If the source object has not been mapped to a target object.</exception>
        internal T Lookup<T>(T src) where T: VirtualNode
        {
            VirtualNode dest;
            // A node that is not mapped yet is duplicated on demand; its constructor is expected
            // to register the copy through Add.
            if (!map.TryGetValue(src, out dest))
            {
                src.Duplicate(this);
                // If Duplicate did not register a copy, this second check fails and reports it
                // instead of returning null.
                if (!map.TryGetValue(src, out dest))
                    throw new ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(109586), null, null, null);
            }
            // Guards against a mapping whose copy has a different type than the requested T, so
            // the cast below never yields null.
            if (!(dest is T)) throw new ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(109586), null, null, null);
            return dest as T;
        }
        /// <summary>Registers the target object for the given source object.</summary>
        /// <param name="target">The duplicated object.</param>
        /// <param name="source">The source object.</param>
        /// <exception cref="ReportableException">If the source object has already been mapped.</exception>
        internal void Add(VirtualNode target, VirtualNode source)
        {
            // Duplicate registrations throw instead of overwriting, so a source node keeps its
            // first copy.
            if (map.ContainsKey(source)) throw new ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(109586), null, null, null);
            map[source] = target;
        }

        /// <summary>
        /// Keys are source nodes and values are their copies; nodes are compared by reference,
        /// since no equality override is present.
        /// </summary>
        private Dictionary<VirtualNode, VirtualNode> map;

        private VirtualVolume targetVolume;

        /// <summary>Mapping partner for source volume object references.</summary>
        internal VirtualVolume Source { get; private set; }
    }
}
