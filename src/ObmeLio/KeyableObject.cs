using System.Threading;

namespace ObmeLio {
    /// <summary>Mutable object facilitating indexing.</summary>
    internal class KeyableObject {
        /// <summary>Key for indexing.</summary>
        public long Key { get
            {
                return key;
            }
            private set
            {
                key = @value;
            }
        }
        /// <summary>Convenience constructor to create a new object with sequential unique key.</summary>
        protected KeyableObject()
        {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
            // Interlocked.Increment keeps keys unique when objects are built on several threads;
            // the first key is 1, so 0 never belongs to a constructed object.
            Key = Interlocked.Increment(ref lastKey);
        }

        static KeyableObject()
        {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
        }

        private long key;

        /// <summary>
        /// Shared by all subclasses, so keys are unique across every node type, not per type.
        /// </summary>
        private static long lastKey;
    }
}
