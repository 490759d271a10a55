// Stand-in for the outside ovp.BezierSpline, which no package registry serves. Written from its
// callers in Window1.xaml.cs: the natural C2 cubic spline through the knots, in Bezier form.
using System.Collections.Generic;
using System.Windows;

namespace ovp
{
    public static class BezierSpline
    {
        /// <summary>
        /// For n knots (n >= 2), segment i is the cubic Bezier knots[i], firstControlPoints[i],
        /// secondControlPoints[i], knots[i + 1]. First and second derivatives match at every inner
        /// knot, and the second derivative is zero at the first and at the last knot.
        /// </summary>
        public static void GetCurveControlPoints(IList<Point> knots, out Point[] firstControlPoints, out Point[] secondControlPoints)
        {
            int segments = knots.Count - 1;
            firstControlPoints = new Point[segments];
            secondControlPoints = new Point[segments];

            // One tridiagonal system in the first control points A, solved for X and Y at once:
            //   2 A[0] + A[1] = K[0] + 2 K[1]
            //   A[i - 1] + 4 A[i] + A[i + 1] = 4 K[i] + 2 K[i + 1]
            //   2 A[s - 2] + 7 A[s - 1] = 8 K[s - 1] + K[s]
            // and for a single segment 3 A[0] = 2 K[0] + K[1], the control points at the thirds.
            double[] diagonal = new double[segments];
            Vector[] right = new Vector[segments];
            for (int i = 0; i < segments; ++i)
            {
                Vector k0 = (Vector)knots[i];
                Vector k1 = (Vector)knots[i + 1];
                if (segments == 1) {
                    diagonal[i] = 3;
                    right[i] = 2 * k0 + k1;
                } else if (i == 0) {
                    diagonal[i] = 2;
                    right[i] = k0 + 2 * k1;
                } else if (i == segments - 1) {
                    diagonal[i] = 7;
                    right[i] = 8 * k0 + k1;
                } else {
                    diagonal[i] = 4;
                    right[i] = 4 * k0 + 2 * k1;
                }
            }

            // Forward elimination: the super-diagonal is all 1, the sub-diagonal 1 but 2 in the
            // last row.
            for (int i = 1; i < segments; ++i)
            {
                double factor = (i == segments - 1 ? 2 : 1) / diagonal[i - 1];
                diagonal[i] -= factor;
                right[i] -= factor * right[i - 1];
            }

            // Back substitution.
            Vector next = right[segments - 1] / diagonal[segments - 1];
            firstControlPoints[segments - 1] = (Point)next;
            for (int i = segments - 2; i >= 0; --i)
            {
                next = (right[i] - next) / diagonal[i];
                firstControlPoints[i] = (Point)next;
            }

            // Equal first derivatives at an inner knot give B[i] = 2 K[i + 1] - A[i + 1]; the zero
            // second derivative at the last knot gives B[s - 1] = (A[s - 1] + K[s]) / 2.
            for (int i = 0; i < segments - 1; ++i)
            {
                secondControlPoints[i] = (Point)(2 * (Vector)knots[i + 1] - (Vector)firstControlPoints[i + 1]);
            }
            secondControlPoints[segments - 1] = (Point)(((Vector)firstControlPoints[segments - 1] + (Vector)knots[segments]) / 2);
        }
    }
}
