/*
 * Checks scene-05, where taps aim a throw of the bird between two freilins. A high tap flies it to
 * the other freilin for progress and the good teller. A low tap hits the princess and shows the
 * wrong teller, which is logged once per loss. The third catch ends the game, and taps after that
 * add no output.
 */
using UnityEngine;
using Xunit;

public class Scene05Tests : SceneTest
{
    [Fact]
    public void HighAimFliesTheBirdToTheOtherFreilinAndALowAimHitsThePrincess()
    {
        Play("scene-05", "wait 3.2");
        // Takes the thrower to be the freilin opposite the one whose collider is enabled.
        var thrower = Find("Freilin left").GetComponent<Collider>().enabled ? Find("Freilin right") : Find("Freilin left");
        // A single tap throws nothing; the throw comes with the second tap.
        Do("tap 512 634");
        Assert.DoesNotContain("sound: Throw", Out.ToString());
        Do("tap 512 634", "wait 1.15");
        Assert.True(Find("Bird").transform.position.y > 200f);
        Do("wait 2");
        Assert.Contains("progress: 1/3\nteller icon: good", Out.ToString());
        Assert.NotEqual(thrower.transform, Find("Bird").transform.parent);
        Do("tap 512 264", "wait 3");
        Assert.Contains("teller icon: wrong", Out.ToString());
        Assert.DoesNotContain("progress: 2/3", Out.ToString());
        // Aimed to reach the princess at the end of the flight: the loss is told once.
        Do("tap " + (Find("Bird").transform.parent.position.x > 0 ? 692 : 332) + " 234", "wait 3");
        // Splitting on the phrase gives one more part than it has occurrences, so this checks for
        // exactly two.
        Assert.Equal(2, Out.ToString().Split("teller icon: wrong").Length - 1);
    }

    [Fact]
    public void TheThirdCatchEndsTheGameAndNothingMoreHappens()
    {
        Play("scene-05", "wait 3.2", "tap 512 634");
        for (var i = 0; i < 3; i++)
        {
            Do("tap 512 634", "wait 3");
        }
        Assert.Contains("progress: 3/3\ngame: done", Out.ToString());
        Assert.EndsWith("game: stopped\n", Out.ToString());

        // The log is kept so any further output would break the equality.
        var played = Out.ToString();
        Do("tap 512 634", "wait 3");
        Assert.Equal(played, Out.ToString());
    }
}
