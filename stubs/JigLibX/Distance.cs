// Stand-in for JigLibX.Geometry Segment and Distance (the JigLibX physics library): a segment and the squared distance from a point to it.
using Microsoft.Xna.Framework;

namespace JigLibX.Geometry
{
    /// <summary>
    /// The points Origin + t * Delta for t from 0 to 1.
    /// </summary>
    public struct Segment
    {
        public Vector3 Origin;
        public Vector3 Delta;

        public Segment(Vector3 origin, Vector3 delta)
        {
            Origin = origin;
            Delta = delta;
        }
    }

    public static class Distance
    {
        /// <summary>
        /// Squared distance from pt to the nearest point of seg; t is that point's place along seg (0 to 1).
        /// </summary>
        public static float PointSegmentDistanceSq(out float t, Vector3 pt, Segment seg)
        {
            Vector3 diff = pt - seg.Origin;
            t = Vector3.Dot(diff, seg.Delta) / seg.Delta.LengthSquared();
            t = MathHelper.Clamp(t, 0, 1);
            return (diff - t * seg.Delta).LengthSquared();
        }
    }
}
