// Stand-in for the Unity engine: the frame loop the host drives, coroutines, messages, time, input and logs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> m_objects = new List<GameObject>();
        internal static int m_frame;
        private static readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        private static readonly List<Object> m_destroyQueue = new List<Object>();
        private static HashSet<(Collider, Collider)> m_touching = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> m_methods = new Dictionary<(Type, string, bool), MethodInfo>();

        public static void Frame()
        {
            m_frame++;
            // Time moves by a fixed 0.02 s per frame, so frame 50 is at 1.0 s. In Unity, frame
            // time varies with each frame.
            Time.time = (float)(m_frame * (double)FrameTime);
            Input.NextFrame();
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in Behaviours())
                {
                    again |= Awake(b);
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.m_started && b.m_awakened && b.enabled && b.gameObject.InScene)
                {
                    b.m_started = true;
                    Call(b, "Start", null, false);
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.m_started && b.enabled && !b.m_destroyed && b.gameObject.InScene)
                {
                    Call(b, "Update", null, false);
                }
            }
            foreach (Coroutine c in m_coroutines.ToArray())
            {
                c.Step();
            }
            m_coroutines.RemoveAll(c => c.m_finished);
            // Here, trigger messages come after Update and the coroutines and need no Rigidbody.
            // Unity sends OnTriggerEnter in its physics step, before Update, and only when one of
            // the two objects has a Rigidbody.
            CheckTriggers();
            DestroyQueued();
        }

        public static void Run(float seconds, Action afterEachFrame = null)
        {
            for (int i = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i > 0; i--)
            {
                Frame();
                afterEachFrame?.Invoke();
            }
        }

        public static void Reset()
        {
            m_destroyQueue.AddRange(m_objects.FindAll(go => go.transform.m_parent is null));
            DestroyQueued();
            m_objects.Clear();
            m_coroutines.Clear();
            m_touching.Clear();
            m_frame = 0;
            Time.time = 0;
            Input.Clear();
        }

        // Awake once, for a behaviour of an active object in the scene.
        internal static bool Awake(Component c)
        {
            if (!(c is MonoBehaviour) || c.m_awakened || !c.gameObject.InScene)
            {
                return false;
            }
            c.m_awakened = true;
            Call(c, "Awake", null, false);
            return true;
        }

        // Once frames run, a component added or instantiated wakes inside the call, as in Unity;
        // before the first frame the scene is being built and wakes as a loaded scene, all at once.
        internal static void AwakeAdded(IEnumerable<Component> added)
        {
            if (m_frame > 0)
            {
                foreach (Component c in added)
                {
                    Awake(c);
                }
            }
        }

        public static void MarkPrefab(GameObject go)
        {
            go.m_prefab = true;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var found = new List<MonoBehaviour>();
            foreach (GameObject go in m_objects.FindAll(go => go.InScene))
            {
                found.AddRange(go.GetComponents<MonoBehaviour>());
            }
            return found;
        }

        internal static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Component>();
            foreach (GameObject go in m_objects.FindAll(go => go.InScene))
            {
                found.AddRange(go.m_components.FindAll(c => type.IsInstanceOfType(c) && !c.m_destroyed));
            }
            var result = (Object[])Array.CreateInstance(type, found.Count);
            found.ToArray().CopyTo(result, 0);
            return result;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            m_coroutines.Add(coroutine);
            coroutine.MoveNext();
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            m_coroutines.FindAll(c => ReferenceEquals(c.m_owner, owner)).ForEach(c => c.m_finished = true);
        }

        internal static void StopInactiveCoroutines()
        {
            m_coroutines.FindAll(c => !c.m_owner.gameObject.activeInHierarchy).ForEach(c => c.m_finished = true);
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null) && !m_destroyQueue.Contains(obj))
            {
                m_destroyQueue.Add(obj);
            }
        }

        // Deferred to the frame's end: OnDestroy (to awakened behaviours, children too), then the object is gone.
        private static void DestroyQueued()
        {
            while (m_destroyQueue.Count > 0)
            {
                Object obj = m_destroyQueue[0];
                m_destroyQueue.RemoveAt(0);
                var go = obj as GameObject;
                var component = obj as Component;
                if (obj.m_destroyed || component is Transform)
                {
                    continue;
                }
                if (!(go is null))
                {
                    DestroyTree(go);
                    if (!(go.transform.m_parent is null))
                    {
                        go.transform.m_parent.m_children.Remove(go.transform);
                    }
                }
                else if (!(component is null))
                {
                    SendOnDestroy(component);
                    MarkDestroyed(component);
                    component.gameObject.m_components.Remove(component);
                }
                obj.m_destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            Array.ForEach(go.m_components.ToArray(), SendOnDestroy);
            Array.ForEach(go.transform.m_children.ToArray(), child => DestroyTree(child.gameObject));
            go.m_components.ForEach(MarkDestroyed);
            go.m_destroyed = true;
            m_objects.Remove(go);
        }

        private static void SendOnDestroy(Component c)
        {
            if (c is MonoBehaviour && c.m_awakened && !c.m_destroyed)
            {
                Call(c, "OnDestroy", null, false);
            }
        }

        private static void MarkDestroyed(Component c)
        {
            c.m_destroyed = true;
            m_coroutines.FindAll(co => ReferenceEquals(co.m_owner, c)).ForEach(co => co.m_finished = true);
        }

        // Two enabled colliders, one a trigger, that start to overlap: both get OnTriggerEnter(other).
        private static void CheckTriggers()
        {
            var colliders = new List<Collider>();
            foreach (GameObject go in m_objects.FindAll(go => go.InScene))
            {
                colliders.AddRange(Array.FindAll(go.GetComponents<Collider>(), c => c.enabled));
            }
            var touching = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b))
                    {
                        touching.Add((a, b));
                        if (!m_touching.Contains((a, b)))
                        {
                            entered.Add((a, b));
                        }
                    }
                }
            }
            m_touching = touching;
            foreach ((Collider a, Collider b) in entered)
            {
                SendMessage(a.gameObject, "OnTriggerEnter", b, true, SendMessageOptions.DontRequireReceiver);
                SendMessage(b.gameObject, "OnTriggerEnter", a, true, SendMessageOptions.DontRequireReceiver);
            }
        }

        internal static void SendMessage(GameObject go, string name, object value, bool withValue, SendMessageOptions options)
        {
            bool received = false;
            if (!go.m_destroyed && go.activeInHierarchy)
            {
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                {
                    received |= Call(b, name, value, withValue);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        // Calls the method of that name (any access, declared on the type or a base, 0 or 1 parameter).
        private static bool Call(Component target, string name, object value, bool withValue)
        {
            MethodInfo method = FindMethod(target.GetType(), name, withValue);
            if (method == null)
            {
                return false;
            }
            object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            return true;
        }

        private static MethodInfo FindMethod(Type type, string name, bool withValue)
        {
            MethodInfo found, other = null;
            if (m_methods.TryGetValue((type, name, withValue), out found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && count <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = found ?? ((count == 1) == withValue ? m : null);
                        other = other ?? (count == 0 ? m : null);
                    }
                }
            }
            return m_methods[(type, name, withValue)] = found ?? other;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_owner;
        internal bool m_finished;
        private readonly IEnumerator m_routine;
        private float m_resumeAt;
        private int m_frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }

        // Resumes once a frame (never in the frame it last ran) when its yield is over.
        internal void Step()
        {
            if (m_finished || m_frame == Engine.m_frame)
            {
                return;
            }
            if (m_owner.m_destroyed || !m_owner.gameObject.InScene)
            {
                m_finished = true;
                return;
            }
            var nested = m_routine.Current as Coroutine;
            if (!(nested is null))
            {
                nested.Step();
            }
            if (Time.time >= m_resumeAt && (nested is null || nested.m_finished))
            {
                MoveNext();
            }
        }

        internal void MoveNext()
        {
            m_frame = Engine.m_frame;
            m_finished |= !m_routine.MoveNext();
            var wait = m_routine.Current as WaitForSeconds;
            m_resumeAt = wait == null || m_finished ? 0 : Time.time + wait.m_seconds - 0.0001f;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Here deltaTime is always 0.02 and realtimeSinceStartup is game time. In Unity, deltaTime
        /// varies per frame and realtimeSinceStartup follows the real clock.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float realtimeSinceStartup { get { return time; } }
    }

    // The host sets mousePosition and mouseHeld; button 0's state is taken at each frame's start.
    public static class Input
    {
        private static bool m_held;
        private static bool m_down;
        private static bool m_up;

        public static Vector3 mousePosition { get; set; }
        public static bool mouseHeld { get; set; }

        /// <summary>
        /// Only button 0 is tracked. Buttons 1 and 2 always read false, unlike Unity, which also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && m_held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && m_down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && m_up; }

        internal static void NextFrame()
        {
            m_down = mouseHeld && !m_held;
            m_up = !mouseHeld && m_held;
            m_held = mouseHeld;
        }

        internal static void Clear()
        {
            mousePosition = Vector3.zero;
            mouseHeld = m_held = m_down = m_up = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed and can be set here. Unity's width and height are read-only and
        /// report the actual window.
        /// </summary>
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int loadedLevel { get; set; }
        /// <summary>
        /// This can be set and is reachable by default. Unity's value is read-only and reports the
        /// device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
    }
}
