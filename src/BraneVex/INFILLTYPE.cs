/*
 * Declares INFILLTYPE, five pattern options numbered 0 to 4 by default.
 */
namespace BraneVex
{
    public enum INFILLTYPE { Rectlinear, Line, Wave, Honycomb, Gyroid }
}
