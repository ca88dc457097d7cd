/*
 * Signature for easing functions that map elapsed time, start, change and duration to a value.
 */
using UnityEngine;

public delegate float TweeningFunction(float timeElapsed, float start, float change, float duration);
