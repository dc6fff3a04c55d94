/*
 * Holds one DragonBones armature reference; both methods have empty bodies and change nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class XiaoNanHai : MonoBehaviour {
    public DragonBones.UnityArmatureComponent _armature_cmp;

    public void Init () {
    }

    public void ShowXiaoRen () {
    }
}
