/*
 * Scene action that, on each run, builds a fresh DoSpear event carrying the current SpearState
 * value and raises it through GEvents.
 */
using System;
using UnityEngine;

[ComponentDescription(Name = "Action Spear Throw", WorkingScene = "scene-02")]
public class ActionDoSpear : ActionBase
{
    public bool SpearState = true;

    protected override void DoActionImpl(GameObject sender)
    {
        var e = new DoSpear();
        e.State = SpearState;

        GEvents.ActionEvent<DoSpear>.Call(e);
    }

    /// <summary>
    /// Handlers for this event are declared required.
    /// </summary>
    [GEvents.EventDescription(HandlerRequirement = GEvents.HandlerRequirementType.Required)]
    public class DoSpear : GEvents.ActionEvent<DoSpear>
    {
        public bool State = true;
    }
}
