using UnityEngine;

/// <summary>
/// Moves Position from one value to another over a duration along an easing function. Update
/// advances it by the frame time while Running and stops at the end value.
/// </summary>
public class Tweener
{
    private float From;
    private float Change;
    private float Duration;
    private float Elapsed;
    private TweeningFunction Easing;

    public float Position { get; set; }
    public bool Running { get; private set; }

    public Tweener(float from, float to, System.TimeSpan duration, TweeningFunction easing)
    {
        From = from;
        Change = to - from;
        Duration = (float)duration.TotalSeconds;
        Easing = easing;
        Position = from;
    }

    public void Start()
    {
        Running = true;
    }

    /// <summary>
    /// Stops the tween and puts its clock back to the start.
    /// </summary>
    public void Reset()
    {
        Elapsed = 0.0f;
        Running = false;
    }

    public void Update()
    {
        if (Running)
        {
            Elapsed = Mathf.Min(Elapsed + Time.deltaTime, Duration);
            Position = Easing(Elapsed, From, Change, Duration);
            Running = Elapsed < Duration;
        }
    }
}
