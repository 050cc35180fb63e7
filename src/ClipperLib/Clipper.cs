/*
 * Declares the enums for clip operations, subject or clip polygon roles, fill rules, offset join
 * and end styles, and edge bookkeeping.
 */
namespace ClipperLib
{
    internal enum Direction { dRightToLeft, dLeftToRight };

    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor };
    public enum PolyType { ptSubject, ptClip };
    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative };

    public enum JoinType { jtSquare, jtRound, jtMiter };
    public enum EndType { etClosedPolygon, etClosedLine, etOpenButt, etOpenSquare, etOpenRound };

    internal enum EdgeSide { esLeft, esRight };
}
