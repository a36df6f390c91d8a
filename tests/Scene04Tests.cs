/*
 * Checks scene-04, where pigs sink over time. Tapping a sinking pig lifts every pig back to y 0
 * and adds progress. A pig left to sink stops and restarts the game. After the step time, two pigs
 * can start sinking in the same 0.1 s, and a restart brings back the positions and a single sink.
 * Count tallies exact log lines, so repeated events are counted rather than only found.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class Scene04Tests : SceneTest
{
    private static GameObject[] Pigs
    {
        get { return new[] { Find("Pig1"), Find("Pig2"), Find("Pig3") }; }
    }

    private int Count(string line)
    {
        // Trims each line so e.g. Count("sound: Sink") counts every sink sound, and only whole
        // lines.
        return Out.ToString().Split('\n').Count(l => l.Trim() == line);
    }

    [Fact]
    public void TapPullsASinkingPigUpAndASunkPigRestartsTheGame()
    {
        Play("scene-04", "wait 6");
        Do("tap " + Pigs.First(p => p.transform.position.y < 0).name, "wait 0.3");
        Assert.Contains("progress: 1/5", Out.ToString());
        Assert.All(Pigs, p => Assert.Equal(0, p.transform.position.y));

        Do("wait 10");
        Assert.Contains("game: stopped", Out.ToString());
        Assert.Contains("game: restarted", Out.ToString());
    }

    [Fact]
    public void MorePigsSinkAtOnceAfterTheStepTimeAndRestartBringsBackPositionsAndDifficulty()
    {
        Play("scene-04", "wait 3");
        var most = 0;
        // Polls in 0.1 s steps, at most 200, until two sink sounds appear within one step.
        for (var i = 0; i < 200 && most < 2; i++)
        {
            var sunk = Count("sound: Sink");
            Do("wait 0.1");
            most = Math.Max(most, Count("sound: Sink") - sunk);
            // Two sinks in one step are allowed only after 3 + 5 seconds of play time.
            Assert.True(most < 2 || Time.time > 3 + 5);
            // Taps every pig below y -1 so the game keeps going while the loop waits.
            foreach (var pig in Pigs.Where(p => p.transform.position.y < -1))
            {
                Do("tap " + pig.name);
            }
        }

        Assert.Equal(2, most);
        for (var i = 0; i < 100 && Count("game: restarted") == 0; i++)
        {
            Do("wait 0.1");
        }
        Assert.Equal(1, Count("game: restarted"));
        Assert.All(Pigs, p => Assert.Equal(0, p.transform.position.y));
        var before = Count("sound: Sink");
        for (var i = 0; i < 50 && Count("sound: Sink") == before; i++)
        {
            Do("wait 0.1");
        }
        // Exactly one new sink after the restart shows that pigs again sink one at a time.
        Assert.Equal(before + 1, Count("sound: Sink"));
    }
}
