/*
 * Parameterless delegate type for an abort notification in the Events namespace.
 */
namespace BDEditor.Events
{
    public delegate void OnAbortClicked();
}
