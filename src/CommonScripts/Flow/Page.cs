/*
 * Drives a page's game flow through bus events. Page raises OnTellerStart on start and
 * StartTellerIsDone after TellerTime, and turns GameIsDone into its OnGameDone event point.
 * ProgressTextHelper counts ProgressAdd steps toward Total, calls GameIsDone once when Total is
 * reached and resets on RestartGame. TellerIcon shows a good or wrong icon with a sound for
 * ShowTime. HelperLogic animates a hand between two points on ShowHelp.
 */
using GEvents;
using UnityEngine;

public class Page : ComponentBase
{
    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class StartTellerIsDone : ActionEvent<StartTellerIsDone>
    {
    }

    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class GameIsDone : ActionEvent<GameIsDone>
    {
    }

    public float TellerTime;
    public EventPoint OnTellerStart = new EventPoint();
    public EventPoint OnGameDone = new EventPoint();

    private void Start()
    {
        OnTellerStart.Raise(gameObject);

        // TellerTime is counted from Start, and StartTellerIsDone is NotRequired, so nothing is
        // logged if no one listens.
        Utils.DoWithDelay(this, TellerTime, () =>
            {
                Debug.Log("teller: done");
                StartTellerIsDone.Call();
            });
    }

    [EventHandler]
    private void OnGameIsDone(GameIsDone ev)
    {
        Debug.Log("game: done");

        // On the next frame, once the move that completed the game has played out.
        Utils.DoWithDelay(this, 0, () => OnGameDone.Raise(gameObject));
    }

    [EventHandler]
    private void OnStopGame(ActionStopGame.StopGame ev)
    {
        Debug.Log("game: stopped");
    }

    [EventHandler]
    private void OnRestartGame(ActionRestartGame.RestartGame ev)
    {
        Debug.Log("game: restarted");
    }
}

public class ProgressTextHelper : ComponentBase
{
    [EventDescription(HandlerRequirement = HandlerRequirementType.Required)]
    public class ProgressAdd : ActionEvent<ProgressAdd>
    {
        /// <summary>
        /// The initializer of 1 applies to a bare Call(); the int overload sets any step, negative
        /// ones included.
        /// </summary>
        public int Step = 1;

        public static void Call(int step)
        {
            ActionEvent<ProgressAdd>.Call(new ProgressAdd { Step = step });
        }
    }

    [EventDescription(HandlerRequirement = HandlerRequirementType.Required)]
    public class GetProgressInfo : FuncEvent<GetProgressInfo, ProgressInfo>
    {
    }

    public class ProgressInfo
    {
        public int Total;
        public int Current;
    }

    public int Total;

    private int m_current;
    private bool m_done;

    [EventHandler]
    private void OnProgressAdd(ProgressAdd ev)
    {
        // Example: with Total 3 and steps of 1, the third call reaches 3 and raises GameIsDone.
        // Further steps keep counting, but m_done stops a second raise. A Total of 0 or less
        // completes on the first step.
        m_current += ev.Step;
        Debug.Log(Logs.Fmt("progress: {0}/{1}", m_current, Total));

        if (!m_done && m_current >= Total)
        {
            m_done = true;
            Page.GameIsDone.Call();
        }
    }

    [EventHandler]
    private ProgressInfo OnGetProgressInfo(GetProgressInfo ev)
    {
        // Returns a fresh snapshot, so later progress does not change a value already handed out.
        return new ProgressInfo { Total = Total, Current = m_current };
    }

    [EventHandler]
    private void OnRestartGame(ActionRestartGame.RestartGame ev)
    {
        // Clearing m_done lets the next run raise GameIsDone again.
        m_current = 0;
        m_done = false;
    }
}

public class TellerIcon : ComponentBase
{
    public enum IconActionType
    {
        Good,
        Wrong,
    }

    [EventDescription(HandlerRequirement = HandlerRequirementType.Required)]
    public class IconAction : ActionEvent<IconAction>
    {
        public IconActionType ActionType;
        public bool PlaySound = true;

        public static void Good()
        {
            Call(IconActionType.Good);
        }

        public static void Wrong()
        {
            Call(IconActionType.Wrong);
        }

        public static void Call(IconActionType type)
        {
            // Leaves PlaySound at its default of true; ActionTellerIcon sets it explicitly
            // instead.
            ActionEvent<IconAction>.Call(new IconAction { ActionType = type });
        }
    }

    public GameObject GoodIcon;
    public GameObject WrongIcon;
    public SoundSource2 GoodSound;
    public SoundSource2 WrongSound;
    public float ShowTime = 1;

    [EventHandler]
    private void OnIconAction(IconAction ev)
    {
        var good = ev.ActionType == IconActionType.Good;
        Debug.Log(good ? "teller icon: good" : "teller icon: wrong");
        // Exactly one icon is shown and the other is hidden.
        ShowIcons(good, !good);

        var sound = good ? GoodSound : WrongSound;
        if (ev.PlaySound && sound != null)
        {
            sound.Play();
        }

        // Cancels a pending hide from an earlier event, so the icon stays for a full ShowTime
        // after the latest one.
        StopAllCoroutines();
        Utils.DoWithDelay(this, ShowTime, () => ShowIcons(false, false));
    }

    private void ShowIcons(bool good, bool wrong)
    {
        if (GoodIcon != null)
        {
            GoodIcon.SetActive(good);
        }

        if (WrongIcon != null)
        {
            WrongIcon.SetActive(wrong);
        }
    }
}

public class HelperLogic : ComponentBase
{
    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class ShowHelp : ActionEvent<ShowHelp>
    {
    }

    public HelpPointData Points;
    public GameObject Hand;
    public float MoveTime = 1;

    [EventHandler]
    private void OnShowHelp(ShowHelp ev)
    {
        Debug.Log("help: shown");

        // Needs at least two Points; the hand travels from the first to the second.
        var from = Points.Points[0].position;
        var to = Points.Points[1].position;
        Hand.transform.position = from;
        Hand.SetActive(true);

        // Stops a hand animation still running, so a repeated ShowHelp restarts from the first
        // point.
        StopAllCoroutines();
        // The hand is hidden only after the move has finished.
        Utils.DoAfter(this,
            MotionHelper.ChangeLinear(0.0f, 1.0f, MoveTime, null, t => { Hand.transform.position = from + (to - from) * t; }),
            () => Hand.SetActive(false));
    }
}

public class HelpPointData : MonoBehaviour
{
    public Transform[] Points;

    public void SetPointPosition(int index, Vector3 position)
    {
        Points[index].position = position;
    }
}
