/*
 * Shows the object at a start point, waits a delay, then tweens it along an upward-bending curve
 * to a target and hides it on arrival. Activation comes before StartCoroutine, because coroutines
 * need an active object.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MoneyEffect : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    public void ShowJuNeiJinbiEffect(Vector3 startPos, Vector3 targetPos, float delayTime)
    {
        gameObject.SetActive(true);
        transform.position = startPos;
        StartCoroutine(playJinbiEffect(delayTime, targetPos));
    }

    IEnumerator playJinbiEffect(float delayTime, Vector3 targetPos)
    {
        yield return new WaitForSeconds(delayTime);

        Vector3[] path = new Vector3[2];
        // Peak sits midway in x, one unit above the start's height, with z zero; start (0,0) and
        // target (4,-2) give (2,1).
        path[0] = new Vector3((transform.position.x + targetPos.x) / 2, transform.position.y + 1f);
        path[1] = targetPos;
        transform.DOPath(path, 0.50f, PathType.CatmullRom).SetEase(Ease.InCubic).OnComplete(delegate ()
        {
            // Hides the object once the half-second flight ends.
            gameObject.SetActive(false);
        });
    }
}
