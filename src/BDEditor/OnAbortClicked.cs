/*
 * Parameterless abort delegate in the root BDEditor namespace, a separate type from the Events
 * one.
 */
namespace BDEditor
{
    public delegate void OnAbortClicked();
}
