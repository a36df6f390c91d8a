/*
 * Wires a throwing game: the knight plays its animation on OnPrepareForThrow and turns the spear
 * state on with OnThrow, and the spear flies at y = -150 toward a target at x 480. Three boxes at
 * x -150, 75 and 300 each hold a toy on a flattened spring. A spear that reaches the target counts
 * a progress step, shows the good icon, sends NextToy to the game controller and clears the spear
 * state, while a miss shows the wrong icon. Report names the face frame each toy shows.
 */
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;

public static partial class Scenes
{
    static void Scene02()
    {
        // Teller time 3, progress total 3 and one sound named Spring; the page's OnGameDone stops
        // the game.
        var page = Page(3, 3, "Spring");
        Act<ActionStopGame>(page.GetComponent<Page>().OnGameDone, page);
        var controller = Obj("Game controller", 0, 0);
        var game = controller.AddComponent<GameControllerS2>();

        var knight = Sprite("Knight", -430, -120, 120, 200);
        knight.AddComponent<BoneAnimation>().DefaultClip = "Throw";
        // Registers a user trigger at 1.1 in the Throw clip, which is also the default clip.
        knight.GetComponent<BoneAnimation>().AddUserTrigger("Throw", 1.1f);
        var logic = knight.AddComponent<KnightLogicS2>();
        // A child of the knight, placed at the height of the spear's flight.
        logic.StartSpearPosition = Obj("Spear start", -340, -150, knight).transform;
        Message(logic.OnPrepareForThrow, knight, knight, "Play");
        Act<ActionDoSpear>(logic.OnThrow, knight, a => a.SpearState = true);

        // The spear flies straight along y = -150, where a toy on its resting spring stands.
        var spear = Sprite("Spear", 0, 0, 100, 10);
        spear.GetComponent<Collider>().isTrigger = true;
        var spearLogic = spear.AddComponent<SpearLogic>();
        spearLogic.Target = Obj("Spear target", 480, -150).transform;
        Act<ActionProgressStep>(spearLogic.OnTarget, spear);
        Act<ActionTellerIcon>(spearLogic.OnTarget, spear, a => a.ActionType = TellerIcon.IconActionType.Good);
        Message(spearLogic.OnTarget, spear, controller, "NextToy");
        Act<ActionDoSpear>(spearLogic.OnTarget, spear, a => a.SpearState = false);
        Act<ActionTellerIcon>(spearLogic.OnMiss, spear, a => a.ActionType = TellerIcon.IconActionType.Wrong);
        Act<ActionDoSpear>(spearLogic.OnMiss, spear, a => a.SpearState = false);
        Act<ActionChangeActive>(spearLogic.OnHide, spear, a => a.Activate = false);
        Engine.MarkPrefab(spear);
        logic.Spear = spear;

        var toys = new List<GameObject>();
        var faces = new List<ToyAnimate>();
        GameObject previous = null;
        for (var i = 1; i <= 3; i++)
        {
            // Boxes go at x = -375 + 225i: -150, 75 and 300 for i = 1 to 3.
            var x = -375 + i * 225;
            var box = Obj("Box" + i, x, -250);
            box.AddComponent<exSprite>();
            var toyLogic = box.AddComponent<ToyLogicS2>();
            toyLogic.Spring = Obj("Spring" + i, x, -250, box);
            toyLogic.ToyAttachPoint = Obj("Toy attach point" + i, 0, 0, toyLogic.Spring).transform;
            // This is set after parenting, so (0, 100, 0) is relative to the spring. While the
            // spring's y scale is 0, the offset stays flattened onto the spring, and it grows as
            // the spring stretches.
            toyLogic.ToyAttachPoint.localPosition = new Vector3(0, 100, 0);
            toyLogic.Spring.transform.localScale = new Vector3(1, 0, 1);
            toyLogic.PrepareSpringValue = 1;
            toyLogic.MinSpringValue = 0.5f;
            toyLogic.MaxSpringValue = 2;
            toyLogic.KforSpringMove = 0.01f;
            toyLogic.SpringingFullTime = 0.5f;
            toyLogic.SpringingAttenuationTime = 2;
            PlaySound(toyLogic.OnSpring, box, "Spring");

            var toy = Sprite("Toy" + i, x, -250, 60, 60, box);
            toy.tag = "Finish";
            // The toy starts with its collider off; a tap on it sends TakeToy to its box.
            toy.GetComponent<Collider>().enabled = false;
            Message(toy.AddComponent<CTouchable>().OnTouch, toy, box, "TakeToy");
            toyLogic.Toy = toy;

            var face = Obj("Toy face" + i, x, -250, toy);
            var animate = face.AddComponent<ToyAnimate>();
            // Three frames, all fully transparent; Report names the first one whose alpha rises
            // above 0.5.
            animate.States = new exSprite[3];
            for (var f = 0; f < 3; f++)
            {
                animate.States[f] = Obj("Toy" + i + " frame" + (f + 1), x, -250, face).AddComponent<exSprite>();
                animate.States[f].color = new Color(1, 1, 1, 0);
            }
            animate.Frequncy = 0.3f;
            animate.Cicles = 2;
            faces.Add(animate);

            // Opening Box1 sends ToyActivated to the knight, opening Box2 turns off Toy1's
            // collider, and opening Box3 turns off Toy2's. Every box's opening also sends Animate
            // to its face.
            if (previous == null)
            {
                Message(toyLogic.OnOpenBox, box, knight, "ToyActivated");
            }
            else
            {
                // The toy that got out of the way is done: later spears fly through it.
                Act<ActionChangeColliderState>(toyLogic.OnOpenBox, box, a => { a.TargetObject = previous; a.Enabled = false; });
            }
            Message(toyLogic.OnOpenBox, box, face, "Animate");
            // Act runs its setter at once, so the lambda above reads previous while it still holds
            // the last toy, before this reassignment.
            previous = toy;
            toys.Add(box);
        }
        // The boxes in order, leftmost first.
        game.Toys = toys.ToArray();
        Report = () =>
        {
            var shown = new List<string>();
            foreach (var face in faces)
            {
                // Gives the index of the first visible frame, or -1 when none shows, which leaves
                // that toy out. With nothing shown the line reads "toy face: blank", otherwise for
                // example "toy face: Toy2 frame 1".
                var frame = System.Array.FindIndex(face.States, f => f.color.a > 0.5f);
                if (frame >= 0)
                {
                    shown.Add(face.transform.parent.name + " frame " + (frame + 1));
                }
            }
            return "toy face: " + (shown.Count > 0 ? string.Join(", ", shown) : "blank");
        };
    }

    // The keys and the lock: one right key among bad ones.
    static void Keys()
    {
        // Teller time 3, progress total 1 and three sound sources.
        Page(3, 1, "Take", "Right", "Wrong");
        var keys = Obj("Keys", 0, 0).AddComponent<KeyAutoConstructor>();
        keys.Keys = new[]
        {
            new KeyAutoConstructor.KeyData { UID = "Key", Obj = Sprite("Key", -300, 250, 80, 40) },
            new KeyAutoConstructor.KeyData { UID = "BadKey1", Obj = Sprite("BadKey1", -150, 250, 80, 40), isBad = true },
            new KeyAutoConstructor.KeyData { UID = "BadKey2", Obj = Sprite("BadKey2", 0, 250, 80, 40), isBad = true },
        };
        // The lock's item list names all three UIDs, the bad keys included; only isBad tells the
        // keys apart.
        Sprite("Lock", 300, 250, 120, 120).AddComponent<CItemsCollector>().Items = new[] { "Key", "BadKey1", "BadKey2" };
    }
}
