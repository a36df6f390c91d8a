/*
 * Sets up a drag-and-drop picture game at start. Each dragged object gets touch, return and
 * collect reactions, and the objects swap starting spots randomly. Dropping an object on its
 * collector plays sounds, snaps it into place, fades the collector out, turns off both colliders
 * and steps progress. A wrong drop sends the object back with a wrong icon. Before play, pictures
 * can be shown one by one on a timed schedule; the StartTellerIsDone event ends that phase, stops
 * tweens on the objects and raises OnDoGame.
 */
using UnityEngine;
using System.Collections.Generic;

[ComponentDescription(Name = "Scenario Picture Controller", WorkingScene = "scene-06")]
public class ScenarioPictureController : ComponentBase {
    #region Properties

    /// <summary>
    /// Pairs a draggable picture with the collector it must be dropped on; ItemUID also gives the
    /// item id and the speech sound name.
    /// </summary>
    [System.Serializable]
    public class GameObjectData
    {
        public string ItemUID;
        public GameObject DraggedObj;
        public GameObject Collector;
    }

    public List<float> TimeStepForStartGame;
    public GameObjectData[] Objects;
    public HelpPointData HelpPoints;

    #endregion

    #region Events

    public EventPoint OnShowPicture = new EventPoint();
    public EventPoint OnDoGame = new EventPoint();

    #endregion

    #region Fields

    /// <summary>
    /// Index into Objects of the next picture ShowPicture raises; it moves forward by one on each
    /// call.
    /// </summary>
    private int m_currentShowPicture = 0;

    /// <summary>
    /// Start positions of the dragged objects, one per object in Objects order, shuffled later by
    /// PermutatePicture.
    /// </summary>
    private List<Vector3> m_storePosition = new List<Vector3>();

    private bool m_gameStarted = false;

    #endregion

    #region Methods

    private void Start()
    {
        foreach (GameObjectData data in Objects)
        {
            m_storePosition.Add(data.DraggedObj.transform.position);

            CTouchable touchable = data.DraggedObj.AddComponent<CTouchable>();

            ActionPlaySound2 actionPlaySound = data.DraggedObj.AddComponent<ActionPlaySound2>();
            actionPlaySound.Sound = "Touch";
            actionPlaySound.Channel = "Default";
            touchable.OnTouch.AttachedActions.Add(actionPlaySound);

            CCollectedItem collectedItem = data.DraggedObj.AddComponent<CCollectedItem>();
            collectedItem.AllowDrag = true;
            collectedItem.IsBadItem = false;
            collectedItem.ReturnToStartPosition = true;
            collectedItem.PlaceNearCameraOnCollected = false;
            collectedItem.AllowUnCollect = false;
            collectedItem.ItemUid = ItemsClass.GetItemUid(data.ItemUID);

            // The local now points to a new component; the Touch sound stays attached to OnTouch.
            actionPlaySound = data.DraggedObj.AddComponent<ActionPlaySound2>();
            actionPlaySound.Sound = "Return";
            actionPlaySound.Channel = "Default";

            ActionTellerIcon tellerIcon = data.DraggedObj.AddComponent<ActionTellerIcon>();
            tellerIcon.ActionType = TellerIcon.IconActionType.Wrong;

            collectedItem.OnReturnStart.AttachedActions.Add(tellerIcon);
            collectedItem.OnReturnStart.AttachedActions.Add(actionPlaySound);

            actionPlaySound = data.DraggedObj.AddComponent<ActionPlaySound2>();
            actionPlaySound.Sound = "Right";
            actionPlaySound.Channel = "Default";
            collectedItem.OnCollected.AttachedActions.Add(actionPlaySound);

            actionPlaySound = data.DraggedObj.AddComponent<ActionPlaySound2>();
            actionPlaySound.Sound = "Tale" + data.ItemUID;
            actionPlaySound.Channel = "Speech";
            collectedItem.OnCollected.AttachedActions.Add(actionPlaySound);

            ActionChangeColliderState actionChangeColliderStateCollector = data.DraggedObj.AddComponent<ActionChangeColliderState>();
            actionChangeColliderStateCollector.TargetObject = data.Collector;
            actionChangeColliderStateCollector.Enabled = false;

            collectedItem.OnCollected.AttachedActions.Add(actionChangeColliderStateCollector);

            ActionChangeColliderState actionChangeColliderStateItem = data.DraggedObj.AddComponent<ActionChangeColliderState>();
            actionChangeColliderStateItem.TargetObject = data.DraggedObj;
            actionChangeColliderStateItem.Enabled = false;

            collectedItem.OnCollected.AttachedActions.Add(actionChangeColliderStateItem);

            ActionSetPosition actionSetPosition = data.DraggedObj.AddComponent<ActionSetPosition>();
            // The collector position is copied once here, so the item snaps to where the collector
            // stood at start.
            actionSetPosition.Position = data.Collector.transform.position;

            collectedItem.OnCollected.AttachedActions.Add(actionSetPosition);

            ActionChangeColor actionChangeColorCollector = data.DraggedObj.AddComponent<ActionChangeColor>();
            actionChangeColorCollector.TargetObject = data.Collector;
            // White with zero alpha, so the collector fades out over 0.5 s once it is filled.
            actionChangeColorCollector.TargetColor = new Color(1, 1, 1, 0);
            actionChangeColorCollector.TargetTime = 0.5f;
            collectedItem.OnCollected.AttachedActions.Add(actionChangeColorCollector);

            ActionProgressStep progressStep = data.DraggedObj.AddComponent<ActionProgressStep>();
            collectedItem.OnCollected.AttachedActions.Add(progressStep);

            tellerIcon = data.DraggedObj.AddComponent<ActionTellerIcon>();
            tellerIcon.PlaySound = false;
            collectedItem.OnCollected.AttachedActions.Add(tellerIcon);
        }

        // Shuffling runs after the components exist, so the OnRelocated message reaches them too.
        PermutatePicture();
    }

