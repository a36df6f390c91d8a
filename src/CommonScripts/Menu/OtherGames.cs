/*
 * Serves a menu of other games from a list of entries set in the inspector. The data provider is
 * ready as soon as it starts. It then raises FinishInitializeData and GamesCanBeProcessed. Each
 * Process call raises GamesDataLoaded, followed by one GameIconLoaded for each entry that has an
 * icon. The icon behaviour takes an entry's title and uid. A window manager refuses to open a
 * window while another one is open as exclusive. A fade helper animates one alpha value linearly
 * and reports each step.
 */
using System;
using System.Collections.Generic;
using GEvents;
using UnityEngine;

public class OtherGamesDataProvider2 : MonoBehaviour
{
    [Serializable]
    public class GameEntry
    {
        public string Uid;
        public string Title;
        public Texture Icon;
    }

    public List<GameEntry> Games = new List<GameEntry>();

    public bool IsReady { get; private set; }

    private void Start()
    {
        IsReady = true;
        // GameEntries is the Games list itself, not a copy, so a handler that changes it also
        // changes Games.
        OtherGamesEvents2.FinishInitializeData.Call(new OtherGamesEvents2.FinishInitializeData { GameEntries = Games });
        OtherGamesEvents2.GamesCanBeProcessed.Call();
    }

    public void Process()
    {
        OtherGamesEvents2.GamesDataLoaded.Call(new OtherGamesEvents2.GamesDataLoaded { GameEntries = Games });
        foreach (var game in Games)
        {
            // Entries without an Icon raise no GameIconLoaded event.
            if (game.Icon != null)
            {
                OtherGamesEvents2.GameIconLoaded.Call(new OtherGamesEvents2.GameIconLoaded { Uid = game.Uid, TextureIcon = game.Icon });
            }
        }
    }
}

public static class OtherGamesEvents2
{
    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class FinishInitializeData : ActionEvent<FinishInitializeData>
    {
        public List<OtherGamesDataProvider2.GameEntry> GameEntries;
    }

    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class GamesCanBeProcessed : ActionEvent<GamesCanBeProcessed>
    {
    }

    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class GamesDataLoaded : ActionEvent<GamesDataLoaded>
    {
        public List<OtherGamesDataProvider2.GameEntry> GameEntries;
    }

    [EventDescription(HandlerRequirement = HandlerRequirementType.NotRequired)]
    public class GameIconLoaded : ActionEvent<GameIconLoaded>
    {
        public string Uid;
        public Texture TextureIcon;
    }
}

public class OtherGameIcon2 : MonoBehaviour
{
    public string Title { get; private set; }

    public string Uid { get; private set; }

    public void SetGameData(OtherGamesDataProvider2.GameEntry entry, Texture defaultIcon)
    {
        Title = entry.Title;
        Uid = entry.Uid;
        // The entry's own Icon is not used here. The default texture stays until SetIconTexture is
        // called again.
        SetIconTexture(defaultIcon);
    }

    public void SetIconTexture(Texture texture)
    {
        // Unity's renderer.material gives this renderer its own material instance, so the texture
        // change affects only this object.
        renderer.material.mainTexture = texture;
    }
}

public class OpenedWindowManager : MonoBehaviour
{
    /// <summary>
    /// The value records whether the window was opened as exclusive.
    /// </summary>
    private readonly Dictionary<MonoBehaviour, bool> m_openedWindows = new Dictionary<MonoBehaviour, bool>();

    /// <summary>
    /// An exclusive window blocks every other window, but it can reopen itself. For example, with A
    /// open as exclusive, OpenWindow(B, false) returns false, while OpenWindow(A, false) succeeds
    /// and makes A non-exclusive. An exclusive window can still open while non-exclusive ones are
    /// open.
    /// </summary>
    public bool OpenWindow(MonoBehaviour window, bool exclusive)
    {
        foreach (var opened in m_openedWindows)
        {
            if (opened.Value && opened.Key != window)
            {
                return false;
            }
        }

        m_openedWindows[window] = exclusive;
        return true;
    }

    public void CloseWindow(MonoBehaviour window)
    {
        // Closing a window that is not tracked does nothing.
        m_openedWindows.Remove(window);
    }
}

public class ParentalControl2 : MonoBehaviour
{
    public bool IsOpened;
}

public class FadeUiHelper : MonoBehaviour
{
    public event Action<float> OnFade;

    /// <summary>
    /// The alpha starts at 0, so the first fade begins from fully transparent.
    /// </summary>
    private float m_alpha;

    public void FadeIn(float time)
    {
        Fade(1.0f, time);
    }

    public void FadeOut(float time)
    {
        Fade(0.0f, time);
    }

    private void Fade(float to, float time)
    {
        // This stops every coroutine on this behaviour. A new fade therefore replaces a running
        // one and starts from m_alpha, the last value reported.
        StopAllCoroutines();
        StartCoroutine(MotionHelper.ChangeLinear(m_alpha, to, time, null, a =>
            {
                m_alpha = a;
                if (OnFade != null)
                {
                    OnFade(a);
                }
            }));
    }
}
