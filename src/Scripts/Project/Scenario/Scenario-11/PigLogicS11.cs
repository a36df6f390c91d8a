/*
 * Drives one pig. It follows the path it is sent at a random speed, scaling with screen height and
 * mirroring on the left half. After a random delay it pauses and reports PigFall to the
 * controller. A touch resumes it and reports PigStandup. Reaching the end of the path raises
 * OnHide, and OnProgress unless the game is done. StopGame destroys the pig, while GameIsDone lets
 * it finish its path untouchable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ComponentDescription(Name = "Pig Logic", WorkingScene = "scene-11")]
public class PigLogicS11 : ComponentBase {
    public GameObject Pig;

    public float SpeedMin;
    public float SpeedMax;

    public float FallPeriodMin;
    public float FallPeriodMax;

    public float ScaleMultiply;

    public GameObject PigsController;

    public GameObject HelpHand;

    private bool m_gameDone;
    private bool m_showHelp;

    [HideInInspector]
    public EventPoint OnFall = new EventPoint();
    [HideInInspector]
    public EventPoint OnMove = new EventPoint();
    [HideInInspector]
    public EventPoint OnHide = new EventPoint();
    [HideInInspector]
    public EventPoint OnProgress = new EventPoint();
    [HideInInspector]
    public EventPoint OnShowHelp = new EventPoint();

    private Vector3 m_storeScale = Vector3.zero;

	void Start () 
    {
        // This object's starting scale is the base for the scale OnMoveUpdate sets on Pig each
        // frame.
        m_storeScale = transform.localScale;
	}
	
    private void YouShowHelp()
    {
        m_showHelp = true;
    }

    void Move(List<Vector3> path)
    {
        iTween.MoveTo(gameObject, Utils.Hash(
            "path", path.ToArray(), 
            "movetopath", false,
            "Speed", Random.Range(SpeedMin, SpeedMax), 
            "easetype", iTween.EaseType.linear, 
            "oncomplete", "OnMoveComplete", "oncompletetarget", gameObject, 
            "onupdate", "OnMoveUpdate", "onupdatetarget", gameObject));
        // One fall wait starts with the movement, and nothing here starts another, so a pig falls
        // at most once.
        StartCoroutine(WaitForFall());
    }

    private void OnMoveComplete()
    {
        // Cancels a pending fall so a pig that has already finished its path cannot fall.
        StopAllCoroutines();
        if(!m_gameDone)
            OnProgress.Raise(gameObject);
        OnHide.Raise(gameObject);
    }

    private void OnMoveUpdate()
    {
        Vector3 vp = Camera.main.WorldToViewportPoint(transform.position);
        // Size follows height: vp.y of 0 gives the full stored scale times ScaleMultiply, 0.25
        // gives 0.75 of it, and 1 or above gives zero.
        float scaleFactor = Mathf.Clamp01(1f - vp.y);
        Vector3 newScale = m_storeScale * scaleFactor * ScaleMultiply;
        if(vp.x <= 0.5f)
        {
            newScale.x *= -1;
        }
        Pig.transform.localScale = newScale;
    }

    private IEnumerator WaitForFall()
    {
        yield return new WaitForSeconds(Random.Range(FallPeriodMin, FallPeriodMax));
        if (!m_gameDone)
        {
            iTween.Pause(gameObject);
            OnFall.Raise(gameObject);
            PigsController.SendMessage("PigFall");
            // Only the pig that received YouShowHelp shows help, 0.25 s after it falls.
            if (m_showHelp)
            {
                Utils.DoWithDelay(this, 0.25f, () => 
                OnShowHelp.Raise(gameObject));
            }
        }
    }

    void Touch()
    {
        StopAllCoroutines();
        HelpHand.SetActive(false);
        // Turning off the collider means a pig can be touched only once.
        collider.enabled = false;
        OnMove.Raise(gameObject);
        iTween.Resume(gameObject);
        PigsController.SendMessage("PigStandup");
    }

    [GEvents.EventHandler]
    private void OnStopGame(ActionStopGame.StopGame ev)
    {
        Destroy(gameObject);
    }

    [GEvents.EventHandler]
    private void OnGameDone(Page.GameIsDone ev)
    {
        StopAllCoroutines();
        m_gameDone = true;
        collider.enabled = false;
        // With m_gameDone set, the resumed pig ends its path without raising OnProgress.
        Utils.DoWithDelay(this, 0.25f, () => OnMove.Raise(gameObject));
        iTween.Resume(gameObject);
    }
}
