/*
 * Enabled/disabled flag stored as int; Enabled is zero and so the default.
 */
namespace BDEditor.Project
{
    public enum MOFlags : int
    {
        Enabled = 0,
        Disabled = 1
    }
}
