/*
 * Converts one chunk's block data into a single mesh. Every cell is visited, and empty cells (id
 * 0) are skipped. For each cube side, IsSideVisible decides from the neighbouring cell whether
 * that side is exposed. Each exposed side becomes a quad with its corner positions, one face
 * normal repeated per corner, atlas texture coordinates chosen by block id and side, and a
 * constant colour. All of this is appended to a MeshBuilder that yields the Mesh.
 */
using ProceduralLandGeneration.Util;
using UnityEngine;

namespace ProceduralLandGeneration.Chunks
{
    public class ChunkMeshBuilder
    {
        public ChunkMeshBuilder()
        {
        }

        public Mesh BuildMesh(ChunkData chunkData)
        {
            MeshBuilder meshBuilder = new MeshBuilder();

            for (int x = 0; x < ChunkConstants.chunkwidth; x++)
            {
                for (int z = 0; z < ChunkConstants.chunkwidth; z++)
                {
                    for (int y = 0; y < ChunkConstants.chunkheight; y++)
                    {
                        BuildBlock(meshBuilder, chunkData, x, y, z);
                    }
                }
            }

            return meshBuilder.ToMesh();
        }

        void BuildBlock(MeshBuilder meshBuilder, ChunkData chunkData, int x, int y, int z)
        {
            var newBlock = chunkData.GetBlock(x, y, z);
            if (newBlock == 0)
                return;

            // Each value of the CubeSide enum is tried, so each visible side needs entries in
            // MeshTable.squareTable and MeshTable.normalTable.
            foreach(CubeSide cubeSide in System.Enum.GetValues(typeof(CubeSide)))
            {
                if(IsSideVisible(chunkData, x, y, z, cubeSide))
                {
                    GenerateQuad(meshBuilder, x, y, z, newBlock, cubeSide);
                }
            }
        }

        /// <summary>
        /// Cells above the chunk top count as air, so top faces at the ceiling are drawn. Cells
        /// below y = 0 count as solid, so the bottom layer's lower faces are never built. Inside
        /// the chunk, a side shows only when the neighbour is empty. Sideways neighbours in another
        /// chunk are not looked up, so faces on chunk borders are always drawn.
        /// </summary>
        bool IsSideVisible(ChunkData chunkData, int x, int y, int z, CubeSide cubeSide)
        {
            Point3 loc = new Point3(x, y, z);
            Point3 cubePointSide = cubeSide.ToPoint();
            cubePointSide += loc;

            // on the edge of a chunk, there could be affecting blocks from other chunks.
            if (cubePointSide.y >= ChunkConstants.chunkheight)
                return true;
            if (cubePointSide.y < 0)
                return false;

            if(CoordUtil.IsOnLocalChunk(cubePointSide))
            {
                if (chunkData.IsEmpty(cubePointSide))
                    return true;
                else
                    return false;
            }

            return true;
        }

        void GenerateQuad(MeshBuilder meshBuilder, int x, int y, int z, short block, CubeSide cubeSide)
        {
            // The table gives the corner indices for this side's quad, and each index is turned
            // into a position relative to the cell's origin.
            int[] vertices = MeshTable.squareTable[cubeSide];

            // Adds the indices of the quad
            meshBuilder.AddQuadIndices(0);
            
            // Convert vertex indices to vertex representation
            Vector3[] localVertices = new Vector3[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                localVertices[i] = vertices[i].ToVertexPosition();
            }

            // Adds shifted vertices to mesh
            Vector3 offset = new Vector3(x * ChunkConstants.blockwidth, y * ChunkConstants.blockheight, z * ChunkConstants.blockwidth);
            // Shifts the corners to the cell's place in the chunk; for example, cell (2, 5, 1)
            // with block width and height 1 lands at (2, 5, 1).
            meshBuilder.AddVertices(localVertices, offset);

            // Add normals
            var normal = MeshTable.normalTable[(int)cubeSide];
            // Four entries, one per quad corner, each holding the side's face normal, so the face
            // shades flat.
            Vector3[] normals = new Vector3[4];
            for(int i = 0; i < normals.Length; i++)
            {
                normals[i] = normal;
            }
            meshBuilder.AddNormals(normals);

            // Add texcoords
            var texCoord = GetTexCoords(block, cubeSide);
            meshBuilder.AddTexCoords(texCoord);

            // Add color
            for(int i = 0; i < vertices.Length; i++)
            {
                // Every corner gets the same green colour, one entry per corner so colours stay
                // aligned with vertices.
                meshBuilder.AddColor(new Color(0, 1f, 0));
            }
        }

