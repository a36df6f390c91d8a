/*
 * Provides lazy per-type singletons and small helper MonoBehaviours. Instance finds an existing T
 * in the scene or creates a GameObject named after T to host one. iTweenGlobal moves an object
 * linearly with iTween and calls back after the same time.
 */
using System;
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            // Unity's null check also catches a destroyed instance, so the next access searches or
            // creates again.
            if (m_instance == null)
            {
                m_instance = (T)FindObjectOfType(typeof(T));
                if (m_instance == null)
                {
                    m_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }

            return m_instance;
        }
    }

    public static bool Exists
    {
        // Unlike Instance, this never creates an object.
        get { return m_instance != null || FindObjectOfType(typeof(T)) != null; }
    }
}

public class CoroutineHost : MonoBehaviour
{
}

public class TweenData
{
    public float Time;
}

public class iTweenGlobal : MonoBehaviour
{
    public void MoveTo(GameObject go, Vector3 position, TweenData data, Action onComplete)
    {
        iTween.MoveTo(go, Utils.Hash("position", position, "time", data.Time, "easetype", iTween.EaseType.linear));
        // The callback runs from a separate timer of the same length, not from iTween's own
        // completion.
        Utils.DoWithDelay(this, data.Time, onComplete);
    }
}

public class iTweenHelper : MonoBehaviour
{
}
