/*
 * Lists the five kinds of box, from Bad through Purple.
 */
using UnityEngine;

public enum BoxType
{
	Bad,
	Good,
	Neutral,
	Solid,
	Purple
}
