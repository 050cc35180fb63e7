/*
 * Main builds the contours itself after Slice has collected its segments. It fills slice.paths by
 * chaining segments end to end, then calls Organize and then RearrangeRange, in that order, before
 * asking for the outline. The integer outline that GetGraphicsPath returns through its out
 * parameter is then passed to GetInfillPath once for every value of INFILLTYPE.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using BraneVex;
using ClipperLib;
using OpenTK;
using Utils;

namespace Example
{
    /// <summary>
    /// Loads an STL file, centres it, cuts one layer at the given height into outline and infill,
    /// and saves the centred model: Example.exe model.stl height out.stl
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Too few arguments exits with 2, a failed load exits with 1, and a run that reaches
            // the end returns 0.
            if (args.Length < 3)
            {
                Console.WriteLine("usage: Example.exe model.stl height out.stl");
                return 2;
            }
            StlObject model = new StlObject();
            if (!model.LoadFile(args[0]))
            {
                Console.WriteLine("cannot load " + args[0]);
                return 1;
            }
            model.ShiftCenter();
            Console.WriteLine("model: {0} faces, size {1} x {2} x {3}", model.Faces.Count, model.Width, model.Length, model.Height);

            // The invariant culture makes "0.5" parse the same on any locale; a malformed height
            // throws FormatException, which nothing catches.
            Slice slice = new Slice(float.Parse(args[1], CultureInfo.InvariantCulture));
            foreach (STLTriangle face in model.Faces)
            {
                Segment segment = null;
                // Faces that do not cross the plane return false and add nothing.
                if (face.IntersectHorizontalPlane(slice.z, ref segment))
                    slice.segments.Add(segment);
            }

            // The slice's caller sets its paths: the segments joined end to end into closed
            // contours.
            slice.paths = new List<SegmentPath>();
            // The chaining works on a copy, so removing used segments leaves slice.segments whole.
            List<Segment> left = new List<Segment>(slice.segments);
            while (left.Count > 0)
            {
                List<PointF> contour = new List<PointF>(left[0].p);
                left.RemoveAt(0);
                int next;
                do
                {
                    PointF end = contour[contour.Count - 1];
                    // Endpoints count as joined when their squared distance is below 1e-8, that
                    // is, closer than 1e-4; for example (1,2) and (1.00005,2) give 2.5e-9 and
                    // join.
                    Func<PointF, bool> meets = point => Coord3D.DistanceSquared(point, end) < 1e-8f;
                    next = left.FindIndex(s => meets(s.p[0]) || meets(s.p[1]));
                    if (next >= 0)
                    {
                        // A matching segment may point either way, so its other endpoint is
                        // appended to the contour.
                        contour.Add(meets(left[next].p[0]) ? left[next].p[1] : left[next].p[0]);
                        left.RemoveAt(next);
                    }
                } while (next >= 0);
                SegmentPath path = new SegmentPath(contour.ToArray());
                path.Reduce(0.01f);
                slice.paths.Add(path);
            }
            slice.Organize();
            slice.RearrangeRange();

            List<List<IntPoint>> outline;
            GraphicsPath outlinePath = slice.GetGraphicsPath(out outline, -0.2f);
            Console.WriteLine("layer at {0}: {1} contours, outline of {2} points", slice.z, slice.paths.Count, outlinePath.PointCount);
            foreach (INFILLTYPE pattern in Enum.GetValues(typeof(INFILLTYPE)))
            {
                // A null result is counted as an empty list.
                List<GraphicsPath> infill = slice.GetInfillPath(outline, 0, pattern, 20, 0.4f, 45) ?? new List<GraphicsPath>();
                int points = 0;
                foreach (GraphicsPath p in infill) points += p.PointCount;
                Console.WriteLine("{0} infill: {1} paths, {2} points", pattern, infill.Count, points);
            }

            // The identity matrix saves the model exactly as centred.
            model.SaveModel(args[2], Matrix4.Identity);
            Console.WriteLine("saved " + args[2]);
            return 0;
        }
    }
}
