/// <summary>
/// Lazily created single instance that relays game events to subscribers: each public method raises
/// its matching event and does nothing when no handler is attached. UpdateTime must be fed frame
/// deltas to drive the per-second and per-minute ticks.
/// </summary>
public class MoneyEvent
{
    private static MoneyEvent _init;

    /// <summary>
    /// Creates the instance on first call and returns that same one afterward.
    /// </summary>
    public static MoneyEvent Get()
    {
        if (_init == null)
        {
            _init = new MoneyEvent();
        }

        return _init;
    }

    private float _secondTime;
    private float _minuteTime;

    public delegate void ADCompletedCallBack(MoneyADUtil.SceneId sceneId);
    public event ADCompletedCallBack OnADCompleted;

    public delegate void MiniGameGetHongBaoCallBack(int point);
    public event MiniGameGetHongBaoCallBack OnMiniGameGetHongBao;

    public delegate void PerSecondCallBack();
    public event PerSecondCallBack OnPerSecondCallBack;

    public delegate void PerMinuteCallBack();
    public event PerMinuteCallBack OnPerMinuteCallBack;

    public delegate void CheckGuideCallBack();
    public event CheckGuideCallBack OnCheckGuide;

    public delegate void CheckTiXianCallBack();
    public event CheckTiXianCallBack OnTiXian;
    
    public delegate void RefreshWxInfoCallBack();
    public event RefreshWxInfoCallBack OnRefreshWxInfoCallBack;

    public void ADCompleted(MoneyADUtil.SceneId sceneId)
    {
        OnADCompleted?.Invoke(sceneId);
    }

    public void MiniGameGetHongBao(int point)
    {
        OnMiniGameGetHongBao?.Invoke(point);
    }

    public void UpdateTime(float dt)
    {
        _secondTime += dt;
        if (_secondTime >= 1)
        {
            OnPerSecondCallBack?.Invoke();
            // Subtracting one keeps the leftover fraction, so 1.3 leaves 0.3; a call with dt above
            // 2 still fires only one tick.
            _secondTime--;
        }

        _minuteTime += dt;
        if (_minuteTime >= 60)
        {
            // Resetting to zero drops any overshoot, so 60.4 restarts at 0.
            _minuteTime = 0;
            OnPerMinuteCallBack?.Invoke();
        }
    }

    public void CheckGuide()
    {
        OnCheckGuide?.Invoke();
    }


    public void TiXian()
    {
        OnTiXian?.Invoke();
    }

    
    public void RefreshWxInfo()
    {
        OnRefreshWxInfoCallBack?.Invoke();
    }
}
