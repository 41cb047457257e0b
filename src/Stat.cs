using System;

/// <summary>
/// One of the player's stats (health or stamina) as set on the player object: its current and
/// maximum value and how it recovers. Status changes these values as the game runs.
/// </summary>
[Serializable]
public class Stat
{
    public StatType m_StatType;
    public float m_CurrentValue;
    public float m_MaxValue;
    /// <summary>
    /// True once the recovery wait is over, while the value climbs back to its maximum.
    /// </summary>
    public bool m_CanStartRecovery;
    /// <summary>
    /// Seconds waited so far since the value last dropped.
    /// </summary>
    public float m_TimeBeforeRecovering;
    /// <summary>
    /// Seconds to wait after a drop before recovery starts.
    /// </summary>
    public float m_RecoveryTimeThreshold;
    public float m_RecoveryPerSecond;
}
