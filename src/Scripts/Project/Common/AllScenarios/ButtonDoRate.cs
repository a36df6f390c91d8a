/*
 * Makes the rate button active only once game settings are ready, rechecks on the ready event, and
 * forces a settings refresh when the network becomes available.
 */
using UnityEngine;

public class ButtonDoRate : ActiveInactiveButton {

    protected override bool IsActive
    {
        get { return Singleton<GameInfo>.Instance.GameSettingsIsReady; }
    }

    [GEvents.EventHandler]
    void HandleGameSettingsReady(GameInfo.GameSettingsReady ev)
    {
        CheckEnabled();
    }

    protected override void NetworkMakesAvailable()
    {
        if (!Singleton<GameInfo>.Instance.GameSettingsIsReady)
            Singleton<GameInfo>.Instance.ForceRefreshSettings();
    }
}
