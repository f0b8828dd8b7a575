using ProceduralLandGeneration.Util;

namespace ProceduralLandGeneration.Chunks
{
    /// <summary>
    /// The blocks of one chunk, indexed by local block; 0 is empty.
    /// </summary>
    public class ChunkData
    {
        //================
        // FIELDS
        //================
        short[,,] blocks = new short[ChunkConstants.chunkwidth, ChunkConstants.chunkheight, ChunkConstants.chunkwidth];

        //================
        // METHODS
        //================

        /// <summary>
        /// Starts empty; chunkPos is the chunk that the blocks are generated for.
        /// </summary>
        public ChunkData(Point2 chunkPos)
        {
        }

        public void SetBlock(int x, int y, int z, short block)
        {
            blocks[x, y, z] = block;
        }

        public short GetBlock(int x, int y, int z)
        {
            return blocks[x, y, z];
        }

        public bool IsEmpty(Point3 local)
        {
            return blocks[local.x, local.y, local.z] == 0;
        }
    }
}
