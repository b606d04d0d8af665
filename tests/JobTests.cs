/*
 * Runs the game without a window. NewRoom builds a room from the given cubes and goal, together
 * with a JumpNRun on its side walls. Play steps both once per frame with one fixed set of held
 * keys, and the tests then check the dot's position, its wall, its shadows or the room's win flag.
 * Every NewRoom call replaces both fields, so a test must build its room before it plays. The menu
 * and light tests construct their own objects instead.
 */
using System;
using System.Collections.Generic;
using SharpDX;
using SharpDX.Toolkit.Input;
using Xunit;

namespace Symetra.Tests
{
    /// <summary>
    /// One test for each thing the game does, through the room and the dot joined as World joins them.
    /// </summary>
    public class JobTests
    {
        private OuterCube room;
        private JumpNRun game;

        private void NewRoom(Vector2 goal, Wall.Side goalSide, params SmallCube[] cubes)
        {
            // The list is a copy of the cubes passed in, so each test gets its own room.
            room = new OuterCube(new List<SmallCube>(cubes), goal, goalSide);
            game = new JumpNRun(room.sideWalls);
        }

        /// <summary>
        /// Frames as World.Update runs them: the room first, then the dot, with the same keys.
        /// </summary>
        private void Play(int frames, params Keys[] keys)
        {
            // The same keys are held for every frame of the call, and an empty key list means
            // nothing is pressed.
            var keyboardState = new KeyboardState(keys);
            for (int i = 0; i < frames; i++)
            {
                // The mouse argument is passed as null in every frame.
                room.update(keyboardState, null, game.jumper);
                game.update(keyboardState);
            }
        }

        [Fact]
        public void EnterHidesTheMenuAndSpaceShowsItAgain()
        {
            var menu = new Menu();
            menu.update(new KeyboardState(Keys.Space), null);
            Assert.True(menu.menu);
            menu.update(new KeyboardState(Keys.Enter), null);
            Assert.False(menu.menu);
            menu.update(new KeyboardState(Keys.Enter), null);
            Assert.False(menu.menu);
            menu.update(new KeyboardState(Keys.Space), null);
            Assert.True(menu.menu);
        }

        [Fact]
        public void TheDotFallsToTheFloorWalksJumpsAndStaysUnderTheCeiling()
        {
            NewRoom(new Vector2(0.9f, 0.9f), Wall.Side.FRONT);
            // Sixty frames with no keys are enough for the dot to come to rest on the floor.
            Play(60);
            Assert.Equal(-0.95f, game.jumper.position.Y, 2);
            Play(10, Keys.Left);
            // From X 0, ten Left frames reach -0.15, which is 0.015 per frame; ten Right frames
            // then bring it back to 0.
            Assert.Equal(-0.15f, game.jumper.position.X, 3);
            Play(10, Keys.Right);
            Assert.Equal(0f, game.jumper.position.X, 3);
            Play(10, Keys.Up);
            // After ten frames of holding Up, the dot must be more than 0.15 above its resting
            // height.
            Assert.True(game.jumper.position.Y > -0.8f);
            Play(60);
            Assert.Equal(-0.95f, game.jumper.position.Y, 2);

            // Starting above 1, the dot must be back below 1 after a single frame.
            game.jumper.position.Y = 1.2f;
            Play(1);
            Assert.True(game.jumper.position.Y < 1f);
        }

        [Fact]
        public void WalkingPastASideEdgeCarriesTheDotOntoTheNextWall()
        {
            NewRoom(new Vector2(0.9f, 0.9f), Wall.Side.FRONT);
            game.jumper.position = new Vector2(0.98f, -0.95f);
            Play(4, Keys.Right);
            Assert.Equal(Wall.Side.RIGHT, game.jumper.wall.side);
            // Crossing the right edge, the dot reappears near the opposite edge of the next wall,
            // at X -0.975.
            Assert.Equal(-0.975f, game.jumper.position.X, 3);
            Play(3, Keys.Left);
            // Crossing back over the left edge of the right wall, the dot is expected on the back
            // wall.
            Assert.Equal(Wall.Side.BACK, game.jumper.wall.side);
        }

        [Fact]
        public void TheLightMovesRelativeToTheCamera()
        {
            // The second argument lets Activator use World's non-public constructor.
            var world = (World)Activator.CreateInstance(typeof(World), true);
            var light = new Light(Vector3.Zero);
            var noCubes = new List<SmallCube>();

            world.cameraPosition = new Vector3(0, 0.5f, -2.0f);
            light.update(new KeyboardState(Keys.W), noCubes);
            light.update(new KeyboardState(Keys.D), noCubes);
            light.update(new KeyboardState(Keys.E), noCubes);
            // With the camera at (0, 0.5, -2), W, D and E each add 0.01 on a different axis.
            Assert.Equal(new Vector3(0.01f, 0.01f, 0.01f), light.position);

            world.cameraPosition = new Vector3(2.0f, 0, 0);
            light.update(new KeyboardState(Keys.S), noCubes);
            light.update(new KeyboardState(Keys.Q), noCubes);
            // With the camera at (2, 0, 0), S and Q take 0.01 off X and Y, leaving only Z.
            Assert.Equal(new Vector3(0, 0, 0.01f), light.position);
        }

