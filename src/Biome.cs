using ProceduralLandGeneration.Util;
using UnityEngine;

namespace ProceduralLandGeneration.Chunks
{
    /// <summary>
    /// One biome cell: its kind and its centre, jittered inside the cell.
    /// </summary>
    public class Biome
    {
        //================
        // FIELDS
        //================

        /// <summary>
        /// One row a kind: surface block, amplification, blend factor, tree-noise frequency.
        /// </summary>
        static readonly float[,] kinds =
        {
            { 1, 0.3f, 1f, 0.3f },   // grassland
            { 3, 0.9f, 0.5f, 0f },   // hills, with no tree list
            { 5, 0.35f, 1f, 0.15f }, // savanna
            { 7, 0.45f, 1f, 0.6f },  // forest
            { 9, 0.25f, 1.5f, 0.1f },// desert
            { 10, 0.7f, 0.75f, 0.2f }// snow
        };

        int centerX;
        int centerZ;

        public short block { get; private set; }
        public float amplification { get; private set; }
        public float blendFactor { get; private set; }
        public float treeGenerationFrequency { get; private set; }

        //================
        // METHODS
        //================
        public Biome(int biomeBlockX, int biomeBlockZ, int varX, int varZ)
        {
            centerX = biomeBlockX * ChunkConstants.biomewidth + varX;
            centerZ = biomeBlockZ * ChunkConstants.biomewidth + varZ;

            // The unshifted sample at the cell picks its kind; the jitter samples lie 1000 cells away.
            float noise = Noise.valueMethods[1](new Vector3(biomeBlockX, biomeBlockZ), 1f).value * 0.5f + 0.5f;
            int kind = System.Math.Min((int)(noise * kinds.GetLength(0)), kinds.GetLength(0) - 1);

            block = (short)kinds[kind, 0];
            amplification = kinds[kind, 1];
            blendFactor = kinds[kind, 2];
            treeGenerationFrequency = kinds[kind, 3];
        }

        public float GetDistanceSquare(int globalX, int globalZ)
        {
            float dx = globalX - centerX;
            float dz = globalZ - centerZ;
            return dx * dx + dz * dz;
        }
    }
}
