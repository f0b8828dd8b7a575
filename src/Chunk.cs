/*
 * Builds a chunk's contents once Initialize is called: it records the chunk coordinate, names the
 * object after it, fetches block data from the ChunkManager singleton's generator and then has
 * that singleton's mesh builder turn the data into a mesh.
 */
using ProceduralLandGeneration.Util;
using UnityEngine;
using System.Diagnostics;

namespace ProceduralLandGeneration.Chunks
{
    /// <summary>
    /// Represents a subset of the world. A chunk consists of
    /// multiple blocks.
    /// </summary>
    public class Chunk : MonoBehaviour
    {
        //================
        // FIELDS
        //================
        private Point2 position;

        /// <summary>
        /// Null until LoadChunkData runs; GenerateChunkMesh reads it, so loading has to come first.
        /// </summary>
        private ChunkData chunkData;

        //================
        // METHODS
        //================
        public void Initialize(Point2 position)
        {
            this.position = position;
            this.name = "Chunk " + position.x + " " + position.z;
            LoadChunkData();
            GenerateChunkMesh();
        }

        void LoadChunkData()
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            // load blocks here
            chunkData = ChunkManager.ins.chunkGenerator.GenerateChunkData(this, position);

            watch.Stop();
        }

        void GenerateChunkMesh()
        {
            Stopwatch watch = new Stopwatch();

            watch.Start();

            var mesh = ChunkManager.ins.chunkMeshBuilder.BuildMesh(chunkData);
            // One mesh instance feeds both the renderer and the collider, so collisions match the
            // drawn surface.
            GetComponent<MeshFilter>().sharedMesh = mesh;
            GetComponent<MeshCollider>().sharedMesh = mesh;

            watch.Stop();
        }
    }
}
