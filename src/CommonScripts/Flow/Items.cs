/*
 * Makes scene objects touchable and draggable into collectors. A Touched message from TouchInput
 * either raises CTouchable's event point or starts a CCollectedItem drag. The drag then follows
 * TouchUpdated bus events and ends on TouchEnded, where a raycast decides whether the item landed
 * on a CItemsCollector that lists it. ItemsClass maps item names to the numeric uids that ItemUid
 * is compared against.
 */
using System;
using System.Collections.Generic;
using GEvents;
using InputEvents;
using UnityEngine;

public class CTouchable : ComponentBase
{
    public EventPoint OnTouch = new EventPoint();

    private void Awake()
    {
        // Touched arrives only through a raycast hit, so the object needs a collider.
        Utils.SetupDefaultCollider(gameObject);
    }

    private void Touched()
    {
        OnTouch.Raise(gameObject);
    }
}

public class CCollectedItem : ComponentBase
{
    public bool AllowDrag;
    public bool ReturnToStartPosition;
    public bool IsBadItem;
    public bool PlaceNearCameraOnCollected = true;
    public bool AllowUnCollect;
    public int ItemUid;

    public EventPoint OnCollected = new EventPoint();
    public EventPoint OnReturnStart = new EventPoint();

    private Vector3 m_startPosition;
    private Vector3 m_offset;
    private bool m_dragging;
    private bool m_collected;

    private void Start()
    {
        m_startPosition = transform.position;
    }

    private void Touched()
    {
        // A collected item can be dragged again only when AllowUnCollect is set.
        if (!AllowDrag || (m_collected && !AllowUnCollect))
        {
            return;
        }

        m_dragging = true;
        // Stores the grab offset so the item keeps its place relative to the pointer instead of
        // jumping its origin under it.
        m_offset = transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    [EventHandler]
    private void OnTouchUpdated(TouchUpdated ev)
    {
        if (!m_dragging)
        {
            return;
        }

        var point = Camera.main.ScreenToWorldPoint(ev.Position);
        // Only x and y follow the pointer; z is kept so depth ordering doesn't change.
        transform.position = new Vector3(point.x + m_offset.x, point.y + m_offset.y, transform.position.z);
    }

    [EventHandler]
    private void OnTouchEnded(TouchEnded ev)
    {
        if (!m_dragging)
        {
            return;
        }

        m_dragging = false;

        // Bad items are never collected, even on a matching collector, and take the return path.
        if (IsDroppedOnCollector(ev.Position) && !IsBadItem)
        {
            m_collected = true;
            if (PlaceNearCameraOnCollected)
            {
                var position = transform.position;
                // Places the item one unit from the camera along z.
                position.z = Camera.main.transform.position.z + 1;
                transform.position = position;
            }

            OnCollected.Raise(gameObject);
        }
        else
        {
            if (ReturnToStartPosition)
            {
                transform.position = m_startPosition;
            }

            OnReturnStart.Raise(gameObject);
        }
    }

    private bool IsDroppedOnCollector(Vector2 screenPosition)
    {
        foreach (var hit in Physics.RaycastAll(Camera.main.ScreenPointToRay(screenPosition)))
        {
            // The dragged item is under the pointer too, so its own hit is skipped.
            if (hit.collider.gameObject == gameObject)
            {
                continue;
            }

            var collector = hit.collider.GetComponent<CItemsCollector>();
            // Matches when any name the collector lists maps to this item's ItemUid.
            if (collector != null && Array.Exists(collector.Items, name => ItemsClass.GetItemUid(name) == ItemUid))
            {
                return true;
            }
        }

        return false;
    }

    public void UndoCollect()
    {
        m_collected = false;
    }

    private void OnRelocated()
    {
        m_startPosition = transform.position;
    }
}

public class CItemsCollector : MonoBehaviour
{
    public string[] Items;
}

public static class ItemsClass
{
    private static readonly Dictionary<string, int> m_uids = new Dictionary<string, int>();

    public static int GetItemUid(string name)
    {
        int uid;
        if (!m_uids.TryGetValue(name, out uid))
        {
            // Uids follow the order of first lookup, starting at 1: the first distinct name gets 1
            // and the next gets 2, so an ItemUid of 0 never matches.
            uid = m_uids.Count + 1;
            m_uids.Add(name, uid);
        }

        return uid;
    }
}
