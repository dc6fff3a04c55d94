/*
 * Runs the main game screen: Start wires each button to MoneyGames, UIManager, ad or guide calls,
 * registers event handlers that OnDestroy removes again, and shows the first guide step. Update
 * keeps two accumulators. Every 2 seconds it refreshes the earnings display. Every second it polls
 * cooldowns and tasks, counts down the chest and denglong spawns, updates the online hongbao and
 * hongbaoyu badges, and refreshes the shortcut labels. updateInfo re-reads player data and the
 * current LevelConfig into every label, and runs after level, claim and currency changes. The back
 * key first closes popups and quits only on a quick second press.
 */
using UnityEngine;
using static JsonModels;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;
using Newtonsoft.Json;

public class UIStart : UIBase
{
    public Text lbl_hongbao;
    public Text lbl_lv;
    public Text lbl_shengchan_yuanbao, lbl_shengchan_yuanbao_limit;
    public Text lbl_my_yuanbao, lbl_next_lv_yuanbao;
    public GameObject obj_ad_lingyuanbao;
    public Slider sld_next_lv;
    public Text lbl_lingyuanbao;
    public Text lbl_info_lingyuanbao;
    public Button btn_levelup;
    public Button btn_getearning;
    public DragonBones.UnityArmatureComponent wansaoguang;
    public DragonBones.UnityArmatureComponent xingxing;
    public Animation tanyuanbao;
    public GameObject hand_tip;
    public Image sp_box, userImg;
    public Button btn_qiaodao, btn_yaoyiyao, btn_shenggguan,btn_mianfeilingnqian;
    public Slider sld_mianfeilingqian;
    public Text lbl_mianfeilingqian_timer, lbl_mianfeilingqian_tishi;    
    public Button btn_quqi;
    public Button btn_zhuanpan;
    public Button btn_hongbao;
    public Text lbl_tip_hongbao;    
    public Button btn_onlinehongbao;
    public Text lbl_onlinehongbao;
    public DragonBones.UnityArmatureComponent _online_armature_cmp;    
    public int onlinehongbao_status = 0;
    public GameObject obj_denglong;
    public Button btn_baoxiang;
    public Button btn_quest;
    public Button btn_hongbaoyu;
    public Text lbl_hongbaoyu;
    public int hongbaoyu_status = 0;
    public Button btn_14days;
    public Button btn_debug;
    public Button btn_tixian;
    public Button btn_tixianNextDay;
    public Button btn_tixianLevelUp;
    public Button btn_setting;
    public Text txt_shortcuts_value;
    public Text txt_shortcuts_txt;
    public Button btn_shortcut;
    public DragonBones.UnityArmatureComponent _dianjimaoqian_armature_cmp;

    /// <summary>
    /// Suffix of the image/common/box_N sprite loaded by updateEarning. It starts at 3, the cap, so
    /// the sprite does not advance until earnings are collected. Collecting sets it to -1, and the
    /// next four ticks below the limit load box_0, box_1, box_2 and box_3, then it stops.
    /// </summary>
    int box_index = 3;


