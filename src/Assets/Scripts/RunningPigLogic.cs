/*
 * Drives the running pig scene. Textures of ScrollingObjects scroll left every frame, and once the
 * game starts a ChangeSpeed curve over normalized elapsed time scales the scroll, the run
 * animation and a SpeedChange broadcast. A timer drops a mail object after a curve-scaled period,
 * and OnProgress repeats every ProgressStepTime. Restart resets the clock and the timers; stop
 * cancels them.
 */
using System;
using GEvents;
using SmoothMoves;
using UnityEngine;

[ComponentDescription(WorkingScene = "scene-07", Name = "Pig Logic")]
public class RunningPigLogic : ComponentBase
{
    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class SpeedChange : ActionEvent<SpeedChange>
    {
        public float K;
    }
    
    [Serializable]
    public class ScrollingObjectData
    {
        public GameObject Obj;
        public float Speed;        
    }
    
    public string MailBoneName;
    
    public Transform MailPoint;
    public GameObject Mail;

    public AnimationClip RunClip;
    
    public float Period;
    public AnimationCurve ChangePeriod;
    public AnimationCurve ChangeSpeed;
    
    public float ProgressStepTime;
    
    public ScrollingObjectData[]ScrollingObjects;
    
    private BoneAnimation m_boneAnim;
    private float m_startTime;
    
    private AnimationState m_runningState;
    private float m_storeRunningSpeed;
    
    private float m_gameTime;

    public EventPoint OnProgress = new EventPoint();
    public EventPoint OnDropMail = new EventPoint();
    
    private void Start()
    {            
        m_runningState = animation[RunClip.name];
        m_storeRunningSpeed = m_runningState.speed;
        
        m_boneAnim = GetComponent<BoneAnimation>();
    }

    [GEvents.EventHandler]
    private void OnMashaHided(Page.StartTellerIsDone ev)
    {
        var progress = GEvents.FuncEvent<ProgressTextHelper.GetProgressInfo, ProgressTextHelper.ProgressInfo>.Call();
        // The total game length is ProgressStepTime times the total progress count; dividing
        // elapsed time by it samples the curves at 0 at the start and 1 at the end.
        m_gameTime = ProgressStepTime * progress.Total;
        
        m_startTime = Time.time;
            
        StartCoroutine(WaitForDropMailTimer());
        StartCoroutine(WaitForProgressStepTime());            
    }

    private void Update()
    {
        foreach (var scrollingObject in ScrollingObjects)
        {  
            var pos = scrollingObject.Obj.renderer.material.mainTextureOffset;

            var speed = scrollingObject.Speed;

            // m_startTime stays 0 until the game starts, so before then objects scroll at their
            // base Speed.
            if (m_startTime > 0.0f)
            {
                speed = scrollingObject.Speed * ChangeSpeed.Evaluate((Time.time - m_startTime)/m_gameTime);                
            }
            
            pos.x -= speed * Time.deltaTime;
            scrollingObject.Obj.renderer.material.mainTextureOffset = pos;            
        }        
        
        if (m_startTime > 0.0f)
        {
            // The same factor scales the run animation and is broadcast every frame, and MailLogic
            // uses it for mail speed.
            var k = ChangeSpeed.Evaluate((Time.time - m_startTime)/m_gameTime);
            m_runningState.speed = m_storeRunningSpeed * k;
            
            var ev = new SpeedChange
            {
                K = k
            };
            ActionEvent<SpeedChange>.Call(ev);
        }
    }
    
    private System.Collections.IEnumerator WaitForDropMailTimer()
    {        
        // The wait is sampled once, when the coroutine starts: Period 4 and a curve value of 0.5
        // give a 2 second wait.
        yield return new WaitForSeconds(Period*ChangePeriod.Evaluate((Time.time - m_startTime)/m_gameTime));
        DropMail();
    }
    
    private void DropMail()
    {
        m_boneAnim.HideBone(MailBoneName, true);
        
        // The mail is spawned at MailPoint as a sibling of the pig, while the mail bone on the pig
        // is hidden.
        var mail = (GameObject)Instantiate(Mail, MailPoint.transform.position, Mail.transform.rotation);
        mail.transform.parent = transform.parent;
        mail.SetActive(true);

        var ev = new SpeedChange
        {
            K = ChangeSpeed.Evaluate((Time.time - m_startTime) / m_gameTime)
        };
        ActionEvent<SpeedChange>.Call(ev);
            
        OnDropMail.Raise(gameObject);
    }

    private void CollectMail()
    {
        m_boneAnim.HideBone(MailBoneName, false);
        // Apart from a restart, this is where the next drop gets scheduled.
        StartCoroutine(WaitForDropMailTimer());
    }

    private System.Collections.IEnumerator WaitForProgressStepTime()
    {        
        yield return new WaitForSeconds(ProgressStepTime);        
        OnProgress.Raise(gameObject);
        // Restarting itself makes the progress event repeat every ProgressStepTime until
        // coroutines are stopped.
        StartCoroutine(WaitForProgressStepTime());
    }

    [GEvents.EventHandler]
    private void OnRestartGame(ActionRestartGame.RestartGame ev)
    {
        // Stopping first keeps the old timers from running alongside the new ones; m_gameTime
        // keeps its earlier value.
        StopAllCoroutines();
        
        m_boneAnim.HideBone(MailBoneName, false);
        
        m_startTime = Time.time;
        
        StartCoroutine(WaitForDropMailTimer());
        StartCoroutine(WaitForProgressStepTime());            
    }

    [GEvents.EventHandler]
    private void OnStopGame(ActionStopGame.StopGame ev)
    {
        StopAllCoroutines();
    }
}
