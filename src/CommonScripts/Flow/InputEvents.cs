/*
 * Turns left mouse button input into bus events each frame: TouchBegan on press, TouchUpdated
 * while held and TouchEnded on release, all in screen coordinates. On press it also raycasts from
 * the main camera and sends a Touched message to the collider hit, which CTouchable and
 * CCollectedItem receive.
 */
using GEvents;
using InputEvents;
using UnityEngine;

namespace InputEvents
{
    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class TouchBegan : ActionEvent<TouchBegan>
    {
        public Vector2 Position;
    }

    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class TouchUpdated : ActionEvent<TouchUpdated>
    {
        public Vector2 Position;
        public bool IsMoved;
    }

    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class TouchEnded : ActionEvent<TouchEnded>
    {
        public Vector2 Position;
    }
}

public class TouchInput : MonoBehaviour
{
    private Vector2 m_lastPosition;

    private void Update()
    {
        Vector2 position = Input.mousePosition;

        if (Input.GetMouseButtonDown(0))
        {
            TouchBegan.Call(new TouchBegan { Position = position });

            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                hit.collider.gameObject.SendMessage("Touched", SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (Input.GetMouseButton(0))
        {
            // Not raised on the press frame; IsMoved compares against the previous frame's
            // position.
            TouchUpdated.Call(new TouchUpdated { Position = position, IsMoved = position != m_lastPosition });
        }

        // Checked separately, so a press and a release in one frame raise both TouchBegan and
        // TouchEnded.
        if (Input.GetMouseButtonUp(0))
        {
            TouchEnded.Call(new TouchEnded { Position = position });
        }

        // Updated even while the button is up, so the first TouchUpdated compares against the
        // press frame's position.
        m_lastPosition = position;
    }
}
