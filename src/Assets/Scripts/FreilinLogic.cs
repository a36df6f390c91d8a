/*
 * Lets the player aim and launch a bird from one side. While this side holds control, touches set
 * a vertex clamped to four boards, and a dotted parabola is drawn from the start point through
 * that vertex. Releasing turns the dots into a flight path, which is sent with BirdFly after a
 * short delay. PrepareForBirdFly decides which side holds control, and BirdFlyEnd results either
 * hand the bird back here or pass control to this side. m_flyingMode blocks new aiming from launch
 * until the next PrepareForBirdFly.
 */
using System;
using GEvents;
using InputEvents;
using UnityEngine;

[ComponentDescription(WorkingScene = "scene-05", Name = "Freilin Logic")]
public class FreilinLogic : ComponentBase
{
    [EventDescription(HandlerRequirement = HandlerRequirementType.Required)]
    public class PlaceBird : ActionEvent<PlaceBird>
    {
        public int Side;
        public Transform AttachPoint;
    }

    [EventDescription(HandlerRequirement = HandlerRequirementType.Required)]
    public class PrepareForBirdFly : ActionEvent<PrepareForBirdFly>
    {
        public int Side;
    }
    
    [EventDescription(HandlerRequirement = HandlerRequirementType.Required)]
    public class BirdFly : ActionEvent<BirdFly>
    {
        public Vector3[] PathFlying;
    }    
    

    public int FreilinSide;
    public Transform BirdPoint;

    public GameObject DotObj;
    public Transform ParabollaStartPoint;
    public Transform UpperBoard;
    public Transform BottomBoard;
    public Transform LeftBoard;
    public Transform RightBoard;

    public int DotCount;

    public EventPoint OnFly = new EventPoint();
    public EventPoint OnShowFlyPath = new EventPoint();
    
    private bool m_flyingMode;
    private bool m_controlActive;
    private bool m_showHelp;
    
    /// <summary>
    /// Dots are kept between touch updates, indexed by position along the arc, so redraws move them
    /// instead of creating new ones.
    /// </summary>
    private System.Collections.Generic.List<GameObject> m_dotList =
        new System.Collections.Generic.List<GameObject>();

    private System.Collections.Generic.List<Vector3> m_pathFlying =
        new System.Collections.Generic.List<Vector3>();

    /// <summary>
    /// Holds the parabola vertex in world space, already clamped to the board rectangle; it is a
    /// Vector2, so z is dropped.
    /// </summary>
    private Vector2 m_topVertex = Vector3.zero;
    private Vector3 m_storePosition = Vector3.zero;

    [GEvents.EventHandler]
    private void OnFirstFreilin(PrincessLogic.FirstFreilin ev)
    {
        // Only the side picked by the princess gets the bird first and shows the one-off help
        // preview.
        if (ev.Side == FreilinSide)
        {
            m_showHelp = true;
            
            var evPlaceBird = new PlaceBird
            {
                Side = FreilinSide,
                AttachPoint = BirdPoint
            };
            ActionEvent<PlaceBird>.Call(evPlaceBird);
        }
    }
    

    [GEvents.EventHandler]
    private void OnTouchBegan(TouchBegan ev)
    {
        if (m_flyingMode || m_controlActive == false)
        {
            return;
        }
        
        DrawParabollaWithCalculateTopVertex(ev.Position);

        OnShowFlyPath.Raise(gameObject);
    }

    [GEvents.EventHandler]
    private void OnTouchUpdate(TouchUpdated ev)
    {
        if (ev.IsMoved == false || m_flyingMode || m_controlActive == false)
        {
            return;
        }

        DrawParabollaWithCalculateTopVertex(ev.Position);
    }

    private void DrawParabollaWithCalculateTopVertex(Vector3 position)
    {
        var worldPosition = Camera.main.ScreenToWorldPoint(position);

        // Each axis is clamped separately into the box between the LeftBoard/RightBoard x and the
        // BottomBoard/UpperBoard y; a touch below BottomBoard keeps its x but takes BottomBoard's
        // y.
        m_topVertex = worldPosition;
        
        if (worldPosition.y < BottomBoard.position.y)
        {
            m_topVertex.y = BottomBoard.position.y;
        }
        else if (worldPosition.y > UpperBoard.position.y)
        {
            m_topVertex.y = UpperBoard.position.y;
        }

        if (worldPosition.x < LeftBoard.position.x)
        {
            m_topVertex.x = LeftBoard.position.x;
        }
        else if (worldPosition.x > RightBoard.position.x)
        {
            m_topVertex.x = RightBoard.position.x;
        }

        DrawParabolla();
    }

    [GEvents.EventHandler]
    private void OnTouchEnd(TouchEnded ev)
    {
        if (m_flyingMode || m_controlActive == false || m_dotList.Count == 0)
        {
            return;
        }

        // The first release after FirstFreilin only removes the preview; the bird launches on a
        // later drag.
        if (m_showHelp)
        {
            m_showHelp = false;

            foreach (var dot in m_dotList)
            {
                Destroy(dot);
            }
            
            m_dotList.Clear();

            return;
        }
        
        m_pathFlying.Clear();

        foreach (var dot in m_dotList)
        {
            var pointPosition = dot.transform.position;
            // Each dot becomes a path point in dot index order, with z forced to this object's
            // depth.
            pointPosition.z = transform.position.z;
            m_pathFlying.Add(pointPosition);
            
            Destroy(dot);
        }
         
        m_dotList.Clear();
        
        // Flying mode is set before the delayed BirdFly, so touches during the 0.4 s wait can
        // neither redraw nor relaunch.
        m_flyingMode = true;
        OnFly.Raise(gameObject);

        Utils.DoWithDelay(this, 400.0f / 1000.0f, () =>
        {
            var evBirdFly = new BirdFly
                            {
                                PathFlying = m_pathFlying.ToArray()
                            };
            ActionEvent<BirdFly>.Call(evBirdFly);            
        });
    }

