/*
 * Checks scene-11. After a pig falls, tapping a pig at its screen position sends it walking and
 * adds progress 1/10. Within 30 seconds the game then stops and restarts.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class Scene11Tests : SceneTest
{
    [Fact]
    public void TappedPigWalksToTheEndAndAllFallenRestartTheGame()
    {
        Play("scene-11", "wait 8.5");
        Assert.Contains("sound: PigFall", Out.ToString());
        var pig = ((PigLogicS11)Object.FindObjectOfType(typeof(PigLogicS11))).gameObject;
        var at = Host.ScreenOf(pig);

        // Invariant culture keeps a decimal point in the coordinates whatever the machine's
        // locale.
        Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", at.x, at.y), "wait 30");
        var output = Out.ToString();
        Assert.Contains("sound: PigGo", output);
        var progress = output.IndexOf("progress: 1/10");
        Assert.True(progress > 0);
        Assert.True(output.IndexOf("game: stopped") > progress);
        Assert.True(output.IndexOf("game: restarted") > output.IndexOf("game: stopped"));
    }
}
