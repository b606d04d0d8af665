/*
 * Moves a point light from the keyboard, relative to the camera's horizontal facing, and keeps it
 * inside the cube from -1 to 1 on every axis. Before moving, the light is pulled toward the origin
 * by each cube close to it.
 */
using System;
using System.Collections.Generic;

using SharpDX;
using SharpDX.Toolkit.Graphics;
using SharpDX.Toolkit.Input;
namespace Symetra
{
    class Light
    {
        public Vector3 position { get; private set; }
        public Light(Vector3 position)
        {
            this.position = position;
        }

        public void update(KeyboardState keyboardstate, List<SmallCube> cubes)
        {
            foreach (SmallCube cube in cubes)
            {
                double distance = Vector3.Distance(this.position, cube.position);
                // A cube counts as close when its position is within scale^1.5; scale 4 gives a
                // distance of 8.
                if (distance <= System.Math.Sqrt(System.Math.Pow(cube.scale, 3)))
                {
                    // Subtracting 0.99 of the position leaves one hundredth of it, so (1,0,0)
                    // becomes (0.01,0,0).
                    position = Vector3.Subtract(position, Vector3.Multiply(position, 0.99f));
                }
            }

            // This is the direction from the camera toward the origin, flattened to the XZ plane,
            // normalised, and mirrored on X. The side vector is its cross product with up.
            Vector3 cameraDirection = -World.cameraPositionGetter;
            cameraDirection.Y = 0;
            cameraDirection /= cameraDirection.Length();
            cameraDirection *= new Vector3(-1, 1, 1);
            Vector3 cameraSide = Vector3.Cross(cameraDirection, new Vector3(0, 1, 0));
            float step = 0.010f;
            // The else-if chain applies only one key per frame, in the order D, A, W, S, Q, E,
            // each moving the light by 0.01.
            if (keyboardstate.IsKeyDown(Keys.D))
            {
                position -= cameraSide * step;
            }
            else if (keyboardstate.IsKeyDown(Keys.A))
            {
                position += cameraSide * step;
            }
            else if (keyboardstate.IsKeyDown(Keys.W))
            {
                position += cameraDirection * step;


            }
            else if (keyboardstate.IsKeyDown(Keys.S))
            {
                position -= cameraDirection * step;
            }

            else if (keyboardstate.IsKeyDown(Keys.Q) && position.Y >= -1)
            {
                position -= new Vector3(0, 1, 0) * step;
            }
            else if (keyboardstate.IsKeyDown(Keys.E) && position.Y <= 1)
            {
                position += new Vector3(0, 1, 0) * step;
            }


            // The tests read the pre-clamp copy, and each clamp rebuilds position from the other
            // components.
            Vector3 checkpos = position;

            if (checkpos.X < -1)
            {
                position = new Vector3(-1, position.Y, position.Z);
            }
            if (checkpos.X > 1)
            {
                position = new Vector3(1, position.Y, position.Z);
            }
            if (checkpos.Y < -1)
            {

                position = new Vector3(position.X, -1, position.Z);
            }
            if (checkpos.Y > 1)
            {

                position = new Vector3(position.X, 1, position.Z);
            }
            if (checkpos.Z < -1)
            {

                position = new Vector3(position.X, position.Y, -1);
            }
            if (checkpos.Z > 1)
            {

                position = new Vector3(position.X, position.Y, 1);
            }
        }
    }
}
