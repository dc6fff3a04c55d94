using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AlphaEffect : MonoBehaviour
{
    /// <summary>
    /// 持续事件
    /// </summary>
    public float time = 1;

    /// <summary>
    /// 是否游戏开始后自动播放
    /// </summary>
    public bool auto = true;
    /// <summary>
    /// 当前进行的动画
    /// </summary>
    private Tweener cur_tweener;
    // Use this for initialization
    void Start()
    {
        if (auto)
        {
            PlayEffect();
        }
    }
    /// <summary>
    /// 播放特效
    /// </summary>
    public void PlayEffect()
    {
        // Played again (after StopEffect): the same fade goes on, not a second one beside it.
        if (cur_tweener.IsActive())
        {
            cur_tweener.Play();
            return;
        }
        // Needs an Image. Fades alpha to 0 and back with no end, because -1 loops forever and Yoyo
        // reverses. time is one half-cycle.
        var tweener = gameObject.GetComponent<Image>().DOFade(0, time);
        tweener.SetEase(Ease.InOutSine);
        tweener.SetLoops(-1, LoopType.Yoyo);
        tweener.Play();
        cur_tweener = tweener;
    }
    /// <summary>
    /// 停止动画
    /// </summary>
    public void StopEffect()
    {
        
        // Pausing leaves alpha wherever it stopped; before any PlayEffect there is nothing to pause.
        if (cur_tweener != null)
        {
            cur_tweener.Pause();
        }
    }
}
