// Plays the Unity engine's part, which does not run here: it builds the scene with blank placeholder
// prefabs, then runs ChunkManager's Start and one Update a frame.
using ProceduralLandGeneration.Chunks;
using ProceduralLandGeneration.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ProceduralLandGeneration.Example
{
    public static class Program
    {
        //================
        // FIELDS
        //================
        static Chunk chunkPrefab;

        //================
        // METHODS
        //================
        static int Main(string[] args)
        {
            int radius = 0;
            List<Vector3> frames = new List<Vector3>();
            // Any argument that fails to parse clears readable, and it stays false for the rest of
            // the run.
            bool readable = args.Length > 0 && int.TryParse(args[0], out radius);
            foreach (string arg in args.Skip(1))
            {
                string[] parts = arg.Split(',');
                float x = 0f;
                float z = 0f;
                // A malformed X,Z still adds a frame of zeros below, but the run then stops with
                // exit code 1 before any frame is used.
                readable = readable && parts.Length == 2
                    && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out z);
                frames.Add(new Vector3(x, 0f, z));
            }
            if (!readable)
            {
                Console.WriteLine("usage: dotnet run --project example -- RADIUS [X,Z ...]");
                return 1;
            }

            // Frames turn autoGenerate on: Start then loads nothing and each Update streams chunks
            // around the camera. With no frames, Start alone loads the fixed square.
            ChunkManager manager = BuildScene(radius, frames.Count > 0);
            manager.gameObject.SendMessage("Start");
            // Only here, because with autoGenerate on, Start leaves no chunks and Describe's Min
            // would throw on the empty list.
            if (frames.Count == 0)
            {
                Console.WriteLine("start: " + Describe());
            }
            for (int i = 0; i < frames.Count; i++)
            {
                // Move the camera before Update, which loads around the camera's chunk.
                Camera.main.transform.position = frames[i];
                manager.gameObject.SendMessage("Update");
                Point2 cameraChunk = CoordUtil.GlobalBlockToChunk(CoordUtil.GlobalPositionToGlobalBlock(frames[i]));
                Console.WriteLine("frame " + (i + 1) + ": camera chunk " + cameraChunk.x + " " + cameraChunk.z + ", " + Describe());
            }
            manager.UnloadAll();
            Console.WriteLine("after UnloadAll: " + LoadedChunks().Length + " chunks");
            return 0;
        }

        /// <summary>
        /// Builds the scene as the Unity scene holds it, after destroying what an earlier one left,
        /// and sets ChunkManager's serialized fields as the inspector would.
        /// </summary>
        public static ChunkManager BuildScene(int generationRadius, bool autoGenerate)
        {
            // Clears whatever an earlier call left, so the tests can build a fresh scene each
            // time.
            foreach (GameObject gameObject in UnityEngine.Object.FindObjectsOfType<GameObject>())
            {
                UnityEngine.Object.Destroy(gameObject);
            }

            GameObject prefab = new GameObject("Chunk");
            prefab.AddComponent<MeshFilter>();
            prefab.AddComponent<MeshCollider>();
            // Kept in a static so LoadedChunks can leave the prefab out of its count.
            chunkPrefab = prefab.AddComponent<Chunk>();

            // Camera.main looks this camera up, so it must exist before Start or Update.
            new GameObject("Main Camera").AddComponent<Camera>();

            ChunkManager manager = new GameObject("ChunkManager").AddComponent<ChunkManager>();
            manager.autoGenerate = autoGenerate;
            manager.generationRadius = generationRadius;
            // chunkPrefab is private, so it is set by name. Renaming that field makes GetField
            // return null and this line throw.
            typeof(ChunkManager).GetField("chunkPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, chunkPrefab);
            // The tests pick a tree's expected scale by these names plus "(Clone)", so the names
            // must stay as they are.
            manager.forestTreePrefabs = new List<GameObject> { new GameObject("Tree_01_summer_pal") };
            manager.savannaTreePrefabs = new List<GameObject> { new GameObject("Savanna_tree") };
            manager.grasslandTreePrefabs = new List<GameObject> { new GameObject("Grass_2_pal") };
            manager.snowTreePrefabs = new List<GameObject> { new GameObject("Snow_tree") };
            manager.desertTreePrefabs = new List<GameObject> { new GameObject("Cactus") };
            return manager;
        }

        /// <summary>
        /// The chunks in the scene, less the prefab.
        /// </summary>
        public static Chunk[] LoadedChunks()
        {
            return UnityEngine.Object.FindObjectsOfType<Chunk>().Where(chunk => chunk != chunkPrefab).ToArray();
        }

        /// <summary>
        /// Throws when no chunk is loaded, since Min and Max need at least one position.
        /// </summary>
        static string Describe()
        {
            Chunk[] chunks = LoadedChunks();
            List<Point2> positions = chunks.Select(chunk => CoordUtil.GlobalBlockToChunk(CoordUtil.GlobalPositionToGlobalBlock(chunk.transform.position))).ToList();
            // Trees are counted as the chunks' children.
            int trees = chunks.Sum(chunk => chunk.transform.childCount);
            // Every loaded chunk must already have a mesh, or this throws.
            int vertices = chunks.Sum(chunk => chunk.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
            return chunks.Length + " chunks, x " + positions.Min(p => p.x) + ".." + positions.Max(p => p.x)
                + ", z " + positions.Min(p => p.z) + ".." + positions.Max(p => p.z)
                + ", " + trees + " trees, " + vertices + " vertices";
        }
    }
}
