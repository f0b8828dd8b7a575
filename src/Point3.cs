namespace ProceduralLandGeneration.Util
{
    /// <summary>
    /// A block position.
    /// </summary>
    public struct Point3
    {
        //================
        // FIELDS
        //================
        public int x;
        public int y;
        public int z;

        //================
        // METHODS
        //================
        public Point3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Adds component by component. In the default unchecked context, an overflow wraps.
        /// </summary>
        public static Point3 operator +(Point3 a, Point3 b)
        {
            return new Point3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
    }
}
