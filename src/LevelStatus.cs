/*
 * Lists level results relative to par, with NotPlayed as the default.
 */
using UnityEngine;

public enum LevelStatus
{
	NotPlayed,
	OverPar,
	OnPar,
	UnderPar
}