    protected override void Start()
    {
        // Reports entry and the saved player level to MoneyTD before any UI wiring.
        MoneyTD.Get().SendDataCustom("enter_game");
        MoneyTD.Get().SetLevel(GameGlobal.Get().PRecordManager.GetPlayerData().level);
        btn_levelup.onClick.AddListener(delegate {
            levelupClick();
        });
        btn_yaoyiyao.onClick.AddListener(delegate {
            yaoyiyao();
        });
        // Collecting earnings resets box_index to -1, so the following 2-second ticks replay the
        // box sprite sequence from box_0. It also hides any guide currently shown.
        btn_getearning.onClick.AddListener(delegate {
            MoneyGames.Get().GetEarnings();
            box_index = -1;
            MoneyGuide.Get().HideGuide();
            FPSCommon.Get().PlayEffect(ComAudioSource.AudioList.领取挂机收益音效);

        });
        btn_mianfeilingnqian.onClick.AddListener(delegate
        {
            mianfeilingqian();
        });
        btn_quqi.onClick.AddListener(delegate
        {
            UIManager.Get().show(UIName.UIMarryWife);
        });
        btn_qiaodao.onClick.AddListener(delegate {
            UIManager.Get().show(UIName.UILOGINREWARD);            
        });
        btn_zhuanpan.onClick.AddListener(delegate {
            UIManager.Get().show(UIName.UIZhuanPan);

        });
        btn_shenggguan.onClick.AddListener(delegate {
            UIManager.Get().show(UIName.UIGuanZhi);

        });
        btn_hongbao.onClick.AddListener(delegate {
            // A positive CheckLevelHongBao result is the number of levels still missing, and it
            // only produces a toast. Zero or less claims the reward, then updateInfo redraws the
            // money and tip labels.
            int i = MoneyGames.Get().CheckLevelHongBao();
            if (i > 0)
            {
                FPSCommon.Get().Toast("还差" + i.ToString() + "级才可以领取红包。");
            }
            else
            {
                MoneyGames.Get().GetLevelHongbao();
                updateInfo();
            }

        });
        btn_onlinehongbao.onClick.AddListener(delegate {
            // A claim needs two things: GetOnlineHongbao must be positive, and more than 300
            // seconds must have passed since lastOnlineHongbaoTime, the same threshold Update uses
            // for the countdown label. Example: last claim at 1000 and a tap at 1250 gives 250 <=
            // 300, so a toast appears; a tap at 1301 claims.
            if (MoneyGames.Get().GetOnlineHongbao() <= 0 || (MoneyUtil.GetUnixTimeStamp() - GameGlobal.Get().PRecordManager.GetGameData().lastOnlineHongbaoTime <= 300))
            {
                FPSCommon.Get().Toast("当前无法领取红包。");
            }
            else
            {
                MoneyGames.Get().LingquOnlineHongbao();
            }
        });

        // Both registrations are undone in OnDestroy with the same handler references.
        CustomEventManager.Instance().RegisterEvent(CustomEventId.CurrencyUpdate, onCurrencyUpdate);
        CustomEventManager.Instance().RegisterEvent(CustomEventId.Quqi, onQuqi);

        // Initial hidden states. mianfeilingqian shows the armature only briefly, and
        // UpdateMianFeiYuanBaoCoolDown controls the timer label each second.
        _dianjimaoqian_armature_cmp.gameObject.SetActive(false);
        lbl_mianfeilingqian_timer.gameObject.SetActive(false);
        hand_tip.SetActive(false);
        // The quqi button is visible only while CheckWife is positive. onQuqi and updateInfo
        // re-evaluate it later.
        btn_quqi.gameObject.SetActive(MoneyGames.Get().CheckWife() > 0);
        btn_quest.onClick.AddListener(delegate {
            ShowQuest();
        });
        btn_hongbaoyu.onClick.AddListener(delegate {
            ShowHongbaoyu();
        });
        btn_14days.onClick.AddListener(delegate {
            Show14Days();
        });

        MoneyGames.Get().CheckDailyTask();

        btn_debug.onClick.AddListener(
            delegate
            {
                UIManager.Get().show<UIDebug>(UIName.UIDEBUG);
            }
            );
        // The debug button follows the GameGlobal debug flag, so its listener above is reachable
        // only in debug builds.
        if (GameGlobal.Get().debug)
        {
            btn_debug.gameObject.SetActive(true);
        }
        else
        {
            btn_debug.gameObject.SetActive(false);
        }

        // Subscribing and then calling once makes the guide step that matches the saved progress
        // appear immediately, not only on the next guide event.
        MoneyEvent.Get().OnCheckGuide += OnCheckGuide;
        OnCheckGuide();

        btn_tixian.onClick.AddListener(
            delegate
            {
                // The withdrawal page opens only when CheckAndShowWXLogin returns true.
                if (MoneyWX.Get().CheckAndShowWXLogin())
                    UIManager.Get().show(UIName.UITixian);
            }
            );
        btn_tixianNextDay.onClick.AddListener(
            delegate
            {
                UIManager.Get().show(UIName.UITixianNextDay);
            }
            );
        btn_tixianLevelUp.onClick.AddListener(
            delegate
            {
                UIManager.Get().show(UIName.UITixianLevel);
            }
            );
        btn_setting.onClick.AddListener(
            delegate
            {
                UIManager.Get().show(UIName.UISETTING);
            }
            );
        btn_baoxiang.onClick.AddListener(delegate {
            // The chest button hides itself once its page opens. Update may show it again on a
            // later 110-second cycle if CheckChest is still positive.
            if (MoneyGames.Get().CheckChest() > 0)
            {
                UIManager.Get().show(UIName.UIDianBaoXiang);
                btn_baoxiang.gameObject.SetActive(false);
            }
        });

        //星运UI
        obj_denglong.transform.Find("button").GetComponent<Button>().onClick.AddListener(
            delegate ()
            {
                // Tapping the moving denglong grants the award and hides it, so it cannot be
                // tapped twice during one flight. Update re-spawns it after its countdown.
                MoneyGames.Get().GetUFOAward();
                obj_denglong.gameObject.SetActive(false);
                FPSCommon.Get().PlayEffect(ComAudioSource.AudioList.ufo点击音效);
            }
            );

        btn_shortcut.onClick.AddListener(
            delegate ()
            {
                // shortcoutPage is read at click time, so the page opened is whatever
                // ShowTiXianShortCutsInfo last returned, refreshed every second.
                UIManager.Get().show(shortcoutPage);
            }
            );

        FPSCommon.Get().PlayMusic(ComAudioSource.AudioList.背景音乐);

        //检查并完成早期玩家的所有提现任务
        MoneyGames.Get().CheckTixianAll();

        // Initial fill, so the shortcut labels and shortcoutPage are set before the first
        // one-second tick.
        ShowTiXianShortCutsInfo();

        // Matched by the unsubscribe in OnDestroy.
        MoneyEvent.Get().OnRefreshWxInfoCallBack += RefreshWxInfo;

        //将用户数据包含玩家数据，红包数据，任务数据
        //进行AES加密
        String userData = new MoneyHttp.SendUserData().ToJsonStr();
        String encryptedUserData = MoneyCrypto.AesEncrypt(userData);
        Debug.Log("tester 测试加密123 = " + encryptedUserData);
        String decryptedUserData = MoneyCrypto.AesDecrypt(encryptedUserData);
        Debug.Log("tester 测试解密123 = " + decryptedUserData);
        MoneyHttp.SendUserData s = JsonConvert.DeserializeObject<MoneyHttp.SendUserData>(decryptedUserData);
        Debug.Log("tester userData " + s.data.playerData.money);
    }

