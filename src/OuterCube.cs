/*
 * Keeps a cube-shaped room of six walls, a set of small cubes inside it and one movable light, and
 * decides when the player has hit a goal with a laser pointer. Each update first moves the light,
 * then throws away every wall's shadows and rebuilds them by projecting each small cube's corners
 * from the light onto the side walls. It then tests whether the pointer lies within its radius of
 * the goal point on the goal wall. The goal is also exposed as a small hexagon for drawing.
 */
using System;
using System.Collections.Generic;
using SharpDX;
using SharpDX.Toolkit;
using SharpDX.Toolkit.Graphics;
using SharpDX.Toolkit.Input;

namespace Symetra
{
    class OuterCube
    {
        public Dictionary<Wall.Side, Wall> sideWalls;//the walls of the outer cube
        private List<SmallCube> _cubes;
        public List<SmallCube> cubes
        {
            get { return _cubes; }
        }
        public Light light;// the light on the cube

        private Vector2 finalPos;// position of the target
        private Wall.Side finalSide;// side of the target
        public bool isWon;// true if the player won

        public OuterCube(List<SmallCube> levelCubes, Vector2 goalPos, Wall.Side goalSide, Vector3 lightPos)
        {
            sideWalls = new Dictionary<Wall.Side, Wall>();
            sideWalls[Wall.Side.FRONT] = new Wall(Wall.Side.FRONT);
            sideWalls[Wall.Side.RIGHT] = new Wall(Wall.Side.RIGHT);
            sideWalls[Wall.Side.BACK] = new Wall(Wall.Side.BACK);
            sideWalls[Wall.Side.LEFT] = new Wall(Wall.Side.LEFT);
            sideWalls[Wall.Side.UP] = new Wall(Wall.Side.UP);
            sideWalls[Wall.Side.DOWN] = new Wall(Wall.Side.DOWN);
            
            finalPos = goalPos;
            finalSide = goalSide;

            // The caller's list is stored by reference, so later changes the caller makes to it
            // show up here.
            _cubes = levelCubes;

            light = new Light(lightPos);
        }

        /// <summary>
        /// Places the light at the origin when no position is given.
        /// </summary>
        public OuterCube(List<SmallCube> levelCubes, Vector2 goalPos, Wall.Side goalSide) : this(levelCubes,goalPos,goalSide,new Vector3(0,0,0)) { }

        public void update(KeyboardState keyboardState, GameTime gameTime, Laserpointer pointer)
        {
            // The light moves before the shadows are rebuilt, so this frame's shadows follow its
            // new position.
            light.update(keyboardState, _cubes);

            // The loop index is cast to Wall.Side to look up each wall.
            for (int i = 0; i < sideWalls.Count; i++)// clears all shadows
            {
                sideWalls[(Wall.Side)i].clearShadows();
            }

            foreach (SmallCube cube in cubes)// calculates the shadows
            {
                castShadow(cube);
            }

            // Only the goal wall counts. isWon is never reset here, so once true it stays true.
            if (pointer.wall.side == finalSide)// checks if the player reached the target with the laserpointer
            {
                // A hit needs the distance to be strictly less than the pointer radius.
                if ((pointer.position - finalPos).Length() < pointer.radius)
                {
                    isWon = true;// player won
                }
            } 
        }

