/*
 * Sets up a princess at the centre, two freilins at x -350 and 350, and a bird at (0, 300). Both
 * freilins share one dot template, ten dots each and the same four board points, and each has its
 * own bird point and hand on its side. The bird plays its Fly clip on OnFly and counts a progress
 * step on OnProgress. It shows the good icon on OnTrue and the wrong icon on OnFalse.
 */
using SmoothMoves;
using UnityEngine;

public static partial class Scenes
{
    static void Scene05()
    {
        var page = Page(3, 3, "Wow", "Aim", "Throw");
        Act<ActionStopGame>(page.GetComponent<Page>().OnGameDone, page);
        var princess = Sprite("Princess", 0, -150, 100, 250);
        princess.tag = "Princess";
        princess.AddComponent<BoneAnimation>().DefaultClip = "Jump";
        // A user trigger at 0.3 in the Jump clip.
        princess.GetComponent<BoneAnimation>().AddUserTrigger("Jump", 0.3f);
        var princessLogic = princess.AddComponent<PrincessLogic>();
        Message(princessLogic.OnJump, princess, princess, "Play");
        PlaySound(princessLogic.OnWow, princess, "Wow");

        var dot = Obj("Dot", 0, 0);
        dot.AddComponent<exSprite>();
        Engine.MarkPrefab(dot);
        // The boards frame the aim area: top at y 300, bottom at y -150, left at x -200 and right
        // at x 200.
        var upper = Obj("Aim top", 0, 300).transform;
        var bottom = Obj("Aim bottom", 0, -150).transform;
        var left = Obj("Aim left", -200, 0).transform;
        var right = Obj("Aim right", 200, 0).transform;
        // side is 1 for the right freilin and -1 for the left, and it mirrors every x: the freilin
        // at 350 * side, the bird point at 300 * side and the hand at 290 * side.
        foreach (var side in new[] { 1, -1 })
        {
            // The catcher's collider is switched on when the other freilin aims; the bird waits above her head.
            var freilin = Sprite(side == 1 ? "Freilin right" : "Freilin left", side * 350, -150, 120, 250);
            freilin.tag = "Freilin";
            freilin.GetComponent<Collider>().enabled = false;
            var logic = freilin.AddComponent<FreilinLogic>();
            logic.FreilinSide = side;
            logic.BirdPoint = Obj("Bird point", side * 300, 40, freilin).transform;
            logic.ParabollaStartPoint = Obj("Hand", side * 290, -100, freilin).transform;
            logic.DotObj = dot;
            logic.UpperBoard = upper;
            logic.BottomBoard = bottom;
            logic.LeftBoard = left;
            logic.RightBoard = right;
            logic.DotCount = 10;
            PlaySound(logic.OnShowFlyPath, freilin, "Aim");
            PlaySound(logic.OnFly, freilin, "Throw");
        }

        var bird = Sprite("Bird", 0, 300, 60, 60);
        // The bird's collider is a trigger, so it reports overlaps without blocking.
        bird.GetComponent<Collider>().isTrigger = true;
        bird.AddComponent<BoneAnimation>().DefaultClip = "Fly";
        var birdLogic = bird.AddComponent<BirdLogic>();
        // Flight time 1.5.
        birdLogic.FlyTime = 1.5f;
        Message(birdLogic.OnFly, bird, bird, "Play");
        Act<ActionProgressStep>(birdLogic.OnProgress, bird);
        Act<ActionTellerIcon>(birdLogic.OnTrue, bird, a => a.ActionType = TellerIcon.IconActionType.Good);
        Act<ActionTellerIcon>(birdLogic.OnFalse, bird, a => a.ActionType = TellerIcon.IconActionType.Wrong);
    }
}
