// Replacement of the NGUI plug-in: panel and scroll bar values, UI root height, drag messages from the UI camera.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIScrollBar : MonoBehaviour
{
    public float alpha = 1f;
    public float value;
    public float barSize = 1f;
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 768;
}

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    private GameObject m_pressed;
    private bool m_dragging;
    private Vector3 m_lastMouse;

    public static UICamera FindCameraForLayer(int layer)
    {
        foreach (UICamera uiCamera in FindObjectsOfType(typeof(UICamera)))
        {
            if (uiCamera.enabled && (uiCamera.GetComponent<Camera>().cullingMask & (1 << layer)) != 0)
            {
                return uiCamera;
            }
        }
        return null;
    }

    private void Update()
    {
        Vector3 mouse = Input.mousePosition;
        // Here the first collider hit takes the press and only drag messages follow. NGUI's
        // UICamera filters hits by its event mask and also sends press and click messages.
        if (Input.GetMouseButtonDown(0))
        {
            m_pressed = null;
            m_dragging = false;
            RaycastHit hit;
            if (Physics.Raycast(GetComponent<Camera>().ScreenPointToRay(mouse), out hit))
            {
                m_pressed = hit.collider.gameObject;
            }
        }
        else if (Input.GetMouseButton(0))
        {
            if (m_pressed != null && mouse != m_lastMouse)
            {
                if (!m_dragging)
                {
                    m_dragging = true;
                    m_pressed.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
                }
                m_pressed.SendMessage("OnDrag", (Vector2)(mouse - m_lastMouse), SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (m_pressed != null && m_dragging)
            {
                m_pressed.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
            }
            m_pressed = null;
            m_dragging = false;
        }
        m_lastMouse = mouse;
    }
}

public static class NGUITools
{
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