    [GEvents.EventHandler]
    private void OnBirdFlyEnd(BirdLogic.BirdFlyEnd ev)
    {
        if (m_controlActive == false)
        {
            // With control inactive, a BirdFlyEnd with State true places the bird here and, one
            // second later, gives this side control through PrepareForBirdFly.
            if (ev.State)
            {
                var evPlaceBird = new PlaceBird
                {
                    Side = FreilinSide,
                    AttachPoint = BirdPoint
                };
                ActionEvent<PlaceBird>.Call(evPlaceBird);
                
                Utils.DoWithDelay(this, 1.0f, () =>
                {
                    var evPrepareForBirdFly = new PrepareForBirdFly
                    {
                        Side = FreilinSide
                    };
                    ActionEvent<PrepareForBirdFly>.Call(evPrepareForBirdFly);
                });
            }
        }
        else
        {
            // With control active, a BirdFlyEnd with State false returns the bird here; one second
            // later flying mode is cleared and control is granted to this side again.
            if (ev.State == false)
            {
                var evPlaceBird = new PlaceBird
                {
                    Side = FreilinSide,
                    AttachPoint = BirdPoint
                };
                ActionEvent<PlaceBird>.Call(evPlaceBird);
                Utils.DoWithDelay(this, 1.0f, () =>
                {
                    m_flyingMode = false;
                    var evPrepareForBirdFly = new PrepareForBirdFly
                    {
                        Side = FreilinSide
                    };
                    ActionEvent<PrepareForBirdFly>.Call(evPrepareForBirdFly);
                });
            }
        }
    }

    [GEvents.EventHandler]
    private void OnPrepareForBirdFly(PrepareForBirdFly ev)
    {
        // Every FreilinLogic receives this event. Only the matching side gets control and turns
        // its collider off; the others enable their colliders and lose control.
        if (FreilinSide == ev.Side)
        {
            m_flyingMode = false;
            collider.enabled = false;
            m_controlActive = true;
        }
        else
        {
            collider.enabled = true;
            m_controlActive = false;
        }
    }

    [GEvents.EventHandler]
    private void OnStopGame(ActionStopGame.StopGame ev)
    {              
        StopAllCoroutines();
        m_controlActive = false;
    }

    private void DrawParabolla()
    {
        // Dots are spaced so that DotCount/2 steps reach from the vertex to the start point's x.
        // For example, DotCount 10, start x -2 and vertex x 0 give a step of 0.4 and eleven dots
        // from x -2 to 2. Because of integer division, an odd DotCount gives DotCount dots that
        // stop short of the start point.
        var stepDistance = 2.0f * Mathf.Abs(ParabollaStartPoint.position.x - m_topVertex.x) / DotCount;		
        float leftBreakX = m_topVertex.x;           

        var coefficients = GetKoefParabolla();

        // Side 1 walks from the highest x downward, so dot index 0 (the first path point) is the
        // right end of the arc; other sides start at the left end.
        if (FreilinSide == 1)
        {
            for (var i = DotCount / 2; i >= -DotCount / 2; --i)
            {
                var newX = leftBreakX + i * stepDistance;
                var newY = coefficients.x * Mathf.Pow(newX, 2) + coefficients.y * newX + coefficients.z;

                CreateDot(new Vector3(newX, newY, transform.position.z), DotCount / 2 - i);
            }
        }
        else
        {        
            for (var i = -DotCount / 2; i <= DotCount / 2; ++i)
            {
                var newX = leftBreakX + i * stepDistance;
                var newY = coefficients.x * Mathf.Pow(newX, 2) + coefficients.y * newX + coefficients.z;

                CreateDot(new Vector3(newX, newY, transform.position.z), i + DotCount / 2);
            }
        }
    }

    /// <summary>
    /// Returns (a, b, c) for y = a*x^2 + b*x + c, a parabola with its vertex at m_topVertex that
    /// passes through ParabollaStartPoint; the two must differ in x.
    /// </summary>
    private Vector3 GetKoefParabolla()
    {
        Vector2 a = m_topVertex;
		Vector2 b = ParabollaStartPoint.position;
		
        // Traced: vertex (0, 4) and start (-2, 0) give ka = -4/4 = -1, kb = 0 and kc = 0 + 4 + 0 =
        // 4, so y = -x^2 + 4, which is 0 at x = -2.
        var ka = (b.y - a.y) / Mathf.Pow(a.x - b.x, 2);
        var kb = -2 * ka * a.x;
		var kc = b.y - ka * Mathf.Pow(b.x, 2) + 2 * ka * a.x * b.x;
        
		return new Vector3(ka, kb, kc);
    }

    private void CreateDot(Vector3 position, int number)
    {
        // An index beyond the list creates a new dot, otherwise the existing dot is moved, so
        // numbers must arrive in order from 0, as DrawParabolla supplies them.
        if (number >= m_dotList.Count)
        {
            var dot = (GameObject)Instantiate(DotObj, position, Quaternion.identity);
            var color = dot.GetComponent<exSprite>().color;
            // Alpha falls with the index and is set only when the dot is created: with DotCount
            // 10, number 0 gives 1.3, number 5 gives 0.65 and number 10 gives 0.
            color.a = Mathf.Abs(((float)number - DotCount) / DotCount) * 1.3f; 
            dot.GetComponent<exSprite>().color = color;
            
            m_dotList.Add(dot);            
        }
        else
        {
            m_dotList[number].transform.position = position;
        }
    }
}
