using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions on the main thread from a hidden MonoBehaviour made on first use: queued actions
/// on its next Update, interval actions once a second of game time. The queue and the intervals
/// live on that object, so they go with it when it is destroyed.
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom _current;

    private readonly List<Action> _actions = new List<Action>();
    private readonly List<Action> _intervals = new List<Action>();
    private float _intervalElapsed;

    private static Loom Current
    {
        get
        {
            if (_current == null)
            {
                _current = new GameObject("Loom").AddComponent<Loom>();
            }
            return _current;
        }
    }

    public static void RunOnMainThread(Action action)
    {
        var loom = Current;
        lock (loom._actions)
        {
            loom._actions.Add(action);
        }
    }

    /// <summary>
    /// Calls the action every second from now on.
    /// </summary>
    public static void AddInterval(Action action)
    {
        Current._intervals.Add(action);
    }

    private void Update()
    {
        Action[] actions;
        lock (_actions)
        {
            actions = _actions.ToArray();
            _actions.Clear();
        }
        foreach (var action in actions)
        {
            action();
        }

        _intervalElapsed += Time.deltaTime;
        if (_intervalElapsed >= 1f)
        {
            _intervalElapsed -= 1f;
            foreach (var action in _intervals.ToArray())
            {
                action();
            }
        }
    }
}
