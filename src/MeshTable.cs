using System.Collections.Generic;
using UnityEngine;

namespace ProceduralLandGeneration.Util
{
    /// <summary>
    /// The corners and normals of a block's sides. A corner index holds its X, Y and Z offsets in
    /// bits 0, 1 and 2.
    /// </summary>
    public static class MeshTable
    {
        /// <summary>
        /// Each side's four corners in the order (0,0), (1,0), (0,1), (1,1) of the face seen from
        /// outside: right, then up.
        /// </summary>
        public static readonly Dictionary<CubeSide, int[]> squareTable = new Dictionary<CubeSide, int[]>
        {
            { CubeSide.XP, new int[] { 1, 5, 3, 7 } },
            { CubeSide.XM, new int[] { 4, 0, 6, 2 } },
            { CubeSide.YP, new int[] { 2, 3, 6, 7 } },
            { CubeSide.YM, new int[] { 1, 0, 5, 4 } },
            { CubeSide.ZP, new int[] { 5, 4, 7, 6 } },
            { CubeSide.ZM, new int[] { 0, 1, 2, 3 } }
        };

        /// <summary>
        /// Indexed by (int)CubeSide.
        /// </summary>
        public static readonly Vector3[] normalTable =
        {
            new Vector3(1f, 0f, 0f),
            new Vector3(-1f, 0f, 0f),
            new Vector3(0f, 1f, 0f),
            new Vector3(0f, -1f, 0f),
            new Vector3(0f, 0f, 1f),
            new Vector3(0f, 0f, -1f)
        };

        /// <summary>
        /// The corner's position in a block of blockwidth × blockheight × blockwidth.
        /// </summary>
        public static Vector3 ToVertexPosition(this int corner)
        {
            return new Vector3(
                (corner & 1) * ChunkConstants.blockwidth,
                (corner >> 1 & 1) * ChunkConstants.blockheight,
                (corner >> 2 & 1) * ChunkConstants.blockwidth);
        }
    }
}