    /// <summary>
    /// Removes every handler Start registered. Leaving them registered would leave callbacks
    /// pointing at this destroyed screen. It also hides the banner.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        CustomEventManager.Instance().UnRegisterEvent(CustomEventId.CurrencyUpdate, onCurrencyUpdate);
        CustomEventManager.Instance().UnRegisterEvent(CustomEventId.Quqi, onQuqi);
        MoneyEvent.Get().OnCheckGuide -= OnCheckGuide;
        MoneyEvent.Get().OnRefreshWxInfoCallBack -= RefreshWxInfo;
        SendOrder2Android.Get().HideBanner();
    }

    /// <summary>
    /// timer and earning_timer collect Time.deltaTime toward the 1-second and 2-second ticks.
    /// clickBackTime holds the timestamp of the last back press. denglong_timer and baoxiang_timer
    /// are countdowns in seconds, so the first denglong arrives after 20 seconds and the first
    /// chest after 40.
    /// </summary>
    float timer = 0.0f;
    float earning_timer = 0.0f;
    long clickBackTime = 0;
    float denglong_timer = 20.0f;
    float baoxiang_timer = 40.0f;
    protected override void Update()
    {
        earning_timer += Time.deltaTime;
        // Strictly greater than 2, so with 0.5-second frames the refresh happens on the fifth
        // frame, at 2.5, and the accumulator then restarts from zero.
        if (earning_timer > 2.0f)
        {
            earning_timer = 0.0f;
            updateEarning();
        }
        //计时器
        timer += Time.deltaTime;
        // The countdowns below subtract the whole accumulated timer, which is slightly over 1, so
        // they follow real elapsed time. timer is zeroed only at the end of this block.
        if (timer > 1.0f)
        {
            //检查元宝提升 CD
            UpdateMianFeiYuanBaoCoolDown();
            //检查玩家任务状态
            MoneyGames.Get().CheckDailyTask();

            //宝箱，################################################
            baoxiang_timer -= timer;
            if (baoxiang_timer < 0.0f)
            {
                // The countdown is reset before the level and chest checks, so a failed check
                // waits the full 110 seconds before trying again.
                baoxiang_timer = 110;
                //展示宝箱
                if (GameGlobal.Get().PRecordManager.GetPlayerData().level >= 3)
                {
                    // The chest appears only at level 3 or above and when CheckChest is positive.
                    if (MoneyGames.Get().CheckChest() > 0)
                    {
                        btn_baoxiang.gameObject.SetActive(true);
                        // The chest starts at x=-450 with a random y in [-300, 300), since the
                        // integer Range excludes the maximum. It moves linearly to x=450 at
                        // another random y over 20 seconds.
                        btn_baoxiang.transform.localPosition = new Vector3(-450, UnityEngine.Random.Range(-300, 300), 0);
                        btn_baoxiang.gameObject.GetComponent<ComTween>().
                            LocalMoveTo(new Vector3(450, UnityEngine.Random.Range(-300, 300), 0), 20.0f, Ease.Linear);
                    }
                }
            }

            //灯笼
            denglong_timer -= timer;
            if (denglong_timer < 0.0f)
            {
                // The same reset-first pattern with 40 seconds. Note that CheckUFO counts as
                // available from zero upward, not only when positive.
                denglong_timer = 40;
                //展示灯笼
                if (GameGlobal.Get().PRecordManager.GetPlayerData().level >= 3)
                {
                    int i = MoneyGames.Get().CheckUFO();
                    if (i >= 0)
                    {
                        obj_denglong.SetActive(true);
                        // The denglong rises from y=-1000 to y=1000 over 15 seconds, with a random
                        // x picked separately for start and end.
                        obj_denglong.transform.localPosition = new Vector3(UnityEngine.Random.Range(-300, 300), -1000, 0);
                        obj_denglong.GetComponent<ComTween>().
                            LocalMoveTo(new Vector3(UnityEngine.Random.Range(-300, 300), 1000, 0), 15.0f, Ease.Linear);
                    }
                }
            }
            //在线红包
            if (MoneyGames.Get().GetOnlineHongbao() > 0)
            {
                // onlinehongbao_status caches the state, 1 shown and 2 hidden, so the animation
                // and SetActive calls run only on transitions and not every second. The initial 0
                // forces the first transition either way.
                if (this.onlinehongbao_status != 1)
                {
                    onlinehongbao_status = 1;
                    lbl_onlinehongbao.transform.parent.gameObject.SetActive(true);
                    _online_armature_cmp.animation.Play("move", 9999);
                }

                long l_time_stamp = MoneyUtil.GetUnixTimeStamp();
                // c_time is the time since the last claim. Example: c_time=120 shows
                // FormatTime(180); after 300 the label changes to the claimable text.
                long c_time = l_time_stamp - GameGlobal.Get().PRecordManager.GetGameData().lastOnlineHongbaoTime;
                if (c_time > 300)
                {
                    lbl_onlinehongbao.text = "可以领取";
                }
                else
                {
                    lbl_onlinehongbao.text = MyTimeUtil.FormatTime(300 - c_time);
                }
            }
            else
            {
                if (this.onlinehongbao_status != 2)
                {
                    onlinehongbao_status = 2;
                    _online_armature_cmp.animation.Play("idle", -1);
                    lbl_onlinehongbao.transform.parent.gameObject.SetActive(false);
                }
            }
            //红包雨
            if (MoneyGames.Get().CheckHongBaoYu() > 0)
            {
                // The same cached-state pattern as the online badge. An empty CheckHongBaoCD
                // string means no cooldown, so the label shows the remaining free count instead of
                // a timer.
                if (this.hongbaoyu_status != 1)
                {
                    hongbaoyu_status = 1;
                    lbl_hongbaoyu.transform.parent.gameObject.SetActive(true);
                }
                string c_time = MoneyGames.Get().CheckHongBaoCD();
                if (c_time == "")
                {
                    lbl_hongbaoyu.text = "今日免费" + MoneyGames.Get().CheckHongBaoYu() + "次";
                }
                else
                {
                    lbl_hongbaoyu.text = c_time;
                }
            }
            else
            {
                if (this.hongbaoyu_status != 2)
                {
                    hongbaoyu_status = 2;
                    lbl_hongbaoyu.transform.parent.gameObject.SetActive(false);
                }
            }
            //在线时间红包
            MoneyGames.Get().GetDailyOnlineTimeHongbaoInfo();            

            //检查快捷提现条件
            ShowTiXianShortCutsInfo();

            //检查是否需要上传用户数据
            MoneyGames.Get().CheckUploadUserData();
            // Zeroed only after all the checks above, so every per-second step sees the same
            // accumulated timer value.
            timer = 0.0f;
        }

        // On Android the back button reports as KeyCode.Escape.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            this.GoBack();
        }
    }

    private void GoBack()
    {
        // A second press quits only when its timestamp is at most 2 past the first. Example: first
        // press at 100, second at 102 quits; a second press at 103 just repeats the toast and
        // closes popups again.
        if (MoneyUtil.GetUnixTimeStamp() - clickBackTime > 2)
        {
            clickBackTime = MoneyUtil.GetUnixTimeStamp();
            UIManager.Get().hideAll(UILayerId.Pop);
            FPSCommon.Get().Toast("再次按下返回键 退出游戏");
        }
        else
        {
            Application.Quit();
        }
    }

    protected override void onShow()
    {
        // Runs on every show, so labels and the free-gold slider reflect changes made while other
        // pages were open.
        base.onShow();
        updateInfo();
        updateMianFeiLingQian();
        setSound(false);
    }

    //更新 UI 信息
    void updateInfo()
    {
        // "F2" always formats money with two decimals.
        lbl_hongbao.text = GameGlobal.Get().PRecordManager.GetPlayerData().money.ToString("F2");
        lbl_lv.text = "Lv." + GameGlobal.Get().PRecordManager.GetPlayerData().level.ToString();
        LevelConfig currentLevelConfig = MoneyGames.Get().GetLevelConfig();
        // Both values are cast to MoneyData for display formatting through getShowLabel.
        var my_coin = (MoneyData)GameGlobal.Get().PRecordManager.GetPlayerData().gold;
        var my_coin_limit = (MoneyData)currentLevelConfig.gold_lv;
        lbl_my_yuanbao.text = my_coin.getShowLabel();

        MoneyGames.LevelUpStatus s = MoneyGames.Get().CheckLevelUpStatues();
        // At max level the next-level labels are hidden. Otherwise s.ready chooses the button
        // text, and s.part drives the progress text. Example: part=0.456 gives Math.Floor(45.6) =
        // 45, shown as "45%" with the next level number.
        if (s.max)
        {
            lbl_lingyuanbao.text = "免费领元宝";
            lbl_next_lv_yuanbao.gameObject.SetActive(false);
            lbl_info_lingyuanbao.gameObject.SetActive(false);
        }
        else
        {
            if (s.ready)
            {
                lbl_lingyuanbao.text = "买房领红包";
            }
            else
            {
                lbl_lingyuanbao.text = "免费领元宝";
            }
            lbl_next_lv_yuanbao.text = ((MoneyData)s.gold).getShowLabel();
            lbl_info_lingyuanbao.text = "距离下次购买:" + Math.Floor(s.part * 100) + "%  Lv." + (GameGlobal.Get().PRecordManager.GetPlayerData().level + 1).ToString();
        }
        // The slider and the ad marker are set at max level too.
        sld_next_lv.value = s.part;
        obj_ad_lingyuanbao.SetActive(s.showAD);

        lbl_shengchan_yuanbao_limit.text = ((MoneyData)currentLevelConfig.gold_limit).getShowLabel();
        updateEarning();
        btn_quqi.gameObject.SetActive(MoneyGames.Get().CheckWife() > 0);

        // Uses the same CheckLevelHongBao result as the hongbao click handler: a positive value is
        // the number of missing levels.
        int l = MoneyGames.Get().CheckLevelHongBao();
        if (l > 0)
        {
            lbl_tip_hongbao.text = "还差" + l.ToString() + "级";
        }
        else
        {
            lbl_tip_hongbao.text = "可以领取";
        }
    }

    /// <summary>
    /// Called every 2 seconds from Update and from updateInfo. Earnings are compared with
    /// gold_limit parsed by Int32.Parse, which throws if the config text is not an integer. At or
    /// above the limit, the glow animations loop and the hand tip shows without the tick sound.
    /// Below the limit, the tick sound and coin animation play and the box sprite advances.
    /// </summary>
    public void updateEarning()
    {
        int earning = MoneyGames.Get().CheckEarnings();
        lbl_shengchan_yuanbao.text = earning.ToString();
        var currentLevelConfig = MoneyGames.Get().GetLevelConfig();
        var limit = Int32.Parse(currentLevelConfig.gold_limit);
        if (earning >= limit)
        {
            xingxing.animation.Play("newAnimation", -1);
            wansaoguang.animation.Play("newAnimation", -1);
            hand_tip.SetActive(true);
        }
        else
        {
            FPSCommon.Get().PlayEffect(ComAudioSource.AudioList.挂机每2秒产生收益时播放音效);
            hand_tip.SetActive(false);
            tanyuanbao.Play("maoqian");
            wansaoguang.animation.Play("newAnimation", -1);
            xingxing.animation.Play("newAnimation", -1);
            // box_index never goes above 3, so the sprite stays on box_3 until collecting earnings
            // resets it.
            if (box_index < 3)
            {
                box_index++;
                sp_box.sprite = Resources.Load<Sprite>("image/common/box_" + box_index.ToString());
            }
        }
    }

    //升级按钮点击
    void levelupClick()
    {
        //改成直接尝试升级
        int s = MoneyGames.Get().LevelUp();
        //升级失败
        if (0 == s)
        {
            //金额不足跳转元宝
            if (MoneyGames.Get().AutoLingyuanbao())
            {
                //看广告成功后领取元宝并及时刷新ui
                MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.金币不足, SendLingyuanbaoAward);
            }
            else
            {
                // LevelUp returns 0 on failure, 1 on success and 2 at max level. On failure, if
                // AutoLingyuanbao is true, an ad runs with SendLingyuanbaoAward as its callback;
                // otherwise this page opens.
                UIManager.Get().show(UIName.UILingYuanBao);
            }
        }
        //升级成功
        else if (1 == s)
        {            
            // A successful level-up refreshes labels, advances the matching quest by 1, and
            // re-checks the guide so the next level-up step can appear.
            updateInfo();
            //检查是否触发升级任务
            MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.升阶段, 1);
            MoneyEvent.Get().CheckGuide();
        }
        //已经满级
        else if (2 == s)
        {
            updateInfo();
            // Only the max-level result posts LevelUp and hides the guide.
            CustomEventManager.Instance().PostEvent(CustomEventId.LevelUp);
            MoneyGuide.Get().HideGuide();
        }
    }

    void SendLingyuanbaoAward(bool success)
    {
        // Rewards and refreshes only when the ad reports success and Lingyuanbao returns true.
        if (success)
        {
            if (MoneyGames.Get().Lingyuanbao())
            {
                updateInfo();
            }
        }
    }

    void yaoyiyao()
    {
        // The device vibrates before the click is processed.
        FPSCommon.Get().Vibration();
        MoneyGames.Get().YaoYiYaoClick();
    }

    void onCurrencyUpdate(params object[] all_params)
    {
        // The event parameters are ignored; any currency change triggers a full refresh.
        updateInfo();
    }

    void onQuqi(params object[] all_params)
    {
        // Re-evaluates the quqi button after the Quqi event.
        btn_quqi.gameObject.SetActive(MoneyGames.Get().CheckWife() > 0);
    }

    /// <summary>
    /// Id of the timer that hides the click animation. -1 means no timer is pending.
    /// </summary>
    long mianfeilingqian_timer_id = -1;
    //获取 免费金币 (点击猫钱动画)
    void mianfeilingqian()
    {
        // A gold result of 0 shows the click animation. Results above 3 show a "+gold" popup,
        // while 1 to 3 show nothing extra. The slider and guide are refreshed in every case.
        int gold = MoneyGames.Get().FreeGoldClick();
        if (0 == gold)
        {            
            // Any pending hide timer is removed first, so repeated taps restart the 1.5-second
            // window instead of an earlier timer hiding the animation early.
            if (mianfeilingqian_timer_id > 0)
            {
                GameGlobal.Get().PTimer.removeTimer(mianfeilingqian_timer_id);
            }
            mianfeilingqian_timer_id = -1;
            _dianjimaoqian_armature_cmp.gameObject.SetActive(true);
            _dianjimaoqian_armature_cmp.animation.Play("newAnimation", -1);
            // The callback hides the armature, removes its own timer and resets the id, so the
            // animation is hidden once per tap window.
            mianfeilingqian_timer_id = GameGlobal.Get().PTimer.addTimer(1.5f, true,
                    () =>
                    {
                        _dianjimaoqian_armature_cmp.gameObject.SetActive(false);
                        GameGlobal.Get().PTimer.removeTimer(mianfeilingqian_timer_id);
                        mianfeilingqian_timer_id = -1;
                    }
                    );
        }
        else if (gold > 3)
        {
            lbl_mianfeilingqian_tishi.text = "+" + gold.ToString();
            btn_mianfeilingnqian.gameObject.GetComponent<Animation>().Play("mianfeiyuanbaotishi");
        }
        updateMianFeiLingQian();
        MoneyEvent.Get().CheckGuide();
    }

    void updateMianFeiLingQian()
    {

        // The numerator is cast to float so the division is not integer. Example: step 3 of a
        // maximum of 10 gives 0.3 instead of 0.
        sld_mianfeilingqian.value = (float)(GameGlobal.Get().PRecordManager.GetGameData().freeGoldStepNow) / MoneyGames.Get().FreeGoldClickMax();
    }
    //刷新 免费元宝 CD
    void UpdateMianFeiYuanBaoCoolDown()
    {
        // A positive cooldown shows the formatted remaining time; zero or less hides the label.
        long cd = MoneyGames.Get().GetMianFeiYuanBaoCoolDown();
        if (cd > 0)
        {
            lbl_mianfeilingqian_timer.gameObject.SetActive(true);
            lbl_mianfeilingqian_timer.text = MyTimeUtil.FormatTime(cd);
        }
        else
        {
            lbl_mianfeilingqian_timer.gameObject.SetActive(false);
        }
    }
    //打开任务页
    void ShowQuest()
    {
        UIManager.Get().show<UIMoneyQuest>(UIName.UIMoneyQuest);
    }
    //打开看广告红包雨页
    void ShowHongbaoyu()
    {
        // Checks in order: the remaining count, then the cooldown, and only then the ad.
        // UIMoneyRain opens from Award_hongbaoyu only when the ad reports success.
        if (MoneyGames.Get().CheckHongBaoYu() > 0)
        {
            if (MoneyGames.Get().CheckHongBaoCD() == "")
            {
                MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.红包雨, Award_hongbaoyu);
            }
            else
            {
                FPSCommon.Get().Toast("红包雨冷却中 请稍后再来哦~");
            }
        }
        else
        {
            FPSCommon.Get().Toast("今日红包雨次数已用完 请明天再来哦~");
        }
    }
    //打开14天活动页
    void Show14Days()
    {
        UIManager.Get().show<UIMoney14Days>(UIName.UIMoney14Days);
    }

    void Award_hongbaoyu(bool success)
    {
        if (success)
        {
            // A failed or skipped ad opens nothing.
            UIManager.Get().show<UIMoneyRain>(UIName.UIMoneyRain);
        }
    }

    /// <summary>
    /// Name of the page that the shortcut button opens, as returned by CheckShortcutsInfo. It stays
    /// empty until the first refresh.
    /// </summary>
    string shortcoutPage = "";

    void ShowTiXianShortCutsInfo()
    {
        string value, txt;
        // The out values feed the two shortcut labels, and the return value replaces
        // shortcoutPage.
        shortcoutPage = MoneyGames.Get().CheckShortcutsInfo(out value, out txt);        
        txt_shortcuts_value.text = value;
        txt_shortcuts_txt.text = txt;
    }
    
    void OnCheckGuide()
    {
        // Each saved step shows the step after it, anchored on a specific button, so the guide
        // advances one step per OnCheckGuide call. The five numbered level-up steps and the last
        // one all anchor on btn_levelup. The final step ends the guide, and any other step does
        // nothing.
        switch (MoneyGuide.Get().GetGuideStep())
        {
        case MoneyGuide.GuideStep.未开启:
            MoneyGuide.Get().ShowGuide(MoneyGuide.GuideStep.存钱罐收益, btn_getearning.gameObject);
            break;
        case MoneyGuide.GuideStep.存钱罐收益:
            MoneyGuide.Get().ShowGuide(MoneyGuide.GuideStep.点击升级_1, btn_levelup.gameObject);
            break;

        case MoneyGuide.GuideStep.点击升级_1:
            MoneyGuide.Get().ShowGuide(MoneyGuide.GuideStep.点击升级_2, btn_levelup.gameObject);
            break;
        case MoneyGuide.GuideStep.点击升级_2:
            MoneyGuide.Get().ShowGuide(MoneyGuide.GuideStep.点击升级_3, btn_levelup.gameObject);
            break;
        case MoneyGuide.GuideStep.点击升级_3:
            MoneyGuide.Get().ShowGuide(MoneyGuide.GuideStep.点击升级_4, btn_levelup.gameObject);
            break;
        case MoneyGuide.GuideStep.点击升级_4:
            MoneyGuide.Get().ShowGuide(MoneyGuide.GuideStep.点击升级_5, btn_levelup.gameObject);
            break;
        case MoneyGuide.GuideStep.点击升级_5:
            MoneyGuide.Get().ShowGuide(MoneyGuide.GuideStep.点击红包, btn_hongbao.gameObject);
            break;

        case MoneyGuide.GuideStep.点击红包:
            MoneyGuide.Get().ShowGuide(MoneyGuide.GuideStep.免费金币, btn_mianfeilingnqian.gameObject);
            break;
        case MoneyGuide.GuideStep.免费金币:
            MoneyGuide.Get().ShowGuide(MoneyGuide.GuideStep.点击升级_最后, btn_levelup.gameObject);
            break;
        case MoneyGuide.GuideStep.点击升级_最后:
            MoneyGuide.Get().GuideOver();
            break;
        default:
            break;
        }
    }

    void RefreshWxInfo()
    {
        // Downloads the user's head_image through MoneyCacheImage and hands the texture to
        // ShowCacheImg.
        MoneyCacheImage.Cache(this, ShowCacheImg)
            .DownLoad(MoneyGames.Get().loginData.user_info.head_image);
    }
    void ShowCacheImg(Texture2D t)
    {
        // The sprite covers the whole texture with a centred pivot.
        Sprite newSprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
        userImg.sprite = newSprite;
    }

    public void Test()
    {
        Debug.Log("Test");
    }
}
