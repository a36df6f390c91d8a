/*
 * Moves a thrown spear linearly to Target over 0.25 s. Reaching it raises OnTarget and then
 * OnHide. Touching a collider tagged "Finish" first stops the tween, disables the collider, and
 * raises OnMiss and then OnHide.
 */
using ex2D.Detail;
using UnityEngine;

[ComponentDescription(Name = "Spear Logic", WorkingScene = "scene-02")]
public class SpearLogic : ComponentBase
{
	public Transform	Target;

	public EventPoint	OnHide = new EventPoint();
	public EventPoint	OnTarget = new EventPoint();
	public EventPoint	OnMiss = new EventPoint();

	private void Throw()
	{
		iTween.MoveTo(gameObject, Utils.Hash(
			"position", Target.position,
			"time", 0.25f,
			"easetype", iTween.EaseType.linear,
			"oncomplete", "OnMoveComplete",
			"oncompletetarget", gameObject
		));
	}

	private void OnMoveComplete()
	{
		OnTarget.Raise(gameObject);
		OnHide.Raise(gameObject);
	}

	private void OnTriggerEnter(Collider colliderInfo)
	{
		if (colliderInfo.gameObject.tag == "Finish")
		{
			iTween.Stop(gameObject);
			// With the collider off, further trigger contacts cannot raise OnMiss again.
			collider.enabled = false;

			OnMiss.Raise(gameObject);
			OnHide.Raise(gameObject);
		}
	}
}
