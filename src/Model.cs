/*
 * Builds one immutable vertex buffer per mesh of an imported scene and draws them all with one
 * effect. The buffers are unindexed: every face corner is written out in full, in face order, so a
 * vertex shared by several faces is stored once per face. Draw binds each buffer with the shared
 * input layout, applies the effect's first pass and draws that mesh's stored vertex count as a
 * triangle list. A triangle list takes the vertices three at a time, so every face must have three
 * corners, as a triangulated import gives.
 */
using System.Collections.Generic;
using System.Linq;

using Assimp;
using SharpDX;
using SharpDX.Toolkit.Content;
using SharpDX.Toolkit.Graphics;

using Buffer = SharpDX.Toolkit.Graphics.Buffer;

namespace Symetra
{
    /// <summary>
    /// The room model: one vertex buffer per imported mesh, each face's corners written in turn as
    /// position, normal and texture coordinate (12 + 12 + 8 = 32 bytes), the layout that
    /// AssembleCubes writes for the same effect.
    /// </summary>
    class Model
    {
        /// <summary>
        /// This stride is used both to size each mesh's stream and to step through the buffer at
        /// draw time, so it must match the element offsets in the layout.
        /// </summary>
        private const int vertexSize = 32;
        /// <summary>
        /// vertexBuffers and vertexCounts are filled together, so index i in both refers to the
        /// same mesh.
        /// </summary>
        private List<Buffer> vertexBuffers = new List<Buffer>();
        private List<int> vertexCounts = new List<int>();
        private VertexInputLayout inputLayout;

        public Model(Scene scene, GraphicsDevice graphicsDevice, ContentManager content)
        {
            inputLayout = VertexInputLayout.New(VertexBufferLayout.New(0,
                new VertexElement("POSITION", 0, SharpDX.DXGI.Format.R32G32B32_Float, 0),
                new VertexElement("NORMAL", 0, SharpDX.DXGI.Format.R32G32B32_Float, 12),
                new VertexElement("TEXCOORD", 0, SharpDX.DXGI.Format.R32G32_Float, 24)));
            foreach (Mesh mesh in scene.Meshes)
            {
                // Each corner becomes its own vertex, so a mesh of two triangles gives 6 vertices
                // and a 6 × 32 = 192 byte stream.
                int vertexCount = mesh.Faces.Sum(face => face.Length);
                using (DataStream vertexStream = new DataStream(vertexCount * vertexSize, true, true))
                {
                    foreach (int[] face in mesh.Faces)
                    {
                        foreach (int index in face)
                        {
                            // The normal and texture channels are read with the same index as the
                            // positions, so they need at least as many entries as the vertex
                            // array.
                            vertexStream.Write(mesh.Vertices[index]);
                            vertexStream.Write(mesh.Normals[index]);
                            // Only X and Y of the texture coordinate are kept, which keeps the
                            // vertex at 8 bytes for this element.
                            vertexStream.Write(new Vector2(mesh.TextureCoords[index].X, mesh.TextureCoords[index].Y));
                        }
                    }
                    // The writes leave the stream at its end, so it is rewound to the first vertex
                    // before the buffer is made from it.
                    vertexStream.Position = 0;
                    // An immutable buffer is filled once at creation and cannot be written later.
                    vertexBuffers.Add(Buffer.Vertex.New(graphicsDevice, vertexStream, SharpDX.Direct3D11.ResourceUsage.Immutable));
                }
                vertexCounts.Add(vertexCount);
            }
        }

        /// <summary>
        /// The caller sets the effect's transforms first.
        /// </summary>
        public void Draw(GraphicsDevice graphicsDevice, Effect effect)
        {
            for (int i = 0; i < vertexBuffers.Count; i++)
            {
                // The stride tells the device how far apart consecutive vertices are in the
                // buffer.
                graphicsDevice.SetVertexBuffer(0, vertexBuffers[i], vertexSize);
                graphicsDevice.SetVertexInputLayout(inputLayout);
                effect.CurrentTechnique.Passes[0].Apply();
                graphicsDevice.Draw(PrimitiveType.TriangleList, vertexCounts[i]);
            }
        }
    }
}
