/*
 * Shows one short message that rises 200 units over 2 seconds at linear speed, then hides and
 * snaps back to its start. A Toast call made while a message is still moving is ignored rather
 * than queued.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIToast : UIBase {
    public Text text;
    public GameObject toastSpace;

    bool _showing = false;

    protected override void onShow () {
        setSound(false);
        base.onShow();
    }

    public void UpdateText (string value) {
        text.text = value;
    }

    public void Toast (string value) {
        // Drops the new message entirely; the running one is not replaced.
        if (_showing)
            return;

        _showing = true;
        toastSpace.SetActive(true);
        text.text = value;
        // MoveOver runs when the tween ends and is the only place that clears _showing.
        toastSpace.GetComponent<ComTween>().LocalMoveTo(new Vector3(0, 200, 0), 2, Ease.Linear).OnComplete(MoveOver);
    }

    void MoveOver () {
        toastSpace.SetActive(false);
        // Resets the position so the next toast starts its rise from the same origin.
        toastSpace.transform.localPosition = Vector3.zero;
        _showing = false;
    }
}
