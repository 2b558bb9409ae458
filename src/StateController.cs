using UnityEngine;

/// <summary>
/// Global flight-mode flags shared across scenes; nothing here resets them.
/// </summary>
public static class StateController 
{   
    public static bool freeFlightMode;

    // flag to tell if the flight has been explored before
    public static bool explorationFlightMode;
    
    public static void SetFreeFlightMode(bool enabled)
    {
        StateController.freeFlightMode = enabled;
    }

    public static void SetExplorationFlightMode(bool enabled)
    {
        StateController.explorationFlightMode = enabled;
    }
}
