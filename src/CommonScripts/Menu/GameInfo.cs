/*
 * Runs the menu start-up steps. On Start, AppLaunchState announces that the main menu is shown.
 * GameInfo asks the server for its game settings, and its response handler then sets
 * GameSettingsIsReady, logs, and raises GameSettingsReady. The flag is never cleared, so
 * ForceRefreshSettings sends the request again while the old settings still count as ready.
 * ActiveInactiveButton links its collider to IsActive and passes network-available events to a
 * hook that subclasses can override.
 */
using GEvents;
using ND.ClientServer;
using ND.Network;
using UnityEngine;

public class AppLaunchState : MonoBehaviour
{
    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class MainMenuShowed : ActionEvent<MainMenuShowed>
    {
    }

    private void Start()
    {
        MainMenuShowed.Call();
    }
}

[RequireComponent(typeof(AutoResponseSubscriber))]
public class GameInfo : MonoBehaviour
{
    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class GameSettingsReady : ActionEvent<GameSettingsReady>
    {
    }

    public bool GameSettingsIsReady { get; private set; }

    private void Start()
    {
        ForceRefreshSettings();
    }

    public void ForceRefreshSettings()
    {
        Singleton<ServerInteraction>.Instance.DoRequest("GameInfo", "settings");
    }

    [ResponseHandler("GameInfo", "settings")]
    private void HandleSettings()
    {
        GameSettingsIsReady = true;
        Debug.Log("game settings: ready");
        GameSettingsReady.Call();
    }
}

[RequireComponent(typeof(AutoSubscriber))]
public abstract class ActiveInactiveButton : MonoBehaviour
{
    protected abstract bool IsActive { get; }

    protected void Start()
    {
        CheckEnabled();
    }

    protected void CheckEnabled()
    {
        collider.enabled = IsActive;
    }

    [GEvents.EventHandler]
    private void HandleNetworkAvailabilityChanged(NetworkAvailabilityChanged ev)
    {
        // A loss of network is ignored here. Only a change to available reaches
        // NetworkMakesAvailable.
        if (ev.NetworkAvailable)
        {
            NetworkMakesAvailable();
        }
    }

    protected virtual void NetworkMakesAvailable()
    {
    }
}
