/*
 * Drives one falling red envelope in the money rain. OnInit routes taps to OnClick, and Setup
 * places the prefab at a random x above its parent and tweens it down past the bottom in 3 s. A
 * tap or the end of the fall deactivates the entity and hides the prefab.
 */
using UnityEngine;
using buffet;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MoneyRainItemEntity : Entity
{
	private Vector3 _startPos;
	private Vector3 _endPos;

	private Tweener tween;
    public MoneyRainItemEntity(ulong id, World world, GameObject res) : base(id, world, res)
    {

    }

    protected override void OnInit()
    {
	    EventTrigger trigger = PRes.transform.GetComponent<Image>().GetComponent<EventTrigger>();
	    // Prefabs are reused: the tap goes to this entity, not to the one that had the prefab before.
	    trigger.triggers.Clear();
	    {
		    EventTrigger.Entry entry = new EventTrigger.Entry();
		    entry.eventID = EventTriggerType.PointerDown;
		    entry.callback = new EventTrigger.TriggerEvent();
		    entry.callback.AddListener(OnClick);
		    trigger.triggers.Add(entry);
	    }
    }

    public void Setup(Transform parent)
    {
	    PRes.SetActive(true);
	    PRes.transform.SetParent(parent);
	    PRes.transform.localScale = Vector3.one;
	    // Random.Range with ints excludes 360, so the tilt is 0 to 359 degrees.
	    PRes.transform.Rotate(new Vector3(0,0, Random.Range(0, 360)));

	    // Example: a 720-wide parent and a 100-wide item give x from 0 to 619.
	    int x = Mathf.FloorToInt(Random.Range(0, parent.GetComponent<RectTransform>().rect.width - PRes.transform.GetComponent<RectTransform>().rect.width));
	    int height = Mathf.FloorToInt(parent.GetComponent<RectTransform>().rect.height + PRes.transform.GetComponent<RectTransform>().rect.height);

	    _startPos = new Vector3(x,PRes.transform.GetComponent<RectTransform>().rect.height+20,0);
	    PRes.transform.localPosition = _startPos;

	    // With a 1280-high parent and a 100-high item, the fall ends at y -1400.
	    _endPos = new Vector3(x,-height-20, 0);
	    tween = PRes.GetComponent<ComTween>().LocalMoveTo(_endPos, 3, Ease.Linear);
	    tween.OnComplete(OnMoveOver);
	}

    private void OnMoveOver()
    {
	    _isActive = false;
	    PRes.SetActive(false);
    }

    private void OnClick(BaseEventData pointData)
    {
	    Debug.Log("红包雨点击");

	    MoneyEvent.Get().MiniGameGetHongBao(1);

	    FxManager.Instance().PlayAtPos("FX/Effect_hongbaobaozha", PRes.transform.position, new Quaternion(), 2.0f);

	    // Killing the tween skips its OnComplete, so OnMoveOver is called directly.
	    PRes.GetComponent<ComTween>().KillAll();
	    OnMoveOver();
    }


    protected override void OnUpdate(float dt)
    {
	    base.OnUpdate(dt);
    }
}