    /// <summary>
    /// Each step waits for the first entry of TimeStepForStartGame and removes it. Then, unless the
    /// game has started, it shows the next picture and recurses while entries remain. The list must
    /// be non-empty on entry because it is read before the wait. With [1, 2], the first picture
    /// appears after 1 s and the second 2 s later.
    /// </summary>
    private void DoMashaHelper()
    {
        Utils.DoWithDelay(this, TimeStepForStartGame[0], () =>
        {
            if (TimeStepForStartGame.Count > 0)
            {
                TimeStepForStartGame.RemoveAt(0);
            }
            if(!m_gameStarted)
            {
                ShowPicture();
                if(TimeStepForStartGame.Count > 0)
                {
                    DoMashaHelper();
                }
            }
        });
    }

    [GEvents.EventHandler]
    private void OnMashaHided(Page.StartTellerIsDone ev)
    {
        // Marking the game as started makes any pending helper callback and ShowPicture do
        // nothing, and StopAllCoroutines halts this component's coroutines before the game begins.
        m_gameStarted = true;
        StopAllCoroutines();
        DoGame();
    }

    private void ShowPicture()
    {
        if (m_gameStarted) return;
        OnShowPicture.Raise(Objects[m_currentShowPicture++].DraggedObj);
    }

    private void DoGame()
    {
        foreach (GameObjectData data in Objects)
        {
            // Stops any iTween animation still running on each picture so the drag game starts
            // from rest.
            iTween.Stop(data.DraggedObj);
        }
        OnDoGame.Raise(gameObject);
    }

    private void PermutatePicture()
    {
        // The positions are shuffled, not replaced, so the set of spots stays the same and only
        // which object gets which spot changes.
        m_storePosition = Randomizer.PermutateList(m_storePosition);

        for (int i = 0; i < Objects.Length; i++)
        {
            GameObjectData data = Objects[i];
            data.DraggedObj.transform.position = m_storePosition[i];
            // Lets scripts on the object react to the move after it happens.
            data.DraggedObj.SendMessage("OnRelocated");
        }

        // Help point 0 follows the first object to its shuffled spot.
        HelpPoints.SetPointPosition(0, Objects[0].DraggedObj.transform.position);
    }
    #endregion
}