        private void castShadow(SmallCube cube)// calculates the shadows
        {
            Vector3[] corners = cube.getCorners();
            List<Vector2> shadowRight = new List<Vector2>();
            List<Vector2> shadowLeft = new List<Vector2>();
            List<Vector2> shadowBack = new List<Vector2>();
            List<Vector2> shadowFront = new List<Vector2>();

            // Each corner is cast along the ray from the light through it onto the planes X=±1 and
            // Z=±1. The factor scales that ray until it reaches the plane. With the light at the
            // origin and a corner at (0.5, 0.2, 0.1), the factor toward X=1 is 2, which gives (1,
            // 0.4, 0.2), stored on the right wall as (-0.2, 0.4).
            for (int i = 0; i < corners.Length; i++)
            {
                Vector3 direction = corners[i] - light.position;
                // A corner with zero X offset from the light adds no point to either X wall. UP
                // and DOWN never get shadow points. Points are not clipped to the wall's bounds.
                if (direction.X > 0)// if the light points towards the right wall
                {
                    float factor = (1 - light.position.X) / direction.X;// calculates shadow
                    Vector3 result = (light.position + factor * direction);
                    shadowRight.Add(new Vector2(-result.Z, result.Y));

                }
                else if (direction.X < 0)// if the light points towards the left wall
                {
                    float factor = (-1 - light.position.X) / direction.X;// calculates shadow
                    Vector3 result = (light.position + factor * direction);
                    shadowLeft.Add(new Vector2(result.Z, result.Y));
                }

                if (direction.Z > 0)// if the light points towards the back wall
                {
                    float factor = (1 - light.position.Z) / direction.Z;// calculates shadow
                    Vector3 result = (light.position + factor * direction);
                    shadowBack.Add(new Vector2(result.X, result.Y));
                }
                else if (direction.Z < 0)// if the light points towards the front wall
                {
                    float factor = (-1 - light.position.Z) / direction.Z;// calculates shadow
                    Vector3 result = (light.position + factor * direction);
                    shadowFront.Add(new Vector2(-result.X, result.Y));
                }
            }

            // A shadow is created only for walls that received at least one projected corner.
            if(shadowBack.Count != 0){// adds shadow
                sideWalls[Wall.Side.BACK].addShadow(new Shadow(shadowBack,Wall.Side.BACK));
            }
            if (shadowFront.Count != 0)
            {// adds shadow
                sideWalls[Wall.Side.FRONT].addShadow(new Shadow(shadowFront,Wall.Side.FRONT));
            }
            if (shadowRight.Count != 0)
            {// adds shadow
                sideWalls[Wall.Side.RIGHT].addShadow(new Shadow(shadowRight,Wall.Side.RIGHT));
            }
            if (shadowLeft.Count != 0)
            {// adds shadow
                sideWalls[Wall.Side.LEFT].addShadow(new Shadow(shadowLeft,Wall.Side.LEFT));
            }
        }

        public List<Shadow> getShadowsOn(Wall.Side side)// gets shadows on one side
        {
            return sideWalls[side].getShadows();
        }

        public List<Shadow> getAllShadows()// gets shadows on all sides
        {
            List<Shadow> shadows = new List<Shadow>();
            // Collects the shadows from the walls whose Wall.Side values are 0 through 3.
            for (int i = 0; i < 4; i++)
            {
                foreach (Shadow shadow in sideWalls[(Wall.Side)i].getShadows())
                {
                    shadows.Add(shadow);
                }
            }

            return shadows;
        }

        public Vector3 getLightPosition()
        {
            return light.position;
        }

        public World.ShadowHexagon getGoalHex()
        {
            // halfSqrt3 is about 0.866 and shortSide about 0.567. With size 0.1, the vertices sit
            // at offsets (0, ±0.1) and (±0.0866, ±0.0567) from the goal point. They are listed in
            // order going around it: top, upper left, lower left, bottom, lower right, upper
            // right.
            float size = 0.1f;
            float halfSqrt3 = (float)Math.Sqrt(0.75);
            float shortSide = 1 - halfSqrt3 / 2;

            return new World.ShadowHexagon(new Vector2(0, 1) * size + finalPos, new Vector2(-halfSqrt3, shortSide) * size + finalPos,
                                           new Vector2(-halfSqrt3, -shortSide) * size + finalPos, new Vector2(0, -1) * size + finalPos,
                                           new Vector2(halfSqrt3, -shortSide) * size + finalPos, new Vector2(halfSqrt3, shortSide) * size + finalPos,finalSide);
        }
    }
}
