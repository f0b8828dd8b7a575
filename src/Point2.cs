using System;

namespace ProceduralLandGeneration.Util
{
    /// <summary>
    /// A chunk or biome-cell position. Two equal points are one dictionary key.
    /// </summary>
    public struct Point2 : IEquatable<Point2>
    {
        //================
        // FIELDS
        //================
        public int x;
        public int z;

        //================
        // METHODS
        //================
        public Point2(int x, int z)
        {
            this.x = x;
            this.z = z;
        }

        public bool Equals(Point2 other)
        {
            return x == other.x && z == other.z;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, z);
        }
    }
}
