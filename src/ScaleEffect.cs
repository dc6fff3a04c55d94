using DG.Tweening;
using UnityEngine;

public class ScaleEffect : MonoBehaviour {

    /// <summary>
    /// 缩放速度
    /// </summary>
    public float speed = 1;
    /// <summary>
    /// 最大缩放倍数
    /// </summary>
    public float max_scale = 1.2f;

    /// <summary>
    /// 是否游戏开始后自动播放
    /// </summary>
    public bool auto = true;

    /// <summary>
    /// 当前进行的动画
    /// </summary>
    private Tweener cur_tweener;
	// Use this for initialization
	void Start () {
		if(auto)
        {
            PlayEffect();
        }
	}
    /// <summary>
    /// 播放特效
    /// </summary>
    public void PlayEffect()
    {
        // Played again (after StopEffect): the same pulse goes on, so the scale does not grow.
        if (cur_tweener.IsActive())
        {
            cur_tweener.Play();
            return;
        }
        // The target comes from the current scale. For example, 1 × 1.2 gives 1.2.
        Vector3 endscale = transform.localScale * max_scale;
        // speed is the length of one half-cycle in seconds, so a larger value gives a slower
        // pulse.
        var tweener = transform.DOScale(endscale, speed);
        tweener.SetEase(Ease.InOutSine);
        tweener.SetLoops(-1,LoopType.Yoyo);
        tweener.Play();
        cur_tweener = tweener;
    }
    /// <summary>
    /// 停止动画
    /// </summary>
    public void StopEffect()
    {
        if (cur_tweener != null)
        {
            cur_tweener.Pause();
        }
    }
}
