/*
 * Fills one reusable grid cell from a wife config. A tap stores the id in selectWife and then
 * opens UIWifeInfo, which reads that id, so the store must come first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWifeItem : UnityEngine.UI.Cell {
    public Wife wife;
    public Text lbl_name;
    JsonModels.WifeConfig _wife_config;
    public override void SetData(object o) {
        // The grid passes plain objects; anything other than a WifeConfig fails this cast.
        _wife_config = (JsonModels.WifeConfig)o;
        wife.ShowWife(_wife_config, true);
        lbl_name.text = _wife_config.name;
        // A reused cell gets SetData again: one tap listener, not one more each time.
        gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        gameObject.GetComponent<Button>().onClick.AddListener(()=>{
            Click();
        });
    }

    public void Click () {
        // Must happen before show, because UIWifeInfo reads selectWife when it is shown.
        GameGlobal.Get().PRecordManager.GetGameData().selectWife = _wife_config.id;
        UIManager.Get().show(UIName.UIWifeInfo);
    }
}
