/*
 * Tap-to-fill chest minigame: taps raise the bar, Update drains it, and passing the limit claims
 * the chest award and hides the panel. onShow resets the bar, the listeners and the two-second
 * close delay, and writes a 1–10 countdown into lbl_tip.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DragonBones;

public class UIDianBaoXiang : UIBase {
    public Button btn_close;
    public Button btn_click;
    public Text lbl_tip;
    public Slider sld_jindu;
    public UnityArmatureComponent jindutiao;
    public UnityArmatureComponent anniu;

    /// <summary>
    /// Claim above 0.7, +0.1 per tap, −0.2 per second; two taps per second only hold the bar level,
    /// so the player has to tap faster to fill it.
    /// </summary>
    private float limit = 0.7f;
    private float step = 0.1f;
    private float fall = 0.2f;


    private float close_timer = 2.0f;
    private float now_value = 0.0f;


    protected override void onShow() {

        btn_close.gameObject.SetActive(false);
        // Each chest starts with an empty bar and its own 2 seconds before the close button.
        close_timer = 2.0f;
        now_value = 0.0f;

        // The panel is shown again for each chest: the last show's listeners go, so one tap claims once.
        btn_close.onClick.RemoveAllListeners();
        btn_click.onClick.RemoveAllListeners();
        btn_close.onClick.AddListener(delegate () {
            UIManager.Get().hide(UIName.UIDianBaoXiang);
        });

        btn_click.onClick.AddListener(delegate () {
            click();
        });

        int index = MoneyGames.Get().CheckChest();
        // Maps the chest count onto a 1–10 countdown: 23 gives 3, while 30 gives 0 and is shown as
        // 10.
        index = index % 10;
        if (index == 0) {
            index = 10;
        }

        lbl_tip.text = "再开<color=#ff0000ff>" + index + "</color>次，必得红包。";
        anniu.gameObject.SetActive(false);

        MoneyTD.Get().SendDataCustom("DBXShow");
    }


    protected override void Update() {
        // The close button appears only after 2 seconds.
        if (close_timer > 0) {
            close_timer -= Time.deltaTime;
            if (close_timer < 0) {
                btn_close.gameObject.SetActive(true);
            }
        }


        now_value -= Time.deltaTime * fall;
        if (now_value < 0) {
            now_value = 0;
        }
        sld_jindu.value = now_value;
    }

    public void click() {
        now_value += step;
        sld_jindu.value = now_value;
        anniu.gameObject.SetActive(true);
        anniu.animation.Play("newAnimation", -1);
        // Checked only on a tap, so draining never claims; from empty it takes about eight fast
        // taps to pass 0.7.
        if (now_value > limit) {
            MoneyGames.Get().GetCheckAward();
            UIManager.Get().hide(UIName.UIDianBaoXiang);
        }
    }
}
