/*
 * Chains tweens on this object's transform and material so that each one starts when the one
 * before it ends. Move, scale, rotate and fade calls append to a shared sequence through Seq(),
 * which begins a new sequence once the current one has started. Jumps and blendable rotations are
 * built apart from that chain and play at once. KillAll stops both the chain and every tween on
 * the transform.
 */
using UnityEngine;
using buffet;
using DG.Tweening;

public class ComTween : EntityComponent
{
	/// <summary>
	/// Created in Start; Seq() replaces it whenever the one held has already started or is no
	/// longer active.
	/// </summary>
	private Sequence seq;

	void Start()
	{
		seq = DOTween.Sequence();
	}

	void Update()
	{
	}

	public void KillAll()
	{
		seq.Kill();

		transform.DOKill();
	}

	// A sequence takes tweens only until it has started (on the next frame): a tween added later
	// goes into a new sequence that first waits out what is left of the running one.
	private Sequence Seq()
	{
		if (seq.IsActive() && !seq.IsInitialized())
		{
			return seq;
		}
		// Example: if the running sequence lasts 3 s and 1 s has elapsed, the new one waits 2 s
		// before its first tween. Max keeps the wait from going below zero.
		Sequence next = DOTween.Sequence();
		if (seq.IsActive())
		{
			next.AppendInterval(Mathf.Max(0, seq.Duration() - seq.Elapsed()));
		}
		seq = next;
		return seq;
	}

	public Tweener ScaleTo(Vector3 scale, float time,Ease ease = Ease.Linear)
	{
		var tween = transform.DOScale(scale, time);
		tween.SetEase(ease);
		Seq().Append(tween);
		return tween;
	}

	public Tweener RotateTo(Vector3 rotate, float time)
	{
		var tween = transform.DORotate(rotate, time);
		tween.SetEase(Ease.OutCirc);
		Seq().Append(tween);
		return tween;
	}

	public Tweener LocalRotateTo(Vector3 rotate, float time)
	{
		var tween = transform.DOLocalRotate(rotate, time);
		tween.SetEase(Ease.OutCirc);
		Seq().Append(tween);
		return tween;
	}

	public Tweener BlendableLocalRotateBy(Vector3 rotate, float time, RotateMode mode = RotateMode.Fast ,Ease ease = Ease.Linear)
	{
		// This sequence is not stored in seq, so the rotation runs alongside the chain instead of
		// after it.
		var sequence = DOTween.Sequence();
		var tween = transform.DOBlendableLocalRotateBy(rotate, time, mode);
		tween.SetEase(ease);
		sequence.Append(tween);
		return tween;
	}

	public Sequence JumpTo(Vector3 position, float time)
	{
		// Jump height 1 and a single jump; the tween is not appended, so it starts right away.
		var tween = transform.DOJump(position, 1.0f, 1, time);
		return tween;
	}

	public Tweener MoveTo(Vector3 position, float time, Ease ease = Ease.Linear)
	{
		var tween = transform.DOMove(position, time);
		tween.SetEase(ease);
		Seq().Append(tween);
		return tween;
	}

	public Tweener LocalMoveTo(Vector3 position, float time, Ease ease = Ease.Linear)
	{
		var tween = transform.DOLocalMove(position, time);
		tween.SetEase(ease);
		Seq().Append(tween);
		return tween;
	}

	public Tweener LocalMoveZTo(float positionZ, float time, Ease ease = Ease.Linear)
	{
		var tween = transform.DOLocalMoveZ(positionZ, time);
		tween.SetEase(ease);
		Seq().Append(tween);
		return tween;
	}

	public Tweener FadeTo(float fade, float time)
	{
		// Reading renderer.material gives this renderer its own material instance, so only this
		// object fades.
		var tween = gameObject.GetComponent<MeshRenderer>().material.DOFade(fade, time);
		tween.SetEase(Ease.OutCirc);
		Seq().Append(tween);
		return tween;
	}
}
