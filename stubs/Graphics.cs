// Stand-in for the SharpDX Toolkit's graphics, which needs Direct3D 11: the graphics device keeps
// what the game sets on it and draws nothing; no shader is compiled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SharpDX.Direct3D11;
using SharpDX.DXGI;

namespace SharpDX.Toolkit.Graphics
{
    public enum DepthFormat { Depth32 }

    public enum PrimitiveType { TriangleList }

    public enum CullMode { None = 1, Front = 2, Back = 3 }

    public enum TextureAddressMode { Wrap = 1, Clamp = 3 }

    public enum EffectCompilerFlags { None }

    public class GraphicsDevice
    {
        private readonly Form window;

        internal GraphicsDevice(Form window)
        {
            this.window = window;
        }

        /// <summary>
        /// Here the back buffer is just the window's client size, whereas in the Toolkit it is a
        /// render target.
        /// </summary>
        public System.Drawing.Size BackBuffer
        {
            get { return window.ClientSize; }
        }

        public RasterizerState RasterizerState { get; private set; }
        public DepthStencilState DepthStencilState { get; private set; }
        public BlendState BlendState { get; private set; }
        public Buffer VertexBuffer { get; private set; }
        public VertexInputLayout VertexInputLayout { get; private set; }

        /// <summary>
        /// Fills the window with the colour, the one thing this device shows.
        /// </summary>
        public void Clear(Color color)
        {
            // The colour's alpha is dropped, and nothing is cleared on any render target.
            window.BackColor = System.Drawing.Color.FromArgb(color.R, color.G, color.B);
        }

        public void SetRasterizerState(RasterizerState state)
        {
            RasterizerState = state;
        }

        public void SetDepthStencilState(DepthStencilState state)
        {
            DepthStencilState = state;
        }

        public void SetBlendState(BlendState state)
        {
            BlendState = state;
        }

        public void SetVertexBuffer<T>(Buffer<T> buffer) where T : struct
        {
            VertexBuffer = buffer;
        }

        /// <summary>
        /// Slot and stride are ignored here, and only the last buffer set is kept.
        /// </summary>
        public void SetVertexBuffer(int slot, Buffer buffer, int stride)
        {
            VertexBuffer = buffer;
        }

        public void SetVertexInputLayout(VertexInputLayout layout)
        {
            VertexInputLayout = layout;
        }

        public void Draw(PrimitiveType primitiveType, int vertexCount)
        {
        }
    }

    public class GraphicsState<TState, TDescription> where TState : GraphicsState<TState, TDescription>, new()
    {
        public string Name { get; private set; }
        public TDescription Description { get; private set; }

        /// <summary>
        /// The device is ignored, so no Direct3D state object is created; only the name and
        /// description are kept.
        /// </summary>
        public static TState New(GraphicsDevice device, string name, TDescription description)
        {
            return new TState { Name = name, Description = description };
        }
    }

    public class RasterizerState : GraphicsState<RasterizerState, RasterizerStateDescription> { }

    public class DepthStencilState : GraphicsState<DepthStencilState, DepthStencilStateDescription> { }

    public class SamplerState : GraphicsState<SamplerState, SamplerStateDescription> { }

    public class BlendState : GraphicsState<BlendState, BlendStateDescription> { }

    public struct RasterizerStateDescription
    {
        public CullMode CullMode;

        public static RasterizerStateDescription Default()
        {
            return new RasterizerStateDescription { CullMode = CullMode.Back };
        }
    }

    public struct DepthStencilStateDescription
    {
        public static DepthStencilStateDescription Default()
        {
            return new DepthStencilStateDescription();
        }
    }

    public struct SamplerStateDescription
    {
        public TextureAddressMode AddressU;
        public TextureAddressMode AddressV;

        public static SamplerStateDescription Default()
        {
            return new SamplerStateDescription { AddressU = TextureAddressMode.Clamp, AddressV = TextureAddressMode.Clamp };
        }
    }

    public struct BlendStateDescription
    {
        public static BlendStateDescription Default()
        {
            return new BlendStateDescription();
        }
    }

    public class Buffer : IDisposable
    {
        /// <summary>
        /// Nothing here holds device memory, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        public static class Vertex
        {
            public static Buffer<T> New<T>(GraphicsDevice device, T[] data, ResourceUsage usage) where T : struct
            {
                return new Buffer<T>(data.Length);
            }

            public static Buffer New(GraphicsDevice device, DataStream data, ResourceUsage usage)
            {
                // No data is copied, so the buffer holds nothing and cannot report a size.
                return new Buffer();
            }
        }
    }

