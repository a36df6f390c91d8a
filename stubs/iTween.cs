// Replacement of the iTween plug-in: only the calls the scripts make, doing the real tweening.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutCubic,
        easeInOutCubic,
        easeOutElastic,
        easeOutSine,
        easeInOutSine,
    }

    private Vector3[] m_path;
    private bool m_isLocal;
    private float m_from;
    private float m_to;
    private float m_time;
    private float m_elapsed;
    private EaseType m_ease;
    private string m_onUpdate;
    private GameObject m_onUpdateTarget;
    private string m_onComplete;
    private GameObject m_onCompleteTarget;
    private bool m_paused;
    private bool m_stopped;

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        bool isLocal = a.ContainsKey("islocal") && (bool)a["islocal"];
        Vector3 current = isLocal ? target.transform.localPosition : target.transform.position;
        List<Vector3> path = new List<Vector3>();
        if (a.ContainsKey("path"))
        {
            if (!a.ContainsKey("movetopath") || (bool)a["movetopath"])
            {
                path.Add(current);
            }
            path.AddRange((Vector3[])a["path"]);
        }
        else
        {
            path.Add(current);
            path.Add((Vector3)a["position"]);
        }
        iTween tween = Begin(target, a, Length(path.ToArray()));
        tween.m_path = path.ToArray();
        tween.m_isLocal = isLocal;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        float from = Convert.ToSingle(a["from"]);
        float to = Convert.ToSingle(a["to"]);
        iTween tween = Begin(target, a, Math.Abs(to - from));
        tween.m_from = from;
        tween.m_to = to;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in TweensOf(target))
        {
            tween.Finish();
        }
    }

    public static void Pause(GameObject target)
    {
        foreach (iTween tween in TweensOf(target))
        {
            tween.m_paused = true;
        }
    }

    public static void Resume(GameObject target)
    {
        foreach (iTween tween in TweensOf(target))
        {
            tween.m_paused = false;
        }
    }

    public static void PutOnPath(GameObject target, Vector3[] path, float percent)
    {
        target.transform.position = PointAt(path, percent);
    }

    /// <summary>
    /// Draws nothing in this stub, unlike iTween, which draws the path as gizmo lines.
    /// </summary>
    public static void DrawPathGizmos(Transform[] path, Color color)
    {
    }

    private static Dictionary<string, object> Read(Hashtable args)
    {
        Dictionary<string, object> a = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry entry in args)
        {
            a[(string)entry.Key] = entry.Value;
        }
        return a;
    }

    /// <summary>
    /// Keys such as delay and looptype are not read, unlike iTween.
    /// </summary>
    private static iTween Begin(GameObject target, Dictionary<string, object> a, float length)
    {
        iTween tween = target.AddComponent<iTween>();
        if (a.ContainsKey("speed"))
        {
            tween.m_time = length / Convert.ToSingle(a["speed"]);
        }
        else
        {
            tween.m_time = a.ContainsKey("time") ? Convert.ToSingle(a["time"]) : 1f;
        }
        // A missing easetype gives linear, and a name given as a string fails the cast, unlike
        // iTween, whose default is easeOutExpo and which also reads the name.
        tween.m_ease = a.ContainsKey("easetype") ? (EaseType)a["easetype"] : EaseType.linear;
        tween.m_onUpdate = a.ContainsKey("onupdate") ? (string)a["onupdate"] : null;
        tween.m_onUpdateTarget = a.ContainsKey("onupdatetarget") ? (GameObject)a["onupdatetarget"] : target;
        tween.m_onComplete = a.ContainsKey("oncomplete") ? (string)a["oncomplete"] : null;
        tween.m_onCompleteTarget = a.ContainsKey("oncompletetarget") ? (GameObject)a["oncompletetarget"] : target;
        return tween;
    }

    private static iTween[] TweensOf(GameObject target)
    {
        return target.GetComponents<iTween>();
    }

    private static float Length(Vector3[] path)
    {
        float length = 0f;
        for (int i = 1; i < path.Length; i++)
        {
            length += (path[i] - path[i - 1]).magnitude;
        }
        return length;
    }

    /// <summary>
    /// Points lie on straight segments between the path's points, unlike iTween, which runs a curve
    /// through them.
    /// </summary>
    private static Vector3 PointAt(Vector3[] path, float fraction)
    {
        if (path.Length == 1)
        {
            return path[0];
        }
        float distance = fraction * Length(path);
        int i = 0;
        while (i < path.Length - 2 && distance > (path[i + 1] - path[i]).magnitude)
        {
            distance -= (path[i + 1] - path[i]).magnitude;
            i++;
        }
        float segment = (path[i + 1] - path[i]).magnitude;
        return segment > 0f ? path[i] + (path[i + 1] - path[i]) * (distance / segment) : path[i];
    }

    private static float Ease(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeOutCubic:
                return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
            case EaseType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
            case EaseType.easeOutElastic:
                return t <= 0f ? 0f : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3) + 1);
            case EaseType.easeOutSine:
                return (float)Math.Sin(t * Math.PI / 2);
            case EaseType.easeInOutSine:
                return (float)(1 - Math.Cos(t * Math.PI)) / 2f;
            default:
                return t;
        }
    }

    private void Finish()
    {
        m_stopped = true;
        Destroy(this);
    }

    private void Update()
    {
        if (m_paused || m_stopped)
        {
            return;
        }
        m_elapsed += Time.deltaTime;
        bool done = m_elapsed >= m_time;
        float eased = done ? 1f : Ease(m_ease, m_elapsed / m_time);
        if (m_path != null)
        {
            Vector3 position = done ? m_path[m_path.Length - 1] : PointAt(m_path, eased);
            if (m_isLocal)
            {
                transform.localPosition = position;
            }
            else
            {
                transform.position = position;
            }
        }
        if (m_onUpdate != null && m_onUpdateTarget != null)
        {
            if (m_path != null)
            {
                m_onUpdateTarget.SendMessage(m_onUpdate, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                float value = done ? m_to : m_from + (m_to - m_from) * eased;
                m_onUpdateTarget.SendMessage(m_onUpdate, value, SendMessageOptions.DontRequireReceiver);
            }
        }
        if (!done || m_stopped)
        {
            return;
        }
        Finish();
        if (m_onComplete != null && m_onCompleteTarget != null)
        {
            m_onCompleteTarget.SendMessage(m_onComplete, SendMessageOptions.DontRequireReceiver);
        }
    }
}
