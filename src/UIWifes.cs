/*
 * Lists every wife config in a dynamic grid each time the panel is shown. Owned wives are sorted
 * ahead of unowned ones. The grid is moved back to world y 0 so the list starts from its top
 * position. Closing goes through the UI manager, and destroying the panel also hides the banner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIWifes : UIBase {
    public Button btn_close;
    public DynamicGridLayoutGroup grid;

    protected override void Start () {
        // Start runs once per instance, so the close button gets a single listener.
        btn_close.onClick.AddListener(()=>{
            CloseSelf();
        });
    }

    protected override void OnDestroy () {
        base.OnDestroy();
        // Hides the banner whenever this panel object is destroyed.
        SendOrder2Android.Get().HideBanner();
    }

    protected override void onShow () {
        List<object> infos = new List<object>();
        Dictionary<string, JsonModels.WifeConfig> info = JsonReader.Get().ReadConfigs<JsonModels.WifeConfig>();
        //把已有的女友排到前面
        foreach (string key in info.Keys) {
            infos.Add(info[key]);
        }

        // Only ownership decides order, and equal pairs return 0. List.Sort is not stable, so the
        // order within each group is not guaranteed to follow the dictionary.
        infos.Sort((object a, object b) => {
            JsonModels.WifeConfig wifeA = a as JsonModels.WifeConfig;
            JsonModels.WifeConfig wifeB = b as JsonModels.WifeConfig;
            bool haveA = MoneyGames.Get().HaveWife(wifeA.id);
            bool haveB = MoneyGames.Get().HaveWife(wifeB.id);
            if(haveA && !haveB)
                return -1;
            else if(haveB && !haveA)
                return 1;
            else
                return 0;
        });

        // Giving the grid the new list is what rebuilds its cells.
        grid.layoutDatas = infos;
        Vector3 v = grid.transform.position;
        // Changes world y only, leaving x and z as they were.
        v.y = 0;
        grid.transform.position = v;
    }

    void CloseSelf () {
        UIManager.Get().hide(UIName.UIWifes);
    }
}
