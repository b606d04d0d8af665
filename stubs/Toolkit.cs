// Stand-in for the SharpDX Toolkit, which needs Direct3D 11 and is not served here: the game host,
// its Windows Forms window, content and input. Its graphics device (Graphics.cs) draws nothing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SharpDX.Toolkit.Content;
using SharpDX.Toolkit.Graphics;

namespace SharpDX.Toolkit
{
    public class GameTime
    {
    }

    /// <summary>
    /// The game's window; it remembers which keys are held down in it.
    /// </summary>
    public class GameWindow : Form
    {
        internal readonly HashSet<System.Windows.Forms.Keys> keysDown = new HashSet<System.Windows.Forms.Keys>();

        public GameWindow()
        {
            ClientSize = new System.Drawing.Size(800, 600);
        }

        public string Title
        {
            set { Text = value; }
        }

        public bool AllowUserResizing
        {
            set { FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle; }
        }

        protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
        {
            return true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            keysDown.Add(e.KeyCode);
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            keysDown.Remove(e.KeyCode);
            base.OnKeyUp(e);
        }
    }

    public class Game
    {
        private const double FramesPerSecond = 60;
        internal GraphicsDeviceManager graphicsDeviceManager;
        private bool exiting;

        public Game()
        {
            Content = new ContentManager();
        }

        public ContentManager Content { get; private set; }

        public GameWindow Window { get; private set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDeviceManager.GraphicsDevice; }
        }

        /// <summary>
        /// Opens the window, then updates and draws the game 60 times a second until Exit is
        /// called or the window is closed. An exception from the game leaves Run.
        /// </summary>
        public void Run()
        {
            using (Window = new GameWindow())
            {
                graphicsDeviceManager.CreateDevice(Window);
                Window.Show();
                Initialize();
                LoadContent();
                var gameTime = new GameTime();
                var clock = Stopwatch.StartNew();
                double nextFrame = 0;
                while (!exiting && !Window.IsDisposed)
                {
                    Application.DoEvents();
                    if (clock.Elapsed.TotalSeconds < nextFrame)
                    {
                        Thread.Sleep(1);
                        continue;
                    }
                    nextFrame += 1 / FramesPerSecond;
                    Update(gameTime);
                    Draw(gameTime);
                }
            }
        }

        public void Exit()
        {
            exiting = true;
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// Nothing here holds device memory, so there is nothing to release later.
        /// </summary>
        protected T ToDisposeContent<T>(T content)
        {
            return content;
        }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.graphicsDeviceManager = this;
        }

        public DepthFormat PreferredDepthStencilFormat { get; set; }

        public GraphicsDevice GraphicsDevice { get; private set; }

        public void SetPreferredGraphicsProfile(params Direct3D.FeatureLevel[] levels)
        {
        }

        internal void CreateDevice(GameWindow window)
        {
            GraphicsDevice = new GraphicsDevice(window);
        }
    }
}

namespace SharpDX.Toolkit.Content
{
    public class ContentManager
    {
        private readonly Dictionary<string, object> assets = new Dictionary<string, object>();

        public string RootDirectory { get; set; }

        /// <summary>
        /// Reads the asset's file on the first call for a name and returns the same asset after.
        /// </summary>
        public T Load<T>(string assetName)
        {
            string path = Path.Combine(RootDirectory, assetName);
            object asset;
            if (!assets.TryGetValue(path, out asset))
            {
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException("Asset not found: " + path, path);
                }
                asset = assets[path] = Activator.CreateInstance(typeof(T), File.ReadAllBytes(path));
            }
            return (T)asset;
        }
    }
}

namespace SharpDX.Toolkit.Input
{
    /// <summary>
    /// The keys the game reads, with their Windows Forms key codes.
    /// </summary>
    public enum Keys
    {
        Enter = 13,
        Escape = 27,
        Space = 32,
        Left = 37,
        Up = 38,
        Right = 39,
        A = 65,
        D = 68,
        E = 69,
        I = 73,
        Q = 81,
        S = 83,
        W = 87,
    }

    public struct KeyboardState
    {
        private readonly Keys[] keysDown;

        public KeyboardState(params Keys[] keysDown)
        {
            this.keysDown = keysDown;
        }

        public bool IsKeyDown(Keys key)
        {
            return keysDown != null && keysDown.Contains(key);
        }
    }

    public class KeyboardManager
    {
        private readonly Game game;

        public KeyboardManager(Game game)
        {
            this.game = game;
        }

        public KeyboardState GetState()
        {
            return new KeyboardState(game.Window.keysDown.Select(key => (Keys)key).ToArray());
        }
    }

    /// <summary>
    /// X and Y give the pointer's place in the window, each from 0 to 1.
    /// </summary>
    public struct MouseState
    {
        public float X;
        public float Y;
    }

    public class MouseManager
    {
        private readonly Game game;

        public MouseManager(Game game)
        {
            this.game = game;
        }

        public MouseState GetState()
        {
            System.Drawing.Point point = game.Window.PointToClient(Control.MousePosition);
            System.Drawing.Size size = game.Window.ClientSize;
            return new MouseState
            {
                X = MathUtil.Clamp(point.X / (float)size.Width, 0, 1),
                Y = MathUtil.Clamp(point.Y / (float)size.Height, 0, 1)
            };
        }
    }
}
