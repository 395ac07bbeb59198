using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers by string id, counted down in game time (Time.deltaTime) by Update, which
/// TimerManagerService calls once a frame. A non-looping timer is removed when it completes, so
/// its id can be created again.
/// </summary>
public class TimerManager
{
    private class Timer : ITimer
    {
        public string id;
        public float duration;
        public bool loop;
        public float elapsed;
        public bool paused;
        public Action onComplete;

        public void AddCompleteListener(Action listener)
        {
            onComplete += listener;
        }

        public void Complete()
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    private readonly Dictionary<string, Timer> _timers = new Dictionary<string, Timer>();

    /// <summary>
    /// Starts a new timer; returns null when a timer with this id is still running.
    /// </summary>
    public ITimer CreateTimer(string id, float duration, bool loop)
    {
        if (_timers.ContainsKey(id))
        {
            Debug.LogWarningFormat("[Timer] {0} already exists", id);
            return null;
        }
        var timer = new Timer { id = id, duration = duration, loop = loop };
        _timers[id] = timer;
        return timer;
    }

    public ITimer GetTimer(string id)
    {
        Timer timer;
        _timers.TryGetValue(id, out timer);
        return timer;
    }

    /// <summary>
    /// Restarts the running timer from zero with new data, keeping its listeners; null if there
    /// is no such timer.
    /// </summary>
    public ITimer ResetTimerData(string id, float duration, bool loop)
    {
        Timer timer;
        if (!_timers.TryGetValue(id, out timer))
        {
            return null;
        }
        timer.duration = duration;
        timer.loop = loop;
        timer.elapsed = 0;
        timer.paused = false;
        return timer;
    }

    /// <summary>
    /// Restarts the timer with this id from zero, dropping the listeners of its previous run, or
    /// creates it.
    /// </summary>
    public ITimer CreateOrRestartTimer(string id, float duration, bool loop)
    {
        Timer timer;
        if (_timers.TryGetValue(id, out timer))
        {
            timer.onComplete = null;
            return ResetTimerData(id, duration, loop);
        }
        return CreateTimer(id, duration, loop);
    }

    /// <summary>
    /// Pauses every timer; ContinueAll resumes them.
    /// </summary>
    public void PauseAll()
    {
        foreach (var timer in _timers.Values)
        {
            timer.paused = true;
        }
    }

    public void ContinueAll()
    {
        foreach (var timer in _timers.Values)
        {
            timer.paused = false;
        }
    }

    /// <summary>
    /// Removes the timer; with isComplete its listeners run once first.
    /// </summary>
    public void StopTimer(ITimer timer, bool isComplete)
    {
        var t = timer as Timer;
        Timer current;
        if (t == null || !_timers.TryGetValue(t.id, out current) || current != t)
        {
            return;
        }
        _timers.Remove(t.id);
        if (isComplete)
        {
            t.Complete();
        }
    }

    public void Update()
    {
        var deltaTime = Time.deltaTime;
        // A copy, since listeners may create, restart or stop timers.
        foreach (var timer in new List<Timer>(_timers.Values))
        {
            Timer current;
            // Skips timers stopped by a listener earlier in this frame.
            if (timer.paused || !_timers.TryGetValue(timer.id, out current) || current != timer)
            {
                continue;
            }
            timer.elapsed += deltaTime;
            if (timer.elapsed < timer.duration)
            {
                continue;
            }
            if (timer.loop)
            {
                timer.elapsed -= timer.duration;
            }
            else
            {
                _timers.Remove(timer.id);
            }
            timer.Complete();
        }
    }
}
