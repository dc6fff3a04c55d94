/*
 * Moves an idle test entity toward negative z while no game is playing and wraps it back to the
 * far end. This scrolls a looping background.
 */
using UnityEngine;
using buffet;

/// <summary>
/// 示例实体类
/// 
/// 可通过继承Entity并重写OnInit()、OnUpdate()等方法来自定义Entity的行为
/// OnUpdate()为每帧进行的操作
/// 
/// Entity中由于包含了预制体资源对象PRes，因此可以直接访问其中的子对象。
/// </summary>
public class ExampleEntity : Entity
{
	public enum TestType
	{
		Idel,//闲置状态，测试背景正常播放
		Game,
	}

	int _number;

	TestType _type;

	private float _speed = 10f;

	public ExampleEntity(ulong id, World world, GameObject res) : base(id, world, res)
    {
    }

    protected override void OnInit()
    {

	}
	/// <summary>
	/// Sets the number, the mode and the start position; only Idel entities move in OnUpdate.
	/// </summary>
	public void Setup(int number, TestType type,Vector3 localposition)
	{
		_number = number;
		_type = type;

		PRes.transform.localPosition = localposition;
	}

	protected override void OnUpdate(float dt)
    {
		base.OnUpdate(dt);
		if (_type == TestType.Idel && !GameGlobal.isPlaying)
		{
			// Moves 10 units per second along local -z, using Time.deltaTime rather than dt.
			PRes.transform.Translate(new Vector3(0, 0, -1) * Time.deltaTime * _speed);
			if (PRes.transform.localPosition.z < -50)
			{
				// Wraps by 100: a z of -50.2 becomes 49.8, so the overshoot carries over.
				PRes.transform.localPosition = new Vector3(PRes.transform.localPosition.x, PRes.transform.localPosition.y, 50 + PRes.transform.localPosition.z + 50);
			}
		}
    }
}
