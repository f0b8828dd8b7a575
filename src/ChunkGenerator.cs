/*
 * Turns a chunk coordinate into block data and tree objects. It first samples biomes for the biome
 * cells under the chunk plus a two-cell margin. Then, for each block column, it ranks the nearest
 * biome of each block type, takes the nearest one's block and blends amplification across biomes
 * at similar distances. It scales a simplex height noise by that amplification to get the column
 * height. The column is filled from the top down, and trees are spawned on top cells that hold a
 * local maximum of a second noise.
 */
using ProceduralLandGeneration.Util;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace ProceduralLandGeneration.Chunks
{
    public class ChunkGenerator
    {
        public ChunkGenerator()
        {
        }

        /// <summary>
        /// The Chunk is used only as the parent for spawned trees; the returned data holds the
        /// blocks.
        /// </summary>
        public ChunkData GenerateChunkData(Chunk chunk, Point2 chunkPos)
        {
            ChunkData chunkData = new ChunkData(chunkPos);

            // generate biomes here
            Dictionary<Point2, Biome> chunkBiomes = GenerateChunkBiomeTable(chunkPos);

            for (int x = 0; x < ChunkConstants.chunkwidth; x++)
            {
                for (int z = 0; z < ChunkConstants.chunkwidth; z++)
                {
                    // y is passed as 0 because only the horizontal global position feeds biome
                    // distance and noise.
                    Point3 blockPos = CoordUtil.LocalBlockToGlobalBlock(chunkPos.x, chunkPos.z, x, 0, z);

                    List<Pair<Biome, float>> closestBiomes = GetClosestBiomes(chunkBiomes, blockPos);
                    // GetClosestBiomes sorts ascending by distance, so index 0 is the nearest
                    // biome and its block id is used for the whole column.
                    Biome closestBiome = closestBiomes[0].x;
                    short block = closestBiome.block;
                    float blendedAmp = CalculateAmplification(closestBiomes);

                    float blockNoise = Noise.Sum(Noise.simplexMethods[1],
                        new Vector3(blockPos.x, blockPos.z), 0.005f, 3, 2f, 0.5f)
                        .value * 0.5f + 0.5f;
                    // Example: a noise value of 0.2 becomes 0.6; with a chunk height of 64 and
                    // amplification 1.5 the column is (int)57.6 = 57 cells tall. Heights above
                    // chunkheight just fill every cell, since y never exceeds chunkheight - 1.
                    int gencol = (int)(blockNoise * ChunkConstants.chunkheight * blendedAmp);

                    // Forces at least the bottom cell to be solid, so every column has a top cell.
                    if (gencol == 0)
                    {
                        gencol = 1;
                    }

                    // Starts true so the first solid cell met from above counts as the surface.
                    bool surface = true;

                    for (int y = ChunkConstants.chunkheight - 1; y >= 0; y--)
                    {
                        // The top solid cell keeps the biome's id (1, 3, 5 or 7) and every cell
                        // below it becomes id + 1; after that one switch none of these branches
                        // match again. Other ids, such as 9 or 10, fill the whole column
                        // unchanged.
                        if (block == 1)
                        {
                            block = surface ? (short)1 : (short)2;
                        }
                        else if (block == 3)
                        {
                            block = surface ? (short)3 : (short)4;
                        }
                        else if (block == 5)
                        {
                            block = surface ? (short)5 : (short)6;
                        }
                        else if (block == 7)
                        {
                            block = surface ? (short)7 : (short)8;
                        }
                            

                        if (y < gencol)
                        {
                            chunkData.SetBlock(x, y, z, block);

                            // Only the top solid cell can carry a tree, and a frequency of 0 turns
                            // trees off for that biome.
                            if(surface
                                && closestBiome.treeGenerationFrequency != 0f
                                && IsValidTreePosition(blockPos.x, blockPos.z, closestBiome.treeGenerationFrequency))
                            {
                                // generate tree
                                GameObject tree = GetTree(blockPos.x, blockPos.z, block);
                                if (tree != null)
                                {
                                    // Centres the tree on the cell's top face. The position is
                                    // written before parenting, and SetParent keeps world position
                                    // by default. ChunkManager.LoadChunk moves the chunk only
                                    // after Initialize returns, so the tree keeps this offset from
                                    // where the chunk object was created and then moves with it.
                                    tree.transform.position = new Vector3((x + 0.5f) * ChunkConstants.blockwidth, (y + 1f) * ChunkConstants.blockheight, (z + 0.5f) * ChunkConstants.blockwidth);
                                    tree.transform.SetParent(chunk.transform);
                                }
                            }

                            // Cells below this one now count as subsurface.
                            surface = false;
                        }
                        else
                        {
                            surface = true;
                        }
                    }
                }
            }

            return chunkData;
        }

        /// <summary>
        /// Seeds System.Random from the global column, so the same column always gets the same
        /// prefab, rotation and scale when regenerated. Only block ids 1, 5, 7, 9 and 10 have
        /// prefab lists; any other id returns null and no tree is placed.
        /// </summary>
        GameObject GetTree(int x, int z, short biomeBlock)
        {
            System.Random rand = new System.Random((int)(Mathf.Sin(x * 31 + z) * 1372f) * z * 31);

            GameObject treePrefab = null;

            if (biomeBlock == 5)
            {
                int treeCount = ChunkManager.ins.savannaTreePrefabs.Count;
                // Random.Next never returns a negative value, so the modulo gives an index from 0
                // to Count - 1.
                treePrefab = ChunkManager.ins.savannaTreePrefabs[rand.Next() % treeCount];
            }
            else if (biomeBlock == 7)
            {
                int treeCount = ChunkManager.ins.forestTreePrefabs.Count;
                treePrefab = ChunkManager.ins.forestTreePrefabs[rand.Next() % treeCount];
            }
            else if (biomeBlock == 1)
            {
                int treeCount = ChunkManager.ins.grasslandTreePrefabs.Count;
                treePrefab = ChunkManager.ins.grasslandTreePrefabs[rand.Next() % treeCount];
            }
            else if (biomeBlock == 9)
            {
                int treeCount = ChunkManager.ins.desertTreePrefabs.Count;
                treePrefab = ChunkManager.ins.desertTreePrefabs[rand.Next() % treeCount];
            }
            else if (biomeBlock == 10)
            {
                int treeCount = ChunkManager.ins.snowTreePrefabs.Count;
                treePrefab = ChunkManager.ins.snowTreePrefabs[rand.Next() % treeCount];
            }

            if (treePrefab != null)
            {
                GameObject tree = GameObject.Instantiate(treePrefab);
                tree.transform.Rotate(Vector3.up, rand.Next() / 360);

                // Scale is chosen by prefab name: the two named prefabs get 12 and 5, and every
                // other prefab gets 3.
                if(treePrefab.name == "Grass_2_pal")
                {
                    tree.transform.localScale = new Vector3(12f, 12f, 12f);
                }
                else if (treePrefab.name == "Tree_01_summer_pal")
                {
                    tree.transform.localScale = new Vector3(5f, 5f, 5f);
                }
                else
                {
                    tree.transform.localScale = new Vector3(3f, 3f, 3f);
                }

                return tree;
            }

            return null;
        }

        /// <summary>
        /// Accepts a cell only if its tree noise is strictly greater than that of all eight
        /// neighbours. As a result, no two adjacent cells both qualify, and a tie rejects both.
        /// </summary>
        bool IsValidTreePosition(int x, int z, float treeGenerationFrequency)
        {
            float noise = GetTreePositionNoise(x, z, treeGenerationFrequency);

            for(int i = x - 1; i <= x + 1; i++)
            {
                for(int j = z - 1; j <= z + 1; j++)
                {
                    if (i == x && j == z)
                        continue;

                    if (GetTreePositionNoise(i, j, treeGenerationFrequency) >= noise)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses a single octave at the biome's own frequency, with the same 0.5 scale and shift as
        /// the height noise.
        /// </summary>
        float GetTreePositionNoise(int globalX, int globalZ, float frequency)
        {
            return Noise.Sum(
                Noise.simplexMethods[1],
                new Vector3(globalX, globalZ), frequency, 1, 2, 0.5f).value * 0.5f + 0.5f;
        }

        /// <summary>
        /// Starts from the nearest biome's amplification. Each other biome whose distance is within
        /// 0.8 * biomewidth of the nearest one's is folded into a running mean weighted by
        /// blendFactor. The result is then mixed with the previous value according to how close the
        /// distances are. Biomes farther off are ignored, and a lone biome returns its own
        /// amplification.
        /// </summary>
        float CalculateAmplification(List<Pair<Biome, float>> closestBiomes)
        {
            Biome closestBiome = closestBiomes[0].x;
            float closestBiomeDistance = closestBiomes[0].y;

            float totalBlendFactor = closestBiome.blendFactor;
            float blendedAmp = closestBiome.amplification;

            float lerpedAmp = closestBiome.amplification;

            for (int i = 1; i < closestBiomes.Count; i++)
            {
                Biome otherBiome = closestBiomes[i].x;
                float otherBiomeDistance = closestBiomes[i].y;

                float distanceDiff = Mathf.Abs(closestBiomeDistance - otherBiomeDistance);

                float lerpConst = ChunkConstants.biomewidth * 0.8f;
                if (distanceDiff < lerpConst)
                {
                    float beforeBlendFactor = totalBlendFactor;
                    totalBlendFactor += otherBiome.blendFactor;

                    blendedAmp = (blendedAmp * beforeBlendFactor / totalBlendFactor) +
                        (otherBiome.blendFactor * otherBiome.amplification / totalBlendFactor);

                    // Example: the nearest biome has amp 1 and the other amp 3, both with
                    // blendFactor 1, and the distance gap is a quarter of lerpConst. blendedAmp =
                    // 1·1/2 + 1·3/2 = 2, then Lerp(2, 1, 0.25) = 1.75. Equal distances give t = 0
                    // and the full blended value.
                    lerpedAmp = Mathf.Lerp(blendedAmp, lerpedAmp, distanceDiff / lerpConst);
                }
            }

            return lerpedAmp;
        }

        /// <summary>
        /// Keeps one biome per block id, the nearest of that type, so repeated biomes of one kind
        /// do not outweigh others in blending. The list is sorted nearest first and pairs each
        /// biome with its real distance, the square root of GetDistanceSquare.
        /// </summary>
        List<Pair<Biome, float>> GetClosestBiomes(Dictionary<Point2, Biome> biomes, Point3 globalBlock)
        {
            var result = new List<Pair<Biome, float>>();

            // get distinct biome types (filters out repeating biomes)
            List<Biome> biomesDistinct = biomes.Values.GroupBy(x => x.block)
                .Select(y => y.OrderBy(z => z.GetDistanceSquare(globalBlock.x, globalBlock.z)).First())
                .OrderBy(w => w.GetDistanceSquare(globalBlock.x, globalBlock.z))
                .ToList();

            foreach (var biome in biomesDistinct)
            {
                result.Add(new Pair<Biome, float>(biome, Mathf.Sqrt(biome.GetDistanceSquare(globalBlock.x, globalBlock.z))));
            }

            return result;
        }

        /// <summary>
        /// Keys cover every biome cell from the chunk's first to its last block, widened by two
        /// cells on each side, so edge columns can still find nearby biome centres in neighbouring
        /// cells. Example: a chunk spanning biome cells 3..4 on x samples cells 1..6. Each key is
        /// visited once, so Add never meets a duplicate.
        /// </summary>
        Dictionary<Point2, Biome> GenerateChunkBiomeTable(Point2 chunkPos)
        {
            Dictionary<Point2, Biome> result = new Dictionary<Point2, Biome>();

            Point3 firstBlock = CoordUtil.LocalBlockToGlobalBlock(chunkPos, new Point3(0, 0, 0));
            Point2 minBiomeBlock = CoordUtil.GlobalBlockToBiomeBlock(firstBlock);

            Point3 lastBlock = CoordUtil.LocalBlockToGlobalBlock(chunkPos, new Point3(ChunkConstants.chunkwidth - 1, 0, ChunkConstants.chunkwidth - 1));
            Point2 maxBiomeBlock = CoordUtil.GlobalBlockToBiomeBlock(lastBlock);

            // biomes with 2 block of boundary
            for (int i = minBiomeBlock.x - 2; i <= maxBiomeBlock.x + 2; i++)
            {
                for (int j = minBiomeBlock.z - 2; j <= maxBiomeBlock.z + 2; j++)
                {
                    Biome newBiome = GetBiomeAtBiomeBlock(i, j);
                    result.Add(new Point2(i, j), newBiome);
                }
            }

            return result;
        }

        /// <summary>
        /// Depends only on the biome cell coordinates, so adjacent chunks sample the same biome for
        /// a shared cell. The two samples are offset by 1000 on different axes so the x and z
        /// jitter come from different noise positions. Each is scaled by biomewidth and truncated
        /// to an int.
        /// </summary>
        Biome GetBiomeAtBiomeBlock(int biomeBlockX, int biomeBlockZ)
        {
            // translation values to acccount for other noise functions
            float biomeBlockNoiseX = Noise.Sum(
                Noise.valueMethods[1],
                new Vector3(biomeBlockX + 1000, biomeBlockZ), 1, 1, 2, 0.5f).value * 0.5f + 0.5f;
            int biomeBlockVarX = (int)(biomeBlockNoiseX * ChunkConstants.biomewidth);

            float biomeBlockNoiseZ = Noise.Sum(
                Noise.valueMethods[1],
                new Vector3(biomeBlockX, biomeBlockZ + 1000), 1, 1, 2, 0.5f).value * 0.5f + 0.5f;
            int biomeBlockVarZ = (int)(biomeBlockNoiseZ * ChunkConstants.biomewidth);

            return new Biome(biomeBlockX, biomeBlockZ, biomeBlockVarX, biomeBlockVarZ);
        }
    }
}
