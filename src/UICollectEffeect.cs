/*
 * Plays a currency collect effect whenever a YuanBaoEffect event is posted, flying it to a screen
 * position taken from a marker transform. The event's second parameter chooses which of two
 * effects plays.
 */
using UnityEngine;

public class UICollectEffeect : UIBase
{
    public UICurrencyCollect effect_yuanbao;
    public UICurrencyCollect effect_mianfeilingyuanbao;
    public Transform obj_pos_yuanbao;

    Vector3 pos_yuanbao;

    protected override void Start()
    {
        // The target position is read once here, so moving obj_pos_yuanbao later does not change
        // where the effects go.
        pos_yuanbao = obj_pos_yuanbao.position;

        CustomEventManager.Instance().RegisterEvent(
                CustomEventId.YuanBaoEffect,
                showYuanBaoEffect);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        CustomEventManager.Instance().UnRegisterEvent(CustomEventId.YuanBaoEffect, showYuanBaoEffect);
    }

    /// <summary>
    /// param[0] is the amount and is turned into a string before long.Parse, so any boxed number or
    /// numeric string works: a boxed 250 gives 250. Only an exact "mianfeilingyuanbao" in param[1]
    /// selects the second effect. Any other value, including null, uses effect_yuanbao.
    /// </summary>
    private void showYuanBaoEffect(object[] param)
    {
        if( "mianfeilingyuanbao" == param[1] as string)
        {
            effect_mianfeilingyuanbao.BoombToCollectCurrency(long.Parse(param[0].ToString()), pos_yuanbao);
            return;
        }
        effect_yuanbao.BoombToCollectCurrency(long.Parse(param[0].ToString()), pos_yuanbao);
    }

    protected override void Update()
    {
    }

    protected override void onShow()
    {
        setSound(false);
        base.onShow();
    }

}
