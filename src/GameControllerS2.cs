/*
 * Activates scene toys one at a time, in array order, by sending each an Activate message. The
 * first toy is activated when the opening teller is done, and m_toysCounter marks the next toy to
 * activate.
 */
using System;
using UnityEngine;

[ComponentDescription(Name = "Game Controller", WorkingScene = "scene-02")]
[RequireComponent(typeof(AutoSubscriber))]
public class GameControllerS2 : ComponentBase
{
    public GameObject[] Toys;

    private int m_toysCounter = 0;

    [GEvents.EventHandler]
    private void OnMashaHided(Page.StartTellerIsDone ev)
    {
        Toys[m_toysCounter++].SendMessage("Activate");
    }

    private void NextToy()
    {
        if (m_toysCounter < Toys.Length)
        {
            Toys[m_toysCounter++].SendMessage("Activate");
        }
    }
}
