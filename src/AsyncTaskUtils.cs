using System;

/// <summary>
/// Delayed calls on the main thread, counted in game time through TimerManagerService.
/// </summary>
public static class AsyncTaskUtils
{
    private static int _sequence;

    public static void Invoke(Action action, int seconds)
    {
        // Each call gets its own timer id, so calls do not restart each other.
        var timer = TimerManagerService.Instance.CreateTimer("AsyncTask" + (++_sequence), seconds, false);
        timer.AddCompleteListener(action);
    }
}
