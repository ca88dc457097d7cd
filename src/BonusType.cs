using UnityEngine;

/// <summary>
/// Specifies the type of upgrade a BonusUpgrade object represents.
/// </summary>
public enum BonusType
{

    /// <summary>
    /// Launcher power upgrade.
    /// </summary>
    Power,

    /// <summary>
    /// Power accuracy upgrade.
    /// </summary>
    PowerAccuracy,

    /// <summary>
    /// Angle accuracy upgrade.
    /// </summary>
    AngleAccuracy,

    /// <summary>
    /// Magnet distance upgrade.
    /// </summary>
    MagnetDistance,

    /// <summary>
    /// Magnet power upgrade.
    /// </summary>
    MagnetPower,

    /// <summary>
    /// Launcher size upgrade.
    /// </summary>
    LauncherSize,

    /// <summary>
    /// Touch boost upgrade.
    /// </summary>
    TouchBoost,

    /// <summary>
    /// Bounce force upgrade.
    /// </summary>
    BounceForce

}
