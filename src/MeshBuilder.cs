using System.Collections.Generic;
using UnityEngine;

namespace ProceduralLandGeneration.Util
{
    /// <summary>
    /// Gathers quads and turns them into one Mesh.
    /// </summary>
    public class MeshBuilder
    {
        //================
        // FIELDS
        //================
        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();
        List<Vector3> normals = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<Color> colors = new List<Color>();

        //================
        // METHODS
        //================

        /// <summary>
        /// Adds the two triangles of the quad whose four corners, in the order (0,0), (1,0),
        /// (0,1), (1,1), are added next, offset from there. They wind clockwise seen from the
        /// front, as the engine draws only front faces.
        /// </summary>
        public void AddQuadIndices(int offset)
        {
            int first = vertices.Count + offset;
            triangles.AddRange(new int[] { first, first + 2, first + 1, first + 2, first + 3, first + 1 });
        }

        public void AddVertices(Vector3[] newVertices, Vector3 offset)
        {
            foreach (Vector3 vertex in newVertices)
            {
                vertices.Add(vertex + offset);
            }
        }

        public void AddNormals(Vector3[] newNormals)
        {
            normals.AddRange(newNormals);
        }

        public void AddTexCoords(Vector2[] texCoords)
        {
            uv.AddRange(texCoords);
        }

        public void AddColor(Color color)
        {
            colors.Add(color);
        }

        public Mesh ToMesh()
        {
            Mesh mesh = new Mesh();
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.normals = normals.ToArray();
            mesh.uv = uv.ToArray();
            mesh.colors = colors.ToArray();
            return mesh;
        }
    }
}
