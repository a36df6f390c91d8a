/*
 * Plays the menu scene with the HTTP file server as a class fixture. The tests check that the
 * other-games panel opens once the network returns, that it scrolls by drag and by Prev/Next and
 * closes on a tap outside, that the Rate button's collider waits for settings, and that the UI
 * height follows the screen aspect.
 */
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest, IClassFixture<GameServer>
{
    [Fact]
    public void ServerAnswerOpensOtherGamesAndRetriesWhenNetworkReturns()
    {
        // The count is read first so the assertion checks for exactly one more advert
        // notification.
        var ads = AdDisplayController.AdvertsShowed;
        Play("menu", "network off", "wait 3");
        Assert.Contains("menu: other games panel closed", Out.ToString());
        Do("network on", "wait 2");
        Assert.Contains("menu: other games panel open, 16 icons", Out.ToString());
        Assert.Equal(ads + 1, AdDisplayController.AdvertsShowed);
    }

    [Fact]
    public void PanelScrollsByDragAndPagesAndClosesOnTapOutside()
    {
        Play("menu", "wait 2");
        var icons = Find("Icons").transform;
        Do("drag 600 464 300 464", "wait 1");
        // -255 is the x that Prev returns to; a 300-pixel drag to the left must move the row more
        // than 100 past it.
        Assert.True(icons.localPosition.x < -255f - 100f);
        Do("tap Prev", "wait 3");
        Assert.Equal(-255f, icons.localPosition.x, 1);
        Do("tap Next", "wait 3");
        // Next moves the row by four icons of 170 units each.
        Assert.Equal(-255f - 4 * 170f, icons.localPosition.x, 1);
        Do("tap 20 20", "wait 1");
        Assert.Contains("menu: other games panel closed, 16 icons", Out.ToString());
    }

    [Fact]
    public void RateButtonEnablesOnceSettingsCameAndRefreshesWhenNetworkReturns()
    {
        Play("menu", "network off", "wait 1");
        Assert.False(Find("Rate").GetComponent<Collider>().enabled);
        Do("network on", "wait 1");
        Assert.True(Find("Rate").GetComponent<Collider>().enabled);
    }

    [Fact]
    public void UiHeightFollowsScreenAspect()
    {
        Screen.width = 1280;
        Screen.height = 720;
        try
        {
            Play("menu", "wait 0.1");
            Assert.Equal(576, Find("UI Root").GetComponent<UIRoot>().manualHeight);
        }
        finally
        {
            // Restored in finally so later tests see 1024x768 again even when the assertion fails.
            Screen.width = 1024;
            Screen.height = 768;
        }
    }
}
