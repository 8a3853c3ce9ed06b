using UnityEngine;

/// <summary>
/// Current Boid state.
/// </summary>
public enum BoidState
{
    /// <summary>
    /// Idle is the enum's zero value, so an unassigned BoidState reads as Idle.
    /// </summary>
    Idle,
    StartRunning,
    Running,
    StartMoving,
    Moving,
    RunningSlowdown,
    MovingSlowdown
}
