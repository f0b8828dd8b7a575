/*
 * Keeps the live chunk objects in a dictionary keyed by chunk coordinate. Start creates the
 * generator and mesh builder that each Chunk reaches through the singleton instance, so no chunk
 * can be built before Start. With autoGenerate off, Start builds a fixed square of chunks around
 * the origin once. With it on, every frame loads missing chunks in a square around the main
 * camera's chunk and destroys those outside it. The tree prefab lists are read by ChunkGenerator,
 * which picks a list by surface block id.
 */
using ProceduralLandGeneration.Util;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace ProceduralLandGeneration.Chunks
{
    /// <summary>
    /// Manages the chunks surrounding a player.
    /// </summary>
    public class ChunkManager : Singleton<ChunkManager>
    {
        //================
        // FIELDS
        //================
        [SerializeField]
        [Tooltip("Whether or not to update the loaded chunks when the player moves.")]
        public bool autoGenerate = true;

        [SerializeField]
        [Tooltip("The radius in chunks around the user indicating how many chunks to generate.")]
        public int generationRadius = 6;

        [SerializeField]
        Chunk chunkPrefab;

        [SerializeField]
        public List<GameObject> forestTreePrefabs;
        [SerializeField]
        public List<GameObject> savannaTreePrefabs;
        [SerializeField]
        public List<GameObject> grasslandTreePrefabs;
        [SerializeField]
        public List<GameObject> snowTreePrefabs;
        [SerializeField]
        public List<GameObject> desertTreePrefabs;

        /// <summary>
        /// Holds one entry per loaded chunk; LoadChunk checks it so a coordinate is never built
        /// twice.
        /// </summary>
        Dictionary<Point2, Chunk> chunks;

        public ChunkGenerator chunkGenerator { get; private set; }
        public ChunkMeshBuilder chunkMeshBuilder { get; private set; }

        //================
        // METHODS
        //================

        // Use this for initialization
        private void Start()
        {
            chunks = new Dictionary<Point2, Chunk>();
            chunkGenerator = new ChunkGenerator();
            chunkMeshBuilder = new ChunkMeshBuilder();

            if(!autoGenerate)
            {
                // This square is centred on chunk (0, 0) rather than on the camera, and it is
                // never refreshed.
                for(int x = -generationRadius; x <= generationRadius; x++)
                {
                    for(int z = -generationRadius; z <= generationRadius; z++)
                    {
                        LoadChunk(new Point2(x, z));
                    }
                }
            }
        }

        // Update is called once per frame
        private void Update()
        {
            if (autoGenerate)
            {
                // Check surrounding area of player
                // Generate chunks where needed.
                // Destroy chunks where needed.
                UpdateSurroundingChunks();
            }
        }

        public void UnloadAll()
        {
            foreach (var chunkTuple in chunks)
            {
                Destroy(chunkTuple.Value.gameObject);
            }
            chunks.Clear();
        }

        void UpdateSurroundingChunks()
        {
            // Load new chunks.
            Point2 playerChunk = CoordUtil.GlobalBlockToChunk(CoordUtil.GlobalPositionToGlobalBlock(Camera.main.transform.position));

            int loadedChunks = 0;

            Stopwatch watch = new Stopwatch();
            watch.Start();

            for (int i = -generationRadius; i <= generationRadius; i++)
            {
                for (int j = -generationRadius; j <= generationRadius; j++)
                {
                    // Offsets the square by the camera's chunk, so the loaded area follows the
                    // camera.
                    Point2 genChunk = new Point2(i + playerChunk.x, j + playerChunk.z);

                    if (!chunks.ContainsKey(genChunk))
                    {
                        LoadChunk(genChunk);
                        loadedChunks++;
                    }
                }
            }

            watch.Stop();

            // Unload unused chunks
            List<Point2> destroyPositions = new List<Point2>();
            // Keys are only collected here and removed after the loop, because removing from a
            // Dictionary while enumerating it throws an InvalidOperationException.
            foreach(var chunkTuple in chunks)
            {
                Point2 chunkPos = chunkTuple.Key;

                // Uses the same square test as the load loop, so a chunk loaded this frame is
                // never unloaded in the same frame.
                if (Mathf.Abs(playerChunk.x - chunkPos.x) > generationRadius ||
                    Mathf.Abs(playerChunk.z - chunkPos.z) > generationRadius)
                {
                    destroyPositions.Add(chunkPos);
                    UnloadChunk(chunkPos);
                }
            }

            foreach(var chunkPos in destroyPositions)
            {
                chunks.Remove(chunkPos);
            }
        }

        public void LoadChunk(Point2 chunkPos)
        {
            if(!chunks.ContainsKey(chunkPos))
            {
                var newChunk = Instantiate(chunkPrefab);
                // Initialize generates the data, the mesh and the trees before the chunk is moved
                // into place.
                newChunk.Initialize(chunkPos);

                // Example: with chunkwidth 16 and blockwidth 1, chunk (2, -1) sits at world (32,
                // 0, -16).
                float offset = ChunkConstants.chunkwidth * ChunkConstants.blockwidth;

                var worldPos = new Vector3(chunkPos.x * offset, 0, chunkPos.z * offset);
                newChunk.transform.position = worldPos;

                chunks.Add(chunkPos, newChunk);
            }
        }

        /// <summary>
        /// Destroys the object but leaves the dictionary entry. Callers have to remove the key, or
        /// LoadChunk would keep skipping that coordinate.
        /// </summary>
        public void UnloadChunk(Point2 chunkPos)
        {
            if(chunks.ContainsKey(chunkPos))
            {
                var chunk = chunks[chunkPos];
                Destroy(chunk.gameObject);
            }
        }
    }
}
