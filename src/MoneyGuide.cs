/*
 * Shows a fixed sequence of on-screen tutorial hints and records how far the player has got. The
 * constructor fills guideList with one text for each step from 1 to 9. ShowGuide looks a step up
 * in that list, opens the UIMoneyGuide panel with it and saves the step number into the game data
 * held by PRecordManager. GetGuideStep and CheckGuideOver read that number back, and GuideOver
 * hides the panel and stores the last step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoneyGuide
{
    static MoneyGuide _inst;

    public static MoneyGuide Get()
    {
        if (_inst == null)
        {
            _inst = new MoneyGuide();
        }

        return _inst;
    }

    /// <summary>
    /// 引导步骤
    /// </summary>
    public enum GuideStep
    {
        /// <summary>
        /// These values are saved as plain ints in guideStep, so renumbering them changes how
        /// existing saves are read.
        /// </summary>
        未开启 = 0,
        存钱罐收益 = 1,
        点击升级_1 = 2,
        点击升级_2 = 3,
        点击升级_3 = 4,
        点击升级_4 = 5,
        点击升级_5 = 6,
        点击红包 = 7,
        免费金币 = 8,
        点击升级_最后 = 9,
        已完成 = 10
    }

    public List<GuideStepObj> guideList = new List<GuideStepObj>();

    public MoneyGuide()
    {
        // Steps 0 and 10 get no entry, so ShowGuide does nothing for them.
        guideList.Add(new GuideStepObj(GuideStep.存钱罐收益,"先来领取启动资金吧"));
        guideList.Add(new GuideStepObj(GuideStep.点击升级_1
        , "再升级5次就能买房了"));
        guideList.Add(new GuideStepObj(GuideStep.点击升级_2
        , "再升级4次就能买房了"));
        guideList.Add(new GuideStepObj(GuideStep.点击升级_3
        ,"再升级3次就能买房了"));
        guideList.Add(new GuideStepObj(GuideStep.点击升级_4
        , "再升级2次就能买房了"));
        guideList.Add(new GuideStepObj(GuideStep.点击升级_5
        , "再升级1次就能买房了"));
        guideList.Add(new GuideStepObj(GuideStep.点击红包
        , "哇，这里有现金红包"));
        guideList.Add(new GuideStepObj(GuideStep.免费金币
        , "点击这里可以免费领取元宝"));
        guideList.Add(new GuideStepObj(GuideStep.点击升级_最后
        , "继续升级，解锁更高级府邸吧"));



    }
    /// <summary>
    /// 指南对象
    /// </summary>
    [Serializable]
    public class GuideStepObj
    {
        public GuideStep step;
        public string text;

        public GuideStepObj(GuideStep _step, string _text)
        {
            step = _step;
            text = _text;
        }
    }
    /// <summary>
    /// 显示指引
    /// </summary>
    public void ShowGuide(GuideStep step,GameObject target)
    {
        // Every entry with a matching step is handled, so with one entry per step the panel opens
        // once and the step is saved once.
        foreach (var item in guideList)
        {
            if (item.step == step)
            {
                UIMoneyGuide uiGuide = UIManager.Get().show<UIMoneyGuide>(UIName.UIMoneyGuide);
                uiGuide.ShowGuide(item,target);
                GameGlobal.Get().PRecordManager.GetGameData().guideStep = (int)step;
                GameGlobal.Get().PRecordManager.SaveGameData();
            }
        }
    }


    public void HideGuide()
    {
        UIManager.Get().hide(UIName.UIMoneyGuide);
    }

    public void GuideOver()
    {
        HideGuide();
        // Stores step 10 without calling SaveGameData, unlike ShowGuide.
        GameGlobal.Get().PRecordManager.GetGameData().guideStep = (int)GuideStep.已完成;
    }
    /// <summary>
    /// 获取当前引导步骤
    /// </summary>
    /// <returns></returns>
    public GuideStep GetGuideStep()
    {
        // The stored int is cast without a check, so a value outside 0–10 comes back as an unnamed
        // GuideStep.
        return (GuideStep)GameGlobal.Get().PRecordManager.GetGameData().guideStep;
    }
    /// <summary>
    /// 检查引导是否完成
    /// </summary>
    /// <returns></returns>
    public bool CheckGuideOver()
    {
        if (GameGlobal.Get().PRecordManager.GetGameData().guideStep == (int)GuideStep.已完成)
        {
            return true;
        }

        return false;
    }
}
