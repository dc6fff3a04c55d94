/*
 * Runs a 10-second tap-the-red-packet minigame as a small state machine in Update. OnBtnStart
 * begins a 3-second countdown. Play then spawns items about every 0.1 s while MoneyEvent reports
 * the points of each item tapped. When time runs out, GameOver clears the items, claims the reward
 * for the total, hides the window and restores the main music. OnEnable subscribes and resets.
 * onHide unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMoneyRain : UIBase
{
    public Button btn_start;
    public GameObject obj_shadow;
    public Text txt_timeCount1;
    public GameObject obj_list;

    private int hongbaoGet = 0;
    private int status = 0;//0 等待开始 1 开始前三秒 2 游戏中 3 游戏结束
    private float countdownTime = 0;
    private float spawnTime = 0;
    private float playTime = 0;
    private float TimeLimit = 10f;//10 秒

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        if (status == 0)
        {
            return;
        }
        else if (status == 1)
        {
            // The countdown text is floored, so 0.5 s shows "3" and 1.2 s shows "2". The sound
            // plays only when the text changes.
            countdownTime += Time.deltaTime;
            string t = (3 - Mathf.FloorToInt(countdownTime)).ToString();
            if (txt_timeCount1.text != t)
            {
                FPSCommon.Get().PlayEffect(ComAudioSource.AudioList.小游戏倒计时音效);
                txt_timeCount1.text = t;
            }

            if (countdownTime >= 3)
            {
                // Reset so countdownTime starts from zero when the next round begins.
                countdownTime = 0;
                txt_timeCount1.gameObject.SetActive(false);
                status = 2;
                FPSCommon.Get().PlayEffect(ComAudioSource.AudioList.小游戏开始音效);
                FPSCommon.Get().PlayMusic(ComAudioSource.AudioList.小游戏时背景音乐);
            }
        }
        else if (status == 2)
        {
            // At most one item spawns per frame, and resetting spawnTime to 0 drops any overshoot.
            // The spawn rate is therefore also limited by frame rate.
            spawnTime += Time.deltaTime;
            playTime += Time.deltaTime;
            // Once status is 3, Update does nothing until ResetGame sets it back to 0.
            if (playTime >= TimeLimit)
            {
                status = 3;
                GameOver();
            }
            else if (spawnTime >= 0.1)
            {
                CreateHongBao();
                spawnTime = 0;
            }
        }


    }

    protected override void OnEnable()
    {
        base.OnEnable();
        MoneyEvent.Get().OnMiniGameGetHongBao += OnEventGetHongBaoHandle;
        ResetGame();
    }

    protected override void onHide()
    {
        base.onHide();
        MoneyEvent.Get().OnMiniGameGetHongBao -= OnEventGetHongBaoHandle;
    }

    public void OnBtnStart()
    {
        status = 1;
        obj_shadow.gameObject.SetActive(false);
        MoneyTD.Get().SendDataCustom("MoneyRainStart");
    }

    /// <summary>
    /// Called from OnEnable, so each opening starts at status 0 with zeroed timers and an empty
    /// list.
    /// </summary>
    private void ResetGame()
    {
        obj_shadow.gameObject.SetActive(true);
        hongbaoGet = 0;
        status = 0;
        countdownTime = 0;
        spawnTime = 0;
        playTime = 0;
        CleanList();
    }

    private void GameOver()
    {
        obj_shadow.SetActive(true);
        CleanList();
        MoneyGames.Get().GetHongBaoYuAward(hongbaoGet);
        UIManager.Get().hide(UIName.UIMoneyRain);
        FPSCommon.Get().PlayMusic(ComAudioSource.AudioList.背景音乐);
    }

    private void OnEventGetHongBaoHandle(int point)
    {
        hongbaoGet += point;
        FPSCommon.Get().PlayEffect(ComAudioSource.AudioList.小游戏时点击红包音效);
    }

    /// <summary>
    /// Destroys children from the last index down to index 0.
    /// </summary>
    private void CleanList()
    {
        int childCount = obj_list.transform.childCount;
        if (childCount > 0)
        {
            for (int i = childCount - 1; i >= 0; i--)
            {
                Destroy(obj_list.transform.GetChild(i).gameObject);
            }
        }
    }

    private void CreateHongBao()
    {
        GameGlobal.Get().PWorld.GetEntityManager<MoneyRainItemManager>().CreateEntity<MoneyRainItemEntity>("UI/Money/UIMoneyRainItem").
            Setup(obj_list.transform);
    }
}
