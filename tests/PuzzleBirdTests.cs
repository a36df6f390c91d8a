/*
 * Plays the bird puzzle. A pair of birds with the same bubble name flies away and adds progress. A
 * mismatched pair gets the wrong teller and a fully transparent bubble. A scene with a bird added
 * beyond Bird6 fails its frame with BrokenLogicException.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PuzzleBirdTests : SceneTest
{
    private static Bird01[] Birds()
    {
        // Collects Bird1 to Bird6 in order.
        return Enumerable.Range(1, 6).Select(i => Find("Bird" + i).GetComponent<Bird01>()).ToArray();
    }

    [Fact]
    public void MatchFliesAwayAndMismatchHides()
    {
        Play("puzzle-bird", "wait 0.1");
        var birds = Birds();
        var a = birds[0];
        var pair = birds.First(b => b != a && b.BubbleName == a.BubbleName);
        var other = birds.First(b => b.BubbleName != a.BubbleName);

        Do("tap " + a.name, "tap " + other.name, "wait 1.5");
        Assert.Contains("teller icon: wrong", Out.ToString());
        Assert.Equal(0f, a.GetComponentInChildren<Bubble01>().GetComponent<exSprite>().color.a);

        Do("tap " + a.name, "tap " + pair.name, "wait 3");
        Assert.Contains("teller icon: good", Out.ToString());
        Assert.Contains("progress: 1/3", Out.ToString());
        // Unity's overloaded == reports destroyed objects as null, so both matched birds are gone.
        Assert.True(a == null && pair == null);
    }

    [Fact]
    public void BirdsAndBubblesOfDifferentCountIsBrokenLogic()
    {
        Scenes.Build("puzzle-bird");
        // A seventh bird makes the counts of birds and bubbles differ.
        Scenes.Obj("Bird7", 0, 0).AddComponent<Bird01>();
        Assert.Throws<BrokenLogicException>(() => Engine.Frame());
    }
}
