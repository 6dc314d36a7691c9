/*
 * Holds the two end points of one straight line segment in drawing coordinates.
 */
namespace BDEditor.StructureEditor
{
    public class ConnectionLine
    {
        public System.Drawing.Point pt1;
        public System.Drawing.Point pt2;
    }
}
