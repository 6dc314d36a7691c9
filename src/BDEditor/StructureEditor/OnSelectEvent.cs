/*
 * Delegate type for selection callbacks that receive one STPanel.
 */
namespace BDEditor.StructureEditor
{
    public delegate void OnSelectEvent(STPanel panel);
}
