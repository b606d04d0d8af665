/*
 * Geometry helpers for the jumper's 2D walls and the 3D scene: a signed circle-to-segment distance
 * used by the collision code, vector and normal-matrix transforms, and a mapping from a wall
 * position onto the cube surface.
 */
using SharpDX;

namespace Symetra
{
    class Helpers
    {
        public static bool CircleIntersectsTriangle(Vector2 center, float radius,
             Vector2 v1, Vector2 v2, Vector2 v3)
        {
            // True only when the edge test holds for all three edges.
            return
             CircleIntersectsLine(center, radius, v1, v2) &&
             CircleIntersectsLine(center, radius, v2, v3) &&
             CircleIntersectsLine(center, radius, v3, v1);
        }

        public static bool CircleIntersectsLine(Vector2 center,
             float radius, Vector2 v1, Vector2 v2)
        {
            return DistanceBetweenCircleLine(center, radius, v1, v2) <= 0f;
        }

        /// <summary>
        /// Returns the signed gap between the circle and the segment's line along the normal (v.Y,
        /// -v.X), or 100 when the centre projects outside the segment. Example: segment
        /// (1,1)-&gt;(0,1) has normal (0,1); centre (0.5,1.03) with radius 0.05 gives 0.03 - 0.05 =
        /// -0.02.
        /// </summary>
        public static float DistanceBetweenCircleLine(Vector2 center,
             float radius, Vector2 v1, Vector2 v2)
        {
            Vector2 vc = center - v1;
            Vector2 v = v2 - v1;
            Vector2 normv = new Vector2(v.Y, -v.X);
            normv /= normv.Length();
            float dist = Vector2.Dot(vc, normv)  - radius;
            bool isInside = true;
            if (Vector2.Dot(vc, v) < 0)
            {
                isInside = false;
            }
            if (Vector2.Dot(-v, center - v2) < 0)
            {
                isInside = false;
            }
            if (isInside)
            {
                return dist;
            }
            return 100;
            
        }


        public static Vector3 Transform(Vector3 _v, ref Matrix _m)
        {
            Vector4 vec = new Vector4();
            Vector3.Transform(ref _v, ref _m, out vec);
            // The W component is dropped without a perspective divide.
            return new Vector3(vec.X, vec.Y, vec.Z);
        }



        public static Matrix CreateInverseTranspose(ref Matrix _m)
        {
            // Clearing translation before inverting and transposing gives the inverse transpose of
            // the linear part, the form used for normals.
            Matrix mat = _m;
            mat.TranslationVector = new Vector3(0, 0, 0);
            mat.Invert();
            mat.Transpose();
            return mat;
        }
        public static Vector3 jumpertoview(JumpNRun jmpnrun)
        {
            // Places the jumper's wall coordinates on the cube face spanning -1 to 1. On BACK, (x,
            // y) becomes (x, y, 1); on FRONT, X is mirrored at z = -1.
            switch (jmpnrun.jumper.wall.side)
            {
                case Wall.Side.FRONT:
                    return new Vector3(-jmpnrun.jumper.position.X, jmpnrun.jumper.position.Y, -1);
                case Wall.Side.RIGHT:
                    return new Vector3(1, jmpnrun.jumper.position.Y, -jmpnrun.jumper.position.X);
                case Wall.Side.BACK:
                    return new Vector3(jmpnrun.jumper.position.X, jmpnrun.jumper.position.Y, 1);
                case Wall.Side.LEFT:
                    return new Vector3(-1, jmpnrun.jumper.position.Y, jmpnrun.jumper.position.X);
                case Wall.Side.UP:
                    return new Vector3(jmpnrun.jumper.position.X, 1, jmpnrun.jumper.position.Y);
                case Wall.Side.DOWN:
                    return new Vector3(jmpnrun.jumper.position.Y, -1, jmpnrun.jumper.position.X);
            }
            return new Vector3();
        }
    }
}
