using UnityEngine;

/// <summary>
/// Kinds of gameplay bonus, such as power, accuracy, magnet and bounce.
/// </summary>
public enum BonusType
{
	MaxPower,
	PowerAccuracy,
	AngleAccuracy,
	MagnetDistance,
	MagnetPower,
	LauncherSize,
	TouchBoost,
	BounceForce
}
