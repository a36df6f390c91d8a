/*
 * Flip-book animation over the States sprites. Every Frequncy seconds the next sprite fades in
 * over 0.1 s while the previous one fades out. After the last sprite, one tick fades it out with
 * nothing new shown, counts a cycle and restarts, and the loop stops after Cicles cycles. With 3
 * states the ticks show 0, 1, 2, then an empty tick, then 0 again.
 */
using UnityEngine;

public class ToyAnimate : MonoBehaviour
{
    public exSprite[] States;
    public float Frequncy;
    public int Cicles;

    private int m_currentStates = 0;
    private int m_currentCycle = 0;

    private void Animate()
    {
        Utils.DoWithDelay(this, Frequncy, () =>
            {
                if (m_currentStates == States.Length)
                {
                    var state = States[States.Length - 1];
                    StartCoroutine(MotionHelper.ChangeLinear(1.0f,
                        0.0f,
                        0.1f,
                        null,
                        (a) =>
                            {
                                state.color = Utils.SetAlpha(state.color, a);
                            }
                    ));
                    m_currentStates = 0;
                    m_currentCycle++;

                    if (m_currentCycle == Cicles)
                    {
                        // Returning here skips the rescheduling call below, which ends the loop.
                        return;
                    }
                }
                else
                {
                    if (m_currentStates > 0)
                    {
                        var prevState = States[m_currentStates - 1];
                        StartCoroutine(MotionHelper.ChangeLinear(1.0f,
                            0.0f,
                            0.1f,
                            null,
                            a =>
                            {
                                prevState.color = Utils.SetAlpha(prevState.color, a);
                            }
                        ));
                    }

                    // The index advances after being read, so m_currentStates counts the sprites
                    // already shown in this cycle.
                    var newState = States[m_currentStates++];
                    StartCoroutine(MotionHelper.ChangeLinear(0.0f,
                        1.0f,
                        0.1f,
                        null,
                        a =>
                        {
                            newState.color = Utils.SetAlpha(newState.color, a);
                        }
                    ));
                }

                // Each step schedules the next by calling Animate again from its own delayed
                // callback.
                Animate();
            });
    }
}
