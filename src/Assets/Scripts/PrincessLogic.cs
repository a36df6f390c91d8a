/*
 * Picks at random which side gets the bird first, announces it with FirstFreilin and turns the
 * princess toward that side. Once the intro teller finishes, it sends PrepareForBirdFly for that
 * side, and each PrepareForBirdFly turns her again and plays a jump. Bone animation user triggers
 * sometimes play a wow.
 */
using System;
using GEvents;
using UnityEngine;

[ComponentDescription(WorkingScene = "scene-05", Name = "Princess Logic")]
public class PrincessLogic : ComponentBase
{
    [EventDescription(HandlerRequirement = HandlerRequirementType.Required)]
    public class FirstFreilin : ActionEvent<FirstFreilin>
    {
        public int Side;
    }
    
    public EventPoint OnIdle = new EventPoint();
    public EventPoint OnJump = new EventPoint();
    public EventPoint OnWow = new EventPoint();
    
    private float m_storeScale;
    private int m_firstFreilin;

    private void Start()
    {
        m_storeScale = Mathf.Abs(transform.localScale.x);

        // Rounding a value in 0..1 gives 0 or 1 with roughly even odds; 1 maps to side 1 and 0 to
        // side -1.
        var k = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 1f));
        switch (k)
        {
            case 1:
            {
                var ev = new FirstFreilin
                {
                    Side = m_firstFreilin = 1
                };
                ActionEvent<FirstFreilin>.Call(ev);
            }
            break;
            case 0:
            {
                var ev = new FirstFreilin
                {
                    Side = m_firstFreilin = -1
                };
                ActionEvent<FirstFreilin>.Call(ev);
            }
            break;
        }

        var tempScale = transform.localScale;
        // Scale x is the stored magnitude with the sign opposite to the side, so side 1 gives
        // -m_storeScale.
        tempScale.x = -m_firstFreilin*m_storeScale;
        transform.localScale = tempScale;

        var bone = GetComponent<SmoothMoves.BoneAnimation>();
        bone.RegisterUserTriggerDelegate(OnJumpTrigger);
    }

    private void OnJumpTrigger(SmoothMoves.UserTriggerEvent triggerEvent)
    {
        var rnd = UnityEngine.Random.Range(0f, 100f);

        // Each user trigger has a 30 percent chance of raising OnWow.
        if (rnd < 30f)
        {
            OnWow.Raise(gameObject);
        }
    }

    [GEvents.EventHandler]
    private void OnMashaHided(Page.StartTellerIsDone ev)
    {
        // Both FreilinLogic and this class's own handler receive this event.
        var evPrepare = new FreilinLogic.PrepareForBirdFly
        {
            Side = m_firstFreilin
        };
        ActionEvent<FreilinLogic.PrepareForBirdFly>.Call(evPrepare);        
    }
    
    [GEvents.EventHandler]
    private void OnPrepareForBirdFly(FreilinLogic.PrepareForBirdFly ev)
    {
        var temp = transform.localScale;
        temp.x = -ev.Side*m_storeScale;
        transform.localScale = temp;

        OnJump.Raise(gameObject);

    }

    [GEvents.EventHandler]
    private void OnBirdFlyEnd(BirdLogic.BirdFlyEnd ev)
    {
        if (ev.State)
        {
            OnIdle.Raise(gameObject);
        }
    }

    [GEvents.EventHandler]
    private void OnStopGame(ActionStopGame.StopGame ev)
    {
        OnIdle.Raise(gameObject);
    }
}
