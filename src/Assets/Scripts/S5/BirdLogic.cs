/*
 * Places a bird at attach points and flies it along a path supplied by events. A place-bird event
 * fades the bird out, mirrors it toward ev.Side, reparents it to the attach point and fades it
 * back in. A fly event runs a 0–100 value tween over FlyTime that positions the bird along the
 * path. Touching a "Freilin" collider counts as success; touching "Princess", or reaching the end
 * without success, raises OnFalse. Each outcome broadcasts BirdFlyEnd, with State true only for
 * success.
 */
using ex2D.Detail;
using GEvents;
using UnityEngine;
using SmoothMoves;

[ComponentDescription(Name = "Bird Logic", WorkingScene = "scene-05")]
public class BirdLogic : ComponentBase
{
	public float FlyTime;

	public EventPoint OnIdle = new EventPoint();
	public EventPoint OnFly = new EventPoint();
	public EventPoint OnProgress = new EventPoint();
	public EventPoint OnTrue = new EventPoint();
	public EventPoint OnFalse = new EventPoint();
	
	private Vector3[] m_pathFlying;

	private BoneAnimation m_boneAnim;
	private bool m_trueComplete = false;
	private int m_side;

	[GEvents.EventDescription(HandlerRequirement = GEvents.HandlerRequirementType.Required)]
	public class BirdFlyEnd : GEvents.ActionEvent<BirdFlyEnd>
	{
		public bool State;
	}

	public bool SideIs()
	{
		// True when the last placement came with a positive side.
		return m_side > 0;
	}

	private void Awake()
	{
		m_boneAnim = GetComponent<BoneAnimation>();
	}

	[EventHandler]
	private void OnPlaceBird(FreilinLogic.PlaceBird ev)
	{
		m_side = ev.Side;

		OnIdle.Raise(gameObject);

		Utils.DoAfter(this, MotionHelper.ChangeLinear(1f, 0f, 0.25f, null, (float value) => {
			m_boneAnim.mMeshColor = Utils.SetAlpha(m_boneAnim.mMeshColor, value);
		}), () => { //on complete
			iTween.Stop(gameObject);

			Vector3 scale = transform.localScale;
			// The X scale becomes -Side, so the sign of the side mirrors the bird. The value is
			// used as given, so its magnitude also sets the width.
			scale.x = -ev.Side;
			transform.localScale = scale;

			transform.position = ev.AttachPoint.position;

			transform.parent = ev.AttachPoint.parent;

			StartCoroutine(MotionHelper.ChangeLinear(0f, 1f, 0.25f, null, (float value) => {
				m_boneAnim.mMeshColor = Utils.SetAlpha(m_boneAnim.mMeshColor, value);
			}));
		});
	}

	[EventHandler]
	private void Fly(FreilinLogic.BirdFly ev)
	{
		m_trueComplete = false;
		m_pathFlying = ev.PathFlying;
		
		iTween.ValueTo(gameObject, Utils.Hash(
			"from", 0f,
			"to", 100f,
			"time", FlyTime,
			"easetype", iTween.EaseType.linear,
			"onupdate", "OnFlyUpdate",
			"onupdatetarget", gameObject,
			"oncomplete", "OnFlyEnd",
			"force_ignore_physics", true,
			"oncompletetarget", gameObject
		));

		OnFly.Raise(gameObject);
	}

	private void OnFlyUpdate(float value)
	{
		// With an empty path the bird stays in place, but OnFlyEnd still fires when the tween
		// ends.
		if (m_pathFlying.Length > 0)
			//По пути
			iTween.PutOnPath(gameObject, m_pathFlying, value / 100f);
	}

	private void OnFlyEnd()
	{
		// After a Freilin hit the tween keeps running; this flag stops its completion from
		// reporting a second, failed end.
		if (!m_trueComplete)
		{
			OnFalse.Raise(gameObject);

			BirdFlyEnd ev = new BirdFlyEnd();
			BirdFlyEnd.Call(ev);
		}
	}

	private void OnTriggerEnter(Collider colliderInfo)
	{
		if (colliderInfo.gameObject.tag == "Princess")
		{
			//Hits to princess
			iTween.Stop(gameObject);
			OnFalse.Raise(gameObject);

			BirdFlyEnd ev = new BirdFlyEnd();
			BirdFlyEnd.Call(ev);
		}
		else if (colliderInfo.gameObject.tag == "Freilin")
		{
			//Takes freelin

			m_trueComplete = true;
			
			OnProgress.Raise(gameObject);
			OnTrue.Raise(gameObject);

			BirdFlyEnd ev = new BirdFlyEnd();
			ev.State = true;
			BirdFlyEnd.Call(ev);
		}
	}
}
