/*
 * Drives a spring-mounted toy. Activate tweens the spring's Y scale to PrepareSpringValue and then
 * enables the toy's collider. After TakeToy, vertical touch drags stretch the spring, and
 * releasing it starts a damped oscillation around PrepareSpringValue. Every scale change goes
 * through SpringMove, which clamps it to the Min/Max range and moves the toy to ToyAttachPoint.
 * Touch input is ignored while DoSpear reports a spear in flight. After release two tweens run
 * together: one bounces the scale, and the other shrinks the amplitude in m_targetSpring that the
 * bounce callbacks read.
 */
using ex2D.Detail;
using UnityEngine;
using GEvents;

[ComponentDescription(Name = "Toy Logic", WorkingScene = "scene-02")]
public class ToyLogicS2 : ComponentBase
{
	public GameObject	Spring;
	public Transform	ToyAttachPoint;
	public GameObject 	Toy;
	public float		PrepareSpringValue;
	public float		MinSpringValue;
	public float		MaxSpringValue;
	public float		KforSpringMove;
	public float		SpringingFullTime;
	public float		SpringingAttenuationTime;

	public EventPoint OnOpenBox = new EventPoint();
	public EventPoint OnSpring = new EventPoint();

	private bool m_toyMoved = false;
	private bool m_spearFlying = false;
	private Vector2 m_prevPosition = Vector2.zero;
	/// <summary>
	/// First holds the release target, then the decaying amplitude written by OnAttenuationUpdate;
	/// a value of zero ends the bounce chain.
	/// </summary>
	private float m_targetSpring = 0f;

	[EventHandler]
	private void DoSpear(ActionDoSpear.DoSpear ev)
	{
		m_spearFlying = ev.State;
	}

	private void Activate()
	{
		OnOpenBox.Raise(gameObject);

		iTween.ValueTo(gameObject, Utils.Hash(
			"from", Spring.transform.localScale.y,
			"to", PrepareSpringValue,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutElastic,
			"onupdate", "OnSpringUpdate",
			"onupdatetarget", gameObject,
			"oncomplete", "OnPrepareComplete",
			"oncompletetarget", gameObject
		));
	}

	private void OnSpringUpdate(float value)
	{
		SpringMove(value);
	}

	private void OnPrepareComplete()
	{
		Toy.collider.enabled = true;
	}

	private void TakeToy()
	{
		if (m_spearFlying)
			return;

		iTween.Stop(gameObject);
		m_prevPosition = Vector2.zero;
		m_toyMoved = true;
	}

	[EventHandler]
	private void OnTouchUpdated(InputEvents.TouchUpdated ev)
	{
		if (m_toyMoved && !m_spearFlying)
		{
			// Vector2.zero means no previous sample yet, so the first update after TakeToy
			// produces a zero delta.
			if (m_prevPosition == Vector2.zero)
				m_prevPosition = ev.Position;

			float delta = ev.Position.y - m_prevPosition.y;
			SpringMove(Spring.transform.localScale.y + delta * KforSpringMove);

			m_prevPosition = ev.Position;
		}
	}

	[EventHandler]
	private void OnTouchEnded(InputEvents.TouchEnded ev)
	{
		if (m_toyMoved && !m_spearFlying)
		{
			m_toyMoved = false;
			
			// Mirrors the release point across PrepareSpringValue: with rest 1 and release 1.4,
			// the target is 1.4 - 0.4 * 2 = 0.6.
			m_targetSpring = Spring.transform.localScale.y > PrepareSpringValue
				? Spring.transform.localScale.y - (Spring.transform.localScale.y - PrepareSpringValue) * 2f 
				: Spring.transform.localScale.y + (PrepareSpringValue - Spring.transform.localScale.y) * 2f;
			
			m_targetSpring = Mathf.Clamp(m_targetSpring, MinSpringValue, MaxSpringValue);

			// Scales tween durations by the release distance relative to the whole range: with
			// range 0.5..1.5, rest 1 and release 1.4, K = 2 * 0.4 / 1 = 0.8.
			float attenuationK = 2f * Mathf.Abs(Spring.transform.localScale.y - PrepareSpringValue)  / Mathf.Abs(MaxSpringValue - MinSpringValue);
			
			iTween.ValueTo(gameObject, Utils.Hash(
				"from", Spring.transform.localScale.y,
				"to", m_targetSpring,
				"time", SpringingFullTime * attenuationK,
				"easetype", iTween.EaseType.easeOutSine,
				"onupdate", "OnSpringUpdate",
				"onupdatetarget", gameObject,
				"oncomplete", m_targetSpring > PrepareSpringValue ? "OnSpringUpComplete" : "OnSpringDownComplete",
				"oncompletetarget", gameObject
			));
			
			// Runs alongside the bounce tween and lowers the amplitude linearly from
			// |PrepareSpringValue - target| to 0 over SpringingAttenuationTime * K.
			iTween.ValueTo(gameObject, Utils.Hash(
				"from", Mathf.Abs(PrepareSpringValue - m_targetSpring),
				"to", 0f,
				"time", SpringingAttenuationTime * attenuationK,
				"easetype", iTween.EaseType.linear,
				"onupdate", "OnAttenuationUpdate",
				"onupdatetarget", gameObject
			));

			OnSpring.Raise(gameObject);
		}
	}

	private void OnAttenuationUpdate(float value)
	{
		m_targetSpring = value;
	}

	private void OnSpringUpComplete()
	{
		// A zero amplitude means the attenuation tween has finished, so no further swing is
		// started.
		if (m_targetSpring == 0f)
			return;

		float attenuationK = 2f * Mathf.Abs(Spring.transform.localScale.y - PrepareSpringValue) / Mathf.Abs(MaxSpringValue - MinSpringValue);

		// Swings to the low side of rest. Its completion calls OnSpringDownComplete, which swings
		// to the high side and calls back here, so the two handlers alternate with a shrinking
		// amplitude.
		iTween.ValueTo(gameObject, Utils.Hash(
			"from", Spring.transform.localScale.y,
			"to", PrepareSpringValue - m_targetSpring,
			"time", SpringingFullTime * attenuationK,
			"easetype", iTween.EaseType.easeInOutSine,
			"onupdate", "OnSpringUpdate",
			"onupdatetarget", gameObject,
			"oncomplete", "OnSpringDownComplete",
			"oncompletetarget", gameObject
		));
	}

	private void OnSpringDownComplete()
	{
		if (m_targetSpring == 0f)
			return;

		float attenuationK = 2f * Mathf.Abs(Spring.transform.localScale.y - PrepareSpringValue) / Mathf.Abs(MaxSpringValue - MinSpringValue);
		
		iTween.ValueTo(gameObject, Utils.Hash(
			"from", Spring.transform.localScale.y,
			"to", PrepareSpringValue + m_targetSpring,
			"time", SpringingFullTime * attenuationK,
			"easetype", iTween.EaseType.easeInOutSine,
			"onupdate", "OnSpringUpdate",
			"onupdatetarget", gameObject,
			"oncomplete", "OnSpringUpComplete",
			"oncompletetarget", gameObject
		));
	}

	private void SpringMove(float value)
	{
		Vector3 scale = Spring.transform.localScale;
		scale.y = value;
		if (scale.y > MaxSpringValue)
			scale.y = MaxSpringValue;
		else if (scale.y < MinSpringValue)
			scale.y = MinSpringValue;
		
		Spring.transform.localScale = scale;
		
		// Moves the toy to the attach point after each scale change so it follows the spring.
		Toy.transform.position = ToyAttachPoint.position;
	}
}
