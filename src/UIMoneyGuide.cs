/*
 * Places a guide overlay over a target UI element and keeps a hand icon bobbing beneath it.
 * ShowGuide sets the text, fits the Unmask cutout to the target's RectTransform and records the
 * mask position. It then starts two tween methods that call each other on completion.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Coffee.UIExtensions;

public class UIMoneyGuide : UIBase
{
    public Text text;
    public GameObject hand;
    public GameObject uimask;
    private Vector3 maskPos;

    private ComTween tweenFunc;

    protected override void onShow()
    {
        base.onShow();
    }

    public void ShowGuide(MoneyGuide.GuideStepObj guideStep, GameObject target)
    {
        text.text = guideStep.text;

        uimask.GetComponent<Unmask>().fitTarget = target.transform.GetComponent<RectTransform>();
        maskPos = uimask.transform.localPosition;
        tweenFunc = hand.GetComponent<ComTween>();
        handMoveUp();
    }


    /// <summary>
    /// The hand moves between 80 and 100 units below the stored mask position, 0.5 s each way, with
    /// no end. A mask at y 200, for example, gives 120 and 100.
    /// </summary>
    void handMoveUp()
    {
        Vector3 handPos = new Vector3(maskPos.x, maskPos.y - 80, maskPos.z);
        tweenFunc.LocalMoveTo(handPos, 0.5f, Ease.Linear).OnComplete(HandMoveDown);
    }

    void HandMoveDown()
    {
        Vector3 handPos = new Vector3(maskPos.x, maskPos.y - 100, maskPos.z);
        tweenFunc.LocalMoveTo(handPos, 0.5f, Ease.Linear).OnComplete(handMoveUp);
    }
}
