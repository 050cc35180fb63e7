/*
 * Holds one layer of a sliced model at height z and turns its closed SegmentPaths into outlines
 * and infill toolpaths. Organize nests each path found inside another as that path's child, and
 * RearrangeRange then flattens the tree into Clipper integer polygons in subjects and records
 * Bound. Run those two first: the outline, cross-section and infill methods read subjects or
 * Bound, and otherwise see an empty list and a zero rectangle. GetGraphicsPath returns the offset
 * polygons as Outline, which GetInfillPath clips against a generated line, wave, honeycomb or
 * gyroid pattern before joining the pieces into GraphicsPaths in model units. OptimizePaths
 * reorders paths to cut head travel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;
using Utils;
using ClipperLib;

namespace BraneVex
{
    public class Slice
    {
        /// <summary>
        /// Slack for float loop bounds in the gyroid code: make_one_period stops just short of
        /// curveEnd so that end is not sampled twice, and the wave loop still includes a row that
        /// lands on endx.
        /// </summary>
        private const double EPSILON = 1e-12;
        public float z;
        /// <summary>
        /// The constructor creates this list, but nothing in this class reads or fills it.
        /// </summary>
        public List<Segment> segments;
        /// <summary>
        /// The constructor does not create this list, so it must be assigned before
        /// find_closest_endpoint, OptimizePaths, Organize or RearrangeRange are called.
        /// </summary>
        public List<SegmentPath> paths;
        /// <summary>
        /// Filled region of the layer as integer polygons in scaled units, rebuilt by
        /// RearrangeRange and read by GetGraphicsPath and GetCrossPoint.
        /// </summary>
        private List<List<IntPoint>> subjects = new List<List<IntPoint>>();
        /// <summary>
        /// Multiplies model coordinates into Clipper integer space and divides them back out, so
        /// positions keep a resolution of 1/100 of a model unit.
        /// </summary>
        private float scale = 100.0f;

        /// <summary>
        /// Bounding box of the top-level path points in scaled units, not model units; the infill
        /// generators size and centre their patterns from it.
        /// </summary>
        public RectangleF Bound = new RectangleF();

        /// <summary>
        /// Divisor for scale_ and multiplier for unscale; only the gyroid infill uses it.
        /// </summary>
        public double SCALING_FACTOR = 0.1;

        public Slice(float z)
        {
            this.z = z;
            segments = new List<Segment>();
        }
        

        /// <summary>
        /// Finds which path, from start_idx on, has an endpoint nearest to point, by the value
        /// Coord3D.DistanceSquared returns. best_reverse is true when the path's last point won,
        /// meaning it should be walked backwards. Ties keep the earlier candidate because the test
        /// is strict, and if start_idx is past the end the results stay at index 0, not reversed.
        /// </summary>
        public void find_closest_endpoint(PointF point, int start_idx, out int best_idx, out bool best_reverse)
        {
            float best_dist = float.MaxValue;
            best_idx = 0;
            best_reverse = false;

            for (int i = start_idx; i < paths.Count; i++)
            {
                if (best_dist > Coord3D.DistanceSquared(point, paths[i].p.First.Value))
                {
                    best_dist = Coord3D.DistanceSquared(point, paths[i].p.First.Value);
                    best_idx = i;
                    best_reverse = false;
                }

                // Checked after the first endpoint, so a path whose last point is nearer overrides
                // its own first-point match.
                if (best_dist > Coord3D.DistanceSquared(point, paths[i].p.Last.Value))
                {
                    best_dist = Coord3D.DistanceSquared(point, paths[i].p.Last.Value);
                    best_idx = i;
                    best_reverse = true;
                }
            }
        }

        /// <summary>
        /// Greedy nearest-neighbour ordering: each slot i gets the remaining path with the endpoint
        /// nearest the current head, reversed if needed. current_head_pos is passed by ref and ends
        /// at the last point of the last path, so the next layer can continue from there.
        /// </summary>
        public void OptimizePaths(ref PointF current_head_pos)
        {
            int best_idx;
            bool best_reverse;
            for (int i = 0; i < paths.Count; i++)
            {
                find_closest_endpoint(current_head_pos, i, out best_idx, out best_reverse);
                SegmentPath reordered_path = paths[best_idx];
                // Reversing makes the chosen endpoint the path's start, so the head's new position
                // is the other end.
                if (best_reverse) reordered_path.Reverse();
                // Swapping instead of removing and inserting keeps every path that is not yet
                // placed in the range i+1 onwards, which the next search scans.
                paths[best_idx] = paths[i];
                paths[i] = reordered_path;
                current_head_pos = reordered_path.p.Last.Value;
            }
        }

        /// <summary>
        /// Builds a containment tree: each path for which another path's IsInPolygon2 reports true
        /// is taken out of the top-level list and appended to that path's Children. Paths failing
        /// IsValidate are dropped first.
        /// </summary>
        public void Organize()
        {
            for (int i = 0; i < paths.Count; i++)
            {
                SegmentPath Parent = paths[i];

                if (!Parent.IsValidate())
                {
                    // After RemoveAt the next path slides into index i, so i is stepped back to
                    // visit it.
                    paths.RemoveAt(i);
                    i--;
                    continue;
                }
                
                for (int j = 0; j < paths.Count; j++)
                {
                    if (i == j) continue;
                    SegmentPath Child = paths[j];

                    if(Parent.IsInPolygon2(Child))
                    {
                        Parent.IsOutline = false;

                        // If the removed path sat before the parent, the parent's own index drops
                        // by one, so i is lowered too; the Parent variable still refers to the
                        // same object.
                        if (i < j)
                        {
                            paths.RemoveAt(j);
                            j--;
                        }
                        else
                        {
                            paths.RemoveAt(j);
                            j--;
                            i--;
                        }

                        Child.Parent = Parent;
                        Parent.Children.Add(Child);
                    }
                }

                // Nests the children among themselves, so a path inside a child ends up one level
                // deeper.
                Organize(Parent.Children);
            }
        }

        /// <summary>
        /// Same nesting as Organize(), applied to one level of children, without the validity
        /// filter.
        /// </summary>
        public void Organize(List<SegmentPath> segmentPaths)
        {
            for (int i = 0; i < segmentPaths.Count; i++)
            {
                SegmentPath Parent = segmentPaths[i];

                for (int j = 0; j < segmentPaths.Count; j++)
                {
                    if (i == j) continue;
                    SegmentPath Child = segmentPaths[j];

                    if (Parent.IsInPolygon2(Child))
                    {
                        Parent.IsOutline = false;

                        if(i< j)
                        {
                            segmentPaths.RemoveAt(j);
                            j--;
                        }
                        else
                        {
                            segmentPaths.RemoveAt(j);
                            j--;
                            i--;
                        }
                        
                        Child.Parent = Parent;
                        Parent.Children.Add(Child);
                    }
                }

                Organize(Parent.Children);
            }
        }

        /// <summary>
        /// Flattens the containment tree into subjects and records Bound. Each top-level path is
        /// scaled and added as a subject, then its descendants are subtracted or added back by
        /// depth. subjects builds up across top-level paths, so later Clipper operations act on
        /// everything gathered so far.
        /// </summary>
        public void RearrangeRange()
        {
            int deeps = 0;
            subjects.Clear();
            float mx = float.MaxValue, my = float.MaxValue;
            float Mx = float.MinValue, My = float.MinValue;

            foreach (SegmentPath segmentPath in paths)
            {

                List<IntPoint> subject = new List<IntPoint>(segmentPath.p.Count);

                foreach (var p in segmentPath.p)
                {
                    // The int cast truncates toward zero: a point at 12.345 becomes 1234.5 and is
                    // stored as 1234.
                    float x = p.X * scale;
                    float y = p.Y * scale;

                    // Only top-level points feed the bounds; children lie inside their parents.
                    mx = mx < x? mx:x;
                    my = my < y? my:y;
                    Mx = Mx > x? Mx:x;
                    My = My > y? My:y;

                    subject.Add(new IntPoint((int)x, (int)y));
                }
                subjects.Add(subject);
                RearrangeSubRange(segmentPath.Children, deeps, ref subjects);
            }

            Bound = new RectangleF(mx, my, Mx-mx, My-my);
        }

        /// <summary>
        /// Applies one level of children to subjects, then recurses into their children. Since
        /// deeps is passed by value, all paths at the same nesting level share one depth.
        /// </summary>
        void RearrangeSubRange(List<SegmentPath> children, int deeps, ref List<List<IntPoint>> subjects)
        {
            deeps++;
            List<List<IntPoint>> clips = new List<List<IntPoint>>();

            foreach(SegmentPath segmentPath in children)
            {

                List<IntPoint> clip = new List<IntPoint>(segmentPath.p.Count);
                foreach (var p in segmentPath.p)
                {
                    float x = p.X * scale;
                    float y = p.Y * scale;

                    clip.Add(new IntPoint((int)x, (int)y));
                }
                clips.Add(clip);
            }

            Clipper c = new Clipper();
            c.AddPaths(subjects, ClipperLib.PolyType.ptSubject, true);
            c.AddPaths(clips, ClipperLib.PolyType.ptClip, true);

            List<List<IntPoint>> solution = new List<List<IntPoint>>();
            // Depth 1, the direct children of an outline, is subtracted as holes; depth 2 is
            // unioned back as islands inside those holes, and so on alternately.
            bool Succeed = c.Execute((deeps % 2 == 0 ? ClipperLib.ClipType.ctUnion : ClipperLib.ClipType.ctDifference), solution,
                                ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);



            // If Execute fails, subjects keeps its earlier content and the recursion goes on from
            // it.
            if (Succeed)
            {
                subjects.Clear();
                // Assigning through the ref parameter replaces the field itself, so callers and
                // the following recursion see the new region.
                subjects = new List<List<IntPoint>>(solution);
                
            }

            foreach (SegmentPath segmentPath in children)
            {

                RearrangeSubRange(segmentPath.Children, deeps, ref subjects);
            }

           
        }

        /// <summary>
        /// Returns the layer region as a GraphicsPath in model units, grown or shrunk by offset
        /// model units. Outline receives the same polygons in scaled integer form; that form is
        /// what GetInfillPath expects as solution.
        /// </summary>
        public GraphicsPath GetGraphicsPath(out List<List<IntPoint>> Outline, float offset = 0)
        {
            GraphicsPath result = new GraphicsPath();

            Outline = new List<List<IntPoint>>();

            if (offset != 0)
            {
                // Miter limit 2 and arc tolerance 0.25 scaled units; with round joins the arc
                // tolerance sets how finely corners are rounded.
                ClipperOffset co = new ClipperOffset(2, 0.25);
                co.AddPaths(subjects, JoinType.jtRound, EndType.etClosedPolygon);
                // The offset is converted to scaled units: offset 0.2 becomes 20. Under Clipper's
                // convention, positive values grow outer contours and negative values shrink them.
                co.Execute(ref Outline, (double)offset * scale);
            }
            else
            {
                // Copies only the outer list; the point lists are still the ones held in subjects.
                Outline = new List<List<IntPoint>>(subjects);
            }

            foreach (List<IntPoint> outline in Outline)
            {
                PointF[] plist = new PointF[outline.Count];
                int idx = 0;
                foreach (IntPoint ptl in outline)
                {
                    float x = ptl.X / scale;
                    float y = ptl.Y / scale;

                    plist[idx] = new PointF(x, y);

                    idx++;
                }

                result.AddPolygon(plist);
            }

            return result;
        }
        /// <summary>
        /// Intersects a straight line, widened into a thin strip, with the optionally offset region
        /// and returns the quadrilateral pieces where the strip lies inside it.
        /// </summary>
        public GraphicsPath GetCrossPoint(PointF LineStart, PointF LineEnd, float offset = 0)
        {
            List<List<IntPoint>> Outline = new List<List<IntPoint>>();
            

            if (offset != 0)
            {
                ClipperOffset co = new ClipperOffset(2, 0.25);
                co.AddPaths(subjects, JoinType.jtRound, EndType.etClosedPolygon);
                co.Execute(ref Outline, (double)offset * scale);
            }
            else
            {
                Outline = new List<List<IntPoint>>(subjects);
            }

            List<List<IntPoint>> clips = new List<List<IntPoint>>();
            // Four corners: the line itself and a copy shifted 0.01 model units in Y, which is one
            // scaled unit.
            List<IntPoint> g = new List<IntPoint>(3);

            g.Add(new IntPoint(LineStart.X * scale, LineStart.Y * scale));
            g.Add(new IntPoint(LineEnd.X * scale, LineEnd.Y * scale));
            g.Add(new IntPoint(LineEnd.X * scale, (LineEnd.Y + 0.01) * scale));
            g.Add(new IntPoint(LineStart.X * scale, (LineStart.Y + 0.01) * scale));

            clips.Add(g);


            Clipper c = new Clipper();
            c.AddPaths(Outline, ClipperLib.PolyType.ptSubject, true);
            c.AddPaths(clips, ClipperLib.PolyType.ptClip, true);

            List<List<IntPoint>> solution = new List<List<IntPoint>>();

            bool Result = c.Execute(ClipperLib.ClipType.ctIntersection, solution, ClipperLib.PolyFillType.pftNonZero,
                            ClipperLib.PolyFillType.pftNonZero);

            GraphicsPath result = new GraphicsPath();

            if (Result)
            {
                foreach (List<IntPoint> outline in solution)
                {
                    PointF[] plist = new PointF[outline.Count];
                    int idx = 0;
                    foreach (IntPoint ptl in outline)
                    {
                        float x = ptl.X / scale;
                        float y = ptl.Y / scale;

                        plist[idx] = new PointF(x, y);

                        idx++;
                    }

                    // Pieces whose vertex count is not four are skipped, so only clean strip
                    // segments are kept.
                    if (plist.Length != 4) continue;

                    result.AddPolygon(plist);
                }
            }
            return result;
        }

        /// <summary>
        /// Picks a line spacing from nozzle diameter and density, then runs the chosen pattern
        /// generator over solution, which must be in scaled units. It returns an empty list for
        /// zero density or an empty solution, and null when the pattern produced no points.
        /// </summary>
        public List<GraphicsPath> GetInfillPath(List<List<IntPoint>> solution, int layerIndex, INFILLTYPE pattern, float density, float diameter, float Angle)
        {
            List<GraphicsPath> result = new List<GraphicsPath>();

            float interval = diameter;
            // spacing = diameter × (110 − density)/10 × (200 − density)/100. For diameter 0.4 and
            // density 20 that is 0.4 × 9 × 1.8 = 6.48; at density 100 both factors are 1, so lines
            // sit one diameter apart.
            float st = (110 - density) / 10;
            float ed = (200 - density) / 100;

            interval = interval * st * ed;

            // Densities above 110 make the product negative, and this clamps it to zero.
            if (interval < 0) interval = 0;
            if (density == 0) return result;


            if (solution.Count == 0) return result;

            switch (pattern)
            {
                case INFILLTYPE.Rectlinear:
                    // Rectlinear uses half the spacing and turns 90 degrees on odd layers, so
                    // lines cross between layers; the Angle argument is ignored here.
                    result = GenerateInfillLiner(solution, interval * 0.5f, layerIndex % 2 == 0 ? 0 : 90);
                    break;
                case INFILLTYPE.Line:
                    result = GenerateInfillLiner(solution, interval, Angle);
                    break;
                case INFILLTYPE.Honycomb:
                    // Each pattern scales the base spacing by its own factor to reach its
                    // effective density.
                    result = GenerateInfillHoneycomb(solution, interval * 3.5f, Angle);
                    break;
                case INFILLTYPE.Wave:
                    result = GenerateInfillWave(solution, interval * 1.5f, Angle);
                    break;
                case INFILLTYPE.Gyroid:
                    result = GenerateInfillGyroid(solution, layerIndex, interval, Angle);
                    break;

            }

            return result;
        }

        /// <summary>
        /// Builds one serpentine polyline that covers the layer, rotates it by Angle degrees about
        /// the bounds centre, and clips it to solution. All coordinates are scaled units.
        /// </summary>
        public List<GraphicsPath> GenerateInfillLiner(List<List<IntPoint>> solution, float interval, float Angle)
        {
            // A square with the bounding diagonal as side, centred on Bound, still covers the
            // whole Bound after any rotation.
            float diagLength = (float)Math.Sqrt(Bound.Width * Bound.Width + Bound.Height * Bound.Height) * 0.5f;
            PointF offsetp = new PointF(Bound.X + Bound.Width * 0.5f, Bound.Y + Bound.Height * 0.5f);
            RectangleF Drect = new RectangleF(offsetp.X - diagLength, offsetp.Y - diagLength, diagLength * 2, diagLength * 2);

            float left;
            float right;
            left = Drect.Left;
            right = Drect.Right;


            float gap = interval * scale;
            // Half of the leftover height when Bound.Height is divided into gap rows: with height
            // 1050 and gap 200 the remainder is 50, so rows start 25 above the square's top.
            float first_y_cord = Bound.Height % gap / 2.0f;
            int flag = 1;

            GraphicsPath g_path = new GraphicsPath();
            List<PointF> g_pt_list = new List<PointF>();
            int z_size = 1;
            int val = 0;

            // Rows run one gap apart until one gap past the bottom, so the last partial band is
            // covered too.
            for (float top_ = Drect.Top - first_y_cord; top_ < Drect.Bottom + gap; top_ += gap)
            {
                // Each row adds a horizontal run and a drop of one gap, and flag alternates the
                // run direction so consecutive rows join end to end.
                if (flag == 1)
                {
                    // Apart from the very first point, left-side turn points sit one scaled unit
                    // inside the square's left edge.
                    g_pt_list.Add(new PointF(val == 0? left : left + z_size, top_));
                    g_pt_list.Add(new PointF(right, top_));
                    g_pt_list.Add(new PointF(right, top_ + gap));
                }
                else
                {
                    g_pt_list.Add(new PointF(right, top_));
                    g_pt_list.Add(new PointF(left + z_size, top_));
                    g_pt_list.Add(new PointF(left + z_size, top_ + gap));
                }
                flag *= -1;

                val++;
            }

            // AddPolygon closes the figure, so its last point carries the close flag that
            // MakeInfill uses to end a clip path.
            if(g_pt_list.Count > 0)
                g_path.AddPolygon(g_pt_list.ToArray());

            Matrix m = new Matrix();
            m.RotateAt(Angle, offsetp);
            g_path.Transform(m);
            m.Dispose();

            // gap is the joining distance unit: pieces of the same serpentine whose ends are
            // within 1.5 gaps get merged back together.
            return MakeInfill(g_path, solution, gap);
        }
        /// <summary>
        /// Like GenerateInfillLiner but each row is a sine wave, one wave per gap, rotated by Angle
        /// and clipped to solution.
        /// </summary>
        public List<GraphicsPath> GenerateInfillWave(List<List<IntPoint>> solution, float interval, float Angle)
        {
            float diagLength = (float)Math.Sqrt(Bound.Width * Bound.Width + Bound.Height * Bound.Height) * 0.5f;
            PointF offsetp = new PointF(Bound.X + Bound.Width * 0.5f, Bound.Y + Bound.Height * 0.5f);
            RectangleF Drect = new RectangleF(offsetp.X - diagLength, offsetp.Y - diagLength, diagLength * 2, diagLength * 2);

            float left;
            left = Drect.Left;


            float gap = interval * scale;
            float first_y_cord = Bound.Height % gap / 2.0f;

            List<PointF> unitPt = new List<PointF>();

            // One wave shape is sampled in model units, one unit apart, over the square's full
            // width.
            for (float x = 0; x < (diagLength / scale) * 2; x += 1.0f)
            {
                PointF pt = new PointF();
                pt.X = x;
                // Amplitude is 0.45 × interval and the period is 2π × interval / 2.5; for interval
                // 3 the peak is 1.35 and the period about 7.5.
                pt.Y = (float)((interval * 0.45f) * Math.Sin((1.0f / interval) * 2.5f * x));
                unitPt.Add(pt);
            }

            GraphicsPath g_path = new GraphicsPath();
            int z_size = 1;

            for (float top_ = Drect.Top - first_y_cord; top_ < Drect.Bottom + gap; top_ += gap)
            {
                List<PointF> sublist = new List<PointF>();
                foreach (PointF pt in unitPt)
                {
                    sublist.Add(new PointF(pt.X * scale + left, pt.Y * scale +  top_));
                }

                // Every other row is reversed, so each row starts where the previous one ended.
                if (z_size == -1)
                {
                    sublist.Reverse();
                }
                
                z_size *= -1;

                // AddLines appends to the current figure, joining each row's start to the previous
                // row's end, so all rows form one long open polyline.
                g_path.AddLines(sublist.ToArray());
            }

            Matrix m = new Matrix();
            m.RotateAt(Angle, offsetp);
            g_path.Transform(m);
            m.Dispose();

            return MakeInfill(g_path, solution, gap);
        }

        /// <summary>
        /// Returns five points of half a hexagon cell, starting at x: a flat run of rh, a slant of
        /// rh/2, a flat run of rh, then a slant back, spanning 3·rh in X. UpDown true dips from
        /// −gap to gap − size/2; false is the mirror image above the axis.
        /// </summary>
        public PointF[] SegemntHoneyComb(float x, bool UpDown, float size, float gap = 0.75f)
        {
            PointF[] result = new PointF[5];

            // r = 2·size/√3, using 1.732 for √3. For size 2, r ≈ 2.309 and rh ≈ 1.155, so one
            // segment spans about 3.46.
            float r = 4.0f * ( size / 2.0f / 1.732f );

            float rh = r * 0.5f;

            if(UpDown)
            {
                result[0].X = x;
                result[0].Y = -gap;
                result[1].X = x + rh;
                result[1].Y = -gap;
                result[2].X = result[1].X + rh * 0.5f;
                result[2].Y = gap - size * 0.5f;
                result[3].X = result[2].X + rh;
                result[3].Y = result[2].Y;
                result[4].X = result[3].X + rh * 0.5f;
                result[4].Y = -gap;
            }
            else
            {
                result[0].X = x;
                result[0].Y = gap;
                result[1].X = x + rh;
                result[1].Y = gap;
                result[2].X = result[1].X + rh * 0.5f;
                result[2].Y = -gap + size * 0.5f;
                result[3].X = result[2].X + rh;
                result[3].Y = result[2].Y;
                result[4].X = result[3].X + rh * 0.5f;
                result[4].Y = gap;
            }

            return result;
        }

        /// <summary>
        /// Builds honeycomb bands: each row traces the lower zigzag forward and the upper zigzag
        /// back, then all rows are rotated by Angle and clipped to solution.
        /// </summary>
        public List<GraphicsPath> GenerateInfillHoneycomb(List<List<IntPoint>> solution, float interval, float Angle)
        {
            float diagLength = (float)Math.Sqrt(Bound.Width * Bound.Width + Bound.Height * Bound.Height) * 0.5f;
            PointF offsetp = new PointF(Bound.X + Bound.Width * 0.5f, Bound.Y + Bound.Height * 0.5f);
            RectangleF Drect = new RectangleF(offsetp.X - diagLength, offsetp.Y - diagLength, diagLength * 2, diagLength * 2);

            float left;
            left = Drect.Left;


            float gap = interval * scale;
            float first_y_cord = Bound.Height % gap / 2.0f;

            // Equals 3·rh for the given interval, so consecutive SegemntHoneyComb segments meet
            // end to end.
            float step = 4.0f * (interval / 2.0f / 1.732f) * 1.5f;
            List<PointF> ptNList = new List<PointF>();
            List<PointF> ptPList = new List<PointF>();

            List<PointF> ptList = new List<PointF>();

            float inne = 0.2f;


            for (float x = 0; x < (diagLength / scale) * 2; x += step)
            {
                ptNList.AddRange(SegemntHoneyComb(x, true, interval, inne));
                ptPList.AddRange(SegemntHoneyComb(x, false, interval, inne));
            }
          
            // The upper zigzag is reversed so the band returns along it toward the start and
            // closes as a cell outline.
            ptPList.Reverse();

            ptList.AddRange(ptNList);
            ptList.AddRange(ptPList);

            GraphicsPath g_path = new GraphicsPath();

            for (float top_ = Drect.Top - first_y_cord; top_ < Drect.Bottom + gap; top_ += gap)
            {
                List<PointF> sublist = new List<PointF>();
                foreach (PointF pt in ptList)
                {
                    sublist.Add(new PointF(pt.X * scale + left, pt.Y * scale + top_));
                }

                g_path.AddLines(sublist.ToArray());
            }


            Matrix m = new Matrix();
            m.RotateAt(Angle, offsetp);
            g_path.Transform(m);
            m.Dispose();

            // The joining distance is half a gap here because the bands are packed closer than the
            // row spacing.
            return MakeInfill(g_path, solution, gap * 0.5f);
        }

        /// <summary>
        /// Divides by SCALING_FACTOR: with 0.1, scale_(2) is 20.
        /// </summary>
        public double scale_(double val)
        {
            return val / SCALING_FACTOR;
        }
        /// <summary>
        /// Multiplies by SCALING_FACTOR: unscale(20) is 2.
        /// </summary>
        public double unscale(double v)
        {
            return v * SCALING_FACTOR;
        }

        /// <summary>
        /// Evaluates the gyroid level curve for the current layer: given phase x and the layer's
        /// sine and cosine, it returns the other coordinate in radians. The vertical branch is the
        /// one used when |z_sin| ≤ |z_cos|, and flip selects which of the two curves in a period is
        /// returned.
        /// </summary>
        static double f(double x, double z_sin, double z_cos, bool vertical, bool flip)
        {
            if (vertical)
            {
                double offset_z = (z_cos < 0 ? Math.PI : 0) + Math.PI;
                double m = Math.Sin(x + offset_z);
                double n = -z_cos;
                double o = z_sin * Math.Cos(x + offset_z + (flip ? Math.PI : 0));

                double l = Math.Sqrt(m * m + n * n);
                // Combining the two arcsines with the π shift gives a continuous curve; dividing
                // by l keeps each Asin argument within [−1, 1].
                return Math.Asin(m / l) + Math.Asin(o / l) + Math.PI;
            }
            else
            {
                double offset_z = (z_sin < 0 ? Math.PI : 0);
                double m = Math.Cos(x + offset_z);
                double n = -z_sin;
                double o = z_cos * Math.Sin(x + offset_z + (flip ? 0.0 : Math.PI));

                double l = Math.Sqrt(m * m + n * n);
                return Math.Asin(m / l) + Math.Asin(o / l) + Math.PI / 2;
            }
        }

        /// <summary>
        /// Z part of the 2D cross product; its absolute value is twice the area of the triangle the
        /// two vectors span.
        /// </summary>
        public double cross2(PointF pt1, PointF pt2)
        {
            return pt1.X * pt2.Y - pt1.Y * pt2.X;
        }

        /// <summary>
        /// Samples one period of f in phase units, refining it adaptively until the curve is flat
        /// enough. It starts at quarter-period steps, then repeatedly bisects every interval whose
        /// midpoint strays from the chord by more than tolerance, re-sorting by X after each pass.
        /// </summary>
        List<PointF> make_one_period(double width, double scaleFactor, double z_cos, double z_sin, bool vertical, bool flip, double tolerance)
        {
            List<PointF> curves = new List<PointF>();
            double tol = Math.PI / 2;
            // At least one full 2π period, or the whole area width if that is longer.
            double curveEnd = Math.Max(2 * Math.PI, width);

            for (double x = 0; x < curveEnd - EPSILON; x += tol)
            {
                curves.Add(new PointF((float)x, (float)f(x, z_sin, z_cos, vertical, flip)));
            }
            curves.Add(new PointF((float)curveEnd, (float)f(curveEnd, z_sin, z_cos, vertical, flip)));

            for (; ; )
            {
                int count = curves.Count;
                for (int i = 1; i < count; i++)
                {
                    PointF p0 = curves[i - 1];
                    PointF p1 = curves[i];

                    double xi = p0.X + (p1.X - p0.X) / 2;
                    double yi = f(xi, z_sin, z_cos, vertical, flip);
                    PointF pi = new PointF((float)xi, (float)yi);

                    // The cross product of the vectors from the midpoint to both ends grows with
                    // the midpoint's distance from the chord; a straight stretch gives zero and
                    // adds no point.
                    if (Math.Abs(cross2(new PointF(pi.X - p0.X, pi.Y - p0.Y), new PointF(pi.X - p1.X, pi.Y - p1.Y))) > tolerance * tolerance)
                    {
                        curves.Add(pi);
                    }
                }
                // A pass that inserts nothing means every interval is flat enough, so refinement
                // stops.
                if (count == curves.Count) break;

                // Re-sort
                curves.Sort(new Comparison<PointF>((a, b) => a.X < b.X ? -1 : 1));
            }
            return curves;
        }

        /// <summary>
        /// Places one period's samples as a wave at phase offset, clamped to the area height, with
        /// axes swapped in the vertical case, and converts phase units to model units by
        /// scaleFactor.
        /// </summary>
        private List<PointF> make_wave(List<PointF> one_period, double width, double height, double offset, double scaleFactor, double z_cos, double z_sin, bool vertical, bool flip)
        {
            List<PointF> wave;

            {
                wave = new List<PointF>(one_period.Count);
                foreach (PointF p in one_period)
                {
                    PointF p2 = new PointF(p.X, p.Y);
                    p2.Y += (float)offset;

                    // Clamping keeps the wave inside the generated square instead of overshooting
                    // its top or bottom edge.
                    p2.Y = (float)clamp(0, height, p2.Y);

                    if (vertical)
                    {
                        float tmp = p2.Y;
                        p2.Y = p2.X;
                        p2.X = tmp;
                    }

                    wave.Add(new PointF((float)(p2.X * scaleFactor), (float)(p2.Y * scaleFactor)));
                }
            }
            return wave;
        }

        /// <summary>
        /// Returns value limited to [min, max]; min is tested first, so it wins when min &gt; max.
        /// </summary>
        public double clamp(double min, double max, double value)
        {
            if (min > value) return min;
            else if (max < value) return max;
            else return value;
        }
        /// <summary>
        /// Builds gyroid infill for layer LayerZ: two alternating curve families, stepped π apart
        /// in phase, form one snake path over the square, which is scaled into Clipper space,
        /// rotated by Angle and clipped to solution.
        /// </summary>
        private List<GraphicsPath> GenerateInfillGyroid(List<List<IntPoint>> solution, int LayerZ, float interval, float Angle)
        {
            float diagLength = (float)Math.Sqrt(Bound.Width * Bound.Width + Bound.Height * Bound.Height) * 0.5f;
            PointF offsetp = new PointF(Bound.X + Bound.Width * 0.5f, Bound.Y + Bound.Height * 0.5f);
            RectangleF Drect = new RectangleF(offsetp.X - diagLength, offsetp.Y - diagLength, diagLength * 2, diagLength * 2);

            float gap = interval * scale;


            // For interval 2: infillDistance 0.04, adjustedDensity 0.244, scaleFactor = 0.4/0.244
            // ≈ 1.64 model units per radian, tolerance = 0.02 / 0.164 ≈ 0.12 radians.
            double infillDistance = interval * 0.02;
            double densityAdjust = 2.44;
            double maxTolerance = 0.2;
            double density = 0.1;
            double adjustedDensity = Math.Max(0, (density * densityAdjust));

            double phase_step = Math.PI;
            double tol = Math.PI / 2;
            double scaleFactor = scale_(infillDistance) / adjustedDensity;
            double tolerance = Math.Min(infillDistance / 2, maxTolerance) / unscale(scaleFactor);





            // Square size in phase units, plus one so the last partial period still reaches the
            // edge.
            double areaWidth = Drect.Width / scale / scaleFactor + 1;
            double areaHeight = Drect.Height / scale / scaleFactor + 1;

            // The layer index is turned into a phase angle: z = LayerZ, so z_angle = LayerZ /
            // scaleFactor and each layer moves the curve shape on.
            double z = scale_(LayerZ * 0.1f);
            double z_angle = z / scaleFactor;
            double z_sin = Math.Sin(z_angle);
            double z_cos = Math.Cos(z_angle);
            // Picks whichever of the two curve orientations is better behaved for this layer's
            // phase; the vertical case swaps width and height and sweeps across X instead of Y.
            bool vertical = Math.Abs(z_sin) <= Math.Abs(z_cos);
            double startx = 0;
            double endx = areaHeight;

            bool flip = true;
            if (vertical)
            {
                flip = false;
                startx = -phase_step;
                endx = areaWidth - tol;
                double swap = areaWidth;
                areaWidth = areaHeight;
                areaHeight = swap;
            }

            // Both curve families are built once and reused for every row, shifted only by the
            // phase offset.
            List<PointF> one_period2 = make_one_period(areaWidth, scaleFactor, z_cos, z_sin, vertical, flip, tolerance);
            flip = !flip;
            List<PointF> one_period4 = make_one_period(areaWidth, scaleFactor, z_cos, z_sin, vertical, flip, tolerance);

            GraphicsPath g_path = new GraphicsPath();
            for (double y = startx; y < endx + EPSILON; y += phase_step)
            {
                List<PointF> wave = make_wave(one_period2, areaWidth, areaHeight, y, scaleFactor, z_cos, z_sin, vertical, flip);

                g_path.AddLines(wave.ToArray());

                // Each iteration moves two phase steps: a one_period2 wave, then a one_period4
                // wave one step further on.
                y += phase_step;
                if (y < endx + EPSILON)
                {
                    wave = make_wave(one_period4, areaWidth, areaHeight, y, scaleFactor, z_cos, z_sin, vertical, flip);
                    // The second wave is sorted in descending order along the sweep axis so it
                    // runs back toward the start, letting AddLines chain both into one continuous
                    // snake.
                    if (vertical) wave.Sort(new Comparison<PointF>((PointF a, PointF b) => a.Y > b.Y ? -1 : 1));
                    else wave.Sort(new Comparison<PointF>((PointF a, PointF b) => a.X > b.X ? -1 : 1));
                    g_path.AddLines(wave.ToArray());
                }
            }

            Matrix m = new Matrix();
            m.RotateAt(Angle, offsetp);
            // GDI+ applies these in reverse order of call, using prepend. The translate to the
            // square's corner is applied first, then scale, then rotation.
            m.Scale(scale, scale);
            m.Translate(Drect.Left / scale, Drect.Top / scale);
            g_path.Transform(m);
            m.Dispose();

            // The pattern is now in the same scaled space as solution, so it can be clipped
            // directly.
            return MakeInfill(g_path, solution, gap);
        }

        /// <summary>
        /// Clips the pattern to the region and chains the resulting pieces into GraphicsPaths in
        /// model units. Each piece is joined onto the one before it when its start lies within 1.5
        /// × delta of that piece's end and the two are not on one line; otherwise it is just moved
        /// next in order, giving a nearest-neighbour sequence.
        /// </summary>
        private List<GraphicsPath> MakeInfill(GraphicsPath clipPath, List<List<IntPoint>> solution, float delta)
        {
            // An empty pattern makes this return null rather than an empty list, and GetInfillPath
            // passes that on.
            if (clipPath.PointCount == 0) return null;

            int type = 0;

            List<List<IntPoint>> clipAreas = new List<List<IntPoint>>();
            List<IntPoint> clipArea = null;
            foreach (PointF point in clipPath.PathPoints)
            {
                // A Start point opens a new Clipper path from the figure's points.
                if (clipPath.PathTypes[type] == (byte)PathPointType.Start)
                {
                    clipArea = new List<IntPoint>();
                }

                clipArea.Add(new IntPoint(point.X, point.Y));

                // Any type above Line, such as a point flagged as closing its figure, ends the
                // current path and adds it.
                if (clipPath.PathTypes[type] > (byte)PathPointType.Line)
                {
                    clipAreas.Add(clipArea);
                }

                type++;
            }

            // An open figure, like the chained wave rows, has no closing flag, so its trailing
            // points are added here.
            if (clipPath.PathTypes[clipPath.PointCount - 1] <= (byte)PathPointType.Line && clipArea != null)
            {
                clipAreas.Add(clipArea);
            }
            // The pattern is not read again, so its GDI+ handle is freed here.
            clipPath.Dispose();

            Clipper c = new Clipper();
            c.AddPaths(solution, PolyType.ptSubject, true);
            // The pattern is added with closed set to false and the region as closed subjects; the
            // fill types are NonZero for the region and EvenOdd for the pattern.
            c.AddPaths(clipAreas, PolyType.ptClip, false);
            List<List<IntPoint>> solution2 =  new List<List<IntPoint>>();

            bool Result = c.Execute(ClipType.ctIntersection, solution2, 
                PolyFillType.pftNonZero, PolyFillType.pftEvenOdd);

            List<GraphicsPath> result = new List<GraphicsPath>();

            List<PointF> pts = new List<PointF>();
            List<byte> pts_type = new List<byte>();

            if (Result)
            {
                // i-- after a join retries the grown pivot against the remaining paths, so several
                // pieces can chain into one.
                for (int i = 0; i < solution2.Count - 1; i++)
                {
                    double distance = double.MaxValue;
                    List<IntPoint> pivot = solution2[i];
                    int idx = -1;

                    for (int j = i + 1; j < solution2.Count; j++)
                    {
                        bool direct = true;
                        // Distance from the pivot's last point to the candidate's first point, in
                        // scaled units.
                        double d = GetDistancePolygons(pivot, solution2[j], out direct);

                        if(distance > d)
                        {
                            distance = d;
                            idx = j;
                        }
                    }

                    if (idx > 0)
                    {
                        // With interval 2 and scale 100 the gap is 200, so pieces up to 300 scaled
                        // units (3 model units) apart are joined unless they lie on one line.
                        if (!CheckOneLine(pivot.First(), pivot.Last(), solution2[idx].First(), solution2[idx].Last()) && distance <= delta * 1.5f)
                        {
                            pivot.AddRange(solution2[idx]);
                            solution2.RemoveAt(idx);
                            i--;
                        }
                        else
                        {
                            // Moving the nearest piece to i+1 makes it the next pivot.
                            List<IntPoint> ex = solution2.ElementAt(idx);
                            solution2.RemoveAt(idx);
                            solution2.Insert(i + 1, ex);
                        }
                    }
                }

                foreach (List<IntPoint> outline in solution2)
                {
                    int cnt = outline.Count;
                    int idx = 0;
                    
                    foreach (IntPoint ptl in outline)
                    {
  
                        pts.Add(new PointF(ptl.X / scale, ptl.Y / scale));
                        // Each output path starts with a Start point and continues with Line
                        // points, so each one becomes its own open figure.
                        if (idx == 0)
                            pts_type.Add((byte)PathPointType.Start);
                        else if (idx == cnt - 1)
                            pts_type.Add((byte)PathPointType.Line);
                        else
                            pts_type.Add((byte)PathPointType.Line);

                        idx++;
                    }
                    if (pts.Count > 0)
                    {
                        result.Add(new GraphicsPath(pts.ToArray(), pts_type.ToArray()));
                        pts.Clear();
                        pts_type.Clear();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Squared Euclidean distance between two Clipper points.
        /// </summary>
        double Distance2(IntPoint pt1, IntPoint pt2)
        {
            return (pt1.X - pt2.X) * (pt1.X - pt2.X) + (pt1.Y - pt2.Y) * (pt1.Y - pt2.Y);
        }

        private List<IntPoint> GetConnectLines(List<List<IntPoint>> outlines, IntPoint ptFirst, IntPoint ptLast, int tolerance = 1)
        {
            double minFirst = double.MaxValue;
            double minLast = double.MaxValue;
            int idxFirst = -1;
            int idxLast = -1;
            int cur = 0;
            List<IntPoint> listFirst = null;
            List<IntPoint> listLast = null;

            foreach (List<IntPoint> outline in outlines)
            {
                foreach (IntPoint pt in outline)
                {
                    double dist = Distance2(ptFirst, pt);
                    if (minFirst > dist)
                    {
                        minFirst = dist;
                        idxFirst = cur;
                        listFirst = outline;
                    }
                    dist = Distance2(ptLast, pt);
                    if (minLast > dist)
                    {
                        minLast = dist;
                        idxLast = cur;
                        listLast = outline;
                    }

                    cur++;
                }

                List<IntPoint> connectLines = new List<IntPoint>();

                if (minFirst > tolerance || minLast > tolerance) return connectLines;// Cannot find connect path;

                if (idxFirst == idxLast)
                {
                    return connectLines; // Same is Optimal
                }

                if (idxFirst < idxLast)
                {
                    
                    outline.CopyTo(idxFirst, connectLines.ToArray(), 0, idxLast - idxFirst);
                }
                else
                {
                    outline.CopyTo(idxLast, connectLines.ToArray(), 0, idxFirst - idxLast);
                    connectLines.Reverse();
                }
            }

            return listFirst;
        }


        /// <summary>
        /// Treats two segments as collinear when their slope and intercept match exactly. The 0.001
        /// added to each X difference avoids division by zero for vertical segments.
        /// </summary>
        bool CheckOneLine(IntPoint pta1, IntPoint pta2, IntPoint ptb1, IntPoint ptb2)
        {
            float a1 = (pta2.Y - pta1.Y) / (pta2.X - pta1.X + 0.001f);
            float a2 = (ptb2.Y - ptb1.Y) / (ptb2.X - ptb1.X + 0.001f);

            float b1 = pta2.Y - a1 * pta2.X;
            float b2 = ptb2.Y - a2 * ptb2.X;

            if (a1 == a2 && b1 == b2)
                return true;
            return false;
        }

        /// <summary>
        /// Returns the Euclidean distance from a's last point to b's first point, in scaled units.
        /// </summary>
        double GetDistancePolygons(List<IntPoint> a, List<IntPoint> b, out bool Direction)
        {
            IntPoint aa = a.Last();
            IntPoint bb1 = b.First();
            IntPoint bb2 = b.First();
            double xx = aa.X - bb1.X;
            double yy = aa.Y - bb1.Y;
            double xxx = aa.X - bb2.X;
            double yyy = aa.Y - bb2.Y;

            double d1 = Math.Sqrt(xx * xx + yy * yy);
            double d2 = Math.Sqrt(xxx * xxx + yyy * yyy);

            if (d1 <= d2)
                Direction = true;
            else
                Direction = false;
            return d1;
        }
    }
}
