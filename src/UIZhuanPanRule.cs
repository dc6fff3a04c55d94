/*
 * Closes the wheel's rule panel through the UI manager when its close button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIZhuanPanRule : UIBase {
    public Button btn_close;

    protected override void Start () {
        btn_close.onClick.AddListener(()=>{
            closeSelf();
        });
    }

    protected override void OnDestroy () {
        base.OnDestroy();
    }

    void closeSelf () {
        UIManager.Get().hide(UIName.UIZhuanPanRule);
    }
}
