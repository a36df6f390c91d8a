/*
 * Collects small static helpers: delayed and chained coroutines, color and hashtable utilities,
 * linear interpolation over time, list shuffling and string formatting. The coroutine helpers run
 * on the host MonoBehaviour passed in, so they stop with that host's coroutines, as when it calls
 * StopAllCoroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    public static readonly Color Transparent = new Color(1f, 1f, 1f, 0f);

    public static Coroutine DoWithDelay(MonoBehaviour host, float delay, Action action)
    {
        return host.StartCoroutine(Delay(delay, action));
    }

    public static Coroutine DoAfter(MonoBehaviour host, IEnumerator routine, Action after)
    {
        return host.StartCoroutine(After(host, routine, after));
    }

    private static IEnumerator Delay(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    private static IEnumerator After(MonoBehaviour host, IEnumerator routine, Action after)
    {
        yield return host.StartCoroutine(routine);
        after();
    }

    public static Color SetAlpha(Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        // Reads the arguments as key, value pairs. An odd last argument is dropped and a repeated
        // key keeps its later value, so Hash("a", 1, "b") gives only a mapped to 1.
        for (var i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }

        return table;
    }

    public static void SetupDefaultCollider(GameObject go)
    {
        if (go.GetComponent<Collider>() == null)
        {
            go.AddComponent<BoxCollider>();
        }
    }

    public static void SetColor(GameObject go, Color color)
    {
        foreach (var sprite in go.GetComponentsInChildren<exSprite>())
        {
            sprite.color = color;
        }
    }

    public static Action<Color> SetColor_Action(GameObject go)
    {
        return color => SetColor(go, color);
    }
}

public static class MotionHelper
{
    public static IEnumerator ChangeLinear(float from, float to, float time, Func<float> deltaSource, Action<float> setter)
    {
        if (deltaSource == null)
        {
            deltaSource = () => Time.deltaTime;
        }

        // t advances by each frame's delta, and progress is t / time. With time 2 and deltas of
        // 0.5, the setter gets 0, 0.25, 0.5 and 0.75 of the way. A time of zero or less skips the
        // loop.
        for (var t = 0.0f; t < time; t += deltaSource())
        {
            setter(Mathf.Lerp(from, to, t / time));
            yield return null;
        }

        // The loop stops before t reaches time, so this final call lands exactly on the end value.
        setter(to);
    }

    public static Func<float> GetRealtimeDelta()
    {
        var last = -1.0f;
        return () =>
            {
                var now = Time.realtimeSinceStartup;
                // The first call has no previous reading, so it uses the frame delta. Later calls
                // measure real time, which keeps advancing when the time scale is zero. Each
                // returned function keeps its own last reading.
                var delta = last < 0.0f ? Time.deltaTime : now - last;
                last = now;
                return delta;
            };
    }

    public static IEnumerator ChangeColor(Color from, Color to, float time, Action<Color> setter)
    {
        return ChangeLinear(0.0f, 1.0f, time, null, t => setter(Color.Lerp(from, to, t)));
    }
}

public static class Randomizer
{
    public static List<T> PermutateList<T>(List<T> list)
    {
        var result = new List<T>(list);
        // Fisher–Yates shuffle on a copy, leaving the input list unchanged. The integer Range
        // excludes its upper bound, so j lies between 0 and i inclusive.
        for (var i = result.Count - 1; i > 0; --i)
        {
            var j = UnityEngine.Random.Range(0, i + 1);
            var item = result[i];
            result[i] = result[j];
            result[j] = item;
        }

        return result;
    }

    public static int[] RandomizedIndices(int count)
    {
        var indices = new List<int>();
        for (var i = 0; i < count; ++i)
        {
            indices.Add(i);
        }

        // For example, count 3 gives 0, 1, 2 in random order; count 0 gives an empty array.
        return PermutateList(indices).ToArray();
    }
}

public static class Logs
{
    public static string Fmt(string format, params object[] args)
    {
        return string.Format(format, args);
    }
}

public class BrokenLogicException : Exception
{
    public BrokenLogicException(string message)
        : base(message)
    {
    }
}
