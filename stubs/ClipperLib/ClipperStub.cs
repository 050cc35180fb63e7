// Stand-in for the ClipperLib 6 classes that Slice calls (IntPoint, Clipper, ClipperOffset).
// No registry serves ClipperLib 6, so this small replacement hands the work on to the served
// Clipper2 package. Only the members that Slice calls are here; src/ClipperLib/Clipper.cs keeps
// the enums.
using System;
using System.Collections.Generic;
using System.Linq;
using C2 = Clipper2Lib;

namespace ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long X, long Y)
        {
            this.X = X;
            this.Y = Y;
        }

        // The cast truncates toward zero.
        public IntPoint(double x, double y)
        {
            X = (long)x;
            Y = (long)y;
        }
    }

    internal static class Clipper2Map
    {
        // Maps an enum by its name without the lowercase prefix: ctIntersection to Intersection.
        public static T ByName<T>(Enum value)
        {
            return (T)Enum.Parse(typeof(T), value.ToString().TrimStart("abcdefghijklmnopqrstuvwxyz".ToCharArray()));
        }

        public static C2.Paths64 ToPaths64(IEnumerable<List<IntPoint>> paths)
        {
            return new C2.Paths64(paths.Select(path => new C2.Path64(path.Select(p => new C2.Point64(p.X, p.Y)))));
        }

        public static List<List<IntPoint>> FromPaths64(C2.Paths64 paths)
        {
            return paths.Select(path => path.Select(p => new IntPoint(p.X, p.Y)).ToList()).ToList();
        }
    }

    public class Clipper
    {
        private readonly List<List<IntPoint>> subjects = new List<List<IntPoint>>();
        private readonly List<List<IntPoint>> clips = new List<List<IntPoint>>();
        private readonly List<List<IntPoint>> openPaths = new List<List<IntPoint>>();

        public bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            if (!closed)
                openPaths.AddRange(paths);
            else if (polyType == PolyType.ptSubject)
                subjects.AddRange(paths);
            else
                clips.AddRange(paths);
            return true;
        }

        /// <summary>
        /// Clipper2 takes open paths only as subjects, so when open paths were added they are
        /// clipped by all the closed paths, and solution gets the open pieces. Clipper2 has one fill
        /// rule, the subject's.
        /// </summary>
        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType)
        {
            C2.Clipper64 c = new C2.Clipper64();
            C2.Paths64 closedSolution = new C2.Paths64();
            C2.Paths64 openSolution = new C2.Paths64();
            if (openPaths.Count > 0)
            {
                c.AddOpenSubject(Clipper2Map.ToPaths64(openPaths));
                c.AddClip(Clipper2Map.ToPaths64(subjects.Concat(clips)));
            }
            else
            {
                c.AddSubject(Clipper2Map.ToPaths64(subjects));
                c.AddClip(Clipper2Map.ToPaths64(clips));
            }
            bool succeeded = c.Execute(Clipper2Map.ByName<C2.ClipType>(clipType), Clipper2Map.ByName<C2.FillRule>(subjFillType), closedSolution, openSolution);
            solution.Clear();
            solution.AddRange(Clipper2Map.FromPaths64(openPaths.Count > 0 ? openSolution : closedSolution));
            return succeeded;
        }
    }

    public class ClipperOffset
    {
        private readonly C2.ClipperOffset offset;

        public ClipperOffset(double miterLimit, double arcTolerance)
        {
            offset = new C2.ClipperOffset(miterLimit, arcTolerance);
        }

        public void AddPaths(List<List<IntPoint>> paths, JoinType joinType, EndType endType)
        {
            C2.EndType end;
            switch (endType)
            {
                case EndType.etClosedPolygon: end = C2.EndType.Polygon; break;
                case EndType.etClosedLine: end = C2.EndType.Joined; break;
                case EndType.etOpenButt: end = C2.EndType.Butt; break;
                case EndType.etOpenSquare: end = C2.EndType.Square; break;
                default: end = C2.EndType.Round; break;
            }
            offset.AddPaths(Clipper2Map.ToPaths64(paths), Clipper2Map.ByName<C2.JoinType>(joinType), end);
        }

        public void Execute(ref List<List<IntPoint>> solution, double delta)
        {
            C2.Paths64 result = new C2.Paths64();
            offset.Execute(delta, result);
            solution = Clipper2Map.FromPaths64(result);
        }
    }
}
