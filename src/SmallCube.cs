/*
 * Represents an axis-aligned cube by the corner at position and the edge length scale; middlePoint
 * converts to and from the centre.
 */
using System;

using SharpDX;
using SharpDX.Toolkit.Graphics;

namespace Symetra
{
    class SmallCube
    {
        public Vector3 position;
        public float scale;

        /// <summary>
        /// The centre of the cube spanned by getCorners, half a scale from the corner on every
        /// axis; with position (0,0,0) and scale 2 it is (1,1,1).
        /// </summary>
        public Vector3 middlePoint
        {
            get
            {
                return this.position + this.scale / 2 * Vector3.One;
            }
            set
            {
                // Setting the centre moves position and leaves scale unchanged, so set scale first
                // when changing both.
                this.position = value - this.scale / 2 * Vector3.One;
            }
        }

        public SmallCube(Vector3 position, float scale)
        {
            this.position = position;
            this.scale = scale;
        }

        public Exception wow()
        {
            return new Exception("wow");
        }

        public Vector3[] getCorners()
        {
            // Corners 0-3 walk around the face at position.Z, and corners 4-7 repeat them at Z +
            // scale. With position (0,0,0) and scale 2, corner 6 is (2,2,2).
            Vector3[] vectors = new Vector3[8];
            vectors[0] = position;
            vectors[1] = position + new Vector3(1, 0, 0) * scale;
            vectors[2] = position + new Vector3(1, 1, 0) * scale;
            vectors[3] = position + new Vector3(0, 1, 0) * scale;
            vectors[4] = position + new Vector3(0, 0, 1) * scale;
            vectors[5] = position + new Vector3(1, 0, 1) * scale;
            vectors[6] = position + new Vector3(1, 1, 1) * scale;
            vectors[7] = position + new Vector3(0, 1, 1) * scale;
            return vectors;
        }
    }
}
