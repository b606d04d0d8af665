// Replacement for AssimpNet, which NuGet does not serve here: it hands the import to Debian's native
// assimp library (package libassimp5) and copies the meshes out of the native scene.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SharpDX;

namespace Assimp
{
    [Flags]
    public enum PostProcessSteps
    {
        Triangulate = 0x8,
    }

    public class Mesh
    {
        public Vector3[] Vertices;
        public Vector3[] Normals;
        /// <summary>The first texture coordinate channel, in X and Y.</summary>
        public Vector3[] TextureCoords;
        /// <summary>
        /// Faces are plain index arrays here, whereas AssimpNet gives Face objects that hold their
        /// indices.
        /// </summary>
        public List<int[]> Faces = new List<int[]>();
    }

    public class Scene
    {
        public List<Mesh> Meshes = new List<Mesh>();
    }

    public class AssimpImporter
    {
        private const string Library = "libassimp.so.5";

        [DllImport(Library)]
        private static extern IntPtr aiImportFile(string file, uint flags);

        [DllImport(Library)]
        private static extern void aiReleaseImport(IntPtr scene);

        [DllImport(Library)]
        private static extern IntPtr aiGetErrorString();

        // The leading fields of assimp's aiScene, aiMesh and aiFace.
        [StructLayout(LayoutKind.Sequential)]
        private struct AiScene
        {
            public uint Flags;
            public IntPtr RootNode;
            public uint NumMeshes;
            public IntPtr Meshes;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct AiMesh
        {
            public uint PrimitiveTypes;
            public uint NumVertices;
            public uint NumFaces;
            public IntPtr Vertices;
            public IntPtr Normals;
            public IntPtr Tangents;
            public IntPtr Bitangents;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public IntPtr[] Colors;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public IntPtr[] TextureCoords;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public uint[] NumUVComponents;
            public IntPtr Faces;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct AiFace
        {
            public uint NumIndices;
            public IntPtr Indices;
        }

        public Scene ImportFile(string file, PostProcessSteps steps)
        {
            IntPtr native = aiImportFile(file, (uint)steps);
            if (native == IntPtr.Zero)
            {
                // A failed import throws InvalidOperationException carrying assimp's error text,
                // whereas AssimpNet throws its own AssimpException.
                throw new InvalidOperationException(Marshal.PtrToStringAnsi(aiGetErrorString()));
            }
            try
            {
                var aiScene = Marshal.PtrToStructure<AiScene>(native);
                var scene = new Scene();
                for (int m = 0; m < aiScene.NumMeshes; m++)
                {
                    var aiMesh = Marshal.PtrToStructure<AiMesh>(Marshal.ReadIntPtr(aiScene.Meshes, m * IntPtr.Size));
                    int count = (int)aiMesh.NumVertices;
                    var mesh = new Mesh
                    {
                        Vertices = ReadVectors(aiMesh.Vertices, count),
                        Normals = ReadVectors(aiMesh.Normals, count),
                        TextureCoords = ReadVectors(aiMesh.TextureCoords[0], count)
                    };
                    int faceSize = Marshal.SizeOf<AiFace>();
                    for (int f = 0; f < aiMesh.NumFaces; f++)
                    {
                        var aiFace = Marshal.PtrToStructure<AiFace>(aiMesh.Faces + f * faceSize);
                        var indices = new int[aiFace.NumIndices];
                        Marshal.Copy(aiFace.Indices, indices, 0, indices.Length);
                        mesh.Faces.Add(indices);
                    }
                    scene.Meshes.Add(mesh);
                }
                return scene;
            }
            finally
            {
                aiReleaseImport(native);
            }
        }

        /// <summary>
        /// Copies count native three-float vectors; a missing channel gives zero vectors.
        /// </summary>
        private static Vector3[] ReadVectors(IntPtr source, int count)
        {
            var floats = new float[count * 3];
            if (source != IntPtr.Zero)
            {
                Marshal.Copy(source, floats, 0, floats.Length);
            }
            var vectors = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                vectors[i] = new Vector3(floats[3 * i], floats[3 * i + 1], floats[3 * i + 2]);
            }
            return vectors;
        }
    }
}
