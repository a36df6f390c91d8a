/*
 * Scrolls the icon strip sideways by moving this object's local x between m_initialPosition and
 * m_initialPosition - MaxIconIndex * IconOffset, one IconOffset per icon. Drags forwarded from
 * icons move it directly. On release, a velocity estimate predicts where it would coast and an
 * iTween snaps it to the nearest icon index. Page methods jump four icons at a time, and the
 * scrollbar fades in while moving and tracks the position in Update. Start must run first to find
 * the host OtherGamesPanel2, and DragStart must come before UpdateDrag and DragEnd because it
 * creates the velocity tracker.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIOtherGamesPanel : iTweenHelper
{
    public UIScrollBar Scrollbar;

    private float m_initialPosition;

    private OtherGamesPanel2 m_hostPanel;
    private bool m_dragInProgress;

    private VelocityCalculator m_velocity;
    private float m_lastOffset;

    private bool tweenIsProcessed;

    /// <summary>
    /// Estimates drag speed from positions sampled at least every m_dt seconds of frame time. Each
    /// sample's speed is distance over elapsed time, and samples older than 0.5 s of real time are
    /// dropped.
    /// </summary>
    class VelocityCalculator
    {
        class DistanceEntry
        {
            public float Timer;
            public float Velocity;
        }

        private float m_dt;
        private float m_previous;
        private float m_calculationPeriod;
        private float m_timer;

        private List<DistanceEntry> m_distances = new List<DistanceEntry>();

        public VelocityCalculator(float dt, float current)
        {
            m_dt = dt;
            m_previous = current;
            m_calculationPeriod = 0.5f;
        }

        public void Update(float value)
        {
            m_timer += Time.deltaTime;
            if (m_timer >= m_dt)
            {
                m_distances.RemoveAll(d => Time.realtimeSinceStartup - d.Timer >= m_calculationPeriod);

                var entry = new DistanceEntry()
                {
                    Timer = Time.realtimeSinceStartup,
                    Velocity = (value - m_previous) / m_timer,
                };

                m_distances.Add(entry);

                m_previous = value;
                m_timer = 0.0f;
            }
        }

        /// <summary>
        /// Averages the non-zero samples since the last change of sign, so a reversal discards
        /// earlier motion: speeds +100, -50, -70 give (-50 - 70) / 2 = -60. Returns 0 when no
        /// non-zero sample remains.
        /// </summary>
        public float GetVelocity()
        {
            m_distances.RemoveAll(d => Time.realtimeSinceStartup - d.Timer >= m_calculationPeriod);

            var accum = 0.0f;
            var prev = 0f;
            var counter = 0;

            m_distances
                .ForEach(d =>
                    {
                        if (prev != 0.0f && Mathf.Sign(d.Velocity) != Mathf.Sign(prev))
                        {
                            counter = 0;
                            accum = 0.0f;
                        }

                        if (d.Velocity != 0.0f)
                        {
                            accum += d.Velocity;
                            ++counter;
                            prev = d.Velocity;
                        }
                    });

            return counter != 0 ? (accum / counter) : 0;
        }
    }

    private void Start()
    {
        // The starting x is both the rightmost scroll limit and icon 0's position.
        m_initialPosition = transform.localPosition.x;
        m_hostPanel = NGUITools.FindInParents<OtherGamesPanel2>(gameObject);

        Scrollbar.alpha = 0.0f;
        Scrollbar.value = 0.0f;
    }

    public void ResetPosition()
    {
        var initPos = transform.localPosition;
        initPos.x = m_initialPosition;
        transform.localPosition = initPos;
    }

    private void ShowScrollbar(bool show)
    {
        var from = Scrollbar.alpha;
        var to = show ? 1.0f : 0.0f;

        // Started on CoroutineHost rather than this object, so StopAllCoroutines in DragStart does
        // not cancel a scrollbar fade.
        Singleton<CoroutineHost>.Instance.StartCoroutine(MotionHelper.ChangeLinear(from, to, 0.2f, MotionHelper.GetRealtimeDelta(), a => { Scrollbar.alpha = a; }));
    }

    public void DragStart()
    {
        StopAllCoroutines();

        m_dragInProgress = true;
        ShowScrollbar(true);

        // Bar size is one over the page count: 6 icons per line at 4 per page gives ceil(1.5) = 2
        // pages and a bar size of 0.5.
        var iconPages = Mathf.CeilToInt((float)m_hostPanel.IconsPerLine / IconsPerPage);
        Scrollbar.barSize = 1.0f / iconPages;

        m_velocity = new VelocityCalculator(0.05f, transform.localPosition.x);
        m_lastOffset = 0;
    }

    public void UpdateDrag(Vector2 delta)
    {
        // Dragging cancels any snap or page tween, so the position follows the drag alone.
        StopMotionIfExists();

        var rightEnd = m_initialPosition;
        var leftEnd = m_initialPosition - MaxIconIndex * m_hostPanel.IconOffset;

        // y is forced to 0 and x is clamped between the two ends. The last non-zero delta is kept
        // as a fallback direction for DragEnd.
        var x = Mathf.Clamp(transform.localPosition.x + delta.x, leftEnd, rightEnd);
        transform.localPosition = new Vector3(x, 0);

        if (delta.x != 0.0f)
        {
            m_lastOffset = delta.x;
        }
    }

    public void DragEnd()
    {
        m_dragInProgress = false;
        ShowScrollbar(false);

        var velocity = m_velocity.GetVelocity();
        if (velocity == 0.0f)
        {
            // With no measured speed, the last drag direction gives half an icon step: a last
            // delta of -3 with the default 170 offset yields -85.
            velocity = Mathf.Sign(m_lastOffset) * (m_hostPanel.IconOffset / 2.0f);
        }

        // Speed is capped at 1000 in either direction, and 30% of it is added to the position to
        // predict the landing point: -600 moves the target 180 left before snapping.
        if (Mathf.Abs(velocity) > 1000.0f)
        {
            velocity = 1000.0f * Mathf.Sign(velocity);
        }

        m_velocity = null;

        const float rate = 0.3f;
        const float time = 0.5f;

        var velocityOffset = velocity * rate;
        var rightEnd = m_initialPosition;
        var leftEnd = m_initialPosition - MaxIconIndex * m_hostPanel.IconOffset;

        var newPosition = Mathf.Clamp(transform.localPosition.x + velocityOffset, leftEnd, rightEnd);
        // Passing the speed lets a leftward throw round up to the next icon.
        var iconIndex = GetNearestIconIndex(newPosition, velocity); 

        var finalPosition = transform.localPosition;
        finalPosition.x = GetIconPosition(iconIndex);

        iTween.MoveTo(gameObject,
            Utils.Hash(new object[]
                {
                    "position", finalPosition,
                    "time", time,
                    "isLocal", true,
                    "easetype", iTween.EaseType.easeOutCubic,
                    "movetopath", false,
                }));
    }

    private void ScrollToIconIndex(int iconIndex, iTween.EaseType easeType = iTween.EaseType.easeInOutCubic)
    {
        StopMotionIfExists();

        var finalPosition = transform.localPosition;
        finalPosition.x = GetIconPosition(iconIndex);

        const float maxLen = 600.0f;
        const float maxVelocity = 500.0f;
        const float minVelocity = 20.0f;

        // Tween speed grows with distance up to 600 units: a 300-unit move gives Lerp(20, 500,
        // 0.5) = 260.
        var len = (transform.localPosition - finalPosition).magnitude;
        if (len > maxLen)
        {
            len = maxLen;
        }

        var speed = Mathf.Lerp(minVelocity, maxVelocity, len / maxLen);

        iTween.MoveTo(gameObject,
            Utils.Hash(new object[]
                {
                    "position", finalPosition,
                    "speed", speed,
                    "isLocal", true,
                    "easetype", easeType,
                    "movetopath", false,
                    "oncomplete", "OnTweenComplete",
                    "oncompletetarget", gameObject,
                }));
    }

    private void OnTweenComplete()
    {
        // The scrollbar stays visible if a drag started while the tween was running.
        if (!m_dragInProgress)
        {
            ShowScrollbar(false);
        }
    }

    private void StopMotionIfExists()
    {
        iTween.Stop(gameObject);
    }

    private int IconsPerPage { get { return 4; } }

    /// <summary>
    /// Highest icon index the strip can scroll to while still showing a full page: 6 icons per line
    /// give 2, and 4 or fewer give 0.
    /// </summary>
    private int MaxIconIndex
    {
        get
        {
            return Mathf.Max(0, m_hostPanel.IconsPerLine - IconsPerPage);
        }
    }

    public void ScrollToNextIconsPage()
    {
        var iconIndex = GetNearestIconIndex(transform.localPosition.x);
        var toIndex = Mathf.Min(iconIndex + IconsPerPage, MaxIconIndex);
        ScrollToIconIndex(toIndex, iTween.EaseType.easeOutCubic);
        ShowScrollbar(true);
    }

    public void ScrollToPrevIconsPage()
    {
        var iconIndex = GetNearestIconIndex(transform.localPosition.x);
        var toIndex = Mathf.Max(iconIndex - IconsPerPage, 0);
        ScrollToIconIndex(toIndex, iTween.EaseType.easeOutCubic);
        ShowScrollbar(true);
    }

    /// <summary>
    /// Converts an x to an icon index by truncating toward zero, then clamping to 0..MaxIconIndex.
    /// With origin 0 and offset 170, x = -400 truncates to -2, which is index 2 with 60 units left
    /// over; a negative velocity and a remainder above 20 bump it to 3. Any x right of the origin
    /// is index 0.
    /// </summary>
    private int GetNearestIconIndex(float position, float velocity = 0.0f)
    {
        if (position > m_initialPosition)
        {
            return 0;
        }

        var delta = position - m_initialPosition;
        var iconIndex = (int)(delta / m_hostPanel.IconOffset);
        var absOffset = Mathf.Abs(delta - iconIndex * m_hostPanel.IconOffset);
        iconIndex = Mathf.Abs(iconIndex);

        if (velocity < 0.0f && absOffset > 20.0f)
        {
            ++iconIndex;
        }

        iconIndex = Mathf.Clamp(iconIndex, 0, MaxIconIndex);

        return iconIndex;
    }

    private float GetIconPosition(int iconIndex)
    {
        return m_initialPosition - iconIndex * m_hostPanel.IconOffset;
    }

    private void Update()
    {
        if (m_dragInProgress)
        {
            m_velocity.Update(transform.localPosition.x);
        }

        if (Scrollbar.alpha > 0.0f)
        {
            // Maps |x| between -m_initialPosition and the far end onto 0..1. With origin 0, offset
            // 170 and MaxIconIndex 2, x = -170 gives 1 - 170/340 = 0.5.
            var endLeft = -m_initialPosition;
            var endRight = MaxIconIndex * m_hostPanel.IconOffset;

            var a = Mathf.Clamp(Mathf.Abs(transform.localPosition.x), endLeft, endRight);
            Scrollbar.value = 1.0f - Mathf.Abs(endRight - a) / Mathf.Abs(endRight - endLeft);
        }
    }
}
