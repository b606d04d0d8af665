/*
 * Holds the jumper dot's state on one wall, in coordinates from -1 to 1, and steps it each frame.
 * update clamps the dot vertically, applies arrow-key movement and a jump impulse, then lets it
 * fall under gravity. Collision code pushes the dot out of edges through moveOutOfIntersection,
 * which also blocks sideways movement for the next update. switchWalls wraps X across the four
 * side walls, and the explicit conversion yields one hexagon outline of the dot, or two when it
 * overlaps a wall seam.
 */
using System;
using System.Collections.Generic;

using SharpDX;
using SharpDX.Toolkit.Graphics;
using SharpDX.Toolkit.Input;

namespace Symetra
{
    class Laserpointer
    {
        public Wall wall;
        public Vector2 position;
        public bool isOnGround;
        public bool isSliding;
        private Vector2 slideDirection;
        public float velocityY;
        private bool canMove;
        /// <summary>
        /// The dot's radius in wall units, read by the collision thresholds and the seam test.
        /// </summary>
        public float radius = 0.05f;
        private float gravity = -0.003f;
        public Laserpointer(Vector2 position, Wall wall)
        {
            this.position = position;
            this.wall = wall;
        }

        public void SetSlidingVector(Vector2 direction2D)
        {
            
        }
        /// <summary>
        /// Pushes the dot out along the edge normal by the overlap plus a margin and blocks side
        /// movement for this frame; callers pass the overlap as a negative distance.
        /// </summary>
        public void moveOutOfIntersection(Vector2 normal, float distance)
        {
            normal.Normalize();
            // The 0.06 margin exceeds the radius. An overlap of 0.02 moves the dot 0.08, leaving
            // it 0.06 clear and outside the contact band next frame.
            this.position += normal * (0.06f - distance);
            canMove = false;

        }

        public void updateWall(Dictionary<Wall.Side,Wall> walls)
        {
            this.switchWalls(walls);
        }

        public void update(KeyboardState keyboardstate)
        {
            // Clamps the centre so the whole dot stays within -1 to 1; reaching the floor also
            // counts as ground.
            if (this.position.Y - radius <= -1)
            {
                this.position.Y = radius - 1;
                isOnGround = true;
            }
            else if (this.position.Y + radius > 1)
            {
                this.position.Y = 1 - radius;
            }
            // canMove is cleared by a push-out in the previous collision pass and set again at the
            // end of this update, so sideways keys skip one frame after a push.
            if (keyboardstate.IsKeyDown(Keys.Left) && canMove)
            {
                this.position.X -= 0.015f;
            }
            if (keyboardstate.IsKeyDown(Keys.Right) && canMove)
            {
                this.position.X += 0.015f;
            }

            // A jump needs ground and no upward speed. An impulse of 0.045 against gravity of
            // 0.003 rises for 14 frames, 0.315 in total.
            if(keyboardstate.IsKeyDown(Keys.Up) && isOnGround && velocityY <= 0)
            {
                this.velocityY += 0.045f;
                isOnGround = false;
            }
            this.fall();
            canMove = true;
        }

        public void fall()
        {
            this.velocityY += gravity;
            // Only downward speed is zeroed on ground, so resting contact does not sink the dot
            // each frame.
            if(isOnGround && velocityY < 0)
            {
                velocityY = 0;
            }
            this.position.Y += velocityY;
        }

        public void slide()
        {

        }

        public void switchWalls(Dictionary<Wall.Side,Wall> walls)
        {
            // Crossing X = 1 moves the dot to the right-hand wall and shifts X by 2, so 1.01
            // becomes -0.99 and the motion continues across the seam.
            if(this.position.X > 1)
            {
                this.moveToRightWall(walls);
                this.position.X -= 2;
            }
            if (this.position.X < -1)
            {
                this.moveToLeftWall(walls);
                this.position.X += 2;
            }


        }

        public void moveToLeftWall(Dictionary<Wall.Side, Wall> walls)
        {
            // Cycles BACK, LEFT, FRONT, RIGHT, matching Wall.leftSide; on UP or DOWN the wall is
            // kept.
            if(this.wall.side == Wall.Side.BACK)
            {
                wall = walls[Wall.Side.LEFT];
            }
            else if(this.wall.side == Wall.Side.LEFT)
            {
                wall = walls[Wall.Side.FRONT];
            }
            else if(this.wall.side == Wall.Side.FRONT)
            {
                wall = walls[Wall.Side.RIGHT];
            }
            else if(this.wall.side == Wall.Side.RIGHT)
            {
                wall = walls[Wall.Side.BACK];
            }
        }

        public void moveToRightWall(Dictionary<Wall.Side, Wall> walls)
        {
            // Reverse cycle, matching Wall.rightSide; on UP or DOWN the wall is kept.
            if (this.wall.side == Wall.Side.BACK)
            {
                wall = walls[Wall.Side.RIGHT];
            }
            else if (this.wall.side == Wall.Side.LEFT)
            {
                wall = walls[Wall.Side.BACK];
            }
            else if (this.wall.side == Wall.Side.FRONT)
            {
                wall = walls[Wall.Side.LEFT];
            }
            else if (this.wall.side == Wall.Side.RIGHT)
            {
                wall = walls[Wall.Side.FRONT];
            }
        }

        public static explicit operator World.ShadowHexagon[] (Laserpointer pointer)
        {
            // sqrt(0.75) is about 0.866. The vertices run counterclockwise from the top, scaled by
            // the dot's radius.
            float halfSqrt3 = (float)System.Math.Sqrt(0.75);
            float shortSide = 1 - (halfSqrt3 / 2);
            float radius = pointer.radius;
            int number;
            if (pointer.position.X + pointer.radius > 1 || pointer.position.X - pointer.radius < -1) { number = 2; }
            else { number = 1; }

            World.ShadowHexagon[] hexagons = new World.ShadowHexagon[number];
            hexagons[0] = new World.ShadowHexagon(
                new Vector2(0, 1) * radius + pointer.position,
                new Vector2(-halfSqrt3, shortSide) * radius + pointer.position,
                new Vector2(-halfSqrt3, -shortSide) * radius + pointer.position,
                new Vector2(0, -1) * radius + pointer.position,
                new Vector2(halfSqrt3, -shortSide) * radius + pointer.position,
                new Vector2(halfSqrt3, shortSide) * radius + pointer.position, 
                pointer.wall.side);
            if(number == 2)
            {
                Wall.Side nextwall;
                Vector2 offset = new Vector2(0, 0);
                // Past X = 1, the copy goes on the right-hand wall shifted by -2. For example, X
                // 0.97 with radius 0.05 centres the copy at -1.03, so its overlapping part lies
                // inside -1.
                if(pointer.position.X + pointer.radius > 1)
                {
                    nextwall = Wall.rightSide(pointer.wall.side);
                    offset.X = -2;
                }
                else
                {
                    nextwall = Wall.leftSide(pointer.wall.side);
                    offset.X = 2;
                }
                hexagons[1] = new World.ShadowHexagon(
                new Vector2(0, 1) * radius + pointer.position + offset,
                new Vector2(-halfSqrt3, shortSide) * radius + pointer.position + offset,
                new Vector2(-halfSqrt3, -shortSide) * radius + pointer.position + offset,
                new Vector2(0, -1) * radius + pointer.position + offset,
                new Vector2(halfSqrt3, -shortSide) * radius + pointer.position + offset,
                new Vector2(halfSqrt3, shortSide) * radius + pointer.position + offset,
                nextwall);
            }
            return hexagons;
        }
    }
}
