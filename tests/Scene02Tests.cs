using Xunit;

public class Scene02Tests : SceneTest
{
    [Fact]
    public void SpearMissesTheToyInItsPathAndPassesThePulledOneThenTheNextToyOpens()
    {
        Play("scene-02", "wait 4.05");
        Assert.Contains("teller icon: wrong", Out.ToString());
        Assert.DoesNotContain("progress", Out.ToString());
        Assert.Equal(0f, Find("Spring2").transform.localScale.y);
        Do("drag Toy1 362 134");
        Assert.Equal(-200f, Find("Toy1").transform.position.y, 1);
        Do("wait 1");
        Assert.Contains("progress: 1/4\nteller icon: good", Out.ToString());
        Assert.Equal(1f, Find("Spring2").transform.localScale.y, 2);
    }

    [Fact]
    public void RightKeyIsCollectedWithProgressAndAWrongKeyShowsTheWrongTeller()
    {
        Play("scene-02", "drag BadKey1 Lock");
        Assert.Contains("teller icon: wrong", Out.ToString());
        Assert.DoesNotContain("progress", Out.ToString());
        var key = Find("Key");
        Do("drag Key Lock", "wait 0.5");
        Assert.Contains("progress: 1/4\nteller icon: good", Out.ToString());
        Assert.False(key.activeSelf);
    }

    [Fact]
    public void ToyFaceFramesShowOneAfterAnotherTwiceThenStop()
    {
        Play("scene-02", "wait 3.5");
        var frames = "";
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
        Assert.Equal("123-123---", frames);
    }
}
