/*
 * Runs a 3D puzzle game set inside a cube whose walls sit at -1 and +1. It draws a box model,
 * small textured cubes, and flat shadow hexagons placed on four side walls, plus a goal hexagon
 * and a small light pyramid. Initialize builds five levels, the render states and the first
 * JumpNRun, and LoadContent loads the box model and compiles the shared effect. Each Update reads
 * input, derives the camera from JumpNRun, and updates the current OuterCube and JumpNRun; when a
 * level is won, it moves to the next one and rebuilds the cube vertices. Each Draw outside the
 * menu draws the box, then the shadows with culling off, then rebuilds and draws the small cubes
 * with front-face culling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Assimp;
using SharpDX;
using SharpDX.Toolkit;
using SharpDX.Toolkit.Graphics;
using SharpDX.Toolkit.Input;

using Buffer = SharpDX.Toolkit.Graphics.Buffer;

namespace Symetra {
  class World : Game {
    /// <summary>
    /// A flat six-cornered shape lying on one wall of the cube: points hold 2D wall coordinates,
    /// and side picks the wall onto which getVec3 maps them in 3D.
    /// </summary>
    public class ShadowHexagon {
        public Vector2[] points;
        public Wall.Side side;
        /// <summary>
        /// Distance by which mapped points are pulled in from the wall plane at ±1, so shadows sit
        /// at ±0.98 instead of exactly on the wall surface.
        /// </summary>
        static float eps = 0.02f;


        public ShadowHexagon(Vector2 pp0, Vector2 pp1, Vector2 pp2, Vector2 pp3,
            Vector2 pp4, Vector2 pp5, Wall.Side side) {
            points = new Vector2[6];
            points[0] = pp0;
            points[1] = pp1;
            points[2] = pp2;
            points[3] = pp3;
            points[4] = pp4;
            points[5] = pp5;
            this.side = side;

        }
        /// <summary>
        /// Keeps the caller's array by reference, so later changes to that array change this
        /// hexagon. Any length other than six throws.
        /// </summary>
        public ShadowHexagon(Vector2[] points, Wall.Side side) {
            if (points.Length != 6) {
                throw new System.Exception("Noooo!");
            }
            this.points = points;
            this.side = side;

        }

        /// <summary>
        /// Maps a 2D wall point to 3D by the wall's side. For example, (0.2, 0.3) on RIGHT becomes
        /// (0.98, 0.3, -0.2), and the same point on FRONT becomes (-0.2, 0.3, -0.98). Wall X runs
        /// with opposite signs on opposite walls. Any other side value yields the origin.
        /// </summary>
        public Vector3 getVec3(int index) {
            Vector2 p2d = points[index];
            switch (side) {
                case Wall.Side.BACK:
                    return new Vector3(p2d.X, p2d.Y, 1f - eps);
                case Wall.Side.FRONT:
                    return new Vector3(-p2d.X, p2d.Y, -1f + eps);
                case Wall.Side.RIGHT:
                    return new Vector3(1f - eps, p2d.Y, -p2d.X);
                case Wall.Side.LEFT:
                    return new Vector3(-1f + eps, p2d.Y, p2d.X);
                default:
                    return new Vector3(0f);

            }
        }
    }

    /// <summary>
    /// Cube vertices written by AssembleCubes and read by DrawCubes; it is replaced on every
    /// AssembleCubes call.
    /// </summary>
    SharpDX.DataStream vertexStream;
    VertexInputLayout InputLayout;
    /// <summary>
    /// Stride in bytes of one cube vertex (position, normal, texture coordinate), set by
    /// AssembleCubes and used as the vertex buffer stride in DrawCubes.
    /// </summary>
    int vertexSize;

    private GraphicsDeviceManager m_graphicsDeviceManager;

    private Model model;
    /// <summary>
    /// Static so the static drawModel methods can set its constant buffer; it is shared by the box
    /// model and the small cubes.
    /// </summary>
    private static Effect m_simpleEffect;
    BasicEffect shadowEffect;

    /// <summary>
    /// Static backing store, so cameraPositionGetter can expose the latest camera position without
    /// an instance.
    /// </summary>
    private static Vector3 _cameraPosition;
    private Matrix _view;
    private Matrix _projection;
    private Matrix _viewProjection;


    KeyboardManager keyboardManager;
    KeyboardState keyboardState;
    KeyboardState previousKeyboardState;

    MouseManager mouseManager;
    MouseState mouseState;
    MouseState previousMouseState;

    Menu menu;
    OuterCube outerCube;
    OuterCube[] levels;
    /// <summary>
    /// Index into levels of the level being played; Update advances it with a prefix increment when
    /// outerCube reports a win.
    /// </summary>
    int level = 0;
    JumpNRun jumpNRun;

    RasterizerState backfaceCullingState;
    RasterizerState frontfaceCullingState;
    RasterizerState noneCullingState;
    DepthStencilState depthStencilState;
    SamplerState linearSamplerState;
    BlendState blendStateOpaque;

    VertexInputLayout shadowInputLayout;


    /// <summary>
    /// Read-only static access to the same value that the cameraPosition setter stores.
    /// </summary>
    public static Vector3 cameraPositionGetter {
        get {
            return _cameraPosition;
        }
    }
    /// <summary>
    /// Setting the camera rebuilds the view, which always looks at the origin with +Y up, and
    /// refreshes _viewProjection.
    /// </summary>
    public Vector3 cameraPosition {
        get { return _cameraPosition; }
        set {
            _cameraPosition = value;
            _view = Matrix.LookAtRH(_cameraPosition, Vector3.Zero, new Vector3(0.0f, 1.0f, 0));
            // Row1 is the first matrix row, which carries world X in SharpDX's row-vector
            // convention; negating it mirrors the scene along world X.
            _view.Row1 = -_view.Row1;
            _viewProjection = _view * _projection;
        }
    }

    /// <summary>
    /// Both this setter and cameraPosition recompute the product, so _viewProjection stays current
    /// whichever of the two is set last.
    /// </summary>
    private Matrix projection {
        get { return _projection; }
        set {
            _projection = value;
            _viewProjection = _view * _projection;
        }
    }




    private static void Main() {
      var program = new World();
      program.Run();
    }

    /// <summary>
    /// Asks for a 32-bit depth buffer and feature level 10.1, and roots content loading at the
    /// "content" folder used by LoadContent and AssembleCubes.
    /// </summary>
    private World() {
      m_graphicsDeviceManager = new GraphicsDeviceManager(this);
      m_graphicsDeviceManager.PreferredDepthStencilFormat = SharpDX.Toolkit.Graphics.DepthFormat.Depth32;
      m_graphicsDeviceManager.SetPreferredGraphicsProfile(new[] { SharpDX.Direct3D.FeatureLevel.Level_10_1 });

      Content.RootDirectory = "content";
    }

    protected override void Initialize() {

      base.Initialize();
      Window.Title = "Lightception";

      menu = new Menu();


      keyboardManager = new SharpDX.Toolkit.Input.KeyboardManager(this);
      mouseManager = new SharpDX.Toolkit.Input.MouseManager(this);

      // LoadLevel must run first, because JumpNRun is built from the sideWalls of the outerCube
      // that LoadLevel selects.
      LoadLevel();
      jumpNRun = new JumpNRun(outerCube.sideWalls);
      Window.AllowUserResizing = true;
      cameraPosition   = new Vector3(0, 0.5f, -2.0f);
      // Vertical field of view of 0.7 radians, with the aspect ratio taken from the back buffer at
      // startup and clip planes at 0.5 and 200.
      projection = Matrix.PerspectiveFovRH(
          0.7f,
          (float)GraphicsDevice.BackBuffer.Width / (float)GraphicsDevice.BackBuffer.Height,
          0.5f, 200.0f);
      // One description is changed step by step; each RasterizerState.New captures the CullMode
      // that is current at its call, which gives back, front and no culling.
      RasterizerStateDescription rasterizerStateDescription = RasterizerStateDescription.Default();
      backfaceCullingState = RasterizerState.New(GraphicsDevice, "CullModeBack", rasterizerStateDescription);
      rasterizerStateDescription.CullMode = CullMode.Front;
      frontfaceCullingState = RasterizerState.New(GraphicsDevice, "CullModeFront", rasterizerStateDescription);
      rasterizerStateDescription.CullMode = CullMode.None;
      noneCullingState = RasterizerState.New(GraphicsDevice, "CullModeNone", rasterizerStateDescription);
      DepthStencilStateDescription depthStencilStateDescription = DepthStencilStateDescription.Default();
      depthStencilState = DepthStencilState.New(GraphicsDevice, "NormalZBufferUse", depthStencilStateDescription);
      SamplerStateDescription samplerStateDescription = SamplerStateDescription.Default();
      // Wrap addressing in both directions lets texture coordinates outside 0..1 repeat the
      // texture.
      samplerStateDescription.AddressV = TextureAddressMode.Wrap;
      samplerStateDescription.AddressU = TextureAddressMode.Wrap;

      linearSamplerState = SamplerState.New(GraphicsDevice, "LinearSampler", samplerStateDescription);
      BlendStateDescription blendStateDescription = BlendStateDescription.Default();
      blendStateOpaque = BlendState.New(GraphicsDevice, "Opaque", blendStateDescription);
    }

    protected override void LoadContent() {
      AssimpImporter modelImporter = new AssimpImporter();
      string modelPath = Path.GetFullPath(Content.RootDirectory + "/" + "cube.3ds");
      // Triangulate makes every imported face a triangle before Model builds its geometry.
      Scene scene = modelImporter.ImportFile(modelPath, PostProcessSteps.Triangulate);
      model = new Model(scene, GraphicsDevice, Content);

      var compilerFlags = EffectCompilerFlags.None;

      EffectCompiler effectCompiler = new EffectCompiler();
      EffectCompilerResult shaderCode = effectCompiler.CompileFromFile(Content.RootDirectory + "/" + "simple.fx",
          compilerFlags);
      // On compile errors, the messages are printed and the debugger is asked to break; the effect
      // is still built from shaderCode afterward.
      if (shaderCode.HasErrors) {
        Console.WriteLine(shaderCode.Logger.Messages);
        System.Diagnostics.Debugger.Break();
      }
      m_simpleEffect = new Effect(GraphicsDevice, shaderCode.EffectData);
      m_simpleEffect.Parameters["diffuseSampler"].SetResource(linearSamplerState);
      // The identity matrices are placeholders; DrawShadowAndLight sets View and Projection each
      // frame. ToDisposeContent ties the effect's disposal to the content lifetime.
      shadowEffect = ToDisposeContent(new BasicEffect(GraphicsDevice)
          {
              VertexColorEnabled = true,
              View = Matrix.Identity,
              Projection = Matrix.Identity,
              World = Matrix.Identity
          });
    }

    protected override void Update(GameTime gameTime) {
      // Allows the game to exit
      if (keyboardState.IsKeyDown(Keys.Escape)) {
        this.Exit();
      }
      base.Update(gameTime);
      menu.update(keyboardState, gameTime);

      // States are fetched after the Escape check and menu.update above, so those two use the
      // state stored on the previous Update.
      keyboardState = keyboardManager.GetState();
      mouseState = mouseManager.GetState();

      if (!keyboardState.IsKeyDown(Keys.I)) {
          cameraPosition = -Helpers.jumpertoview(jumpNRun) * new Vector3(-1, 1, 1);
      }

      // outerCube sees the jumper before jumpNRun.update runs, so it works with the jumper from
      // the previous step.
      outerCube.update(keyboardState, gameTime, jumpNRun.jumper);
      jumpNRun.update(keyboardState);


      previousMouseState = mouseState;
      previousKeyboardState = keyboardState;

      if (outerCube.isWon) {
          if (level >= levels.Length-1) {
              Console.WriteLine("YOU WON THE GAME!\nCongratulations!");
              throw new Exception("YOU WON THE GAME!\nCongratulations!");
          }
          // Level order follows the index in levels. On advancing, the cube vertices are rebuilt
          // and a fresh JumpNRun is made from the new walls before the camera is reset to its
          // start position.
          outerCube = levels[++level];
          AssembleCubes(outerCube.cubes);
          jumpNRun = new JumpNRun(outerCube.sideWalls);
          cameraPosition = new Vector3(0, 0.5f, -2.0f);

      }
    }

    protected void DrawBox(GameTime gameTime) {
      GraphicsDevice.SetDepthStencilState(depthStencilState);
      GraphicsDevice.SetBlendState(blendStateOpaque);

      // The light position goes into the shader's Transforms buffer before drawModel writes the
      // matrices into the same buffer and draws.
      m_simpleEffect.ConstantBuffers["Transforms"].Parameters["lightPos"].SetValue(outerCube.getLightPosition());

      // The box is drawn with an identity world transform, so it keeps the model's own
      // coordinates.
      drawModel(model, GraphicsDevice,
          Matrix.Identity, _viewProjection);

      base.Draw(gameTime);
    }

    protected override void Draw(GameTime gameTime) {
      GraphicsDevice.Clear(new SharpDX.Color(0, 0, 0));

      // Back-face culling and the simple effect pass are set before the menu check, so they are in
      // place for DrawBox.
      GraphicsDevice.SetRasterizerState(backfaceCullingState);
      m_simpleEffect.CurrentTechnique.Passes[0].Apply();


      if (!menu.menu) {
          DrawBox(gameTime);


          // Culling is off for the flat shadows because getVec3 maps wall X with opposite signs on
          // different walls, which changes triangle winding from wall to wall.
          GraphicsDevice.SetRasterizerState(noneCullingState);

          List<Shadow> shadows = outerCube.getAllShadows();

          // The jumper's hexagons fill the first slots, and the shadows follow in their list
          // order, so joint holds exactly jumper.Length + shadows.Count entries.
          ShadowHexagon[] jumper = (ShadowHexagon[])jumpNRun.jumper;
          ShadowHexagon[] joint = new ShadowHexagon[shadows.Count + jumper.Length];
          int i;
          for (i = 0; i < jumper.Length; i++) {
              joint[i] = jumper[i];
          }
          int j = jumper.Length;
          foreach (Shadow s in shadows) {
              joint[j++] = (ShadowHexagon)s;
          }

          DrawShadowAndLight(joint, outerCube.getGoalHex(), outerCube.light, gameTime);

          base.Draw(gameTime);
          
          // The small cubes are drawn with front-face culling, unlike the box.
          GraphicsDevice.SetRasterizerState(frontfaceCullingState);

          {
              // Copies outerCube.cubes into a new list, and the cube vertex stream is rebuilt from
              // it on every frame, so moved cubes show at their current corners.
              List<SmallCube> cubes = new List<SmallCube>(outerCube.cubes.Count);
              foreach (SmallCube c in outerCube.cubes) {
                  cubes.Add(c);
              }
              AssembleCubes(cubes);
              // Applied after AssembleCubes has set the cube textures.
              m_simpleEffect.CurrentTechnique.Passes[0].Apply();
              DrawCubes(cubes.Count);
              base.Draw(gameTime);
          }
      }
    }

    /// <summary>
    /// With SharpDX's row-vector matrices, scale * rotation * translation scales first, then
    /// rotates, then translates.
    /// </summary>
    public static void drawModel(Model model, GraphicsDevice graphicsDevice, Matrix scale,
        Matrix rotation, Matrix translation, Matrix viewProjection) {
        drawModel(model, graphicsDevice, scale * rotation * translation, viewProjection);
    }
    public static void drawModel(Model model, GraphicsDevice graphicsDevice, Matrix transformation,
        Matrix viewProjection) {
        EffectConstantBuffer transforms = m_simpleEffect.ConstantBuffers["Transforms"];
        // The shader gets the combined world-view-projection for positions and the world matrix on
        // its own.
        transforms.Parameters["worldViewProj"].SetValue(transformation * viewProjection);
        transforms.Parameters["world"].SetValue(transformation);

        // Normals are transformed by the inverse transpose of the world matrix, which keeps them
        // perpendicular to surfaces under non-uniform scaling.
        Matrix inverseTranspose = Helpers.CreateInverseTranspose(ref transformation);

        transforms.Parameters["worldInvTranspose"].SetValue(inverseTranspose);


        model.Draw(graphicsDevice, m_simpleEffect);
    }

    /// <summary>
    /// Builds one triangle list: 12 vertices per hexagon, 6 for the goal hexagon and 12 for the
    /// light pyramid. For example, 3 hexagons need 3*12+6+12 = 54 vertices, all drawn in one call.
    /// </summary>
    private void DrawShadowAndLight(ShadowHexagon[] shadow, ShadowHexagon goalHex, Light light, GameTime gameTime) {
        VertexPositionColor[] vertices = new VertexPositionColor[
            12*shadow.Length + 6 + 12];
        Color shadowColor = new Color(0.1f, 0.1f, 0.1f, 0.4f);
        // Each hexagon is cut into four triangles, (0,1,2), (0,2,5), (2,3,5) and (3,4,5), which
        // together cover a convex hexagon whose corners run in order.
        for (int i = 0; i < shadow.Length; i++) {
            int j = i * 12;
            vertices[j++] = new VertexPositionColor(shadow[i].getVec3(0), shadowColor);
            vertices[j++] = new VertexPositionColor(shadow[i].getVec3(1), shadowColor);
            vertices[j++] = new VertexPositionColor(shadow[i].getVec3(2), shadowColor);
            vertices[j++] = new VertexPositionColor(shadow[i].getVec3(0), shadowColor);
            vertices[j++] = new VertexPositionColor(shadow[i].getVec3(2), shadowColor);
            vertices[j++] = new VertexPositionColor(shadow[i].getVec3(5), shadowColor);
            vertices[j++] = new VertexPositionColor(shadow[i].getVec3(2), shadowColor);
            vertices[j++] = new VertexPositionColor(shadow[i].getVec3(3), shadowColor);
            vertices[j++] = new VertexPositionColor(shadow[i].getVec3(5), shadowColor);
            vertices[j++] = new VertexPositionColor(shadow[i].getVec3(3), shadowColor);
            vertices[j++] = new VertexPositionColor(shadow[i].getVec3(4), shadowColor);
            vertices[j++] = new VertexPositionColor(shadow[i].getVec3(5), shadowColor);
        }

        Color lightColor = new Color(1f, 0.5625f, 1f / 256f, 1f);
        // The goal vertices start right after the last hexagon's twelve.
        int k = 12*shadow.Length;

        // The goal uses two triangles from alternating corners, (0,2,4) and (1,3,5); they overlap
        // instead of tiling the hexagon.
        vertices[k++] = new VertexPositionColor(goalHex.getVec3(0), lightColor);
        vertices[k++] = new VertexPositionColor(goalHex.getVec3(2), lightColor);
        vertices[k++] = new VertexPositionColor(goalHex.getVec3(4), lightColor);
        vertices[k++] = new VertexPositionColor(goalHex.getVec3(1), lightColor);
        vertices[k++] = new VertexPositionColor(goalHex.getVec3(3), lightColor);
        vertices[k++] = new VertexPositionColor(goalHex.getVec3(5), lightColor);

        // A tetrahedron with its base triangle at y = -a, centred on the Y axis, and its apex at y
        // = 2a.
        Vector3[] lightPyramid = new Vector3[4];
        float a = 0.33333333f;
        float b = 0.05f;
        lightPyramid[0] = new Vector3(-0.5f,     -a, a);
        lightPyramid[1] = new Vector3(    0, -a, -2f*a);
        lightPyramid[2] = new Vector3( 0.5f,     -a, a);
        lightPyramid[3] = new Vector3(    0,  2f*a, 0);

        // Scaling by b shrinks it around the origin before moving it to the light; for example,
        // the apex ends 0.05*0.667 ≈ 0.033 above light.position.
        lightPyramid[0] = b * lightPyramid[0] + light.position;
        lightPyramid[1] = b * lightPyramid[1] + light.position;
        lightPyramid[2] = b * lightPyramid[2] + light.position;
        lightPyramid[3] = b * lightPyramid[3] + light.position;

        // The four faces are the base (0,1,3), (0,2,1), (0,3,2) and (1,2,3); with culling off,
        // their winding does not matter.
        vertices[k++] = new VertexPositionColor(lightPyramid[0], lightColor);
        vertices[k++] = new VertexPositionColor(lightPyramid[1], lightColor);
        vertices[k++] = new VertexPositionColor(lightPyramid[3], lightColor);

        vertices[k++] = new VertexPositionColor(lightPyramid[0], lightColor);
        vertices[k++] = new VertexPositionColor(lightPyramid[2], lightColor);
        vertices[k++] = new VertexPositionColor(lightPyramid[1], lightColor);

        vertices[k++] = new VertexPositionColor(lightPyramid[0], lightColor);
        vertices[k++] = new VertexPositionColor(lightPyramid[3], lightColor);
        vertices[k++] = new VertexPositionColor(lightPyramid[2], lightColor);

        vertices[k++] = new VertexPositionColor(lightPyramid[1], lightColor);
        vertices[k++] = new VertexPositionColor(lightPyramid[2], lightColor);
        vertices[k++] = new VertexPositionColor(lightPyramid[3], lightColor);


        // The buffer is created anew every frame and released after its draw.
        var vertexBuffer = Buffer.Vertex.New(GraphicsDevice, vertices, SharpDX.Direct3D11.ResourceUsage.Immutable);

      // The layout is derived from the buffer's element type, VertexPositionColor, and is rebuilt
      // each time this method runs.
      shadowInputLayout = VertexInputLayout.FromBuffer(0, vertexBuffer);

      GraphicsDevice.SetVertexBuffer(vertexBuffer);
      GraphicsDevice.SetVertexInputLayout(shadowInputLayout);

      // The same view and projection as the box and cubes place the shadows in the same scene. The
      // world matrix stays identity, since getVec3 already gives world positions.
      shadowEffect.Projection = projection;
      shadowEffect.View = _view;
      shadowEffect.Alpha = 0.5f;
      // Applied after View, Projection and Alpha are set, so this frame's draw uses them.
      shadowEffect.CurrentTechnique.Passes[0].Apply();
      // ElementCount equals vertices.Length, so every hexagon, the goal and the pyramid are drawn
      // together.
      GraphicsDevice.Draw(PrimitiveType.TriangleList, vertexBuffer.ElementCount);
      vertexBuffer.Dispose();
    }

    /// <summary>
    /// Binds the cube textures to the shared effect, defines a 32-byte vertex layout, and writes 36
    /// vertices per cube into vertexStream for DrawCubes.
    /// </summary>
    public void AssembleCubes(List<SmallCube> cubes) {
      int numCubes = cubes.Count;
      Texture2D texture = Content.Load<Texture2D>("DOLPHIN.PNG");
      Texture2D normalMap = Content.Load<Texture2D>("normal_wurschtl.png");
      m_simpleEffect.Parameters["diffuseTexture"].SetResource(texture);
      m_simpleEffect.Parameters["normalTexture"].SetResource(normalMap);
      var vertexElementCount = 3;
      VertexElement[] vertexElements = new VertexElement[vertexElementCount];
      // Offsets add up as 12 bytes for the position and 12 for the normal, so TEXCOORD starts at
      // 24 and the final offset of 32 becomes the stride.
      uint nextVertexElement = 0;
      vertexElements[nextVertexElement++] = new VertexElement("POSITION", 0,
          SharpDX.DXGI.Format.R32G32B32_Float, 0);
      int offset = Utilities.SizeOf<Vector3>();
      vertexElements[nextVertexElement++] = new VertexElement("NORMAL", 0,
          SharpDX.DXGI.Format.R32G32B32_Float, offset);
      offset += Utilities.SizeOf<Vector3>();
      vertexElements[nextVertexElement++] = new VertexElement("TEXCOORD", 0,
          SharpDX.DXGI.Format.R32G32_Float, offset);
      offset += Utilities.SizeOf<Vector2>();

      InputLayout = VertexInputLayout.New(VertexBufferLayout.New(0, vertexElements));

      vertexSize = offset;

      // The stream is replaced on every call, sized exactly for this list; the old one is released.
      if (vertexStream != null) {
        vertexStream.Dispose();
      }
      // Sized as 36 vertices per cube times the stride; for example, 6 cubes need 36*6*32 = 6912
      // bytes. An empty list gives a zero-length stream.
      vertexStream = new DataStream(36 * numCubes * offset, true, true);

      // Per cube, six faces of two triangles each are written, with one flat normal per face and
      // texture coordinates from 0 to 1. The faces use corners 0-3 (-Z), 0,3,4,7 (-X), 0,1,4,5
      // (-Y), 1,2,5,6 (+X), 2,3,6,7 (+Y) and 4-7 (+Z). The normals therefore fit a getCorners
      // order of (-,-,-), (+,-,-), (+,+,-), (-,+,-) and then the same four at +Z.
      foreach (SmallCube c in cubes) {
        Vector3[] corners = c.getCorners();

        vertexStream.Write(corners[0]);
        vertexStream.Write(new Vector3(0, 0, -1));
        vertexStream.Write(new Vector2(0, 0));

        vertexStream.Write(corners[1]);
        vertexStream.Write(new Vector3(0, 0, -1));
        vertexStream.Write(new Vector2(1, 0));

        vertexStream.Write(corners[2]);
        vertexStream.Write(new Vector3(0, 0, -1));
        vertexStream.Write(new Vector2(1, 1));


        vertexStream.Write(corners[0]);
        vertexStream.Write(new Vector3(0, 0, -1));
        vertexStream.Write(new Vector2(0, 0));

        vertexStream.Write(corners[2]);
        vertexStream.Write(new Vector3(0, 0, -1));
        vertexStream.Write(new Vector2(1, 1));

        vertexStream.Write(corners[3]);
        vertexStream.Write(new Vector3(0, 0, -1));
        vertexStream.Write(new Vector2(0, 1));


        vertexStream.Write(corners[0]);
        vertexStream.Write(new Vector3(-1, 0, 0));
        vertexStream.Write(new Vector2(1, 0));

        vertexStream.Write(corners[3]);
        vertexStream.Write(new Vector3(-1, 0, 0));
        vertexStream.Write(new Vector2(1, 1));

        vertexStream.Write(corners[4]);
        vertexStream.Write(new Vector3(-1, 0, 0));
        vertexStream.Write(new Vector2(0, 0));


        vertexStream.Write(corners[3]);
        vertexStream.Write(new Vector3(-1, 0, 0));
        vertexStream.Write(new Vector2(1, 1));

        vertexStream.Write(corners[7]);
        vertexStream.Write(new Vector3(-1, 0, 0));
        vertexStream.Write(new Vector2(0, 1));

        vertexStream.Write(corners[4]);
        vertexStream.Write(new Vector3(-1, 0, 0));
        vertexStream.Write(new Vector2(0, 0));


        vertexStream.Write(corners[0]);
        vertexStream.Write(new Vector3(0, -1, 0));
        vertexStream.Write(new Vector2(1, 0));

        vertexStream.Write(corners[4]);
        vertexStream.Write(new Vector3(0, -1, 0));
        vertexStream.Write(new Vector2(1, 1));

        vertexStream.Write(corners[1]);
        vertexStream.Write(new Vector3(0, -1, 0));
        vertexStream.Write(new Vector2(0, 0));


        vertexStream.Write(corners[4]);
        vertexStream.Write(new Vector3(0, -1, 0));
        vertexStream.Write(new Vector2(1, 1));

        vertexStream.Write(corners[5]);
        vertexStream.Write(new Vector3(0, -1, 0));
        vertexStream.Write(new Vector2(0, 1));

        vertexStream.Write(corners[1]);
        vertexStream.Write(new Vector3(0, -1, 0));
        vertexStream.Write(new Vector2(0, 0));


        vertexStream.Write(corners[2]);
        vertexStream.Write(new Vector3(1, 0, 0));
        vertexStream.Write(new Vector2(0, 1));

        vertexStream.Write(corners[1]);
        vertexStream.Write(new Vector3(1, 0, 0));
        vertexStream.Write(new Vector2(0, 0));

        vertexStream.Write(corners[5]);
        vertexStream.Write(new Vector3(1, 0, 0));
        vertexStream.Write(new Vector2(1, 0));


        vertexStream.Write(corners[2]);
        vertexStream.Write(new Vector3(1, 0, 0));
        vertexStream.Write(new Vector2(0, 1));

        vertexStream.Write(corners[5]);
        vertexStream.Write(new Vector3(1, 0, 0));
        vertexStream.Write(new Vector2(1, 0));

        vertexStream.Write(corners[6]);
        vertexStream.Write(new Vector3(1, 0, 0));
        vertexStream.Write(new Vector2(1, 1));


        vertexStream.Write(corners[7]);
        vertexStream.Write(new Vector3(0, 1, 0));
        vertexStream.Write(new Vector2(0, 1));

        vertexStream.Write(corners[3]);
        vertexStream.Write(new Vector3(0, 1, 0));
        vertexStream.Write(new Vector2(0, 0));

        vertexStream.Write(corners[2]);
        vertexStream.Write(new Vector3(0, 1, 0));
        vertexStream.Write(new Vector2(1, 0));


        vertexStream.Write(corners[7]);
        vertexStream.Write(new Vector3(0, 1, 0));
        vertexStream.Write(new Vector2(0, 1));

        vertexStream.Write(corners[2]);
        vertexStream.Write(new Vector3(0, 1, 0));
        vertexStream.Write(new Vector2(1, 0));

        vertexStream.Write(corners[6]);
        vertexStream.Write(new Vector3(0, 1, 0));
        vertexStream.Write(new Vector2(1, 1));


        vertexStream.Write(corners[6]);
        vertexStream.Write(new Vector3(0, 0, 1));
        vertexStream.Write(new Vector2(0, 1));

        vertexStream.Write(corners[5]);
        vertexStream.Write(new Vector3(0, 0, 1));
        vertexStream.Write(new Vector2(0, 0));

        vertexStream.Write(corners[4]);
        vertexStream.Write(new Vector3(0, 0, 1));
        vertexStream.Write(new Vector2(1, 0));


        vertexStream.Write(corners[6]);
        vertexStream.Write(new Vector3(0, 0, 1));
        vertexStream.Write(new Vector2(0, 1));

        vertexStream.Write(corners[4]);
        vertexStream.Write(new Vector3(0, 0, 1));
        vertexStream.Write(new Vector2(1, 0));

        vertexStream.Write(corners[7]);
        vertexStream.Write(new Vector3(0, 0, 1));
        vertexStream.Write(new Vector2(1, 1));
      }
    }

    /// <summary>
    /// numCubes must match the count last passed to AssembleCubes, since the draw reads numCubes*36
    /// vertices from the stream.
    /// </summary>
    public void DrawCubes(int numCubes) {
      // Writing leaves the stream at its end, so it is rewound before the buffer copies from it.
      vertexStream.Position = 0;
      Buffer vertexBuffer = Buffer.Vertex.New(m_graphicsDeviceManager.GraphicsDevice, vertexStream, SharpDX.Direct3D11.ResourceUsage.Immutable);
      m_graphicsDeviceManager.GraphicsDevice.SetVertexBuffer(0, vertexBuffer, vertexSize);
      m_graphicsDeviceManager.GraphicsDevice.SetVertexInputLayout(InputLayout);
      // Twelve triangles of three vertices per cube; for example, 6 cubes draw 216 vertices.
      m_graphicsDeviceManager.GraphicsDevice.Draw(PrimitiveType.TriangleList, numCubes * 12 * 3);
      vertexBuffer.Dispose();
    }

    private void LoadLevel() {

        // Five slots, filled in the blocks below in the order 0, 2, 1, 3, 4; play order follows
        // the index, not the order of the blocks.
        levels = new OuterCube[5];

        {
            List<SmallCube> cubes = new List<SmallCube>();

            // Every SmallCube here is made with 0.1 as its second argument. Each OuterCube takes
            // its cube list, a 2D point and a wall side.
            cubes.Add(new SmallCube(new Vector3(0.0f, -0.2f, 0.0f), 0.1f));
            levels[0] = new OuterCube(cubes, new Vector2(0f, -0.3f), Wall.Side.FRONT);
        }

        {
            List<SmallCube> cubes = new List<SmallCube>();

            cubes.Add(new SmallCube(new Vector3(0.5f, -0.2f, 0f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.3f, -0.3f, +0.1f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.2f, -0.4f, +0.2f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.1f, -0.5f, +0.4f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.0f, -0.6f, +0.6f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.0f, -0.7f, +0.8f), 0.1f));
            levels[2] = new OuterCube(cubes, new Vector2(-0.0f, -0.3f), Wall.Side.RIGHT);
        }

        {
            List<SmallCube> cubes = new List<SmallCube>();

            cubes.Add(new SmallCube(new Vector3(0.5f, -0.3f, 0.5f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.5f, -0.2f, 0.5f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.5f, -0.1f, 0.5f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.5f, 0f, 0.5f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.5f, 0.1f, 0.5f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.5f, 0.2f, 0.5f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.5f, 0.3f, 0.5f), 0.1f));
            
            cubes.Add(new SmallCube(new Vector3(0.05f, -0.3f, 0.05f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.05f, -0.3f, -0.05f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(-0.05f, -0.3f, 0.05f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(-0.05f, -0.3f, -0.05f), 0.1f));
            levels[1] = new OuterCube(cubes, new Vector2(-0.0f, -0.2f), Wall.Side.RIGHT);
        }

        {
            List<SmallCube> cubes = new List<SmallCube>();

            cubes.Add(new SmallCube(new Vector3(0.7f, 0.9f, 1f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.7f, 0.8f, 1f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.7f, 0.7f, 1f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.8f, 0.7f, 1f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.9f, 0.7f, 1f), 0.1f));
            
            cubes.Add(new SmallCube(new Vector3(-0.3f, 0f, 0f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(-0.3f, 0.1f, -0.1f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(-0.2f, 0.1f, -0.2f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(-0.2f, 0.2f, -0.3f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(-0.1f, 0.2f, -0.4f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(-0.1f, 0.3f, -0.5f), 0.1f));
            levels[3] = new OuterCube(cubes, new Vector2(0.9f, 0.9f), Wall.Side.BACK);
        }

        {
            List<SmallCube> cubes = new List<SmallCube>();

            cubes.Add(new SmallCube(new Vector3(-0.5f, 0f, -0.1f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(-0.5f, 0.1f, 0f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(-0.5f, 0f, 0.1f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(-0.5f, -0.1f, 0f), 0.1f));

            cubes.Add(new SmallCube(new Vector3(-0.7f, -0.6f, -0.6f), 0.1f));
            
            cubes.Add(new SmallCube(new Vector3(-0.2f, 0.2f, 0.5f), 0.1f));
            cubes.Add(new SmallCube(new Vector3(0.2f, 0.2f, 0.5f), 0.1f));
            levels[4] = new OuterCube(cubes, new Vector2(0f, 0f), Wall.Side.LEFT);
        }


        // The game starts on level 0. Initialize reads outerCube right after this call.
        outerCube = levels[0];

    }
  }
}
