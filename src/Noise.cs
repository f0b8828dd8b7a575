using UnityEngine;

namespace ProceduralLandGeneration.Util
{
    public delegate NoiseSample NoiseMethod(Vector3 point, float frequency);

    public struct NoiseSample
    {
        /// <summary>
        /// About -1..1.
        /// </summary>
        public float value;
    }

    /// <summary>
    /// Deterministic value and simplex noise: the same point gives the same value in every run.
    /// </summary>
    public static class Noise
    {
        //================
        // FIELDS
        //================

        /// <summary>
        /// Indexed by dimension less one; the 1D forms sample the 2D ones on the line y = 0.
        /// </summary>
        public static NoiseMethod[] valueMethods =
        {
            (point, frequency) => Value2D(new Vector3(point.x, 0f), frequency),
            Value2D
        };

        public static NoiseMethod[] simplexMethods =
        {
            (point, frequency) => Simplex2D(new Vector3(point.x, 0f), frequency),
            Simplex2D
        };

        static readonly Vector2[] gradients =
        {
            new Vector2(1f, 0f), new Vector2(-1f, 0f), new Vector2(0f, 1f), new Vector2(0f, -1f),
            new Vector2(0.70710678f, 0.70710678f), new Vector2(-0.70710678f, 0.70710678f),
            new Vector2(0.70710678f, -0.70710678f), new Vector2(-0.70710678f, -0.70710678f)
        };

        // Skews the plane onto the square lattice and back.
        static readonly float skew = (Mathf.Sqrt(3f) - 1f) / 2f;
        static readonly float unskew = (3f - Mathf.Sqrt(3f)) / 6f;

        // Three corners of falloff (0.5 - d²)^4 times d reach at most about 0.01008 together.
        const float simplexScale = 99f;

        //================
        // METHODS
        //================

        /// <summary>
        /// Adds the octaves, each at lacunarity times the frequency and persistence times the
        /// amplitude of the one before, over the summed amplitude, so the value stays within -1..1.
        /// </summary>
        public static NoiseSample Sum(NoiseMethod method, Vector3 point, float frequency, int octaves, float lacunarity, float persistence)
        {
            NoiseSample sum = method(point, frequency);
            float amplitude = 1f;
            float range = 1f;
            for (int octave = 1; octave < octaves; octave++)
            {
                frequency *= lacunarity;
                amplitude *= persistence;
                range += amplitude;
                sum.value += method(point, frequency).value * amplitude;
            }
            sum.value /= range;
            return sum;
        }

        /// <summary>
        /// Blends smoothly between the values of the four lattice points around the point; at a
        /// lattice point it is that point's value.
        /// </summary>
        static NoiseSample Value2D(Vector3 point, float frequency)
        {
            float x = point.x * frequency;
            float y = point.y * frequency;
            int i = Mathf.FloorToInt(x);
            int j = Mathf.FloorToInt(y);
            float tx = Smooth(x - i);
            float ty = Smooth(y - j);

            float bottom = Mathf.Lerp(LatticeValue(i, j), LatticeValue(i + 1, j), tx);
            float top = Mathf.Lerp(LatticeValue(i, j + 1), LatticeValue(i + 1, j + 1), tx);
            return new NoiseSample { value = Mathf.Lerp(bottom, top, ty) };
        }

        /// <summary>
        /// 2D simplex gradient noise: the three corners of the triangle holding the point each add
        /// their gradient's slope, fading out with distance.
        /// </summary>
        static NoiseSample Simplex2D(Vector3 point, float frequency)
        {
            float x = point.x * frequency;
            float y = point.y * frequency;
            float s = (x + y) * skew;
            int i = Mathf.FloorToInt(x + s);
            int j = Mathf.FloorToInt(y + s);
            float t = (i + j) * unskew;
            float x0 = x - i + t;
            float y0 = y - j + t;

            // The lower triangle steps along X first, the upper along Y.
            int i1 = x0 > y0 ? 1 : 0;
            int j1 = 1 - i1;

            float value = SimplexCorner(i, j, x0, y0)
                + SimplexCorner(i + i1, j + j1, x0 - i1 + unskew, y0 - j1 + unskew)
                + SimplexCorner(i + 1, j + 1, x0 - 1f + 2f * unskew, y0 - 1f + 2f * unskew);
            return new NoiseSample { value = value * simplexScale };
        }

        static float SimplexCorner(int i, int j, float x, float y)
        {
            float falloff = 0.5f - x * x - y * y;
            if (falloff <= 0f)
                return 0f;

            Vector2 gradient = gradients[Hash(i, j) & 7];
            falloff *= falloff;
            return falloff * falloff * (gradient.x * x + gradient.y * y);
        }

        static float Smooth(float t)
        {
            return t * t * (3f - 2f * t);
        }

        /// <summary>
        /// A fixed pseudo-random value in -1..1 for each lattice point.
        /// </summary>
        static float LatticeValue(int i, int j)
        {
            return Hash(i, j) / (float)uint.MaxValue * 2f - 1f;
        }

        static uint Hash(int i, int j)
        {
            unchecked
            {
                uint hash = (uint)i * 0x8da6b343u ^ (uint)j * 0xd8163841u;
                hash ^= hash >> 13;
                hash *= 0x5bd1e995u;
                hash ^= hash >> 15;
                return hash;
            }
        }
    }
}
