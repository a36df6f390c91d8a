using UnityEngine;

public class KeyAutoConstructor : MonoBehaviour
{
    [System.Serializable]
    public class KeyData
    {
        public string UID;
        public GameObject Obj;
        public bool isBad;
    }

    public KeyData[] Keys;

    // Use this for initialization
    
	void Start ()
    {
        // Builds each key's behaviour at runtime. Every Obj must be non-null, and each key gets
        // its own set of added components.
        foreach (var key in Keys)
        {
            var touchable = key.Obj.AddComponent<CTouchable>();
            var collectedItem = key.Obj.AddComponent<CCollectedItem>();
            collectedItem.AllowDrag = true;
            collectedItem.ReturnToStartPosition = true;
            // UID goes through ItemsClass to get the item id.
            collectedItem.ItemUid = ItemsClass.GetItemUid(key.UID);

            var sound = key.Obj.AddComponent<ActionPlaySound2>();
            sound.Sound = "Take";
            sound.Channel = "Default";
            // "Take" plays on touch, "Right" on collection, "Wrong" when the item returns to its
            // start.
            touchable.OnTouch.AttachedActions.Add(sound);

            var changeColor = key.Obj.AddComponent<ActionChangeColor>();
            changeColor.TargetColor = new Color(1, 1, 1, 0);
            changeColor.TargetTime = 0.25f;
            changeColor.TargetObject = key.Obj;

            collectedItem.OnCollected.AttachedActions.Add(changeColor);

            var disable = key.Obj.AddComponent<ActionChangeActive>();
            disable.TargetObject = key.Obj;
            disable.Activate = false;
            // Deactivation is chained to the fade's OnDone, so the key vanishes only after the
            // 0.25 s fade to transparent.
            changeColor.OnDone.AttachedActions.Add(disable);

            sound = key.Obj.AddComponent<ActionPlaySound2>();
            sound.Sound = "Right";
            sound.Channel = "Default";
            collectedItem.OnCollected.AttachedActions.Add(sound);

            sound = key.Obj.AddComponent<ActionPlaySound2>();
            sound.Sound = "Wrong";
            sound.Channel = "Default";
            collectedItem.OnReturnStart.AttachedActions.Add(sound);

            // Only good keys advance progress by one step. Bad keys get the Wrong teller icon, yet
            // still play "Right" when collected.
            if (!key.isBad)
            {
                var step = key.Obj.AddComponent<ActionProgressStep>();
                step.Step = 1;
                collectedItem.OnCollected.AttachedActions.Add(step);

                var teller = key.Obj.AddComponent<ActionTellerIcon>();
                teller.ActionType = TellerIcon.IconActionType.Good;
                teller.PlaySound = true;
                collectedItem.OnCollected.AttachedActions.Add(teller);
            }
            else
            {
                var teller = key.Obj.AddComponent<ActionTellerIcon>();
                teller.ActionType = TellerIcon.IconActionType.Wrong;
                teller.PlaySound = true;
                collectedItem.OnCollected.AttachedActions.Add(teller);
            }
        }
	}
}
