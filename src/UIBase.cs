using UnityEngine;

/// <summary>
/// 界面层级, 按顺序叠放: Main 在弹窗之下, Pop 是弹窗, Top 在弹窗之上
/// </summary>
public enum UILayerId
{
    Main = 0,
    Pop = 1,
    Top = 2,
}

/// <summary>
/// Base of every panel that UIManager shows. The layer comes from the panel's view.
/// </summary>
public class UIBase : MonoBehaviour
{
    public UILayerId layer = UILayerId.Pop;

    // 打开界面时是否播放按钮音效
    private bool _sound = true;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void onShow()
    {
    }

    protected virtual void onHide()
    {
    }

    protected void setSound(bool value)
    {
        _sound = value;
    }

    /// <summary>
    /// Activates the panel on top of its layer, runs onShow, then plays the open sound unless
    /// onShow switched it off.
    /// </summary>
    internal void Show()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        onShow();
        if (_sound)
        {
            FPSCommon.Get().PlayEffect(ComAudioSource.AudioList.按钮音效);
        }
    }

    internal void Hide()
    {
        onHide();
        gameObject.SetActive(false);
    }
}
