// Stand-in for the closed engine's CommonAI.RTS: plane vectors, angles and the (straight line)
// path finder.
using System;

namespace CommonAI.RTS
{
    /// <summary>
    /// A point or offset on the ground plane. A class, so it can be null.
    /// </summary>
    public class Vector2
    {
        public float x;
        public float y;

        public Vector2()
        {
        }

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float X
        {
            get { return x; }
            set { x = value; }
        }

        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }

    public static class MathVector
    {
        /// <summary>
        /// The angle in radians of the offset (dx, dy); 0 faces +X.
        /// </summary>
        public static float getDegree(float dx, float dy)
        {
            return (float)Math.Atan2(dy, dx);
        }

        public static float getDistance(float x1, float y1, float x2, float y2)
        {
            float dx = x2 - x1;
            float dy = y2 - y1;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }
}

namespace CommonAI.RTS.Manhattan
{
    public class AstarManhattan
    {
        /// <summary>
        /// One point of a found path; Next is null at the end.
        /// </summary>
        public class MWayPoint
        {
            public float X { get; private set; }
            public float Y { get; private set; }
            public MWayPoint Next { get; internal set; }

            public MWayPoint(float x, float y)
            {
                X = x;
                Y = y;
            }
        }
    }
}

namespace CommonAI.RTS.RVO
{
    // Named by using lines only; the stand-in does no velocity-obstacle steering.
    internal static class RVONamespace
    {
    }
}

namespace CommonAI.RTS.MoveRecord
{
    // Named by a using line only; the stand-in records no moves.
    internal static class MoveRecordNamespace
    {
    }
}
