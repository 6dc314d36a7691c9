/*
 * Builds a BD package's XML file by running the UHD package builder and replacing the promiser on
 * the file it returns with one of this class made from the same bytes.
 */
using System.Runtime.CompilerServices;
using ObmeLio;

namespace BriveVel
{
    internal partial class Model
    {
        internal partial class BdcmfBdcmfPromiser : BdcmfCmfPromiser
        {
            internal string LayerOf
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }

            /// <summary>
            /// The package XML of a BD package: the same promise list as the UHD package's, held
            /// by this kind of promiser.
            /// </summary>
            internal static VirtualPromiseFile Create(Model model, VirtualDirectory directory, System.Collections.ObjectModel.Collection<VirtualNode> files)
            {
                VirtualPromiseFile file = BdcmfUhdcmfPromiser.Create(model, directory, files);
                // The UHD builder's target must be a BdcmfPromiser for this cast, and its GetData
                // bytes become the new promiser's content.
                byte[] data = ((BdcmfPromiser)file.target).GetData();
                // There is no base file and no existing promise, and the byte count doubles as the
                // unique id, so 4096 bytes give id 4096.
                file.target = new BdcmfBdcmfPromiser(null, data, (ulong)data.Length, false);
                return file;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected BdcmfBdcmfPromiser(string baseFile, byte[] fileIdentity, ulong uniqueId, bool promiseOfExist)
                : base(baseFile, fileIdentity, uniqueId, promiseOfExist)
            {
            }
        }
    }
}
