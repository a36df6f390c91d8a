/*
 * Drives the scene-03 page through its static events and components rather than only through
 * player commands. The tests check that a progress subscriber answers while its Page lives and
 * stops once it is destroyed, and that raising DoSpear with nobody listening logs an error. They
 * also check that an action falls back to the raising object, that a bad item never counts, and
 * that the teller icon swaps and then hides.
 */
using UnityEngine;
using Xunit;

// The rules the jobs rest on: events, actions, collected items, progress and the teller icon.
public class RulesTests : SceneTest
{
    [Fact]
    public void EventsReachSubscribersUntilTheyAreDestroyedAndRequiredOnesComplain()
    {
        Play("scene-03", "wait 0.1");
        ProgressTextHelper.ProgressAdd.Call(1);
        var info = GEvents.FuncEvent<ProgressTextHelper.GetProgressInfo, ProgressTextHelper.ProgressInfo>.Call();
        // After one ProgressAdd of 1, the page reports 1 of 2.
        Assert.Equal(2, info.Total);
        Assert.Equal(1, info.Current);

        Object.Destroy(Find("Page"));
        // A frame lets the destruction take effect before the events are raised again.
        Engine.Frame();
        ProgressTextHelper.ProgressAdd.Call(1);
        Assert.DoesNotContain("progress: 2/2", Out.ToString());
        // With its subscriber destroyed, the function event returns null.
        Assert.Null(GEvents.FuncEvent<ProgressTextHelper.GetProgressInfo, ProgressTextHelper.ProgressInfo>.Call());

        ActionDoSpear.DoSpear.Call(new ActionDoSpear.DoSpear());
        Assert.Contains("error:", Out.ToString());
    }

    [Fact]
    public void ActionsWorkOnTheirTargetElseOnTheSender()
    {
        Play("scene-03");
        var cat = Find("Cat");
        var fish = Find("Fish");
        var point = new EventPoint();
        Scenes.Act<ActionChangeActive>(point, cat, a => a.Activate = false);
        // With no TargetObject set, the action works on the object passed to Raise, here the fish.
        point.Raise(fish);
        Assert.False(fish.activeSelf);
        // Once TargetObject is set, the same Raise from the fish deactivates the cat.
        point.AttachedActions[0].TargetObject = cat;
        point.Raise(fish);
        Assert.False(cat.activeSelf);
    }

    [Fact]
    public void BadItemIsNeverCollectedAndProgressCompletesTheGame()
    {
        Play("scene-03", "wait 3.1");
        Find("Fish").GetComponent<CCollectedItem>().IsBadItem = true;
        Do("drag Fish Cat", "wait 0.5");
        Assert.Contains("teller icon: wrong", Out.ToString());
        Assert.DoesNotContain("progress:", Out.ToString());

        Find("Fish").GetComponent<CCollectedItem>().IsBadItem = false;
        Do("drag Fish Cat", "drag Milk Cat", "wait 0.5");
        Assert.Contains("progress: 2/2", Out.ToString());
        Assert.Contains("game: done", Out.ToString());
    }

    [Fact]
    public void TellerIconShowsGoodOrWrongForAMoment()
    {
        Play("scene-03", "wait 0.1");
        var teller = Find("Page").GetComponent<TellerIcon>();
        TellerIcon.IconAction.Wrong();
        Assert.True(teller.WrongIcon.activeSelf);
        Assert.Contains("sound: TellerWrong", Out.ToString());
        TellerIcon.IconAction.Call(TellerIcon.IconActionType.Good);
        // Good is checked only after 0.1 s of play, and Wrong must be hidden by then.
        Engine.Run(0.1f);
        Assert.True(teller.GoodIcon.activeSelf);
        Assert.False(teller.WrongIcon.activeSelf);
        // After 1.5 s more, the good icon has hidden itself.
        Engine.Run(1.5f);
        Assert.False(teller.GoodIcon.activeSelf);
    }
}
