namespace ProceduralLandGeneration.Util
{
    /// <summary>
    /// The fields are public and mutable. The tests pair a biome with its distance.
    /// </summary>
    public class Pair<T1, T2>
    {
        //================
        // FIELDS
        //================
        public T1 x;
        public T2 y;

        //================
        // METHODS
        //================
        public Pair(T1 x, T2 y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
