// Stand-in for the FastNoiseLite library: a small, self-written gradient (Perlin-style) noise with
// the same constructor and GetNoise signatures the game scripts call. It is not the real library
// and does not reproduce its output.

using System;

/// <summary>
/// Seeded gradient noise in [-1, 1], with features about 100 units wide. It holds only its seed,
/// so one instance may be shared between threads.
/// </summary>
public class FastNoiseLite
{
    // Base frequency: lattice cells are 100 units wide.
    private const float Frequency = 0.01f;

    // Output scaling towards [-1, 1]; what goes past it is clamped.
    private const float Scale2D = 1.41421356f;
    private const float Scale3D = 1.05f;

    // Hash multipliers for the seed and the lattice coordinates.
    private const uint SeedMul = 0x9E3779B1u;
    private const uint XMul = 0x85EBCA77u;
    private const uint YMul = 0xC2B2AE3Du;
    private const uint ZMul = 0x27D4EB2Fu;

    // 1 / sqrt(2), for the diagonal 2D gradients.
    private const float Diag = 0.70710678f;

    private readonly int seed;

    public FastNoiseLite(int seed)
    {
        this.seed = seed;
    }

    /// <summary>
    /// 2D noise at (x, y), in [-1, 1].
    /// </summary>
    public float GetNoise(float x, float y)
    {
        x *= Frequency;
        y *= Frequency;

        int x0 = FastFloor(x);
        int y0 = FastFloor(y);

        float dx0 = x - x0;
        float dy0 = y - y0;
        float dx1 = dx0 - 1f;
        float dy1 = dy0 - 1f;

        float u = Fade(dx0);
        float v = Fade(dy0);

        unchecked
        {
            uint hs = (uint)seed * SeedMul;
            uint hx0 = (uint)x0 * XMul;
            uint hx1 = hx0 + XMul;
            uint hy0 = (uint)y0 * YMul;
            uint hy1 = hy0 + YMul;

            float n00 = Grad2(Mix(hs + hx0 + hy0), dx0, dy0);
            float n10 = Grad2(Mix(hs + hx1 + hy0), dx1, dy0);
            float n01 = Grad2(Mix(hs + hx0 + hy1), dx0, dy1);
            float n11 = Grad2(Mix(hs + hx1 + hy1), dx1, dy1);

            float nx0 = Lerp(n00, n10, u);
            float nx1 = Lerp(n01, n11, u);

            return Clamp(Lerp(nx0, nx1, v) * Scale2D);
        }
    }

    /// <summary>
    /// 3D noise at (x, y, z), in [-1, 1].
    /// </summary>
    public float GetNoise(float x, float y, float z)
    {
        x *= Frequency;
        y *= Frequency;
        z *= Frequency;

        int x0 = FastFloor(x);
        int y0 = FastFloor(y);
        int z0 = FastFloor(z);

        float dx0 = x - x0;
        float dy0 = y - y0;
        float dz0 = z - z0;
        float dx1 = dx0 - 1f;
        float dy1 = dy0 - 1f;
        float dz1 = dz0 - 1f;

        float u = Fade(dx0);
        float v = Fade(dy0);
        float w = Fade(dz0);

        unchecked
        {
            uint hs = (uint)seed * SeedMul;
            uint hx0 = (uint)x0 * XMul;
            uint hx1 = hx0 + XMul;
            uint hy0 = (uint)y0 * YMul;
            uint hy1 = hy0 + YMul;
            uint hz0 = hs + (uint)z0 * ZMul;
            uint hz1 = hz0 + ZMul;

            float n000 = Grad3(Mix(hx0 + hy0 + hz0), dx0, dy0, dz0);
            float n100 = Grad3(Mix(hx1 + hy0 + hz0), dx1, dy0, dz0);
            float n010 = Grad3(Mix(hx0 + hy1 + hz0), dx0, dy1, dz0);
            float n110 = Grad3(Mix(hx1 + hy1 + hz0), dx1, dy1, dz0);
            float n001 = Grad3(Mix(hx0 + hy0 + hz1), dx0, dy0, dz1);
            float n101 = Grad3(Mix(hx1 + hy0 + hz1), dx1, dy0, dz1);
            float n011 = Grad3(Mix(hx0 + hy1 + hz1), dx0, dy1, dz1);
            float n111 = Grad3(Mix(hx1 + hy1 + hz1), dx1, dy1, dz1);

            float nx00 = Lerp(n000, n100, u);
            float nx10 = Lerp(n010, n110, u);
            float nx01 = Lerp(n001, n101, u);
            float nx11 = Lerp(n011, n111, u);

            float nxy0 = Lerp(nx00, nx10, v);
            float nxy1 = Lerp(nx01, nx11, v);

            return Clamp(Lerp(nxy0, nxy1, w) * Scale3D);
        }
    }

    // Floor that stays correct for negative whole numbers.
    private static int FastFloor(float f)
    {
        int i = (int)f;
        return f < i ? i - 1 : i;
    }

    // Smoothstep that joins the cells smoothly.
    private static float Fade(float t)
    {
        return t * t * t * (t * (t * 6f - 15f) + 10f);
    }

    // Linear interpolation from a to b.
    private static float Lerp(float a, float b, float t)
    {
        return a + (b - a) * t;
    }

    // Clamps to [-1, 1].
    private static float Clamp(float f)
    {
        return f < -1f ? -1f : (f > 1f ? 1f : f);
    }

    // Hash of a lattice point.
    private static uint Mix(uint h)
    {
        unchecked
        {
            h ^= h >> 16;
            h *= 0x7FEB352Du;
            h ^= h >> 15;
            h *= 0x846CA68Bu;
            h ^= h >> 16;
            return h;
        }
    }

    // Dot product of the offset with one of the 8 2D gradients.
    private static float Grad2(uint h, float dx, float dy)
    {
        int i = (int)(h >> 29) * 2;
        ReadOnlySpan<float> g = Gradients2D;
        return dx * g[i] + dy * g[i + 1];
    }

    // Dot product of the offset with one of the 12 cube-edge gradients.
    private static float Grad3(uint h, float dx, float dy, float dz)
    {
        int i = (int)(h % 12u) * 3;
        ReadOnlySpan<float> g = Gradients3D;
        return dx * g[i] + dy * g[i + 1] + dz * g[i + 2];
    }

    // The 2D gradients as (x, y) pairs: the axes and the diagonals.
    private static ReadOnlySpan<float> Gradients2D => new float[]
    {
        1f, 0f,
        -1f, 0f,
        0f, 1f,
        0f, -1f,
        Diag, Diag,
        -Diag, Diag,
        Diag, -Diag,
        -Diag, -Diag
    };

    // (x, y, z) triples: the midpoints of the 12 edges of a cube.
    private static ReadOnlySpan<float> Gradients3D => new float[]
    {
        1f, 1f, 0f,
        -1f, 1f, 0f,
        1f, -1f, 0f,
        -1f, -1f, 0f,
        1f, 0f, 1f,
        -1f, 0f, 1f,
        1f, 0f, -1f,
        -1f, 0f, -1f,
        0f, 1f, 1f,
        0f, -1f, 1f,
        0f, 1f, -1f,
        0f, -1f, -1f
    };
}