        [Fact]
        public void ACubeCastsItsOutlineOntoTheWallsItFaces()
        {
            // The cube is small and sits toward the right wall, so the test expects shadows only
            // on the right and back walls.
            NewRoom(new Vector2(0.9f, 0.9f), Wall.Side.FRONT, new SmallCube(new Vector3(0.5f, 0.2f, 0.1f), 0.1f));
            Play(1);
            Assert.Empty(room.sideWalls[Wall.Side.LEFT].getShadows());
            Assert.Empty(room.sideWalls[Wall.Side.FRONT].getShadows());
            Assert.Single(room.sideWalls[Wall.Side.BACK].getShadows());
            Shadow shadow = Assert.Single(room.sideWalls[Wall.Side.RIGHT].getShadows());
            var outline = new[]
            {
                new Vector2(-1 / 6f, 0.5f), new Vector2(-0.2f, 0.6f), new Vector2(-0.4f, 0.6f),
                new Vector2(-0.4f, 0.4f), new Vector2(-1 / 3f, 1 / 3f), new Vector2(-1 / 6f, 1 / 3f)
            };
            Assert.Equal(outline.Length, shadow.cornerPositions.Count);
            for (int i = 0; i < outline.Length; i++)
            {
                // The corners are compared in order, so both the order of the outline and each
                // position matter, within 1e-4.
                Assert.True(Vector2.Distance(outline[i], shadow.cornerPositions[i]) < 1e-4f, "corner " + i);
            }
        }

        [Fact]
        public void TheDotStandsOnAShadowAndIsPushedOutOfItsSide()
        {
            NewRoom(new Vector2(0.9f, 0.9f), Wall.Side.FRONT, new SmallCube(new Vector3(-0.05f, -0.45f, 0.4f), 0.1f));
            Play(100);
            Assert.True(game.jumper.isOnGround);
            // The dot rests 0.3 higher than on the bare floor, where it settles at -0.95, so it is
            // standing on the shadow.
            Assert.Equal(-0.65f, game.jumper.position.Y, 2);

            // Dropped from high, it sinks deep into the shadow in one frame and is pushed back on top.
            game.jumper.position = new Vector2(0, 0.5f);
            Play(100);
            Assert.Equal(-0.65f, game.jumper.position.Y, 2);

            game.jumper.position = new Vector2(-0.5f, -0.95f);
            Play(60, Keys.Right);
            // After sixty frames walking right from X -0.5, the dot must still be left of -0.17.
            Assert.True(game.jumper.position.X < -0.17f);
        }

        [Fact]
        public void TheCameraFollowsTheDotWhereItIsDrawn()
        {
            NewRoom(new Vector2(0.9f, 0.9f), Wall.Side.FRONT);
            game.jumper.position = new Vector2(0.3f, -0.2f);
            foreach (Wall.Side side in new[] { Wall.Side.FRONT, Wall.Side.RIGHT, Wall.Side.BACK, Wall.Side.LEFT })
            {
                game.jumper.wall = room.sideWalls[side];
                // The first drawn hexagon is the one on the dot's own wall, and points 0 and 3 are
                // opposite corners, so their midpoint is the dot's centre.
                World.ShadowHexagon drawn = ((World.ShadowHexagon[])game.jumper)[0];
                Vector3 centre = (drawn.getVec3(0) + drawn.getVec3(3)) / 2;
                // The view point must lie within 0.03 of the drawn centre on each of the four side
                // walls.
                Assert.True(Vector3.Distance(centre, Helpers.jumpertoview(game)) < 0.03f, side.ToString());
            }
        }

        [Fact]
        public void TouchingTheGoalOnItsWallWinsTheLevel()
        {
            NewRoom(new Vector2(0.3f, -0.95f), Wall.Side.BACK);
            game.jumper.position = new Vector2(0.3f, -0.95f);
            game.jumper.wall = room.sideWalls[Wall.Side.FRONT];
            Play(1);
            // The dot is at the goal's coordinates but on a different wall, so the level must not
            // be won.
            Assert.False(room.isWon);

            game.jumper.wall = room.sideWalls[Wall.Side.BACK];
            game.jumper.position = new Vector2(0.1f, -0.95f);
            // At about 0.015 per frame, fifteen Right frames move the dot about 0.225 from X 0.1,
            // past the goal at 0.3.
            Play(15, Keys.Right);
            Assert.True(room.isWon);
        }
    }
}