    public class Buffer<T> : Buffer where T : struct
    {
        internal Buffer(int elementCount)
        {
            ElementCount = elementCount;
        }

        public int ElementCount { get; private set; }
    }

    public class VertexInputLayout
    {
        public static VertexInputLayout FromBuffer<T>(int slot, Buffer<T> buffer) where T : struct
        {
            return new VertexInputLayout();
        }

        public static VertexInputLayout New(VertexBufferLayout layout)
        {
            // The layout's elements are not kept here, so nothing checks them against a vertex
            // format.
            return new VertexInputLayout();
        }
    }

    public class VertexBufferLayout
    {
        public static VertexBufferLayout New(int slot, params VertexElement[] elements)
        {
            return new VertexBufferLayout();
        }
    }

    public struct VertexElement
    {
        public VertexElement(string semanticName, int semanticIndex, Format format, int alignedByteOffset)
        {
        }
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }
    }

    public class Texture2D
    {
        /// <summary>
        /// The image bytes are ignored, so the texture holds no pixels.
        /// </summary>
        public Texture2D(byte[] imageFile)
        {
        }
    }

    public class EffectData
    {
        internal readonly string Source;

        internal EffectData(string source)
        {
            Source = source;
        }
    }

    public class Logger
    {
        public string Messages;
    }

    public class EffectCompilerResult
    {
        public EffectData EffectData;
        public bool HasErrors;
        public Logger Logger = new Logger();
    }

    /// <summary>
    /// Reads the effect's source; no HLSL compiler runs here, so only a missing file is an error.
    /// </summary>
    public class EffectCompiler
    {
        public EffectCompilerResult CompileFromFile(string filePath, EffectCompilerFlags flags)
        {
            var result = new EffectCompilerResult();
            if (File.Exists(filePath))
            {
                result.EffectData = new EffectData(File.ReadAllText(filePath));
            }
            else
            {
                result.HasErrors = true;
                result.Logger.Messages = "Effect file not found: " + filePath;
            }
            return result;
        }
    }

    /// <summary>
    /// Named parameters or constant buffers of an effect: a name that its source does not declare
    /// gives null.
    /// </summary>
    public class EffectCollection<T> where T : class
    {
        private readonly HashSet<string> declaredNames;
        private readonly Func<T> create;
        private readonly Dictionary<string, T> items = new Dictionary<string, T>();

        internal EffectCollection(HashSet<string> declaredNames, Func<T> create)
        {
            this.declaredNames = declaredNames;
            this.create = create;
        }

        public T this[string name]
        {
            get
            {
                T item;
                if (!items.TryGetValue(name, out item) && declaredNames.Contains(name))
                {
                    items[name] = item = create();
                }
                return item;
            }
        }
    }

    public class EffectParameter
    {
        public object Value { get; private set; }

        public void SetValue<T>(T value)
        {
            Value = value;
        }

        public void SetResource<T>(T resource)
        {
            Value = resource;
        }
    }

    public class EffectConstantBuffer
    {
        public EffectCollection<EffectParameter> Parameters { get; internal set; }
    }

    public class EffectPass
    {
        /// <summary>
        /// Apply does nothing here; in the Toolkit it binds the pass's shaders and states.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class EffectTechnique
    {
        public readonly EffectPass[] Passes = { new EffectPass() };
    }

    public class Effect
    {
        public Effect(GraphicsDevice device, EffectData data)
        {
            // Every word of the source text counts as a declared name here, including words in
            // comments, unlike the Toolkit, which reads the names from the compiled shader.
            var names = new HashSet<string>(data == null ? new string[0] : Regex.Split(data.Source, @"\W+"));
            Parameters = new EffectCollection<EffectParameter>(names, () => new EffectParameter());
            // Each constant buffer shares the whole effect's parameters here, rather than holding
            // only the ones declared in that buffer.
            ConstantBuffers = new EffectCollection<EffectConstantBuffer>(names, () => new EffectConstantBuffer { Parameters = Parameters });
        }

        public EffectCollection<EffectParameter> Parameters { get; private set; }
        public EffectCollection<EffectConstantBuffer> ConstantBuffers { get; private set; }
        public EffectTechnique CurrentTechnique { get; } = new EffectTechnique();
    }

    public class BasicEffect : Effect
    {
        /// <summary>
        /// With no source, every parameter or constant buffer name gives null. World, View and
        /// Projection are only stored, and nothing reads them.
        /// </summary>
        public BasicEffect(GraphicsDevice device) : base(device, null)
        {
        }

        public bool VertexColorEnabled { get; set; }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public float Alpha { get; set; }
    }
}