        /// <summary>
        /// Picks an atlas tile (column, row) by block id. Ids 1, 3, 5 and 7 use one tile on the YM
        /// side, another on XP and a third on all other sides; the remaining ids use one tile
        /// everywhere. Ids 7 and 8 reuse the tiles of 1 and 2, and any unlisted id falls back to
        /// tile (3, 1).
        /// </summary>
        Vector2[] GetTexCoords(short block, CubeSide side)
        {
            if(block == 1)
            {
                if(side == CubeSide.YM)
                {
                    return TranslateCoords(1, 0);
                }
                else if(side == CubeSide.XP)
                {
                    return TranslateCoords(0, 0);
                }
                else
                {
                    return TranslateCoords(2, 0);
                }
            }
            else if(block == 2)
            {
                return TranslateCoords(0, 0);
            }
            else if(block == 3)
            {
                if (side == CubeSide.YM)
                {
                    return TranslateCoords(1, 1);
                }
                else if (side == CubeSide.XP)
                {
                    return TranslateCoords(0, 1);
                }
                else
                {
                    return TranslateCoords(2, 1);
                }
            }
            else if (block == 4)
            {
                return TranslateCoords(0, 1);
            }
            else if (block == 5)
            {
                if (side == CubeSide.YM)
                {
                    return TranslateCoords(0, 2);
                }
                else if (side == CubeSide.XP)
                {
                    return TranslateCoords(1, 3);
                }
                else
                {
                    return TranslateCoords(1, 2);
                }
            }
            else if (block == 6)
            {
                return TranslateCoords(1, 3);
            }
            else if (block == 7)
            {
                if (side == CubeSide.YM)
                {
                    return TranslateCoords(1, 0);
                }
                else if (side == CubeSide.XP)
                {
                    return TranslateCoords(0, 0);
                }
                else
                {
                    return TranslateCoords(2, 0);
                }
            }
            else if (block == 8)
            {
                return TranslateCoords(0, 0);
            }
            else if (block == 9)
            {
                return TranslateCoords(3, 2);
            }
            else if (block == 10)
            {
                return TranslateCoords(2, 2);
            }
            else if (block == 11)
            {
                return TranslateCoords(3, 3);
            }
            else if (block == 12)
            {
                return TranslateCoords(3, 0);
            }
            else
            {
                return TranslateCoords(3, 1);
            }
        }

        /// <summary>
        /// Treats the texture as a 4 × 4 grid of tiles and returns four UVs for one tile. The UVs
        /// are inset by offset, and the sampled square stays inside its tile because offset plus
        /// cellWidth is below 0.25.
        /// </summary>
        Vector2[] TranslateCoords(int texX, int texY)
        {
            const float tileTexNum = 4.0f;

            Vector2[] result = new Vector2[4];

            float offset = 0.04166666f;

            float cellWidth = (1.0f / 6.0f);

            // Convert y, since gl coordinated origin starts 0,1
            texY = (int)((tileTexNum - 1.0f) - texY);

            // texY has just been flipped, so row r reads 3 - r. Corners come out in the order
            // (u0,v0), (u1,v0), (u0,v1), (u1,v1). Example: tile (2, 0) becomes row 3, giving u
            // from 0.5 + offset to 0.5 + offset + 1/6 and v from 0.75 + offset to 0.75 + offset +
            // 1/6.
            int tmp = 0;
            for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 1; j++)
                {
                    result[tmp++] = new Vector2(texX / tileTexNum + offset + j * cellWidth, texY / tileTexNum + offset + i * cellWidth);
                }
            }


            return result;
        }
    }
}
