using UnityEngine;

/// <summary>
/// Quintic easing functions for the TweeningFunction delegate: slow start, or slow end.
/// </summary>
public static class Quintic
{
    public static float EaseIn(float timeElapsed, float start, float change, float duration)
    {
        float t = timeElapsed / duration;
        return change * t * t * t * t * t + start;
    }

    public static float EaseOut(float timeElapsed, float start, float change, float duration)
    {
        float t = timeElapsed / duration - 1.0f;
        return change * (t * t * t * t * t + 1.0f) + start;
    }
}
