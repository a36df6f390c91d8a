/*
 * At Start, builds drag-and-collect behaviour for each EatObjects entry by adding components to
 * its object and wiring them to the item's events. A touch plays "Take". A collect plays "Right",
 * fades the object to transparent white, disables its collider, shows the Good icon and adds one
 * progress step. A return to the start position plays "Wrong" and shows the Wrong icon. Both
 * outcomes also send "Reaction" back to this object, which raises OnPositive or OnNegative.
 */
using ex2D.Detail;
using UnityEngine;
using System;

[ComponentDescription(Name = "Logic Scene 3", WorkingScene = "scene-03")]
public class LogicConstructorS3 : ComponentBase
{
	[Serializable]
	public class EatObjectData
	{
		/// <summary>
		/// Name passed to ItemsClass.GetItemUid to get the collected item's id.
		/// </summary>
		public string UID;
		public GameObject Obj;
	}

	public EatObjectData[] EatObjects;

	public EventPoint OnPositive = new EventPoint();
	public EventPoint OnNegative = new EventPoint();

	private void Start()
	{
		foreach (EatObjectData data in EatObjects)
		{
			CTouchable touchable = data.Obj.AddComponent<CTouchable>();
			
			CCollectedItem collectItem = data.Obj.AddComponent<CCollectedItem>();
			collectItem.AllowDrag = true;
			collectItem.ReturnToStartPosition = true;
			collectItem.ItemUid = ItemsClass.GetItemUid(data.UID);
			
			ActionPlaySound2 sound = data.Obj.AddComponent<ActionPlaySound2>();
			sound.Sound = "Take";
			sound.Channel = "Default";
			touchable.OnTouch.AttachedActions.Add(sound);
			
			sound = data.Obj.AddComponent<ActionPlaySound2>();
			sound.Sound = "Right";
			sound.Channel = "Default";
			collectItem.OnCollected.AttachedActions.Add(sound);
			
			sound = data.Obj.AddComponent<ActionPlaySound2>();
			sound.Sound = "Wrong";
			sound.Channel = "Default";
			collectItem.OnReturnStart.AttachedActions.Add(sound);
			
			ActionChangeColor changeColorAction = data.Obj.AddComponent<ActionChangeColor>();
			changeColorAction.TargetColor = new Color(1f, 1f, 1f, 0f);
			changeColorAction.TargetTime = 0.25f;
			changeColorAction.TargetObject = data.Obj;
			collectItem.OnCollected.AttachedActions.Add(changeColorAction);
			
			ActionChangeColliderState changeCollider = data.Obj.AddComponent<ActionChangeColliderState>();
			changeCollider.Enabled = false;
			collectItem.OnCollected.AttachedActions.Add(changeCollider);
			
			ActionTellerIcon tellerAction = data.Obj.AddComponent<ActionTellerIcon>();
			tellerAction.ActionType = TellerIcon.IconActionType.Good;
			collectItem.OnCollected.AttachedActions.Add(tellerAction);
			
			tellerAction = data.Obj.AddComponent<ActionTellerIcon>();
			tellerAction.ActionType = TellerIcon.IconActionType.Wrong;
			collectItem.OnReturnStart.AttachedActions.Add(tellerAction);
			
			ActionProgressStep progressAction = data.Obj.AddComponent<ActionProgressStep>();
			progressAction.Step = 1;
			collectItem.OnCollected.AttachedActions.Add(progressAction);
			
			ActionUnityMessage unityAction = data.Obj.AddComponent<ActionUnityMessage>();
			// Targets this object with RequireReceiver, so the message is meant for Reaction here;
			// the parameter 1 marks a successful collect.
			unityAction.TargetObject = gameObject;
			unityAction.MethodName = "Reaction";
			unityAction.ParamType = ActionUnityMessage.ParameterType.Integer;
			unityAction.IntParam = 1;
			unityAction.Options = SendMessageOptions.RequireReceiver;
			collectItem.OnCollected.AttachedActions.Add(unityAction);
			
			unityAction = data.Obj.AddComponent<ActionUnityMessage>();
			unityAction.TargetObject = gameObject;
			unityAction.MethodName = "Reaction";
			unityAction.ParamType = ActionUnityMessage.ParameterType.Integer;
			// The parameter -1 marks a return to the start position and maps to OnNegative.
			unityAction.IntParam = -1;
			unityAction.Options = SendMessageOptions.RequireReceiver;
			collectItem.OnReturnStart.AttachedActions.Add(unityAction);
		}
	}

	private void Reaction(int param)
	{
		// Only 1 and -1 are handled; any other value raises nothing.
		switch (param)
		{
		case 1:
			OnPositive.Raise(gameObject);
			break;

		case -1:
			OnNegative.Raise(gameObject);
			break;
		}
	}
}
