/*
 * A Unity component that exposes one TimerManager through a static Instance and advances it from
 * Update every frame. Awake creates the manager and sets Instance, so Instance is null until such
 * a component has awoken, and a later component's Awake replaces it. Each timer call is passed on
 * to TimerManager.
 */
using UnityEngine;

public class TimerManagerService : MonoBehaviour
{
    private TimerManager _timerManager;
    private static TimerManagerService _instance;
    public static TimerManagerService Instance
    {
        get { return _instance; }
    }

    public void Awake()
    {
        _timerManager = new TimerManager();
        _instance = this;
    }

    #region TimerId
    public ITimer CreateTimer(TimerId timerId, float duration, bool loop)
    {
        // The enum's name is used as the timer's key, so TimerId and string overloads with the
        // same name reach the same timer.
        return _timerManager.CreateTimer(timerId.ToString(), duration, loop);
    }

    public ITimer GetTimer(TimerId timerid)
    {
        return _timerManager.GetTimer(timerid.ToString());
    }
    #endregion

    public void ContinueAll()
    {
        _timerManager.ContinueAll();
    }

    public void PauseAll()
    {
        _timerManager.PauseAll();
    }

    public void StopAll()
    {
        _timerManager.PauseAll();
    }

    private void Update()
    {
        // Timers advance only while this component receives Update calls.
        if (_timerManager != null)
            _timerManager.Update();
    }


    #region String

    public ITimer CreateTimer(string timerId, float duration, bool loop)
    {
        return _timerManager.CreateTimer(timerId, duration, loop);
    }

    public ITimer GetTimer(string timerId)
    {
        return _timerManager.GetTimer(timerId);
    }

    /// <summary>
    /// reset Timer Data give back to iTimer
    /// </summary>
    public ITimer ResetTimerData(string timerId, float duration, bool loop)
    {
        return _timerManager.ResetTimerData(timerId, duration, loop);
    }

    /// <summary>
    /// reset Timer Data give back to iTimer
    /// </summary>
    public ITimer ResetTimerData(TimerId timerId, float duration, bool loop)
    {
        return _timerManager.ResetTimerData(timerId.ToString(), duration, loop);
    }
    #endregion

    #region TimerId
    public ITimer CreateOrRestartTimer(string timerId, float duration, bool loop)
    {
        return _timerManager.CreateOrRestartTimer(timerId, duration, loop);
    }

    /// <summary>
    /// Only this enum overload lets loop default to false.
    /// </summary>
    public ITimer CreateOrRestartTimer(TimerId timerId, float duration, bool loop = false)
    {
        return _timerManager.CreateOrRestartTimer(timerId.ToString(), duration, loop);
    }

    public void StopTimer(ITimer timer,bool isComplete)
    {
        _timerManager.StopTimer(timer, isComplete);
    }
    #endregion
}
