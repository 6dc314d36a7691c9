/*
 * Draws arrow shapes on a GDI+ Graphics surface. DrawArrow strokes a shaft and then outlines and
 * fills a triangular head at p2, and drawMarker draws a two-armed corner mark at a point.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;

namespace BDEditor.Utils
{
    public static class DrawUtils
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void drawMarker(Graphics gr, Pen drawPen, PointF orig, float dleft, float dmin, float epsilon)
        {
            // The second arm uses the first arm's offset turned by 90 degrees, so both arms have
            // the same length and meet at a right angle at orig.
            float dxleft = epsilon * (-dmin - dleft);
            float dyleft = epsilon * (dleft - dmin);
            PointF[] pts = new PointF[] {
		        new PointF(orig.X+dxleft, orig.Y+dyleft),
		        orig,
		        new PointF(orig.X-dyleft, orig.Y+dxleft)};
            gr.DrawLines(drawPen, pts);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DrawArrow(Graphics gr, Pen pen, PointF p1, PointF p2, float length, bool arrow1, bool arrow2)
        {
            gr.DrawLine(pen, p1, p2);
            // Atan2 takes x before y here, so sine gives the x part and cosine the y part of the
            // direction from p2 back to p1. With p1 straight above p2, the angle is pi, and both
            // barbs point up along the shaft, 0.3 radians to either side.
            double dx = Math.Atan2(p1.X - p2.X, p1.Y - p2.Y);
            gr.DrawLine(pen, p2.X, p2.Y, Convert.ToInt32(p2.X + length * Math.Sin(0.3 + dx)), Convert.ToInt32(p2.Y + length * Math.Cos(0.3 + dx)));
            gr.DrawLine(pen, p2.X, p2.Y, Convert.ToInt32(p2.X + length * Math.Sin(dx - 0.3)), Convert.ToInt32(p2.Y + length * Math.Cos(dx - 0.3)));

            Point[] P = { new Point((int)p2.X, (int)p2.Y),
                          new Point(Convert.ToInt32(p2.X + length * Math.Sin(0.3 + dx)), Convert.ToInt32(p2.Y + length * Math.Cos(0.3 + dx))),
                          new Point(Convert.ToInt32(p2.X + length * Math.Sin(dx - 0.3)), Convert.ToInt32(p2.Y + length * Math.Cos(dx - 0.3))) };

            SolidBrush solidbrush = new SolidBrush(pen.Color);
            gr.FillPolygon(solidbrush, P);
        }
    }
}
