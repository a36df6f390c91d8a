/*
 * Spawns and launches a spear in step with the knight's bone animation. A user trigger in the
 * animation clones the Spear prefab at StartSpearPosition and sends it "Throw". A false spear
 * state then re-arms the next throw half a second later, until a stop-game event arrives.
 */
using ex2D.Detail;
using UnityEngine;
using System;
using GEvents;
using SmoothMoves;

[RequireComponent(typeof(AutoSubscriber))]
[ComponentDescription(Name = "Knight Logic", WorkingScene = "scene-02")]
public class KnightLogicS2 : ComponentBase
{
    public GameObject	Spear;
	public Transform	StartSpearPosition;

	public EventPoint OnPrepareForThrow = new EventPoint();
	public EventPoint OnThrow = new EventPoint();

	private bool m_stopGame = false;

	private void Start()
	{
		BoneAnimation boneAnim = GetComponent<BoneAnimation>();
		boneAnim.RegisterUserTriggerDelegate(OnThrowSpear);
	}

	private void ToyActivated()
	{
		OnPrepareForThrow.Raise(gameObject);
	}

	private void OnThrowSpear(UserTriggerEvent ev)
	{
		GameObject spear = (GameObject)Instantiate(Spear, StartSpearPosition.position, StartSpearPosition.rotation);
		spear.SendMessage("Throw");

		OnThrow.Raise(gameObject);
	}

	[EventHandler]
	private void DoSpear(ActionDoSpear.DoSpear ev)
	{
		// A false State re-arms the throw. m_stopGame is checked inside the delayed action, so a
		// stop that arrives during the 0.5 s wait still cancels it.
		if (!ev.State)
			Utils.DoWithDelay(this, 0.5f, () => {
				if (!m_stopGame)
					OnPrepareForThrow.Raise(gameObject);
			});
	}

	[EventHandler]
	private void OnStopGame(ActionStopGame.StopGame ev)
	{
		m_stopGame = true;
	}
}
