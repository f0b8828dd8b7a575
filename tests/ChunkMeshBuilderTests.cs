/*
 * Checks the meshes built from hand-filled ChunkData. Build starts a scene so ChunkManager.ins
 * exists, sets the listed blocks and returns the manager's mesh. The tests check face counts,
 * winding and atlas UVs.
 */
using ProceduralLandGeneration.Chunks;
using ProceduralLandGeneration.Example;
using ProceduralLandGeneration.Util;
using UnityEngine;
using Xunit;

namespace ProceduralLandGeneration.Tests
{
    public class ChunkMeshBuilderTests
    {
        static Mesh Build(short block, params Point3[] positions)
        {
            Program.BuildScene(0, false).gameObject.SendMessage("Start");
            ChunkData chunkData = new ChunkData(new Point2(0, 0));
            foreach (Point3 position in positions)
            {
                chunkData.SetBlock(position.x, position.y, position.z, block);
            }
            return ChunkManager.ins.chunkMeshBuilder.BuildMesh(chunkData);
        }

        [Fact]
        public void BuildMeshAddsVisibleFacesFacingOut()
        {
            Mesh lone = Build(1, new Point3(5, 0, 5));
            // 20 vertices and 30 indices mean five quads of four vertices and two triangles each.
            // Since no normal points down, the bottom face of this block at y 0 is the one left
            // out.
            Assert.Equal(20, lone.vertices.Length);
            Assert.Equal(30, lone.triangles.Length);
            Assert.Equal(20, lone.normals.Length);
            Assert.Equal(20, lone.uv.Length);
            Assert.Equal(20, lone.colors.Length);
            Assert.DoesNotContain(lone.normals, normal => normal.y < 0f);

            Mesh pair = Build(1, new Point3(5, 0, 5), new Point3(6, 0, 5));
            // Two neighbours give 10 faces minus the 2 they share, so 8 quads and 32 vertices.
            Assert.Equal(32, pair.vertices.Length);
            for (int i = 0; i < pair.triangles.Length; i += 3)
            {
                Vector3 a = pair.vertices[pair.triangles[i]];
                Vector3 ab = pair.vertices[pair.triangles[i + 1]] - a;
                Vector3 ac = pair.vertices[pair.triangles[i + 2]] - a;
                Vector3 normal = pair.normals[pair.triangles[i]];
                // Expands (ab × ac) · normal; a positive result means each triangle's winding
                // agrees with the normal stored at its first vertex.
                float facing = (ab.y * ac.z - ab.z * ac.y) * normal.x + (ab.z * ac.x - ab.x * ac.z) * normal.y + (ab.x * ac.y - ab.y * ac.x) * normal.z;
                Assert.True(facing > 0f);
            }
        }

        [Fact]
        public void EachBlockTakesItsOwnAtlasTile()
        {
            Vector2[] dirt = Build(2, new Point3(0, 0, 0)).uv;
            // Block 2 must map inside one quarter-sized tile: x 0 to 0.25 and y 0.75 to 1.
            Assert.All(dirt, uv => Assert.InRange(uv.x, 0f, 0.25f));
            Assert.All(dirt, uv => Assert.InRange(uv.y, 0.75f, 1f));

            Vector2[] sand = Build(9, new Point3(0, 0, 0)).uv;
            // Block 9 takes a different quarter tile: x 0.75 to 1 and y 0.25 to 0.5.
            Assert.All(sand, uv => Assert.InRange(uv.x, 0.75f, 1f));
            Assert.All(sand, uv => Assert.InRange(uv.y, 0.25f, 0.5f));
        }
    }
}
