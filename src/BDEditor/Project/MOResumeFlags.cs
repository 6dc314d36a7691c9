/*
 * Resume flag stored as int; Discarded is zero and so the default.
 */
namespace BDEditor.Project
{
    public enum MOResumeFlags : int
    {
        Discarded = 0,
        Suspended = 1
    }
}
