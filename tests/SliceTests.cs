/*
 * These tests check Slice on hand-built square paths rather than STL input. Path builds and
 * reduces a contour, and Organize nests holes under their outlines. RearrangeRange scales the
 * working bound by 100, while GetGraphicsPath still returns real coordinates along with the
 * integer outline used for infill. OptimizePaths orders paths from the head position and updates
 * that position.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using BraneVex;
using ClipperLib;
using Utils;
using Xunit;

namespace Tests
{
    public class SliceTests
    {
        /// <summary>
        /// The values are taken as x, y pairs; an odd last value is dropped by the integer
        /// division.
        /// </summary>
        static SegmentPath Path(params float[] xy)
        {
            PointF[] points = new PointF[xy.Length / 2];
            for (int i = 0; i < points.Length; i++) points[i] = new PointF(xy[2 * i], xy[2 * i + 1]);
            SegmentPath path = new SegmentPath(points);
            path.Reduce(0.01f);
            return path;
        }

        static SegmentPath Square(float x, float y, float size)
        {
            // Five points, with the last repeating the first to close the square.
            return Path(x, y, x + size, y, x + size, y + size, x, y + size, x, y);
        }

        /// <summary>
        /// A 20 by 20 square from (at, at) with a 10 by 10 square hole in its middle, organized and
        /// arranged.
        /// </summary>
        static Slice SquareWithHole(float at = 0)
        {
            Slice slice = new Slice(1);
            // The hole is listed before the outline, so the nesting must not depend on list order.
            slice.paths = new List<SegmentPath> { Square(at + 5, at + 5, 10), Square(at, at, 20) };
            slice.Organize();
            slice.RearrangeRange();
            return slice;
        }

        [Fact]
        public void Reduce_DropsCollinearPoints_AndBoundsEveryKeptPoint()
        {
            SegmentPath path = Path(0, 0, 5, 0, 10, 0, 10, 10, 0, 10, 0, 0);
            // (5,0) lies on the line from (0,0) to (10,0) and is dropped, while the repeated
            // closing point is kept.
            Assert.Equal(new[] { new PointF(0, 0), new PointF(10, 0), new PointF(10, 10), new PointF(0, 10), new PointF(0, 0) }, path.p);
            Assert.Equal(new RectangleF(0, 0, 10, 10), path.bound);
            Assert.Equal(new RectangleF(30, 0, 10, 10), Path(30, 0, 40, 0, 30, 10, 30, 0).bound);
        }

        [Fact]
        public void Organize_NestsAHoleUnderItsOutline_AndDropsInvalidPaths()
        {
            SegmentPath outline = Square(0, 0, 20);
            SegmentPath hole = Square(5, 5, 10);
            SegmentPath triangle = Path(30, 0, 40, 0, 30, 10, 30, 0);
            Slice slice = new Slice(1);
            // (50,0), (51,1) and (52,2) lie on one line and enclose nothing, so that path is
            // dropped. The hole leaves the top-level list and becomes the outline's child.
            slice.paths = new List<SegmentPath> { hole, Path(50, 0, 51, 1, 52, 2), outline, triangle };
            slice.Organize();
            Assert.Equal(new[] { outline, triangle }, slice.paths);
            Assert.Equal(new[] { hole }, outline.Children);
            Assert.Same(outline, hole.Parent);
            Assert.False(outline.IsOutline);
        }

        [Fact]
        public void RearrangeRangeAndGetGraphicsPath_GiveTheRegionAndItsOffsetOutline()
        {
            Slice slice = SquareWithHole();
            List<List<IntPoint>> outline;
            RectangleF bounds = slice.GetGraphicsPath(out outline).GetBounds();
            Assert.Equal(2, outline.Count);
            Assert.Equal(new RectangleF(0, 0, 20, 20), bounds);
            // Bound is 2000 for a 20-unit region, a factor of 100, while the graphics path keeps
            // the real range 0 to 20.
            Assert.Equal(new RectangleF(0, 0, 2000, 2000), slice.Bound);

            // An offset of -1 moves the outline inward by one unit: it starts at 1, and its width
            // is 20 - 2 × 1 = 18. Bound is unchanged.
            GraphicsPath inward = slice.GetGraphicsPath(out outline, -1);
            Assert.Equal(2, outline.Count);
            bounds = inward.GetBounds();
            Assert.Equal(1, bounds.X, 2);
            Assert.Equal(18, bounds.Width, 2);
            Assert.Equal(2000, slice.Bound.Width);
        }

        [Fact]
        public void GetCrossPoint_GivesOnePieceEachSideOfTheHole()
        {
            // The line y=10 crosses the outer square at x=0 and x=20 and the hole at x=5 and x=15.
            // That leaves two pieces, 0 to 5 and 15 to 20.
            GraphicsPath cross = SquareWithHole().GetCrossPoint(new PointF(-1, 10), new PointF(21, 10));
            Assert.Equal(2, new GraphicsPathIterator(cross).SubpathCount);
            Assert.Equal(8, cross.PointCount);
            RectangleF bounds = cross.GetBounds();
            Assert.Equal(0, bounds.Left, 2);
            Assert.Equal(20, bounds.Right, 2);
        }

        [Theory]
        [InlineData(INFILLTYPE.Rectlinear)]
        [InlineData(INFILLTYPE.Line)]
        [InlineData(INFILLTYPE.Wave)]
        [InlineData(INFILLTYPE.Honycomb)]
        [InlineData(INFILLTYPE.Gyroid)]
        public void GetInfillPath_GivesPathsInsideTheRegion_AndNoneAtDensityZero(INFILLTYPE pattern)
        {
            Slice slice = SquareWithHole();
            List<List<IntPoint>> outline;
            slice.GetGraphicsPath(out outline);
            List<GraphicsPath> infill = slice.GetInfillPath(outline, 1, pattern, 20, 0.4f, 30);
            Assert.NotEmpty(infill);
            foreach (GraphicsPath path in infill)
            {
                // Infill paths must stay open.
                Assert.DoesNotContain(path.PathTypes, type => (type & (byte)PathPointType.CloseSubpath) != 0);
                foreach (PointF point in path.PathPoints)
                {
                    Assert.InRange(point.X, -0.01f, 20.01f);
                    Assert.InRange(point.Y, -0.01f, 20.01f);
                    // The hole spans 5 to 15 on both axes, with a 0.01 tolerance at its edges.
                    Assert.False(point.X > 5.01f && point.X < 14.99f && point.Y > 5.01f && point.Y < 14.99f, "in the hole: " + point);
                }
            }
            // A density of 0 gives no paths.
            Assert.Empty(slice.GetInfillPath(outline, 1, pattern, 0, 0.4f, 30));

            // A region far from the origin gets its pattern too.
            Slice away = SquareWithHole(100);
            away.GetGraphicsPath(out outline);
            Assert.NotEmpty(away.GetInfillPath(outline, 1, pattern, 20, 0.4f, 30));
        }

        [Fact]
        public void OptimizePaths_TakesTheNearestPathFirst_ReversedWhenItsEndIsNearer()
        {
            // From head (0,0), near's end (1,0) is closer than its start (5,0), so near is taken
            // first and reversed, then far. The head finishes at far's last point, (11,0).
            SegmentPath far = new SegmentPath(new PointF(10, 0), new PointF(11, 0));
            SegmentPath near = new SegmentPath(new PointF(5, 0), new PointF(1, 0));
            Slice slice = new Slice(1);
            slice.paths = new List<SegmentPath> { far, near };
            PointF head = new PointF(0, 0);
            slice.OptimizePaths(ref head);
            Assert.Equal(new[] { near, far }, slice.paths);
            Assert.Equal(new PointF(1, 0), near.p.First.Value);
            Assert.Equal(new PointF(11, 0), head);
        }
    }
}
