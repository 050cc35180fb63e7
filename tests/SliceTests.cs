using System.Collections.Generic;
using System.Drawing;
using BraneVex;
using ClipperLib;
using Utils;
using Xunit;

namespace Tests
{
    public class SliceTests
    {
        static SegmentPath Square(float x, float y, float size)
        {
            return new SegmentPath(new[] { new PointF(x, y), new PointF(x + size, y), new PointF(x + size, y + size), new PointF(x, y + size), new PointF(x, y) });
        }

        static Slice SquareWithHole()
        {
            Slice slice = new Slice(1);
            slice.paths = new List<SegmentPath> { Square(0, 0, 20), Square(5, 5, 10) };
            foreach (SegmentPath path in slice.paths) path.Reduce(0.01f);
            slice.Organize();
            slice.RearrangeRange();
            return slice;
        }

        [Fact]
        public void RegionAndOutline()
        {
            Slice slice = SquareWithHole();
            Assert.Single(slice.paths);
            List<List<IntPoint>> outline;
            slice.GetGraphicsPath(out outline);
            Assert.Equal(2, outline.Count);
            RectangleF bounds = slice.GetGraphicsPath(out outline, -1).GetBounds();
            Assert.Equal(1, bounds.X, 2);
            Assert.Equal(18, bounds.Width, 2);
        }
    }
}
