/*
 * Keeps a polygon or polyline as a linked list of points, with Children, Parent and Depth for
 * nesting paths in a tree. Reduce removes points close to the line through their neighbours and
 * then sets size and bound, and IsValidate reads size, so Reduce has to run first. Containment
 * uses an even-odd crossing count.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;

namespace Utils
{
    public class SegmentPath
    {
        public LinkedList<PointF> p;
        public bool IsOutline = false;
        public List<SegmentPath> Children = new List<SegmentPath>();
        public SegmentPath Parent = null;
        /// <summary>
        /// Set from the list's reference hash only in the array constructor; Reverse keeps the old
        /// value.
        /// </summary>
        public int hashCode = 0;
        public int Depth = 0;
        public SizeF size = new SizeF();
        public RectangleF bound = new RectangleF();
        public SegmentPath(PointF[] pnew)
        {
            p = new LinkedList<PointF>();
            foreach (PointF pt in pnew)
                p.AddLast(pt);
            hashCode = p.GetHashCode();
        }

        /// <summary>
        /// Two-point segments always fail, as does any path whose size was never set by Reduce.
        /// </summary>
        public bool IsValidate()
        {
            if (p.Count < 3)
                return false;

            if (size.Width == 0 || size.Height == 0)
                return false;
            return true;
        }
        public SegmentPath(PointF p0, PointF p1)
        {
            p = new LinkedList<PointF>();
            p.AddLast(p0);
            p.AddLast(p1);
        }

        /// <summary>
        /// First and last points always stay, and at least two points are needed since the walk
        /// starts at the second node. With tol 0.1 the squared limit is 0.01. Each kept point
        /// becomes the predecessor for the next test.
        /// </summary>
        public void Reduce(float tol)
        {
            float f = tol * tol;
            float minx = float.MaxValue, miny = float.MaxValue;
            float maxx = float.MinValue, maxy = float.MinValue;
            var cur = p.First.Next;
            while (cur.Next != null)
            {
                if (Coord3D.PointLineDistanceSquared(cur.Value, cur.Previous.Value, cur.Next.Value) < f)
                {
                    LinkedListNode<PointF> tmp = cur.Next;
                    p.Remove(cur);
                    cur = tmp;
                }
                else
                    cur = cur.Next;
            }
            // The bounds cover every point that is kept.
            for (cur = p.First; cur != null; cur = cur.Next)
            {
                minx = minx < cur.Value.X ? minx : cur.Value.X;
                maxx = maxx > cur.Value.X ? maxx : cur.Value.X;
                miny = miny < cur.Value.Y ? miny : cur.Value.Y;
                maxy = maxy > cur.Value.Y ? maxy : cur.Value.Y;
            }
            size.Width = maxx - minx;
            size.Height = maxy - miny;
            bound = new RectangleF(minx, miny, size.Width, size.Height);
        }

        public void Reverse()
        {
            p = new LinkedList<PointF>(p.Reverse());//reverse the order of points
        }

        /// <summary>
        /// Wraps the angle difference into [-π, π]: 170° then -170° gives -340°, which becomes 20°.
        /// </summary>
        double Angle2D(double x1, double y1, double x2, double y2)
        {
            double dtheta, theta1, theta2;

            theta1 = Math.Atan2(y1, x1);
            theta2 = Math.Atan2(y2, x2);
            dtheta = theta2 - theta1;
            while (dtheta > Math.PI)
                dtheta -= (2.0 * Math.PI);
            while (dtheta < -Math.PI)
                dtheta += (2.0 * Math.PI);

            return (dtheta);
        }
        public bool IsInPolygon2(SegmentPath other)//verify if that other polygon is in this current polygoan
        {
            foreach (PointF pt in other.p)
            {
                if (!IsPtInPolygon(p, pt))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Starting lastPoint at the final vertex makes the closing edge the first one tested. For
        /// square (0,0),(2,0),(2,2),(0,2) and point (1,1), only the edge at x=0 crosses left of the
        /// point, so one toggle gives true.
        /// </summary>
        public bool IsPtInPolygon(LinkedList<PointF> poly, PointF point)
        {
            bool isAngled = false;
            PointF lastPoint = poly.Last();
            foreach (PointF pt in poly)
            {
                if (pt.X == point.X && pt.Y == point.Y) return true;
                if (pt.Y == lastPoint.Y && point.Y == lastPoint.Y && lastPoint.X <= point.X && point.X <= pt.X) return true;

                // The half-open Y tests count a vertex on the ray once and keep the divisor below
                // nonzero.
                if ((pt.Y < point.Y && lastPoint.Y >= point.Y) || (lastPoint.Y < point.Y && pt.Y >= point.Y))
                {
                    if (pt.X + (point.Y - pt.Y) / (lastPoint.Y - pt.Y) * (lastPoint.X - pt.X) <= point.X)
                        isAngled = !isAngled;
                }
                lastPoint = pt;
            }
            return isAngled;
        }
    }
}
