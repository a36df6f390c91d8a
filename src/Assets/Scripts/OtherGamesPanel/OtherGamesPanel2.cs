/*
 * Pop-up panel that lists other games as icons laid out in two lines under GameIconsRoot. Icon
 * objects are built or updated from the game entries carried by data events, and their textures
 * are filled in later by Uid as icon events arrive. A server advert response opens the panel after
 * a delay. Opening goes through OpenedWindowManager, fades the UIPanel alpha in and enables icon
 * colliders, and a touch outside Background closes it. Scrolling and dragging are handled by a
 * child UIOtherGamesPanel, which reads IconsPerLine and IconOffset from this panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[RequireComponent(typeof(ND.ClientServer.AutoResponseSubscriber))]
[RequireComponent(typeof(AutoSubscriber))]
public class OtherGamesPanel2 : Singleton<OtherGamesPanel2>
{
    public Transform GameIconsRoot;
    public GameObject OtherGameIconPrefab;
    public Texture DefaultIconTexture;
    public UIPanel Panel;
    public GameObject Background;
    public FadeUiHelper FadeHelper;
    public float ShowPanelTime = 0.5f;

    public bool IsOpened
    {
        get; private set;
    }
    public Camera WorkCamera;
    /// <summary>
    /// Horizontal spacing between icon centres; UIOtherGamesPanel also uses it as the scroll step
    /// per icon.
    /// </summary>
    public float IconOffset = 170;
    public float IconYOffset = 160;

    /// <summary>
    /// Set by any successful open, including Show. After that, later advert responses report the
    /// advert as shown without opening the panel again.
    /// </summary>
    private bool m_alreadyAutoOpened = false;

    public enum IconPositionOrderType
    {
        Rows,
        Columns,
    };

    public IconPositionOrderType IconPositionOrder;

    private void Start()
    {
        IsOpened = false;
        // The prefab object is the template cloned for each game, and its local y sets the first
        // icon line, so it is kept hidden.
        OtherGameIconPrefab.SetActive(false);

        // FadeHelper drives the panel alpha. Starting at 0 keeps the panel invisible until FadeIn.
        FadeHelper.OnFade += a =>
            {
                Panel.alpha = a;
            };
        Panel.alpha = 0;

        // Icons get no collider hits while the panel is closed; SetVisible turns the colliders
        // back on.
        ActivateIcons(false);
    }

    [ND.ClientServer.ResponseHandler("Advert","showOtherGames")]
    private void HandleShowOtherGames()
    {
        // After 1.5 s the panel opens only if the data provider is ready. The advert is reported
        // when the panel opens now or was opened before. Nothing is reported when the provider
        // isn't ready or the window manager refuses.
        Utils.DoWithDelay(this, 1.5f,
                          () =>
            {
                if (Singleton<OtherGamesDataProvider2>.Instance.IsReady)
                {
                    if (m_alreadyAutoOpened || SetVisible(true))
                    {
                        AdDisplayController.NotifyAdvertShowed();
                    }
                }
            });
    }

    [GEvents.EventHandler]
    private void HandleOtherGamesReady(OtherGamesEvents2.GamesCanBeProcessed ev)
    {
    }

    /// <summary>
    /// Returns true only when the state actually changed. Asking for the current state, or being
    /// refused by OpenedWindowManager on open, returns false and changes nothing.
    /// </summary>
    private bool SetVisible(bool visible)
    {
        if (IsOpened == visible)
        {
            return false;
        }

        if (visible)
        {
            if (!Singleton<OpenedWindowManager>.Instance.OpenWindow(this, true))
            {
                return false;
            }
        }
        else
        {
            Singleton<OpenedWindowManager>.Instance.CloseWindow(this);
        }

        if (visible)
        {
            // The data provider is asked to process on every open, not just the first.
            m_alreadyAutoOpened = true;
            Singleton<OtherGamesDataProvider2>.Instance.Process();
        }

        IsOpened = visible;
        if (visible)
        {
            ActivateIcons(true);

            // The scroll strip is moved back to its first icon on each open.
            var iconsPanel = gameObject.GetComponentInChildren<UIOtherGamesPanel>();
            if (iconsPanel != null)
            {
                iconsPanel.ResetPosition();
            }

            Singleton<StatManager>.Instance.OtherGamesPanelOpenedEvent();

            // The panel object is reactivated before fading in; closing only fades it out and
            // leaves it active.
            Panel.gameObject.SetActive(true);
            // The fade lasts 80% of ShowPanelTime, which is 0.4 s with the default 0.5.
            FadeHelper.FadeIn(ShowPanelTime * 0.8f);
        }
        else
        {
            ActivateIcons(false);
            FadeHelper.FadeOut(ShowPanelTime * 0.8f);
        }

        return true;
    }

    /// <summary>
    /// Every child of GameIconsRoot must carry a Collider, since the GetComponent result is used
    /// directly.
    /// </summary>
    private void ActivateIcons(bool activate)
    {
        for (int i = 0; i < GameIconsRoot.childCount; i++)
        {
            Transform child = GameIconsRoot.GetChild(i);
            child.GetComponent<Collider>().enabled = activate;
        }
    }

    public void Show()
    {
        SetVisible(true);
    }

    public void Close()
    {
        SetVisible(false);
    }

    /// <summary>
    /// Both scroll methods look up the child UIOtherGamesPanel on each call and expect it to exist.
    /// </summary>
    public void ScrollNext()
    {
        var panel = gameObject.GetComponentInChildren<UIOtherGamesPanel>();
        panel.ScrollToNextIconsPage();
    }

    public void ScrollPrev()
    {
        var panel = gameObject.GetComponentInChildren<UIOtherGamesPanel>();
        panel.ScrollToPrevIconsPage();
    }

    /// <summary>
    /// Existing icons are matched to entries by Title and only updated, while unmatched entries get
    /// a new clone of the prefab. The name counter counts only the clones made in this call: the
    /// third new icon for Uid 42 becomes "Icon 03 (42)".
    /// </summary>
    private void PrepareOtherGameIcons(List<OtherGamesDataProvider2.GameEntry> games)
    {
        var icons = new List<OtherGameIcon2>(GameIconsRoot.gameObject.GetComponentsInChildren<OtherGameIcon2>());
        var index = 0;
        games
            .ForEach(gameData =>
                {
                    var icon = icons.Find(existing => existing.Title == gameData.Title);
                    if (icon == null)
                    {
                        var go =
                            (GameObject)
                            Instantiate(OtherGameIconPrefab);
                        go.name = Logs.Fmt("Icon {0:00} ({1})", ++index, gameData.Uid);
                        go.transform.parent = GameIconsRoot;
                        // Scale and position are reset after parenting, so the clone sits at the
                        // root's origin until RepositionIcons places it.
                        go.transform.localScale = Vector3.one;
                        go.transform.localPosition = Vector3.zero;
                        go.SetActive(true);

                        icon = go.GetComponent<OtherGameIcon2>();
                    }

                    icon.SetGameData(gameData, DefaultIconTexture);
                });
        RepositionIcons();
    }

    public int TotalIconLines { get { return 2; } }

    public int TotalIcons { get { return GameIconsRoot.childCount; } }

    /// <summary>
    /// This is the icon count split over two lines and rounded up: 7 icons give ceil(3.5) = 4.
    /// </summary>
    public int IconsPerLine { get { return Mathf.CeilToInt((float)TotalIcons / TotalIconLines); } }

    /// <summary>
    /// Lays children out in child order, starting from x = 0 and the prefab's local y. Rows fills a
    /// line of IconsPerLine icons left to right, then drops by IconYOffset; it wraps only while row
    /// &lt; TotalIconLines, so extra icons stay on the last line. Columns fills top then bottom
    /// before moving one IconOffset right. With the defaults, icons 0 and 1 sit at (0, y) and (0,
    /// y-160), and icon 2 at (170, y).
    /// </summary>
    private void RepositionIcons()
    {
        var lineX = 0.0f;
        var startY = OtherGameIconPrefab.transform.localPosition.y;
        var lineY = startY;

        var column = 1;
        var row = 1;
        for (var i = 0; i < TotalIcons; i++)
        {
            var obj = GameIconsRoot.GetChild(i);
            obj.localPosition = new Vector3(lineX, lineY);

            switch (IconPositionOrder)
            {
            case IconPositionOrderType.Rows:
                lineX += IconOffset;
                if (++column > IconsPerLine && row < TotalIconLines)
                {
                    row++;
                    column = 0;
                    lineX = 0;
                    lineY -= IconYOffset;
                }
                break;
            case IconPositionOrderType.Columns:
                lineY -= IconYOffset;
                if (++row > TotalIconLines)
                {
                    lineY = startY;
                    lineX += IconOffset;
                    row = 1;
                }

                break;
            }
        }
    }

    /// <summary>
    /// The data-loaded and finish-initialize events both rebuild from the carried entries; when
    /// both arrive, the second run reuses icons by Title.
    /// </summary>
    [GEvents.EventHandler]
    private void HandleGamesDataLoaded(OtherGamesEvents2.GamesDataLoaded ev)
    {
        PrepareOtherGameIcons(ev.GameEntries);
    }

    [GEvents.EventHandler]
    private void HandleGamesIconLoaded(OtherGamesEvents2.GameIconLoaded ev)
    {
        var icons = new List<OtherGameIcon2>(GameIconsRoot.gameObject.GetComponentsInChildren<OtherGameIcon2>());
        // A texture whose Uid matches no icon is only logged.
        var icon = icons.Find(existing => existing.Uid == ev.Uid);
        if (icon != null)
        {
            icon.SetIconTexture(ev.TextureIcon);
        }
        else
        {
            Debug.LogWarning(Logs.Fmt("Notified that game icon loaded, but game entry isn't exist: '{0}'", ev.Uid));
        }
    }

    [GEvents.EventHandler]
    private void HandleFinishInitializeData(OtherGamesEvents2.FinishInitializeData ev)
    {
        PrepareOtherGameIcons(ev.GameEntries);
    }

    [GEvents.EventHandler]
    private void HandleTouchBegan(InputEvents.TouchBegan ev)
    {
        // Touches are ignored while the panel is closed or while a ParentalControl2 window exists
        // and is open. Exists is tested first, so Instance is read only when one exists.
        if (!IsOpened || Singleton<ParentalControl2>.Exists && Singleton<ParentalControl2>.Instance.IsOpened)
        {
            return;
        }

        var cam = UICamera.FindCameraForLayer(LayerMask.NameToLayer("Gui 2D"));
        if (cam == null)
        {
            Debug.LogWarning("Can't find camera for Gui 2D layer");
            return;
        }

        var curCamera = cam.camera;

        var ray = curCamera.ScreenPointToRay(ev.Position);
        // A hit on the Background object counts as inside. Every other case, including no hits at
        // all, closes the panel.
        var hits = Physics.RaycastAll(ray);

        var isOutsidePanel = true;
        foreach (var hit in hits)
        {
            if (hit.collider.gameObject == Background)
            {
                isOutsidePanel = false;
                break;
            }
        }

        if (isOutsidePanel)
        {
            Close();

            return;
        }
    }
}



/// <summary>
/// Forwards NGUI drag messages from an icon to the nearest UIOtherGamesPanel above it, but only
/// while IsEnabled is set.
/// </summary>
public class UIOtherGameIcon : MonoBehaviour
{
    public bool IsEnabled;

    UIOtherGamesPanel m_panel;

    private UIOtherGamesPanel GetPanel()
    {
        // The panel is looked up on first use and cached; if none is found, the search runs again
        // next time.
        if (m_panel == null)
        {
            m_panel = NGUITools.FindInParents<UIOtherGamesPanel>(gameObject);
        }

        return m_panel;
    }

    void OnDragStart()
    {
        if (IsEnabled)
        {
            GetPanel().DragStart();
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (IsEnabled)
        {
            GetPanel().UpdateDrag(delta);
        }
    }

    void OnDragEnd()
    {
        if (IsEnabled)
        {
            GetPanel().DragEnd();
        }
    }
}
