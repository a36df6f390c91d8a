using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class Scene09Tests : SceneTest
{
    // Read as the player does: the picture of the case that opened with the spring, then the case
    // that carries that picture once the shuffled cases stand still.
    private string SpringCase()
    {
        var log = Out.ToString();
        // The last "open with a" line names the spring case's picture. The case showing it after
        // the last shuffle is the answer.
        var picture = Regex.Matches(log, @"Case\d (\w+) open with a").Last().Groups[1].Value;
        return Regex.Match(log.Substring(log.LastIndexOf("sound: CasesShuffle")), @"(Case\d) " + picture).Groups[1].Value;
    }

    [Fact]
    public void TheCaseWithTheSpringGivesProgressAnotherTheWrongTeller()
    {
        Play("scene-09", "wait 8");
        var right = SpringCase();
        // Any case but the spring one.
        Do("tap " + new[] { "Case1", "Case2", "Case3" }.First(c => c != right), "wait 1");
        Assert.Contains("teller icon: wrong", Out.ToString());
        Assert.DoesNotContain("progress", Out.ToString());

        // Waits for another round before tapping the right case.
        Do("wait 8");
        Do("tap " + SpringCase(), "wait 1");
        Assert.Contains("teller icon: good", Out.ToString());
        Assert.Contains("progress: 1/2", Out.ToString());
    }
}
