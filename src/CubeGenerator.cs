/*
 * Builds a list of SmallCube objects for a caller that supplies a GraphicsDevice and
 * ContentManager. The count comes from the constructor, and every cube sits at (1,1,1) with scale
 * 1.
 */
using SharpDX;
using SharpDX.Toolkit;
using SharpDX.Toolkit.Graphics;
using SharpDX.Toolkit.Input;

using System;
using System.Collections.Generic;


namespace Symetra
{
    class CubeGenerator
    {
        int numberOfCubes = 5;
        float minScale = 1;
        float maxScale = 5;
        float averageDist = 1;

        public CubeGenerator(int number,float minScale,float maxScale, float averageDistance)
        {
            numberOfCubes = number;
            this.minScale = minScale;
            this.maxScale = maxScale;
            this.averageDist = averageDistance;
        }

        public List<SmallCube> generateNewCubes(GraphicsDevice GraphicsDevice, SharpDX.Toolkit.Content.ContentManager Content)
        {
            List<SmallCube> cube = new List<SmallCube>();
            Random randomGenerator = new Random();
            Vector3 position = Vector3.One;
            float scale = 1;
            // A count of zero or less skips the loop and returns an empty list.
            for (int i = 0; i < numberOfCubes; i++)
            {
                cube.Add(new SmallCube(position, scale));
            }
            return cube;
        }
    }
}
