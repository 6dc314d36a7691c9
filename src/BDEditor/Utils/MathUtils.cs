/*
 * Provides Euclid's greatest common divisor and a test of whether two line segments cross.
 */
using System;
using System.Runtime.CompilerServices;
using System.IO.Compression;
using System.Drawing;

namespace BDEditor.Utils
{
    public static class MathUtils
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GCD(int x, int y)
        {
            // Example: GCD(12, 18) calls GCD(18, 12), then GCD(12, 6), then GCD(6, 0), and returns
            // 6. Because % keeps the dividend's sign, negative input can give a negative result.
            if (y != 0)
                return GCD(y, x % y);
            else
                return x;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CheckIntersection(PointF a1, PointF a2, PointF b1, PointF b2, out PointF c)
        {
            int Result = 0;
            float epsilon = (float)1E-6;
            c = new PointF();

            // z is the cross product of the two direction vectors. When it is near zero the
            // segments are parallel or collinear, so 0 is returned with c left at (0, 0).
            float z = (a1.X - a2.X) * (b2.Y - b1.Y) - (a1.Y - a2.Y) * (b2.X - b1.X);
            if (Math.Abs(z) < epsilon)
            {
                Result = 0;
            }
            else
            {
                float z1 = (a1.X - b1.X) * (b2.Y - b1.Y) - (a1.Y - b1.Y) * (b2.X - b1.X);
                float z2 = (a1.X - a2.X) * (a1.Y - b1.Y) - (a1.Y - a2.Y) * (a1.X - b1.X);
                // h1 and h2 locate the crossing along a and along b as fractions from their start
                // points. Both in 0..1 gives 1; otherwise the result is -1. Example: a from (0,0)
                // to (2,2) and b from (0,2) to (2,0) give z = 8, h1 = h2 = 0.5 and c = (1,1).
                float h1 = z1 / z;
                float h2 = z2 / z;
                if (0.0 <= h1 && h1 <= 1.0 && 0.0 <= h2 && h2 <= 1.0)
                {
                    c = new PointF(a1.X + h1 * (a2.X - a1.X), a1.Y + h1 * (a2.Y - a1.Y));
                    Result = 1;
                }
                else
                {
                    Result = -1;
                }
            }
            return Result;
        }
    }
}
