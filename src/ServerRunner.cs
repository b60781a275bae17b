/*
 * Moves string callbacks from any thread onto Unity's main thread: QueueOnMainThread stores each
 * one by key in the Current instance, and Update runs every pending callback once per frame.
 * Current is set in Awake, so queuing has to wait until that has run.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;

public class UnityServerCallback
{
    public Action<string> _func;
    public string _param;  
    
    public UnityServerCallback(Action<string> _func, string _param)
    {
        this._func = _func;
        this._param = _param;        
    }

    public void Invoke()
    {
        if (_func == null) return;
        // A null or empty parameter makes the call a no-op.
        if (string.IsNullOrEmpty(_param)) return;
        _func(_param);
    }
}

public class ServerRunner: MonoBehaviour
{
    static ServerRunner _current;    

    Dictionary<string, UnityServerCallback> _actions = new Dictionary<string, UnityServerCallback>();
    List<UnityServerCallback> _currentActions = new List<UnityServerCallback>();

    public static ServerRunner Current
    {
        get
        {
            return _current;
        }
    }

    void Awake()
    {
        _current = this;
    }

    public static void QueueOnMainThread(string key, UnityServerCallback _action)
    {
        lock (Current._actions)
        {
            // Queuing the same key twice before Update keeps only the later callback.
            if (Current._actions.ContainsKey(key))
            {
                Current._actions[key] = _action;
            }
            else
            {
                Current._actions.Add(key, _action);
            }
        }
    }

    void Update()
    {
        lock (_actions)
        {
            _currentActions.Clear();
            // Copying and clearing under the lock lets callbacks run unlocked and queue work for
            // the next frame.
            _currentActions.AddRange(_actions.Values);
            _actions.Clear();
        }

        for (int i = 0; i < _currentActions.Count; i++)
        {
            _currentActions[i].Invoke();
        }
    }

   
}
