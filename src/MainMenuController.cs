/*
 * Sends a MainMenu show request to the server when the main menu appears. If no response has
 * arrived yet, it repeats the request when the network becomes available on scene 0.
 */
using System;
using UnityEngine;
using ND.ClientServer;
using ND.Network;
using Object = UnityEngine.Object;

[RequireComponent(typeof(AutoSubscriber))]
[RequireComponent(typeof(AutoResponseSubscriber))]
public class MainMenuController : MonoBehaviour
{
    private bool m_requestIsProcessed;

    [ResponseHandler("MainMenu", "show")]
    private void HandleResponse()
    {
        // Once a response comes back, network changes no longer resend the request.
        m_requestIsProcessed = true;
    }

    [GEvents.EventHandler]
    private void HandleMenuShowed(AppLaunchState.MainMenuShowed ev)
    {
        Singleton<ServerInteraction>.Instance.DoRequest("MainMenu", "show");
    }

    [GEvents.EventHandler]
    private void NetworkAvailabilityChanged(NetworkAvailabilityChanged ev)
    {
        if (ev.NetworkAvailable && Application.loadedLevel == 0 && !m_requestIsProcessed)
        {
            Singleton<ServerInteraction>.Instance.DoRequest("MainMenu", "show");
        }
    }
}
