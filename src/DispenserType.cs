/*
 * Lists the four kinds of dispenser: Good, Neutral, Bad and Solid.
 */
using UnityEngine;

public enum DispenserType
{
	Good,
	Neutral,
	Bad,
	Solid
}
