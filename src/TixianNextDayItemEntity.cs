/*
 * Places a next-day cash-out list item under a parent and fills it from a day-1 or day-2 config
 * through UITixianNextDayItem. Both methods name the object after the config id, reset its scale,
 * and set local z to 0.
 */
using UnityEngine;
using buffet;
using DG.Tweening;
using UnityEngine.UI;
using static JsonModels;
public class TixianNextDayItemEntity : Entity {



    public TixianNextDayItemEntity(ulong id, World world, GameObject res) : base(id, world, res)
    {

    }

    public void ShowDay1(NewPlayerD2Display config, Transform parent)
    {
        PRes.transform.name = "item" + config.id;
        PRes.transform.SetParent(parent);
        PRes.transform.GetComponent<UITixianNextDayItem>().Day1Init(config);
        PRes.transform.localScale = Vector3.one;
        // x and y are read from the world position after reparenting and written as local values.
        PRes.transform.localPosition = new Vector3(PRes.transform.position.x, PRes.transform.position.y, 0);
    }
    public void ShowDay2(NewPlayerD2CashOut config, Transform parent)
    {
        PRes.transform.name = "item" + config.id;
        PRes.transform.SetParent(parent);
        PRes.transform.GetComponent<UITixianNextDayItem>().Day2Init(config);
        PRes.transform.localScale = Vector3.one;
        PRes.transform.localPosition = new Vector3(PRes.transform.position.x, PRes.transform.position.y, 0);
    }
}
