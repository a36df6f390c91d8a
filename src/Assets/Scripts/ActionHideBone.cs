/*
 * Shows or hides the named bone on the BoneAnimation of TargetObject when set, otherwise on the
 * sending object.
 */
using SmoothMoves;
using UnityEngine;

public class ActionHideBone : ActionBase
{
    public string BoneName;
    public bool Hide;

    protected override void DoActionImpl(GameObject sender)
    {
        var go = sender;
 
        if (TargetObject != null)
        {
            go = TargetObject;
        }
        
        go.GetComponent<BoneAnimation>().HideBone(BoneName, Hide);        
    }
}
