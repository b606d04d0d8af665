/*
 * Checks the building blocks the gameplay tests depend on, each on hand-made input. These are: how
 * a shadow orders and pads its corners; the signed circle-to-edge distance; how each side wall
 * maps 2D points into the room; how walls link to their left and right neighbours; when the dot is
 * drawn on two walls; and how the light is clamped.
 */
using System;
using System.Collections.Generic;
using SharpDX;
using SharpDX.Toolkit.Input;
using Xunit;

namespace Symetra.Tests
{
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Only the four side walls; the floor and ceiling are not part of this ring.
        /// </summary>
        private static readonly Wall.Side[] sideWalls = { Wall.Side.FRONT, Wall.Side.RIGHT, Wall.Side.BACK, Wall.Side.LEFT };

        [Fact]
        public void AFourPointShadowWalksRoundItsRectangleAndPadsToSixCorners()
        {
            var shadow = new Shadow(new List<Vector2>
            {
                new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0)
            }, Wall.Side.BACK);
            // Given in scrambled order, the four points come back going round the rectangle,
            // starting at (0, 1).
            Assert.Equal(new[] { new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1) },
                shadow.cornerPositions);

            var hexagon = (World.ShadowHexagon)shadow;
            // Converting to a six-point hexagon repeats the last corner, so (1, 1) appears three
            // times.
            Assert.Equal(new[] { new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1),
                new Vector2(1, 1), new Vector2(1, 1) }, hexagon.points);
        }

        [Fact]
        public void TheDistanceToAnEdgeIsNegativeOnOverlapAndFarBeyondItsEnds()
        {
            // A top edge, walked from right to left, so its outside is up.
            var right = new Vector2(1, 0);
            var left = new Vector2(-1, 0);
            // The centre is 0.03 above the edge and the radius is 0.05, so the distance is 0.03 -
            // 0.05 = -0.02, which means they overlap.
            Assert.Equal(-0.02f, Helpers.DistanceBetweenCircleLine(new Vector2(0, 0.03f), 0.05f, right, left), 4);
            // At 0.2 above the edge, the same circle is 0.2 - 0.05 = 0.15 clear of it.
            Assert.Equal(0.15f, Helpers.DistanceBetweenCircleLine(new Vector2(0, 0.2f), 0.05f, right, left), 4);
            // A centre beyond either end of the edge gives the fixed value 100, far larger than
            // any real distance in the room.
            Assert.Equal(100f, Helpers.DistanceBetweenCircleLine(new Vector2(1.1f, 0.03f), 0.05f, right, left));
            Assert.Equal(100f, Helpers.DistanceBetweenCircleLine(new Vector2(-1.1f, 0.03f), 0.05f, right, left));
        }

        [Fact]
        public void AShadowHexagonMapsEachSideWallIntoTheRoomAndNeedsSixPoints()
        {
            var corner = new Vector2(0.3f, 0.2f);
            // The wall's X becomes X on the back wall, -X on the front wall, -Z on the right wall
            // and Z on the left wall. The wall itself sits at depth 0.98 on the matching axis.
            var expected = new Dictionary<Wall.Side, Vector3>
            {
                { Wall.Side.BACK, new Vector3(0.3f, 0.2f, 0.98f) },
                { Wall.Side.FRONT, new Vector3(-0.3f, 0.2f, -0.98f) },
                { Wall.Side.RIGHT, new Vector3(0.98f, 0.2f, -0.3f) },
                { Wall.Side.LEFT, new Vector3(-0.98f, 0.2f, 0.3f) },
            };
            foreach (var side in expected)
            {
                var hexagon = new World.ShadowHexagon(new[] { corner, corner, corner, corner, corner, corner }, side.Key);
                Assert.True(Vector3.Distance(side.Value, hexagon.getVec3(0)) < 1e-6f, side.Key.ToString());
            }
            // Five points are not accepted; a hexagon needs exactly six.
            Assert.ThrowsAny<Exception>(() => new World.ShadowHexagon(new Vector2[5], Wall.Side.BACK));
        }

        [Fact]
        public void LeftAndRightSidesRingTheSideWallsAsTheDotWalksThem()
        {
            Assert.Equal(Wall.Side.RIGHT, Wall.leftSide(Wall.Side.FRONT));
            Assert.Equal(Wall.Side.LEFT, Wall.rightSide(Wall.Side.FRONT));
            // The goal and the empty cube list only matter for building the room; the test uses
            // only its side walls.
            var walls = new OuterCube(new List<SmallCube>(), Vector2.Zero, Wall.Side.BACK).sideWalls;
            foreach (Wall.Side side in sideWalls)
            {
                var pointer = new Laserpointer(Vector2.Zero, walls[side]);
                pointer.moveToLeftWall(walls);
                Assert.Equal(Wall.leftSide(side), pointer.wall.side);
                pointer.wall = walls[side];
                pointer.moveToRightWall(walls);
                Assert.Equal(Wall.rightSide(side), pointer.wall.side);
            }
        }

        [Fact]
        public void NearASideEdgeTheDotIsAlsoDrawnOnTheNextWall()
        {
            var walls = new OuterCube(new List<SmallCube>(), Vector2.Zero, Wall.Side.BACK).sideWalls;
            var pointer = new Laserpointer(Vector2.Zero, walls[Wall.Side.BACK]);
            Assert.Single((World.ShadowHexagon[])pointer);

            pointer.position = new Vector2(0.97f, 0);
            var drawn = (World.ShadowHexagon[])pointer;
            // At X 0.97 the dot is close to the right edge, so a second hexagon is drawn on the
            // right wall.
            Assert.Equal(2, drawn.Length);
            Assert.Equal(Wall.Side.RIGHT, drawn[1].side);
            // That copy is shifted by -2 in X, so a point at 0.97 lands at -1.03, just past the
            // far edge of the next wall.
            Assert.Equal(drawn[0].points[0] - new Vector2(2, 0), drawn[1].points[0]);

            pointer.position = new Vector2(-0.97f, 0);
            drawn = (World.ShadowHexagon[])pointer;
            Assert.Equal(Wall.Side.LEFT, drawn[1].side);
            Assert.Equal(drawn[0].points[0] + new Vector2(2, 0), drawn[1].points[0]);
        }

        [Fact]
        public void TheLightIsClampedToTheRoomAndPulledAwayFromACube()
        {
            // No keys are pressed and there are no cubes, so only clamping acts: 1.5 becomes 1 and
            // -2 becomes -1, while 0.3 stays.
            var light = new Light(new Vector3(1.5f, -2, 0.3f));
            light.update(new KeyboardState(), new List<SmallCube>());
            Assert.Equal(new Vector3(1, -1, 0.3f), light.position);

            light = new Light(new Vector3(0.5f, 0.5f, 0.5f));
            light.update(new KeyboardState(), new List<SmallCube> { new SmallCube(new Vector3(0.51f, 0.5f, 0.5f), 0.1f) });
            // The light starts 0.01 from the centre of a cube of size 0.1 and ends within 1e-4 of
            // (0.005, 0.005, 0.005).
            Assert.True(Vector3.Distance(new Vector3(0.005f), light.position) < 1e-4f);
        }
    }
}
