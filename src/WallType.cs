/*
 * Lists the three wall kinds: Bad, Good and Neutral.
 */
using UnityEngine;

public enum WallType
{
	Bad,
	Good,
	Neutral
}
