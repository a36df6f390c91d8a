/*
 * Tappable bird that holds one Bubble01 and reports touches to Game01, which pairs birds by bubble
 * name. Bubbles start transparent and fade in or out over 0.3 s. A matched bird flies off screen
 * and is destroyed.
 */
using System;
using UnityEngine;

public class Bird01 : MonoBehaviour
{
    public string BubbleName { get { return m_bubble.Name; } }

    public Transform BubblePoint;

    private Bubble01 m_bubble;

    /// <summary>
    /// Set as soon as a show starts but cleared only when the hide fade ends, so touches are
    /// ignored while a bubble is visible or fading out.
    /// </summary>
    private bool m_bubbleIsShowed;

    void Start()
    {
        Utils.SetupDefaultCollider(gameObject);
    }

    public void SetBubble(Bubble01 bubble)
    {
        m_bubble = bubble;
        // The bubble is reparented to the bird and given BubblePoint's local position, which
        // matches that point only when BubblePoint is a direct child of the bird.
        m_bubble.transform.parent = transform;
        m_bubble.transform.localPosition = BubblePoint.transform.localPosition;
        Utils.SetColor(m_bubble.gameObject, Utils.Transparent);
    }

    public void ShowBubble()
    {
        if (m_bubbleIsShowed)
        {
            return;
        }

        StartCoroutine(MotionHelper.ChangeColor(Utils.Transparent, Color.white, 0.3f, Utils.SetColor_Action(m_bubble.gameObject)));
        m_bubbleIsShowed = true;
    }

    public void HideBubble()
    {
        if (!m_bubbleIsShowed)
        {
            return;
        }

        Utils.DoAfter(this, MotionHelper.ChangeColor(Color.white, Utils.Transparent, 0.3f, Utils.SetColor_Action(m_bubble.gameObject)),
            () =>
                {
                    m_bubbleIsShowed = false;
                });
    }

    /// <summary>
    /// A touch on a bird whose bubble is showing is dropped, so the same bird can't be picked twice
    /// in one pair.
    /// </summary>
    private void Touched()
    {
        if (m_bubbleIsShowed)
        {
            return;
        }

        Singleton<Game01>.Instance.TouchBird(this);
    }

    public void FlyAway()
    {
        // The collider goes off first so the flying bird can't be touched. The target is a random
        // x across the screen width and a y 100 above half the screen height, reached in 2 s,
        // after which the object is destroyed.
        collider.enabled = false;
        gameObject.GetComponent<SmoothMoves.BoneAnimation>().Play("Ptica_Letit");
        var pos = new Vector3(
            UnityEngine.Random.Range(-Screen.width / 2.0f, Screen.width / 2.0f),
            Screen.height / 2.0f + 100,
            transform.position.z
        );

        Singleton<iTweenGlobal>.Instance.MoveTo(gameObject, pos, new TweenData()
            {
                Time = 2.0f,
            }, () =>
                {
                    Destroy(gameObject);
                });
    }
}
