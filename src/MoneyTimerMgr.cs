using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers by key, on an object of its own kept across scene loads that ticks them each frame. A
/// key added again replaces its timer.
/// </summary>
public class MoneyTimerMgr : MonoBehaviour
{
    private static MoneyTimerMgr _inst;

    public static MoneyTimerMgr Instance
    {
        get
        {
            if (_inst == null)
            {
                GameObject go = new GameObject("MoneyTimerMgr");
                DontDestroyOnLoad(go);
                _inst = go.AddComponent<MoneyTimerMgr>();
            }
            return _inst;
        }
    }

    private buffet.GameTimer _timer = new buffet.GameTimer();
    private Dictionary<string, long> _ids = new Dictionary<string, long>();

    // 只执行一次
    public void AddTimer(string key, float seconds, Action callback)
    {
        Add(key, seconds, true, callback);
    }

    // 每隔 interval 秒执行一次
    public void AddTimerRepeat(string key, float interval, Action callback)
    {
        Add(key, interval, false, callback);
    }

    private void Add(string key, float seconds, bool once, Action callback)
    {
        long id;
        if (_ids.TryGetValue(key, out id))
        {
            _timer.removeTimer(id);
        }
        _ids[key] = _timer.addTimer(seconds, once, callback);
    }

    void Update()
    {
        _timer.update(Time.deltaTime);
    }
}
