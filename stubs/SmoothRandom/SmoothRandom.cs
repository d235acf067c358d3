// Stand-in for SmoothRandom (community noise helper): a smooth pseudo-random value in [0, 1] per axis over game time,
// made of sums of sines with unrelated frequencies.
using System;
using UnityEngine;

public static class SmoothRandom
{
    static float Noise(float t, float seed)
        => 0.5f + (float)(Math.Sin(t * 1.13 + seed) * 0.5 + Math.Sin(t * 2.71 + seed * 1.7) * 0.3 + Math.Sin(t * 5.39 + seed * 2.3) * 0.2) * 0.5f;

    public static Vector2 GetVector2(float speed)
    {
        float t = Time.time * speed;
        return new Vector2(Noise(t, 0.37f), Noise(t, 4.91f));
    }
}
