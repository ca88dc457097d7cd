/*
 * Lists emotion states, with NotSet first and so the default value.
 */
using UnityEngine;

public enum EmotionType
{
	NotSet,
	Worried,
	Scared,
	Happy,
	SuperHappy,
	Angry,
	SuperAngry,
	Sad
}
