/*
 * Moves a spawned mail object to the right at Speed scaled by the pig's latest SpeedChange factor,
 * and raises OnFail once it passes the camera's right edge; a stop-game event destroys it.
 */
using System;
using GEvents;
using UnityEngine;

[ComponentDescription(WorkingScene = "scene-07", Name = "Mail Logic")]
public class MailLogic : ComponentBase
{
    public float Speed;
    private AnimationCurve m_speedChange;
    
    public EventPoint OnFail = new EventPoint();
    
    private bool m_moved = true;
    private float m_speedK = 1.0f;
    
    [GEvents.EventHandler]
    private void OnSpeedChanged(RunningPigLogic.SpeedChange ev)
    {
        m_speedK = ev.K;
    }
    
    private void Update()
    {
        if (m_moved == false)
        {
            return;
        }

        transform.Translate(Vector3.right*Speed * m_speedK * Time.deltaTime);

        var border = Camera.main.WorldToViewportPoint(transform.position);
        // A viewport x above 1.1 means the mail is past the right edge; clearing m_moved first
        // makes OnFail fire only once.
        if (border.x > 1.1f)
        {
            m_moved = false;
            Fail();
        }
    }

    private void GrabMail()
    {
        m_moved = false;
    }

    private void Fail()
    {
        OnFail.Raise(gameObject);        
    }

    private void SelfDestroy()
    {
        collider.enabled = false;
        
        // After 0.1 s the collected state is undone and the object is destroyed.
        Utils.DoWithDelay(this, 100.0f / 1000.0f, () =>
        {
            GetComponent<CCollectedItem>().UndoCollect();
            
            Destroy(gameObject);
        });
    }

    [GEvents.EventHandler]
    private void OnStopGame(ActionStopGame.StopGame ev)
    {
        Destroy(gameObject);
    }
}
