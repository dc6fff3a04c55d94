/*
 * Runs the building screen: it shows a house sprite chosen by the current level index, the XiaoRen
 * figure and, if one is set in the saved data, the showing wife. It listens for the LevelUp and
 * Quqi events from Start until OnDestroy. A level-up plays a timed sequence of armature and
 * Animation clips, swaps the house sprite part way through, and ends by posting FangziShengji.
 * updateInfo is the single refresh path, used by onShow, the Quqi event and the level-up sequence.
 */
using buffet;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public class UIBuilding : UIBase
{
    public Image img_house;
    public XiaoRen xiaoRen;
    public Wife wife;
    public UnityArmatureComponent _chuizi_armature_cmp;
    public UnityArmatureComponent _yanwu_armature_cmp;
    public Animation _building_ani_cmp;

    /// <summary>
    /// The two armatures start hidden and are only made visible by onLevelUp. Clicking the wife
    /// opens the UIWifes window.
    /// </summary>
    protected override void Start()
    {
        CustomEventManager.Instance().RegisterEvent(CustomEventId.LevelUp, onLevelUp);
        CustomEventManager.Instance().RegisterEvent(CustomEventId.Quqi, onQuqi);

        xiaoRen.Init();

        _chuizi_armature_cmp.gameObject.SetActive(false);
        _yanwu_armature_cmp.gameObject.SetActive(false);

        wife.GetComponent<Button>().onClick.AddListener(() =>
            {
                UIManager.Get().show(UIName.UIWifes);
            }
        );

    }

    /// <summary>
    /// Removes the same two handlers Start added, so the event manager keeps no callbacks to a
    /// destroyed view.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        CustomEventManager.Instance().UnRegisterEvent(CustomEventId.LevelUp, onLevelUp);
        CustomEventManager.Instance().UnRegisterEvent(CustomEventId.Quqi, onQuqi);
    }

    protected override void onShow()
    {
        base.onShow();
        setSound(false);
        updateInfo();
       
    }


    /// <summary>
    /// The sprite path ends with the level config index, so index 3 loads
    /// "image/building/fangzi-3". SetNativeSize resizes the image to each new sprite. An empty
    /// wifeShowing id hides the wife and returns before any wife config is read.
    /// </summary>
    void updateInfo()
    {
        string img = "image/building/fangzi" + "-" +MoneyUtil.GetLvConfigIndex();
        img_house.sprite = Resources.Load<Sprite>(img);
        img_house.SetNativeSize();
        xiaoRen.ShowXiaoRen();
        string wifeId = GameGlobal.Get().PRecordManager.GetGameData().wifeShowing;

        if ("" == wifeId)
        {
            wife.gameObject.SetActive(false);
            return;
        }


        wife.gameObject.SetActive(true);
        {
            JsonModels.WifeConfig wifeConfig = JsonReader.Get().ReadConfigs<JsonModels.WifeConfig>(wifeId);
            wife.ShowWife(wifeConfig);
        }
    }

    /// <summary>
    /// Schedules a timeline from the moment of the event. At 0 s the UIShengjiTishi window opens
    /// and both armatures play. At 2 s the _chuizi armature is hidden and "build01" plays. At 3 s
    /// updateInfo loads the new house sprite and "build02" plays. At 5 s FangziShengji is posted.
    /// The _yanwu armature is not hidden by this sequence.
    /// </summary>
    void onLevelUp(object[] all_params)
    {
        UIManager.Get().show(UIName.UIShengjiTishi);

        _chuizi_armature_cmp.gameObject.SetActive(true);
        _chuizi_armature_cmp.animation.Play("newAnimation");
        _yanwu_armature_cmp.gameObject.SetActive(true);
        _yanwu_armature_cmp.animation.Play("newAnimation");

        GameGlobal.Get().PTimer.addTimer(
                2f, true,
                () =>
                {
                    _chuizi_armature_cmp.gameObject.SetActive(false);
                    _building_ani_cmp.Play("build01");
                }
        );

        GameGlobal.Get().PTimer.addTimer(
                3f, true,
                () =>
                {
                    updateInfo();
                    _building_ani_cmp.Play("build02");
                }
        );

        GameGlobal.Get().PTimer.addTimer(
               5f, true,
               () =>
               {
                   CustomEventManager.Instance().PostEvent(CustomEventId.FangziShengji);
               }
       );
    }

    private void onQuqi(object[] all_params)
    {
        updateInfo();
    }

}
