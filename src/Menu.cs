/*
 * Tracks whether the menu is shown. It starts shown, Enter hides it and Space shows it again.
 */
using SharpDX;
using SharpDX.Toolkit;
using SharpDX.Toolkit.Graphics;

using SharpDX.Toolkit.Input;



namespace Symetra
{
    class Menu
    {
        public bool menu;
        public Menu()
        {
            menu = true; 
        }

        public void update(KeyboardState keyboardstate, GameTime gametime)
        {
            // Testing the flag in each branch lets a single update flip it at most once.
            if(keyboardstate.IsKeyDown(Keys.Enter) && menu)
            {
                menu = false;
            }
            else if(keyboardstate.IsKeyDown(Keys.Space) && !menu)
            {
                menu = true;
            }
        }

        public void draw(GameTime gametime)
        {
            if(menu)
            {
               
            }
        }
    }
}
