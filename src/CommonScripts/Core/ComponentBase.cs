/*
 * Connects scene components to the GEvents bus and defines the action plumbing. ComponentBase
 * requires an AutoSubscriber, which registers every component on its object with EventBus so their
 * [EventHandler] methods receive events, and unregisters them on destroy. EventPoint holds
 * ActionBase components and runs each one's DoAction with the raising object as sender.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AutoSubscriber : MonoBehaviour
{
    /// <summary>
    /// Remembers what was registered, so the per-frame rescan registers each component once and
    /// OnDestroy removes exactly those.
    /// </summary>
    private readonly List<Component> m_subscribed = new List<Component>();

    private void Awake()
    {
        SubscribeComponents();
    }

    // Components added to the object after its Awake are signed up on the next frame.
    private void Update()
    {
        SubscribeComponents();
    }

    private void SubscribeComponents()
    {
        foreach (var component in GetComponents<Component>())
        {
            if (!m_subscribed.Contains(component))
            {
                m_subscribed.Add(component);
                GEvents.EventBus.Subscribe(component);
            }
        }
    }

    private void OnDestroy()
    {
        foreach (var component in m_subscribed)
        {
            GEvents.EventBus.Unsubscribe(component);
        }

        m_subscribed.Clear();
    }
}

[RequireComponent(typeof(AutoSubscriber))]
public class ComponentBase : MonoBehaviour
{
}

[AttributeUsage(AttributeTargets.Class)]
public class ComponentDescriptionAttribute : Attribute
{
    public string Name;
    public string WorkingScene;
}

public abstract class ActionBase : ComponentBase
{
    public GameObject TargetObject;

    public void DoAction(GameObject sender)
    {
        DoActionImpl(sender);
    }

    protected abstract void DoActionImpl(GameObject sender);

    protected GameObject GetTarget(GameObject sender)
    {
        // Falls back to the sender, so an unset TargetObject makes the action act on the object
        // that raised the event point.
        return TargetObject != null ? TargetObject : sender;
    }
}

[Serializable]
public class EventPoint
{
    public List<ActionBase> AttachedActions = new List<ActionBase>();

    public void Raise(GameObject sender)
    {
        // Iterates a copy so actions that edit AttachedActions during the raise don't break
        // enumeration; the null check skips empty or destroyed entries.
        foreach (var action in AttachedActions.ToArray())
        {
            if (action != null)
            {
                action.DoAction(sender);
            }
        }
    }
}
