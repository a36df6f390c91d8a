/*
 * Checks scene-02, where a spear comes at the toys. Left alone, it hits a toy and shows the wrong
 * teller without progress. Pulling the three toys at set times saves them all and ends the game
 * with no later throw. The keys scene takes only the right key. A toy's face frames run twice and
 * then stop.
 */
using Xunit;

public class Scene02Tests : SceneTest
{
    [Fact]
    public void SpearHitsTheToyLeftInItsPathAndPassesPulledOnesUntilTheThreeAreSaved()
    {
        Play("scene-02", "wait 4.3");
        Assert.Contains("teller icon: wrong", Out.ToString());
        Assert.DoesNotContain("progress", Out.ToString());
        Assert.Equal(0f, Find("Spring2").transform.localScale.y);
        // Clears the captured log so the second play's assertions see only its own output.
        Out.GetStringBuilder().Clear();
        Play("scene-02", "wait 3.68", "drag Toy1 362 134", "wait 1.62", "drag Toy2 587 134", "wait 1.62", "drag Toy3 812 134", "wait 1");
        Assert.Contains("progress: 3/3\ngame: done", Out.ToString());
        Assert.DoesNotContain("teller icon: wrong", Out.ToString());
        // Once the game is done, Box1 has no iTween left on it.
        Assert.Empty(Find("Box1").GetComponents<iTween>());
        // Marks the log's length so only output after the wait is searched for another throw.
        var end = Out.ToString().Length;
        Do("wait 3");
        Assert.DoesNotContain("anim: Knight Throw", Out.ToString().Substring(end));
    }

    [Fact]
    public void RightKeyIsCollectedWithProgressAndAWrongKeyShowsTheWrongTeller()
    {
        Play("keys", "drag BadKey1 Lock");
        Assert.Contains("teller icon: wrong", Out.ToString());
        Assert.DoesNotContain("progress", Out.ToString());
        var key = Find("Key");
        Do("drag Key Lock", "wait 0.5");
        Assert.Contains("progress: 1/1\ngame: done\nteller icon: good", Out.ToString());
        Assert.False(key.activeSelf);
    }

    [Fact]
    public void ToyFaceFramesShowOneAfterAnotherTwiceThenStop()
    {
        Play("scene-02", "wait 3.5");
        var frames = "";
        // Samples ten times, 0.3 s apart, recording which frame has alpha 1, or "-" when none
        // does.
        for (var i = 0; i < 10; i++)
        {
            var shown = "-";
            for (var f = 1; f <= 3; f++)
            {
                if (Find("Toy1 frame" + f).GetComponent<exSprite>().color.a == 1f)
                {
                    shown = f.ToString();
                }
            }
            frames += shown;
            Do("wait 0.3");
        }
        // "123-123---" means frames 1, 2 and 3 in order, twice, with a gap between, then none.
        Assert.Equal("123-123---", frames);
    }
}
