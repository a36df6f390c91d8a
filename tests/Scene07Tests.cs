/*
 * Checks scene-07, where mail comes out as a clone. Dragging it to the mailbox plays the right
 * sound, shows the flag and pig mail bones and removes the mail. Mail left alone then stops and
 * restarts the game, after the progress reached 3/5.
 */
using System;
using Xunit;

public class Scene07Tests : SceneTest
{
    [Fact]
    public void MailDraggedToTheMailboxIsCollectedAndMailLeftRunningRestartsTheGame()
    {
        Play("scene-07", "wait 5.2");
        Assert.Contains("progress: 1/5", Out.ToString());
        Assert.Contains("bone: Pig Mail hidden", Out.ToString());

        Do("drag Mail(Clone) Mailbox", "wait 0.2");
        Assert.Contains("sound: Right", Out.ToString());
        Assert.Contains("bone: Mailbox Flag shown", Out.ToString());
        Assert.Contains("bone: Pig Mail shown", Out.ToString());
        // Find throws ArgumentException for a missing name, so the collected mail no longer
        // exists.
        Assert.Throws<ArgumentException>(() => Find("Mail(Clone)"));

        Do("wait 8");
        var log = Out.ToString();
        var stopped = log.IndexOf("game: stopped");
        Assert.InRange(log.IndexOf("progress: 3/5"), 0, stopped);
        // Searching from the first right sound finds a later hiding of the pig mail, which must
        // come before the stop.
        Assert.InRange(log.IndexOf("bone: Pig Mail hidden", log.IndexOf("sound: Right")), 0, stopped);
        Assert.Contains("game: restarted", log);
    }
}
