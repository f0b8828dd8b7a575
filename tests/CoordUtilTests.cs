/*
 * Checks that CoordUtil conversions floor rather than truncate on both sides of zero, and that
 * IsOnLocalChunk rejects each out-of-range axis.
 */
using ProceduralLandGeneration.Util;
using UnityEngine;
using Xunit;

namespace ProceduralLandGeneration.Tests
{
    public class CoordUtilTests
    {
        [Fact]
        public void ConversionsFloorOnBothSidesOfZero()
        {
            // Block x -1 floors into chunk -1 and z 15 stays in chunk 0; in the next case 16
            // starts chunk 1 and -17 falls in chunk -2.
            Assert.Equal(new Point2(-1, 0), CoordUtil.GlobalBlockToChunk(new Point3(-1, 5, 15)));
            Assert.Equal(new Point2(1, -2), CoordUtil.GlobalBlockToChunk(new Point3(16, 5, -17)));

            Assert.Equal(new Point2(-1, 0), CoordUtil.GlobalBlockToBiomeBlock(new Point3(-1, 5, ChunkConstants.biomewidth - 1)));
            Assert.Equal(new Point2(1, -2), CoordUtil.GlobalBlockToBiomeBlock(new Point3(ChunkConstants.biomewidth, 5, -ChunkConstants.biomewidth - 1)));

            Point3 block = CoordUtil.GlobalPositionToGlobalBlock(new Vector3(-0.5f, 2.5f, 16.5f));
            // Positions floor per axis: -0.5 becomes -1, 2.5 becomes 2 and 16.5 becomes 16.
            Assert.Equal((-1, 2, 16), (block.x, block.y, block.z));

            Point3 global = CoordUtil.LocalBlockToGlobalBlock(new Point2(-1, 2), new Point3(3, 4, 5));
            // Chunk (-1, 2) starts at block (-16, 32), so local (3, 4, 5) becomes (-13, 4, 37).
            Assert.Equal((-13, 4, 37), (global.x, global.y, global.z));
            // Undoing that offset gives back a point the check must accept, while the cases below
            // fall off each edge: x -1, z 16, y 100 and y -1.
            Point3 local = new Point3(global.x + 16, global.y, global.z - 32);
            Assert.True(CoordUtil.IsOnLocalChunk(local));
            Assert.False(CoordUtil.IsOnLocalChunk(new Point3(-1, 0, 0)));
            Assert.False(CoordUtil.IsOnLocalChunk(new Point3(0, 0, 16)));
            Assert.False(CoordUtil.IsOnLocalChunk(new Point3(0, 100, 0)));
            Assert.False(CoordUtil.IsOnLocalChunk(new Point3(0, -1, 0)));
        }
    }
}
