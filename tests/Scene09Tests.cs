using System.Reflection;
using Xunit;

public class Scene09Tests : SceneTest
{
    private static GameProccesLogicS9 Logic
    {
        get { return Find("Cases").GetComponent<GameProccesLogicS9>(); }
    }

    // The case that holds the spring is a random choice of the script.
    private static int SpringCase()
    {
        var field = typeof(GameProccesLogicS9).GetField("m_currentCase", BindingFlags.NonPublic | BindingFlags.Instance);
        return (int)field.GetValue(Logic);
    }

    [Fact]
    public void TheCaseWithTheSpringGivesProgressAnotherTheWrongTeller()
    {
        Play("scene-09", "wait 4.6");
        var right = SpringCase();
        Assert.Equal(1f, Logic.Cases[right].OpenState.GetComponent<exSprite>().color.a);

        Do("wait 3.5", "tap Case" + ((right + 1) % 3 + 1), "wait 1");
        Assert.Contains("sound: CasesShuffle", Out.ToString());
        Assert.Contains("teller icon: wrong", Out.ToString());
        Assert.DoesNotContain("progress", Out.ToString());

        Do("wait 8");
        Do("tap Case" + (SpringCase() + 1), "wait 1");
        Assert.Contains("teller icon: good", Out.ToString());
        Assert.Contains("progress: 1/2", Out.ToString());
    }
}
