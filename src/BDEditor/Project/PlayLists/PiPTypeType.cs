using System.ComponentModel;

namespace BDEditor.Project.PlayLists
{
    /// <summary>
    /// Suffix _PI means the PlayItem timeline and _SP means the SubPath timeline. Zero is reserved,
    /// and it is also the default value.
    /// </summary>
    public enum PiPTypeType
    {
        /// <summary>
        /// Reserved for future use
        /// </summary>
        [Description("0 - Reserved")]
        Reserved    = 0,
        /// <summary>
        /// Sync PiP, used timeline of PlayItem
        /// </summary>
        [Description("1 - Sync PiP, used timeline of PlayItem")]
        SyncPiP_PI  = 1,
        /// <summary>
        /// Async PiP, used timeline of SubPath
        /// </summary>
        [Description("2 - Async PiP, used timeline of SubPath")]
        AsyncPiP_SP = 2,
        /// <summary>
        /// Async PiP, used timeline of PlayItem
        /// </summary>
        [Description("3 - Async PiP, used timeline of PlayItem")]
        AsyncPiP_PI = 3
    }
}
