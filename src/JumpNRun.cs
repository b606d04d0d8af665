/*
 * Runs the 2D platform game on the cube walls with one Laserpointer jumper, which starts at the
 * origin of the BACK wall. Each update first moves the jumper to a neighbouring wall if it left
 * the -1..1 range, then applies keys and gravity, then collides it with the shadows on its current
 * wall. The collision pass clears isOnGround and sets it again only on contact with an edge
 * running right to left; the next frame's jump and fall logic read that flag. The fixed-count
 * handlers work the same way, but only on a thin contact band.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SharpDX;

using SharpDX.Toolkit.Input;

namespace Symetra
{
    class JumpNRun
    {
        public Laserpointer jumper;
        private Dictionary<Wall.Side,Wall> walls;
        public JumpNRun(Dictionary<Wall.Side,Wall> walls)
        {
            this.walls = walls;
            // The dictionary must contain a BACK entry, or the indexer throws.
            this.jumper = new Laserpointer(Vector2.Zero, walls[Wall.Side.BACK]);
        }

        public void update(KeyboardState keystate)
        {
            // Wall switching uses the previous frame's position, so a crossing takes effect one
            // update after it happens.
            this.jumper.updateWall(walls);
            jumper.update(keystate);
            CollideLaserWithShadows(this.jumper.wall.getShadows());
        }

        public void CollideLaserWithShadows(List<Shadow> shadows)
        {
            jumper.isOnGround = false;
            foreach (Shadow shadow in shadows)
            {
                Vector2 vector = Vector2.One;
                Vector2 start = Vector2.One;
                Vector2 end = Vector2.One;
                for (int i = 0; i < shadow.cornerPositions.Count; i++)
                {
                    start = shadow.cornerPositions[i];
                    end = shadow.cornerPositions[(i + 1) %(shadow.cornerPositions.Count)];
                    vector = end - start;
                    float distance = Helpers.DistanceBetweenCircleLine(jumper.position, jumper.radius, start, end);
                    // Accepts edges the circle touches (up to 0.001 clearance) or overlaps by less
                    // than its diameter; the 100 returned outside a segment fails this test.
                    if (distance <= 0.001 && distance > -jumper.radius * 2)
                    {
                        // In the corner order Shadow builds, an edge with negative X direction is
                        // a top edge, so contact with it grounds the jumper.
                        if(vector.X < 0)
                        {
                            jumper.isOnGround = true;
                            jumper.isSliding = false;
                        }
                        
                        // Overlaps of 0.01 or less count as resting contact and are not pushed.
                        // The break ends only this shadow's edge loop, so other shadows are still
                        // checked.
                        if(distance >= -0.01)
                        {
                            break;
                        }
                        // (vector.Y, -vector.X) points outward for these edges. An overlap of
                        // -0.02 moves the dot 0.08 outward.
                        jumper.moveOutOfIntersection(new Vector2(vector.Y, -vector.X), distance);
                        break;
                    }
                }
            }
        }
        public void HandleBoxCollision(Shadow shadow)
        {
            Vector2 vector = Vector2.One;
            Vector2 start = Vector2.One;
            Vector2 end = Vector2.One;
            // Indexes four corners. The 0.01 band ignores deeper overlaps, and the first matching
            // edge ends the check.
            for (int i = 0; i < 4; i++)
            {
                start = shadow.cornerPositions[i];
                end = shadow.cornerPositions[(i + 1) % 4];
                vector = end - start;
                float distance = Helpers.DistanceBetweenCircleLine(jumper.position, jumper.radius, start, end);
                if (distance <= 0 && distance > -0.01f)
                {
                    if (vector.X < 0)
                    {
                        jumper.isOnGround = true;
                        jumper.isSliding = false;
                    }
                    jumper.moveOutOfIntersection(new Vector2(vector.Y, -vector.X), distance);
                    return;
                }
            }
        }

        public void HandlePentagonCollision(Shadow shadow)
        {
            Vector2 vector = Vector2.One;
            Vector2 start = Vector2.One;
            Vector2 end = Vector2.One;
            // Same as the box case, over five corners.
            for (int i = 0; i < 5; i++)
            {
                start = shadow.cornerPositions[i];
                end = shadow.cornerPositions[(i + 1) % 5];
                vector = end - start;
                float distance = Helpers.DistanceBetweenCircleLine(jumper.position, jumper.radius, start, end);
                if (distance <= 0 && distance > -0.01f)
                {
                    if (vector.X < 0)
                    {
                        jumper.isOnGround = true;
                        jumper.isSliding = false;
                    }
                    jumper.moveOutOfIntersection(new Vector2(vector.Y, -vector.X), distance);
                    return;
                }
            }
        }

        public void HandleHexagonCollision(Shadow shadow)
        {
            Vector2 vector = Vector2.One;
            Vector2 start = Vector2.One;
            Vector2 end = Vector2.One;
            // Same as the box case, over six corners.
            for (int i = 0; i < 6; i++)
            {
                start = shadow.cornerPositions[i];
                end = shadow.cornerPositions[(i + 1) % 6];
                vector = end - start;
                float distance = Helpers.DistanceBetweenCircleLine(jumper.position, jumper.radius, start, end);
                if (distance <= 0 && distance > -0.01f)
                {
                    if (vector.X < 0)
                    {
                        jumper.isOnGround = true;
                        jumper.isSliding = false;
                    }
                    jumper.moveOutOfIntersection(new Vector2(vector.Y, -vector.X), distance);
                    return;
                }
            }
        }
    }
}
