using System.Runtime.CompilerServices;

namespace BriveVel
{
    internal partial class Model
    {
        internal partial class BdcmfBdcmfPromiser : BdcmfCmfPromiser
        {
            /// <summary>
            /// Set only from inside this class; the constructor shown leaves it null.
            /// </summary>
            internal string LayerOf
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected BdcmfBdcmfPromiser(string baseFile, byte[] fileIdentity, ulong uniqueId, bool promiseOfExist)
                : base(baseFile, fileIdentity, uniqueId, promiseOfExist)
            {
            }
        }
    }
}
