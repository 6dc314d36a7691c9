/*
 * Delegate that hands back width, height, left and top through out parameters.
 */
namespace BDEditor.Events
{
    public delegate void OnGetMainFormPosition(out int width, out int height, out int left, out int top);
}
