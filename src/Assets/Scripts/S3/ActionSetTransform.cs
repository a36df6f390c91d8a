/*
 * Copies Target's world position, rotation and local scale onto the sender when the action runs.
 */
using ex2D.Detail;
using UnityEngine;

[ComponentDescription(Name = "Set Transform", WorkingScene = "scene-03")]
public class ActionSetTransform : ActionBase
{
	public Transform Target;

	protected override void DoActionImpl(GameObject sender)
	{
		sender.transform.position = Target.position;
		sender.transform.localScale = Target.localScale;
		sender.transform.rotation = Target.rotation;
	}
}
