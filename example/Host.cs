// The host's part: what Unity does for the scripts here. It builds a scene's objects in code,
// runs frames and feeds taps and drags, reading one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Host
{
    public static void Command(string line)
    {
        // Splitting on spaces and tabs with empty entries removed lets extra whitespace through,
        // and a blank line becomes no command at all.
        var p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0)
        {
            return;
        }
        // next is the index just past a parsed point, so drag's second point starts where the
        // first ended: in "drag Box1 100 200", Box1 takes index 1 and leaves next at 2, and the
        // pixels take 2 and 3.
        int next;
        switch (p[0])
        {
            case "wait":
                // The seconds are read with the invariant culture, so "0.5" parses the same under
                // any system locale; Scenes.Look is handed to Engine.Run with them.
                Engine.Run(float.Parse(p[1], CultureInfo.InvariantCulture), Scenes.Look);
                break;
            case "tap":
                Tap(Point(p, 1, out next));
                break;
            case "drag":
                var from = Point(p, 1, out next);
                Drag(from, Point(p, next, out next));
                break;
            case "network":
                // Any word but "on" turns the network off, and one frame then runs so scripts and
                // the report see the change.
                Application.internetReachability = p[1] == "on"
                    ? NetworkReachability.ReachableViaLocalAreaNetwork
                    : NetworkReachability.NotReachable;
                Frame();
                break;
            default:
                // Prints the usage and returns without running a frame.
                Console.WriteLine("unknown command: " + p[0] + " (wait SECONDS, tap NAME|X Y, drag NAME|X Y NAME|X Y, network on|off)");
                return;
        }
    }

    // One frame, then what the player sees of it.
    private static void Frame()
    {
        Engine.Frame();
        Scenes.Look();
    }

    // A point is an object's name (its position on the screen) or screen pixels X Y.
    public static Vector3 Point(string[] p, int i, out int next)
    {
        float x;
        // A word that parses as a number starts screen pixels and takes two words, X then Y; any
        // other word is an object name and takes one.
        if (float.TryParse(p[i], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
        {
            next = i + 2;
            return new Vector3(x, float.Parse(p[i + 1], CultureInfo.InvariantCulture), 0);
        }
        next = i + 1;
        return ScreenOf(Find(p[i]));
    }

    /// <summary>
    /// Returns the first object in FindObjectsOfType's order with exactly that name, so duplicate
    /// names resolve to whichever comes first; no match throws ArgumentException, which Program's
    /// command loop prints.
    /// </summary>
    public static GameObject Find(string name)
    {
        foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
        {
            if (t.gameObject.name == name)
            {
                return t.gameObject;
            }
        }
        throw new ArgumentException("no object named " + name);
    }

    public static Vector3 ScreenOf(GameObject go)
    {
        // Viewport coordinates run from 0 to 1 and are scaled here to pixels: viewport (0.5, 0.25)
        // on a 1024 by 768 screen gives (512, 192).
        var v = Camera.main.WorldToViewportPoint(go.transform.position);
        return new Vector3(v.x * Screen.width, v.y * Screen.height, 0);
    }

    public static void Tap(Vector3 at)
    {
        // Held for one frame and released on the next, so scripts see the press and the release in
        // separate frames.
        Input.mousePosition = at;
        Input.mouseHeld = true;
        Frame();
        Input.mouseHeld = false;
        Frame();
    }

    public static void Drag(Vector3 from, Vector3 to)
    {
        Input.mousePosition = from;
        Input.mouseHeld = true;
        Frame();
        // Ten steps at i/10, from 0.1 to 1.0, end exactly on to; with the press and release
        // frames, a drag takes twelve frames.
        for (var i = 1; i <= 10; i++)
        {
            Input.mousePosition = Vector3.Lerp(from, to, i / 10f);
            Frame();
        }
        Input.mouseHeld = false;
        Frame();
    }
}
