/*
 * Controls one pig that the game controller sinks and the player saves by tapping. Sink tweens the
 * pig toward SinkTargetPoint. A tap starts a return tween toward the stored start position; after
 * 0.25 s the return is stopped and, 0.15 s later, the pig sinks again at its stored speed unless
 * it got home first. Reaching home reports PigSaved, adds progress and shows the Good icon.
 * Reaching the sink target with the collider still on stops the whole game.
 */
using ex2D.Detail;
using UnityEngine;
using System.Collections;
using GEvents;

[ComponentDescription(Name = "Pig Logic", WorkingScene = "scene-04")]
public class PigLogicS4 : ComponentBase
{
	public GameObject	GameController;
	public Transform	SinkTargetPoint;
	public float 		SpeedForSave;

	public EventPoint OnSink = new EventPoint();
	public EventPoint OnIdle = new EventPoint();

	private bool m_sinking = false;

	private Vector3 m_storePosition = Vector3.zero;
	private float m_storeSpeed;

	private bool m_saving;
	private bool m_stopGame = false;

	private void Start()
	{
		// The start position captured here is reused as the return target and the restart
		// position.
		m_storePosition = transform.position;

		CTouchable touchable = gameObject.AddComponent<CTouchable>();

		ActionUnityMessage unityMsgAction = gameObject.AddComponent<ActionUnityMessage>();
		unityMsgAction.MethodName = "Touch";
		unityMsgAction.Options = SendMessageOptions.RequireReceiver;
		touchable.OnTouch.AttachedActions.Add(unityMsgAction);
		
		Utils.DoWithDelay(this, UnityEngine.Random.Range(0f, 1f), () => {
			OnIdle.Raise(gameObject);
		});
	}

	//called
	private void Touch()
	{
		// m_saving ignores further taps during the short return push.
		if (!m_saving)
			Return();
	}

	private void Return()
	{
		m_saving = true;

		StopAllCoroutines();
		GameController.SendMessage("PigSaving");

		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, Utils.Hash(
			"position", m_storePosition,
			"speed", SpeedForSave,
			"easetype", iTween.EaseType.linear,
			"oncomplete", "OnReturnComplete",
			"oncompletetarget", gameObject
			));

		StartCoroutine(WaitForNextTouch());
	}

	private IEnumerator WaitForNextTouch()
	{
		yield return new WaitForSeconds(0.25f);

		if (!m_stopGame)
		{
			iTween.Stop(gameObject);
			
			m_saving = false;
			
			Utils.DoWithDelay(this, 0.15f, () => {
				if (!m_stopGame)
					Sink(m_storeSpeed);
			});
		}
	}

	//called
	private void OnReturnComplete()
	{
		// Cancelling coroutines drops the pending WaitForNextTouch, so a pig that reached home is
		// not sunk again.
		StopAllCoroutines();
		collider.enabled = false;

		OnIdle.Raise(gameObject);

		ProgressTextHelper.ProgressAdd.Call(1);
		TellerIcon.IconAction.Call(TellerIcon.IconActionType.Good);
		GameController.SendMessage("PigSaved", gameObject);
	}

	//called
	private void Sink(float speed)
	{
		iTween.Stop(gameObject);
		
		m_saving = false;
		m_storeSpeed = speed;

		collider.enabled = true;
		OnSink.Raise(gameObject);

		iTween.MoveTo(gameObject, Utils.Hash(
			"position", SinkTargetPoint.position,
			"speed", speed,
			"easetype", iTween.EaseType.linear,
			"oncomplete", "OnSinkComplete",
			"oncompletetarget", gameObject
		));
	}

	private void OnSinkComplete()
	{
		// The collider flag doubles as a sinking marker: return, stop-game and game-done paths
		// leave it off, so only an unsaved arrival ends the game.
		if (collider.enabled)
		{
			collider.enabled = false;

			TellerIcon.IconAction.Call(TellerIcon.IconActionType.Wrong);

			ActionStopGame.StopGame.Call(new ActionStopGame.StopGame());
		}
	}

	[EventHandler]
	private void OnRestartGame(ActionRestartGame.RestartGame ev)
	{
		transform.position = m_storePosition;
		OnIdle.Raise(gameObject);
		
		// Only m_stopGame is reset here; the collider stays disabled until the next Sink enables
		// it.
		m_stopGame = false;
	}

	[EventHandler]
	private void OnStopGame(ActionStopGame.StopGame ev)
	{
		m_stopGame = true;
		collider.enabled = false;

		StopAllCoroutines();
		iTween.Stop(gameObject);
	}

	[EventHandler]
	private void OnGameDone(Page.GameIsDone ev)
	{
		OnIdle.Raise(gameObject);

		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, Utils.Hash(
			"position", m_storePosition,
			"speed", SpeedForSave * 1.5f,
			"easetype", iTween.EaseType.linear
		));
	}
}
