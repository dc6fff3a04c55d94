/// <summary>
/// Holds the string keys that panels pass to UIManager.Get().show and hide to open and close
/// windows, one static readonly string per window. A key need not match its field or class name.
/// Several carry a "Money/" prefix, UIMoneyAward maps to a value ending in AwardShow, and
/// UILOGINREWARD uses different casing. Callers therefore go through these fields rather than
/// typing class names.
/// </summary>
public static class UIName
{
    public static readonly string UIStart = "UIStart";
    public static readonly string UIBuilding = "UIBuilding";
    public static readonly string UILingYuanBao = "UILingYuanBao";
    /// <summary>
    /// UIShengjiTishi opens this key with show&lt;UIMoneyAward&gt;, so the component type and the
    /// key string differ here.
    /// </summary>
    public static readonly string UIMoneyAward = "Money/UIMoneyAwardShow";
    public static readonly string UIMoneyGuide = "Money/UIMoneyGuide";
    public static readonly string UIMoneyShow = "Money/UIMoneyShow";
    public static readonly string UIMoneyQuest = "Money/UIMoneyQuest";
    public static readonly string UIMoneyRain = "Money/UIMoneyRain";
    public static readonly string UIMoney14Days = "Money/UIMoney14Days";
    /// <summary>
    /// UIMarryWife.Close passes this key to hide itself.
    /// </summary>
    public static readonly string UIMarryWife = "UIMarryWife";
    public static readonly string UIShengjiTishi = "UIShengjiTishi";
    public static readonly string UIWifes = "UIWifes";
    public static readonly string UIWifeInfo = "UIWifeInfo";
    public static readonly string UILOGINREWARD = "UILoginReward";
    public static readonly string UIDianBaoXiang = "UIDianBaoXiang";
    public static readonly string UIZhuanPan = "UIZhuanPan";
    public static readonly string UIZhuanPanRule = "UIZhuanPanRule";
    public static readonly string UIGuanZhi = "UIGuanZhi";
    public static readonly string UIHongBao = "UIHongBao";
    public static readonly string UIHongBaoOpen = "UIHongBaoOpen";
    public static readonly string UIShengGuanZhuanPan = "UIShengGuanZhuanPan";
    public static readonly string UITixianNextDay = "UITixianNextDay";
    public static readonly string UITixianLevel = "UITixianLevel";
    public static readonly string UITixian = "UITixian";
    public static readonly string UITixian2030 = "UITixian2030";
    public static readonly string UITixianLevel50 = "UITixianLevel50";
    public static readonly string UITOAST = "UIToast";
    public static readonly string UILOADING = "UILoading";
    public static readonly string UIMENU = "UIMenu";
    public static readonly string UISETTING = "UISetting";
    public static readonly string UIOFFLINE = "UIOffline";
    public static readonly string UIDEBUG = "UIDebug";
    public static readonly string UIFORCETIP = "UIForceTip";
    public static readonly string UICollectEffeect = "UICollectEffeect";
    public static readonly string UILuckeyWheel = "Money/UIMoneyLuckeyWheel";
    public static readonly string UIMoneyConfirm = "Money/UIMoneyConfirm";
    public static readonly string UIMask = "UIMask";
}
