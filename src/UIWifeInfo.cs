/*
 * Shows the details of the wife whose id is stored in the game data's selectWife, usually set by
 * UIWifeItem.Click just before this panel opens. Art is greyed when she is not owned. The change
 * button appears only for an owned wife. It stores her id as wifeShowing, saves, posts the Quqi
 * event and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWifeInfo : UIBase {
    public Text lbl_name;
    public Text lbl_motto;
    public Text lbl_info;
    public Wife wife;
    public Button btn_close;
    public GameObject btn_change;
    public GameObject context;

    /// <summary>
    /// Id captured on each show; the change-button listener reads it when clicked.
    /// </summary>
    string select = "";
    protected override void onShow () {
        // Looks up the single config keyed by the stored selection.
        JsonModels.WifeConfig info = JsonReader.Get().ReadConfigs<JsonModels.WifeConfig>(GameGlobal.Get().PRecordManager.GetGameData().selectWife);
        // Passing true makes Wife tint the art grey when the player does not own her.
        wife.ShowWife(info, true);
        lbl_name.text = info.name;
        lbl_motto.text = info.talk;
        lbl_info.text = info.intro + info.LiteraryQuotation;
        Debug.Log(lbl_info.minWidth);
        select = info.id;
        // The panel is kept between shows: one listener each, not one more per show.
        btn_close.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_change.GetComponent<Button>().onClick.RemoveAllListeners();
        btn_close.GetComponent<Button>().onClick.AddListener(()=>{
            Close();
        });

        if(MoneyGames.Get().HaveWife(select)) {
            btn_change.SetActive(true);
            btn_change.GetComponent<Button>().onClick.AddListener(()=>{
                // Saves the id that was shown, not whatever selectWife may hold by the time of the
                // click.
                GameGlobal.Get().PRecordManager.GetGameData().wifeShowing = select;
                GameGlobal.Get().PRecordManager.SaveGameData();
                CustomEventManager.Instance().PostEvent(CustomEventId.Quqi);
                UIManager.Get().hide(UIName.UIWifeInfo);
            });
        }
        else {
            btn_change.SetActive(false);
        }
    }

    void Close () {
        UIManager.Get().hide(UIName.UIWifeInfo);
    }
}
