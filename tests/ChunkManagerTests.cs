/*
 * Checks which chunks ChunkManager keeps loaded, identified by their "Chunk x z" names. When
 * BuildScene gets false, Start loads a fixed square one chunk either side of the origin and Update
 * leaves it alone. When it gets true, Start loads nothing and each Update loads the square around
 * the camera, unloading chunks and their trees that fall outside it. UnloadAll is checked to clear
 * both chunks and clones.
 */
using ProceduralLandGeneration.Chunks;
using ProceduralLandGeneration.Example;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene and ChunkManager.ins are static, as in Unity, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProceduralLandGeneration.Tests
{
    public class ChunkManagerTests
    {
        /// <summary>
        /// Lists every name in the inclusive ranges, so (-1, 1, -1, 1) gives nine names. Both this
        /// and LoadedNames sort by string, so the comparison ignores load order.
        /// </summary>
        static string[] Square(int minX, int maxX, int minZ, int maxZ)
        {
            return (from x in Enumerable.Range(minX, maxX - minX + 1)
                    from z in Enumerable.Range(minZ, maxZ - minZ + 1)
                    select "Chunk " + x + " " + z).OrderBy(name => name).ToArray();
        }

        static string[] LoadedNames()
        {
            return Program.LoadedChunks().Select(chunk => chunk.name).OrderBy(name => name).ToArray();
        }

        [Fact]
        public void StartLoadsTheFixedSquareOnce()
        {
            ChunkManager manager = Program.BuildScene(1, false);
            manager.gameObject.SendMessage("Start");

            Assert.Equal(Square(-1, 1, -1, 1), LoadedNames());
            foreach (Chunk chunk in Program.LoadedChunks())
            {
                string[] parts = chunk.name.Split(' ');
                // Each chunk sits at its index times 16 on x and z at height 0, so "Chunk -1 1"
                // lies at (-16, 0, 16).
                Assert.Equal(int.Parse(parts[1]) * 16f, chunk.transform.position.x);
                Assert.Equal(0f, chunk.transform.position.y);
                Assert.Equal(int.Parse(parts[2]) * 16f, chunk.transform.position.z);
            }

            // Without autoGenerate, Update leaves the square where it is.
            Camera.main.transform.position = new Vector3(100f, 0f, 100f);
            manager.gameObject.SendMessage("Update");
            Assert.Equal(Square(-1, 1, -1, 1), LoadedNames());
        }

        [Fact]
        public void UpdateStreamsTheSquareAroundTheCamera()
        {
            ChunkManager manager = Program.BuildScene(1, true);
            manager.gameObject.SendMessage("Start");
            Assert.Empty(Program.LoadedChunks());

            // 40 / 16 = 2.5 floors to chunk 2, so the square spans x 1 to 3 and z -1 to 1.
            Camera.main.transform.position = new Vector3(40f, 0f, 0f);
            manager.gameObject.SendMessage("Update");
            Assert.Equal(Square(1, 3, -1, 1), LoadedNames());

            // Chunks beyond the radius leave the scene, trees and all.
            Camera.main.transform.position = new Vector3(-40f, 0f, -0.5f);
            manager.gameObject.SendMessage("Update");
            Assert.Equal(Square(-4, -2, -2, 0), LoadedNames());
            // Every object named with "(Clone)" must be counted among the loaded chunks' children,
            // so unloaded chunks leave none behind.
            Assert.Equal(Program.LoadedChunks().Sum(chunk => chunk.transform.childCount),
                Object.FindObjectsOfType<GameObject>().Count(gameObject => gameObject.name.EndsWith("(Clone)")));
        }

        [Fact]
        public void UnloadAllEmptiesTheScene()
        {
            ChunkManager manager = Program.BuildScene(1, false);
            manager.gameObject.SendMessage("Start");

            manager.UnloadAll();

            Assert.Empty(Program.LoadedChunks());
            Assert.DoesNotContain(Object.FindObjectsOfType<GameObject>(), gameObject => gameObject.name.EndsWith("(Clone)"));
        }
    }
}
