/*
 * Checks scene-06. The teller shows Cat, Dog and Fox in that order before it finishes, and the
 * pictures then stand away from x -300, 0 and 300. Each picture dragged to its frame takes the
 * frame's position, until all three give progress and end the game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Scene06Tests : SceneTest
{
    [Fact]
    public void TellerShowsTheShuffledPicturesThenEachIsDraggedToItsFrame()
    {
        var names = new[] { "Cat", "Dog", "Fox" };
        Play("scene-06", "wait 6");
        Assert.NotEqual(new[] { -300f, 0f, 300f }, names.Select(n => Find(n).transform.position.x));
        var log = Out.ToString();
        var shown = names.Select(n => log.IndexOf("anim: " + n + " Show")).ToArray();
        // IndexOf is -1 for a show that never ran, which fails the first comparison.
        Assert.True(0 <= shown[0] && shown[0] < shown[1] && shown[1] < shown[2] && shown[2] < log.IndexOf("teller: done"));

        foreach (var name in names)
        {
            Do("drag " + name + " " + name + "Frame");
            Assert.Equal(Find(name + "Frame").transform.position, Find(name).transform.position);
        }
        Assert.Contains("progress: 3/3", Out.ToString());
        Assert.Contains("game: done", Out.ToString());
    }
}
