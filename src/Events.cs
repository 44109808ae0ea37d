using System;

/// <summary>
/// Simulation events: GameManager raises them, the scripts add and remove their handlers.
/// </summary>
public static class Events
{
    public static Action StartSimulation;
    public static Action StopSimulation;
    /// <summary>
    /// Raised once a frame while the simulation runs.
    /// </summary>
    public static Action RunSimulation;
}
