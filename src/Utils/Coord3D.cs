using System.Drawing;
using OpenTK;

namespace Utils
{
    public class Coord3D
    {
        public static float DistanceSquared(PointF a, PointF b)
        {
            float dx = a.X - b.X;
            float dy = a.Y - b.Y;
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// Squared distance from point to the line through a and b; the distance to a where a
        /// equals b.
        /// </summary>
        public static float PointLineDistanceSquared(PointF point, PointF a, PointF b)
        {
            float lengthSquared = DistanceSquared(a, b);
            if (lengthSquared == 0) return DistanceSquared(point, a);
            float cross = (b.X - a.X) * (point.Y - a.Y) - (b.Y - a.Y) * (point.X - a.X);
            return cross * cross / lengthSquared;
        }

        /// <summary>
        /// Angle between two vectors in radians.
        /// </summary>
        public static float AngleBetween(Vector3 first, Vector3 second)
        {
            return Vector3.CalculateAngle(first, second);
        }
    }
}
