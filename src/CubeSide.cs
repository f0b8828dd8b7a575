using UnityEngine;

namespace ProceduralLandGeneration.Util
{
    /// <summary>
    /// The six sides of a block: plus and minus along X, Y and Z.
    /// </summary>
    public enum CubeSide
    {
        XP,
        XM,
        YP,
        YM,
        ZP,
        ZM
    }

    public static class CubeSideExtensions
    {
        /// <summary>
        /// The unit step toward that side.
        /// </summary>
        public static Point3 ToPoint(this CubeSide cubeSide)
        {
            Vector3 normal = MeshTable.normalTable[(int)cubeSide];
            return new Point3((int)normal.x, (int)normal.y, (int)normal.z);
        }
    }
}
