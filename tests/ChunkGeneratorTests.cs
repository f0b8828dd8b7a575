/*
 * Exercises terrain generation, biome blending and fractal noise. The terrain test builds a scene
 * and sends Start, then asks the manager's generator for one chunk. It checks that each column is
 * a surface block over a single fill block, that heights vary, and that a second run gives the
 * same blocks. It also checks that trees sit on allowed surfaces, spaced apart and scaled by
 * prefab. The blending test calls a non-public method by reflection, and the noise test samples
 * two noise methods over a grid.
 */
using ProceduralLandGeneration.Chunks;
using ProceduralLandGeneration.Example;
using ProceduralLandGeneration.Util;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace ProceduralLandGeneration.Tests
{
    public class ChunkGeneratorTests
    {
        // Each surface id and the id beneath it.
        static readonly Dictionary<short, short> subsurface = new Dictionary<short, short>
        {
            { 1, 2 }, { 3, 4 }, { 5, 6 }, { 7, 8 }, { 9, 9 }, { 10, 10 }
        };

        /// <summary>
        /// Scans down from the highest layer to the first non-zero block; returns -1 when the whole
        /// column is empty, which the callers reject.
        /// </summary>
        static int Top(ChunkData chunkData, int x, int z)
        {
            int y = ChunkConstants.chunkheight - 1;
            while (y >= 0 && chunkData.GetBlock(x, y, z) == 0)
            {
                y--;
            }
            return y;
        }

        [Fact]
        public void GenerateChunkDataFillsColumnsAndPlantsTrees()
        {
            // Start has to run first so that ChunkManager.ins and its generator are set up before
            // they are read below.
            Program.BuildScene(0, false).gameObject.SendMessage("Start");
            Point2 chunkPos = new Point2(-9, -8);
            Chunk chunk = new GameObject("Chunk").AddComponent<Chunk>();

            ChunkData chunkData = ChunkManager.ins.chunkGenerator.GenerateChunkData(chunk, chunkPos);

            HashSet<int> heights = new HashSet<int>();
            for (int x = 0; x < ChunkConstants.chunkwidth; x++)
            {
                for (int z = 0; z < ChunkConstants.chunkwidth; z++)
                {
                    int top = Top(chunkData, x, z);
                    Assert.True(top >= 0);
                    short surface = chunkData.GetBlock(x, top, z);
                    // Every column must end in a known surface id, and every block beneath it must
                    // be that id's mapped fill. For example, surface 1 means all lower blocks are
                    // 2, and surfaces 9 and 10 make the column uniform.
                    Assert.Contains(surface, subsurface.Keys);
                    for (int y = 0; y < top; y++)
                    {
                        Assert.Equal(subsurface[surface], chunkData.GetBlock(x, y, z));
                    }
                    heights.Add(top);
                }
            }
            // A single distinct height would mean flat terrain, so at least two different tops are
            // required across the chunk.
            Assert.True(heights.Count > 1);

            // A fresh Chunk is passed so this second run's trees attach elsewhere and stay out of
            // the tree list read from the first chunk. Comparing the whole volume checks that the
            // same chunk position always yields the same blocks.
            ChunkData again = ChunkManager.ins.chunkGenerator.GenerateChunkData(new GameObject("Chunk").AddComponent<Chunk>(), chunkPos);
            for (int x = 0; x < ChunkConstants.chunkwidth; x++)
            {
                for (int y = 0; y < ChunkConstants.chunkheight; y++)
                {
                    for (int z = 0; z < ChunkConstants.chunkwidth; z++)
                    {
                        Assert.Equal(chunkData.GetBlock(x, y, z), again.GetBlock(x, y, z));
                    }
                }
            }

            // The chunk sits at the origin, so each tree's position is local to it.
            List<Transform> trees = Enumerable.Range(0, chunk.transform.childCount).Select(chunk.transform.GetChild).ToList();
            Assert.NotEmpty(trees);
            foreach (Transform tree in trees)
            {
                // Flooring maps a tree at, say, x 3.5 and z 7.2 to column (3, 7), and its base
                // must then be exactly one unit above that column's top block.
                int x = Mathf.FloorToInt(tree.position.x);
                int z = Mathf.FloorToInt(tree.position.z);
                int top = Top(chunkData, x, z);
                Assert.Equal(top + 1f, tree.position.y);
                // Surface 3 is absent from this list, so no tree may stand on it.
                Assert.Contains(chunkData.GetBlock(x, top, z), new short[] { 1, 5, 7, 9, 10 });
                // No other tree may lie within one unit on both x and z, so trees never share or
                // touch cells, diagonals included.
                Assert.DoesNotContain(trees, other => other != tree
                    && Mathf.Abs(other.position.x - tree.position.x) <= 1f && Mathf.Abs(other.position.z - tree.position.z) <= 1f);

                // The expected scale depends on the clone's name: 12 for the grass prefab, 5 for
                // the summer tree and 3 for any other. Only the x component is checked.
                float scale = tree.name == "Grass_2_pal(Clone)" ? 12f : tree.name == "Tree_01_summer_pal(Clone)" ? 5f : 3f;
                Assert.Equal(scale, tree.localScale.x);
            }
        }

        [Fact]
        public void BiomesAtEqualDistanceBlendToTheirWeightedMean()
        {
            // Hills (amplification 0.9, blend factor 0.5) and grassland (0.3, 1) weigh in as 0.5 and 1.
            Biome hills = Enumerable.Range(0, 100).Select(i => new Biome(i, 0, 0, 0)).First(b => b.block == 3);
            Biome grassland = Enumerable.Range(0, 100).Select(i => new Biome(i, 0, 0, 0)).First(b => b.block == 1);
            // Equal distances leave only the blend factors as weights: (0.9 × 0.5 + 0.3 × 1) /
            // (0.5 + 1) = 0.75 / 1.5 = 0.5.
            var closestBiomes = new List<Pair<Biome, float>> { new Pair<Biome, float>(hills, 10f), new Pair<Biome, float>(grassland, 10f) };

            // Reflection is needed because CalculateAmplification is a non-public instance method.
            object amplification = typeof(ChunkGenerator).GetMethod("CalculateAmplification", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(new ChunkGenerator(), new object[] { closestBiomes });

            Assert.Equal(0.5f, (float)amplification, 5);
        }

        [Fact]
        public void NoiseSumStaysWithinRangeAndRepeats()
        {
            foreach (NoiseMethod method in new NoiseMethod[] { Noise.valueMethods[1], Noise.simplexMethods[1] })
            {
                List<float> values = new List<float>();
                // The 1.7 and 2.3 steps keep most samples off whole-number points across -60 to
                // 60. The Vector3(x, z) constructor puts the second loop variable into y and
                // leaves z at 0.
                for (float x = -60f; x < 60f; x += 1.7f)
                {
                    for (float z = -60f; z < 60f; z += 2.3f)
                    {
                        float value = Noise.Sum(method, new Vector3(x, z), 0.1f, 3, 2f, 0.5f).value;
                        Assert.InRange(value, -1f, 1f);
                        // A repeated call with identical arguments must return the identical
                        // value, so Sum holds no hidden state between calls.
                        Assert.Equal(value, Noise.Sum(method, new Vector3(x, z), 0.1f, 3, 2f, 0.5f).value);
                        values.Add(value);
                    }
                }
                // A spread above 0.5 rules out output that is flat or nearly constant.
                Assert.True(values.Max() - values.Min() > 0.5f);
            }
        }
    }
}
