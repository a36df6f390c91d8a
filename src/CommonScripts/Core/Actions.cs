/*
 * Gives event points their concrete actions. Each class overrides DoActionImpl, which
 * ActionBase.DoAction calls when an EventPoint is raised. Most act on GetTarget(sender), which is
 * the configured TargetObject or, failing that, the object that raised the point. Some change
 * scene objects directly: color, collider, active state, position or messages. Others only raise
 * bus events such as IconAction, ProgressAdd, StopGame and RestartGame, and their handlers do the
 * work.
 */
using System.Collections;
using System.Collections.Generic;
using GEvents;
using UnityEngine;

public class ActionPlaySound2 : ActionBase
{
    public string Sound;
    public string Channel = "Default";

    protected override void DoActionImpl(GameObject sender)
    {
        // Scans every SoundSource2 in the scene and plays only the first one whose clip name
        // equals Sound. It plays on this action's Channel, not the source's own, so it interrupts
        // whatever that channel is playing.
        foreach (SoundSource2 source in FindObjectsOfType(typeof(SoundSource2)))
        {
            if (source.Clip != null && source.Clip.name == Sound)
            {
                source.Play(Channel);
                return;
            }
        }

        Debug.LogWarning(Logs.Fmt("No sound source for '{0}'", Sound));
    }
}

public class ActionChangeColor : ActionBase
{
    public Color TargetColor;
    public float TargetTime;
    public EventPoint OnDone = new EventPoint();

    protected override void DoActionImpl(GameObject sender)
    {
        StartCoroutine(ChangeColor(GetTarget(sender)));
    }

    private IEnumerator ChangeColor(GameObject target)
    {
        var routines = new List<Coroutine>();
        // Starts one fade per exSprite under the target, so all of them fade in parallel, each
        // from its own current color.
        foreach (var sprite in target.GetComponentsInChildren<exSprite>())
        {
            // A per-iteration copy gives each setter lambda its own sprite to write to.
            var current = sprite;
            routines.Add(StartCoroutine(MotionHelper.ChangeColor(current.color, TargetColor, TargetTime, c => { current.color = c; })));
        }

        // Waiting on each started coroutine in turn finishes only after the slowest fade, so
        // OnDone fires once, after every sprite has reached TargetColor; with no sprites it fires
        // at once.
        foreach (var routine in routines)
        {
            yield return routine;
        }

        OnDone.Raise(target);
    }
}

public class ActionChangeColliderState : ActionBase
{
    public bool Enabled;

    protected override void DoActionImpl(GameObject sender)
    {
        GetTarget(sender).collider.enabled = Enabled;
    }
}

public class ActionTellerIcon : ActionBase
{
    public TellerIcon.IconActionType ActionType;
    public bool PlaySound = true;

    protected override void DoActionImpl(GameObject sender)
    {
        // PlaySound is forwarded so the icon handler can skip its sound; IconAction is marked
        // Required, so the bus logs an error if nothing handles it.
        ActionEvent<TellerIcon.IconAction>.Call(new TellerIcon.IconAction { ActionType = ActionType, PlaySound = PlaySound });
    }
}

public class ActionProgressStep : ActionBase
{
    public int Step = 1;

    protected override void DoActionImpl(GameObject sender)
    {
        // ProgressAdd is marked Required, so an error is logged when no handler is subscribed.
        ProgressTextHelper.ProgressAdd.Call(Step);
    }
}

public class ActionUnityMessage : ActionBase
{
    public enum ParameterType
    {
        None,
        Integer,
    }

    public string MethodName;
    public ParameterType ParamType;
    public int IntParam;
    public SendMessageOptions Options;

    protected override void DoActionImpl(GameObject sender)
    {
        // Integer passes IntParam as the single message argument; None calls the method with no
        // argument.
        if (ParamType == ParameterType.Integer)
        {
            GetTarget(sender).SendMessage(MethodName, IntParam, Options);
        }
        else
        {
            GetTarget(sender).SendMessage(MethodName, Options);
        }
    }
}

public class ActionChangeActive : ActionBase
{
    public bool Activate;

    protected override void DoActionImpl(GameObject sender)
    {
        GetTarget(sender).SetActive(Activate);
    }
}

public class ActionSetPosition : ActionBase
{
    public Vector3 Position;

    protected override void DoActionImpl(GameObject sender)
    {
        GetTarget(sender).transform.position = Position;
    }
}

public class ActionStopGame : ActionBase
{
    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class StopGame : ActionEvent<StopGame>
    {
    }

    protected override void DoActionImpl(GameObject sender)
    {
        // StopGame is NotRequired, so raising it with no listener is silent.
        StopGame.Call();
    }
}

public class ActionRestartGame : ActionBase
{
    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class RestartGame : ActionEvent<RestartGame>
    {
    }

    protected override void DoActionImpl(GameObject sender)
    {
        RestartGame.Call();
    }
}
