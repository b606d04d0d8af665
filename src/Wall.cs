/*
 * Represents one face of the cube world, holding its side and the shadows currently cast on it.
 */
using System.Collections.Generic;

using SharpDX;
using SharpDX.Toolkit.Graphics;

namespace Symetra
{
    class Wall
    {
        public Side side;
        private List<Shadow> shadows;

        public Wall(Side side)
        {
            this.side = side;
            shadows = new List<Shadow>();
        }

        public void addShadow(Shadow shadow)
        {
            shadows.Add(shadow);
        }
        public void clearShadows()
        {
            shadows.Clear();
        }

        public List<Shadow> getShadows()
        {
            // Returns the wall's own list, so changes made by the caller show up here.
            return shadows;
        }

        public enum Side
        {
            FRONT = 0,
            RIGHT = 1,
            BACK = 2,
            LEFT = 3,
            UP = 4,
            DOWN = 5,
        }
        public static Side leftSide(Side side)
        {
            // Steps through the four side walls in the order FRONT, RIGHT, BACK, LEFT and wraps
            // around; UP becomes RIGHT and DOWN becomes BACK.
            return (Side)(((int)side + 1) % 4);
 
        }
        public static Side rightSide(Side side)
        {
            // Adding 3 modulo 4 steps one side backwards through the same cycle.
            return (Side)(((int)side + 3) % 4);
            
        }
    }
}
