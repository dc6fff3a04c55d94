/*
 * Shows a three-way wedding choice. onShow asks MoneyGames for a pending wedding id and closes at
 * once when it is zero or less; otherwise it loads the wedding's three wife configs and wires one
 * marry button per slot. The panel moves through two phases by switching objects on and off: first
 * the buttons and mottos, then, after a pick, the name plaques, wife figures and close button.
 * marry puts the wife whose id WeddingWife returns into the clicked slot and fills the other two
 * slots with the remaining configs in config order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static JsonModels;

public class UIMarryWife : UIBase
{
    public XiaoRen xiaoRen;

    public GameObject[] paizis;

    public Text[] lbl_names;

    public Wife[] wifes;

    public GameObject[] bg_mottos;
    public Text[] lbl_mottos;

    public Button[] btn_marrys;

    public Button btn_close;

    WeddingConfig config;
    WifeConfig[] wife_configs;
    protected override void onShow()
    {
        int weddingId = MoneyGames.Get().CheckWife();
        if (weddingId <= 0)
        {
            Close();
            return;
        }

        config = JsonReader.Get().ReadConfigs<WeddingConfig>(weddingId.ToString());
        wife_configs = new WifeConfig[]{
            JsonReader.Get().ReadConfigs<WifeConfig>(config.wife_1),
            JsonReader.Get().ReadConfigs<WifeConfig>(config.wife_2),
            JsonReader.Get().ReadConfigs<WifeConfig>(config.wife_3)
        };

        for (int i = 0; i < 3; i++)
        {
            lbl_mottos[i].text = wife_configs[i].talk;
            // Copy of the loop index, because the lambda would otherwise capture the shared i and
            // every button would call marry(3).
            var pos = i;
            // Cleared first so that showing the panel again does not stack extra marry calls on
            // the same button.
            btn_marrys[i].onClick.RemoveAllListeners();
            btn_marrys[i].onClick.AddListener(() =>
            {
                marry(pos);
            });
        }

        btn_close.onClick.AddListener(() =>
        {
            Close();
        });

        // The two phase-one calls touch different objects, so together they leave only the marry
        // buttons and mottos visible.
        state1Show();
        state1Hide();
    }

    void state1Show()
    {
        for (int i = 0; i < 3; i++)
        {
            btn_marrys[i].gameObject.SetActive(true);
            bg_mottos[i].SetActive(true);
        }
    }

    void state1Hide()
    {
        for (int i = 0; i < 3; i++)
        {
            paizis[i].SetActive(false);
            wifes[i].gameObject.SetActive(false);
        }
        btn_close.gameObject.SetActive(false);
    }

    void state2Show()
    {
        for (int i = 0; i < 3; i++)
        {
            paizis[i].SetActive(true);
            wifes[i].gameObject.SetActive(true);
        }
        btn_close.gameObject.SetActive(true);
    }


    void state2Hide()
    {
        for (int i = 0; i < 3; i++)
        {
            btn_marrys[i].gameObject.SetActive(false);
            bg_mottos[i].SetActive(false);
        }
    }

    void marry(int pos)
    {
        var chooseWifeId = MoneyGames.Get().WeddingWife();
        WifeConfig choose = null;
        var rest = new Queue<WifeConfig>();
        for (int i = 0; i < 3; i++)
        {
            if (wife_configs[i].id != chooseWifeId)
            {
                rest.Enqueue(wife_configs[i]);
            }
            else
            {
                choose = wife_configs[i];
            }
        }


        state2Show();
        state2Hide();

        // Example: ids A, B and C with B chosen and pos 2 give rest A then C, so slot 0 shows A,
        // slot 1 shows C and slot 2 shows B.
        for (int i = 0; i < 3; i++)
        {
            if (pos == i)
            {
                wifes[i].ShowWife(choose, false);
                lbl_names[i].text = choose.name;
                continue;
            }

            var wife = rest.Dequeue();
            wifes[i].ShowWife(wife, false);
            lbl_names[i].text = wife.name;
        }

        CustomEventManager.Instance().PostEvent(CustomEventId.Quqi);

        // The XiaoRen is placed 100 local units to the right of the chosen slot's wife, at the
        // same height.
        var p = wifes[pos].transform.localPosition;
        xiaoRen.transform.localPosition = new Vector3(p.x + 100, p.y, 0);

    }

    public void Close()
    {
        UIManager.Get().hide(UIName.UIMarryWife);
    }

}
