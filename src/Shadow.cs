/*
 * Stores a shadow outline on one wall as 2D corners plus the wall side. At construction it
 * reorders the corners into the loop the edge collision in JumpNRun expects, with top edges
 * running right to left. Four points are sorted in place in the caller's list; eight points are
 * split into lower and upper sets and rebuilt into a new list. The explicit conversion pads the
 * outline to the six corners a World.ShadowHexagon takes.
 */
using System;
using System.Collections.Generic;

using SharpDX;
using SharpDX.Toolkit.Graphics;

namespace Symetra
{
    class Shadow
    {
        public List<Vector2> cornerPositions;
        public Wall.Side side;

        public Shadow(List<Vector2> relativePositions, Wall.Side side)
        {
            this.cornerPositions = relativePositions;
            this.side = side;
            optimizeCornerPositions();
        }

        private void optimizeCornerPositions()
        {
            // After sorting by X then Y, even indices go to pointsA and odd indices to pointsB, so
            // for pairs sharing an X the lower point lands in pointsA.
            if (this.cornerPositions.Count == 8)
            {
                this.cornerPositions.Sort(new VectorComparer());
                List<Vector2> pointsA = new List<Vector2>();
                List<Vector2> pointsB = new List<Vector2>();
                for (int i = 0; i < 4; i++)
                {
                    pointsA.Add(this.cornerPositions[2 * i]);
                    pointsB.Add(this.cornerPositions[2 * i + 1]);
                }

                // When the middle two points of pointsA share a Y, each set drops its middle pair
                // if its first point passes the Y test. The result lists pointsB from the end
                // backwards, then pointsA from the start.
                if(pointsA[1].Y == pointsA[2].Y)
                {

                    if (pointsA[0].Y <= pointsA[1].Y)
                    {
                        pointsA.RemoveAt(1);
                        pointsA.RemoveAt(1);
                    }

                    if(pointsB[0].Y >= pointsB[1].Y)
                    {
                        pointsB.RemoveAt(1);
                        pointsB.RemoveAt(1);
                    }
                    cornerPositions = new List<Vector2>();

                    while (pointsB.Count > 0)
                    {
                        cornerPositions.Add(pointsB[pointsB.Count - 1]);
                        pointsB.RemoveAt(pointsB.Count - 1);
                    }
                    while (pointsA.Count > 0)
                    {
                        cornerPositions.Add(pointsA[0]);
                        pointsA.RemoveAt(0);
                    }
                }
                    
                else
                {
                    this.sortCornerPoints_Dissorted(pointsA, pointsB);
                }

            }
            // This is not an else, so an eight-point input trimmed to four corners is sorted again
            // here.
            if(this.cornerPositions.Count == 4)
            {
                this.cornerPositions.Sort(new VectorComparer());
                // Swapping the first two after sorting makes the loop counterclockwise. For
                // example, (0,0),(0,1),(1,0),(1,1) becomes (0,1),(0,0),(1,0),(1,1), so the top
                // edge (1,1)->(0,1) points left.
                Vector2 temp = this.cornerPositions[0];
                Vector2 temp2 = this.cornerPositions[1];
                this.cornerPositions[0] = temp2;
                this.cornerPositions[1] = temp;
            }
        }

        /// <summary>
        /// In each set, drops the first point that lies on the same side of both edges formed by
        /// the other three: the left side for lower corners, the right side for upper ones. Every
        /// other tried point is reinserted at its index. Only the first three points of each set
        /// are used, upper in falling index order and then lower in rising order.
        /// </summary>
        private void sortCornerPoints_Dissorted(List<Vector2> lowerCorners, List<Vector2> upperCorners)
        {
            for (int i = 0; i < 4; i++)
            {
                Vector2 temp = lowerCorners[i];
                lowerCorners.Remove(temp);
                Vector2 edge1 = lowerCorners[1]-lowerCorners[0];
                Vector2 edge2 = lowerCorners[2]-lowerCorners[1];
                if(Vector2.Dot(new Vector2(-edge1.Y,edge1.X),temp-lowerCorners[0]) > 0 && Vector2.Dot(new Vector2(-edge2.Y,edge2.X),temp-lowerCorners[1]) > 0)
                {
                    break;
                }
                lowerCorners.Insert(i, temp);
            }
            

            for (int i = 0; i < 4; i++)
            {
                Vector2 temp = upperCorners[i];
                upperCorners.Remove(temp);
                Vector2 edge1 = upperCorners[1]-upperCorners[0];
                Vector2 edge2 = upperCorners[2]-upperCorners[1];
                if(Vector2.Dot(new Vector2(-edge1.Y,edge1.X),temp-upperCorners[0]) < 0 && Vector2.Dot(new Vector2(-edge2.Y,edge2.X),temp-upperCorners[1]) < 0)
                {
                    break;
                }
                upperCorners.Insert(i, temp);
            }
            this.cornerPositions = new List<Vector2>();
            this.cornerPositions.Add(upperCorners[2]);
            this.cornerPositions.Add(upperCorners[1]);
            this.cornerPositions.Add(upperCorners[0]);
            this.cornerPositions.Add(lowerCorners[0]);
            this.cornerPositions.Add(lowerCorners[1]);
            this.cornerPositions.Add(lowerCorners[2]);
        }

        public static explicit operator World.ShadowHexagon(Shadow shadow)
        {
            // Copies the corners and repeats the last one in the remaining slots, so four corners
            // give c0, c1, c2, c3, c3, c3.
            Vector2[] corners = new Vector2[6];
            
            for (int i = 0; i < shadow.cornerPositions.Count; i++)
            {
                corners[i] = shadow.cornerPositions[i];
            }
            for(int i = shadow.cornerPositions.Count - 1; i < 6; i++)
            {
                corners[i] = shadow.cornerPositions[shadow.cornerPositions.Count - 1];
            }
            return new World.ShadowHexagon(corners,shadow.side);
        }

        private class VectorComparer : Comparer<Vector2>
        {
            /// <summary>
            /// Sorts ascending by X, then by Y for equal X.
            /// </summary>
            public override int Compare(Vector2 v1, Vector2 v2)
            {
                if (v1.X < v2.X)
                {
                    return -1;
                }
                else if (v1.X > v2.X)
                {
                    return 1;
                }
                else
                {
                    if (v1.Y < v2.Y)
                    {
                        return -1;
                    }
                    else if (v1.Y > v2.Y)
                    {
                        return 1;
                    }
                    return 0;
                }
            }
        }
        private class VectorComparerY : Comparer<Vector2>
        {
            /// <summary>
            /// Sorts ascending by Y only; equal Y values compare as equal.
            /// </summary>
            public override int Compare(Vector2 v1, Vector2 v2)
            {
                if (v1.Y < v2.Y)
                {
                    return -1;
                }
                else if (v1.Y > v2.Y)
                {
                    return 1;
                }

                return 0;
            }
        }

    }
}
