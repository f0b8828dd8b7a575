namespace ProceduralLandGeneration.Util
{
    public static class ChunkConstants
    {
        /// <summary>
        /// Blocks along X and Z of one chunk.
        /// </summary>
        public const int chunkwidth = 16;

        /// <summary>
        /// Blocks along Y of one chunk.
        /// </summary>
        public const int chunkheight = 100;

        /// <summary>
        /// World units along X and Z of one block.
        /// </summary>
        public const float blockwidth = 1f;

        /// <summary>
        /// World units along Y of one block.
        /// </summary>
        public const float blockheight = 1f;

        /// <summary>
        /// Blocks along X and Z of one biome cell.
        /// </summary>
        public const int biomewidth = 64;
    }
}
