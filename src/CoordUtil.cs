using UnityEngine;

namespace ProceduralLandGeneration.Util
{
    /// <summary>
    /// Converts between world positions, global and local blocks, chunks and biome cells. Negative
    /// coordinates floor: block -1 is in chunk -1.
    /// </summary>
    public static class CoordUtil
    {
        /// <summary>
        /// Floors rather than truncates. For example, (-0.5, 2.5, 16.5) gives (-1, 2, 16).
        /// </summary>
        public static Point3 GlobalPositionToGlobalBlock(Vector3 position)
        {
            return new Point3(
                Mathf.FloorToInt(position.x / ChunkConstants.blockwidth),
                Mathf.FloorToInt(position.y / ChunkConstants.blockheight),
                Mathf.FloorToInt(position.z / ChunkConstants.blockwidth));
        }

        public static Point2 GlobalBlockToChunk(Point3 globalBlock)
        {
            // The float cast keeps integer division from truncating toward zero. Block -1 gives
            // -0.0625, which floors to chunk -1. Block -17 gives chunk -2.
            return new Point2(
                Mathf.FloorToInt((float)globalBlock.x / ChunkConstants.chunkwidth),
                Mathf.FloorToInt((float)globalBlock.z / ChunkConstants.chunkwidth));
        }

        public static Point3 LocalBlockToGlobalBlock(int chunkX, int chunkZ, int x, int y, int z)
        {
            // For chunk (-1, 2) and local (3, 4, 5): -16 + 3 = -13 and 32 + 5 = 37, so the result
            // is (-13, 4, 37).
            return new Point3(chunkX * ChunkConstants.chunkwidth + x, y, chunkZ * ChunkConstants.chunkwidth + z);
        }

        public static Point3 LocalBlockToGlobalBlock(Point2 chunk, Point3 local)
        {
            return LocalBlockToGlobalBlock(chunk.x, chunk.z, local.x, local.y, local.z);
        }

        public static Point2 GlobalBlockToBiomeBlock(Point3 globalBlock)
        {
            return new Point2(
                Mathf.FloorToInt((float)globalBlock.x / ChunkConstants.biomewidth),
                Mathf.FloorToInt((float)globalBlock.z / ChunkConstants.biomewidth));
        }

        /// <summary>
        /// Half-open bounds: 0 is inside, while chunkwidth and chunkheight are outside.
        /// </summary>
        public static bool IsOnLocalChunk(Point3 local)
        {
            return local.x >= 0 && local.x < ChunkConstants.chunkwidth
                && local.y >= 0 && local.y < ChunkConstants.chunkheight
                && local.z >= 0 && local.z < ChunkConstants.chunkwidth;
        }
    }
}
