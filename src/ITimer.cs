using System;

/// <summary>
/// A countdown made by TimerManager; listeners run each time it reaches its duration.
/// </summary>
public interface ITimer
{
    void AddCompleteListener(Action listener);
}
