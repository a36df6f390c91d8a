/*
 * Builds one pig template marked as a prefab and hands it to a pig controller. The controller also
 * gets three paths of points running from y 430 to -430, periods between 1 and 3,
 * MaximumPigsOnScreen of 3 and a restart timer of 1. The pig plays sounds on OnFall and OnMove. On
 * OnHide it sends PigDestroy to the controller and deactivates itself. Report lists the fallen
 * pigs by their screen position.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void Scene11()
    {
        Page(3, 10, "PigFall", "PigGo");
        var controllerObj = Obj("Pigs", 0, 0);
        var controller = controllerObj.AddComponent<PigController>();
        var hand = Obj("Help hand", 0, 200);
        hand.AddComponent<exSprite>();
        hand.SetActive(false);

        var pig = Sprite("Pig", 0, 0, 120, 120);
        var logic = pig.AddComponent<PigLogicS11>();
        logic.Pig = Obj("Pig art", 0, 0, pig);
        logic.Pig.AddComponent<exSprite>();
        logic.SpeedMin = 100;
        logic.SpeedMax = 150;
        logic.FallPeriodMin = 1;
        logic.FallPeriodMax = 2;
        logic.ScaleMultiply = 1;
        logic.PigsController = controllerObj;
        logic.HelpHand = hand;
        Message(pig.AddComponent<CTouchable>().OnTouch, pig, null, "Touch");
        // Only a fallen pig can be tapped: its collider is off until it falls.
        pig.GetComponent<Collider>().enabled = false;
        Act<ActionChangeColliderState>(logic.OnFall, pig, a => a.Enabled = true);
        PlaySound(logic.OnFall, pig, "PigFall");
        PlaySound(logic.OnMove, pig, "PigGo");
        Message(logic.OnHide, pig, controllerObj, "PigDestroy");
        Act<ActionChangeActive>(logic.OnHide, pig, a => a.Activate = false);
        Act<ActionProgressStep>(logic.OnProgress, pig);
        // OnShowHelp activates the help hand, which starts inactive at (0, 200).
        Act<ActionChangeActive>(logic.OnShowHelp, pig, a => { a.TargetObject = hand; a.Activate = true; });
        Engine.MarkPrefab(pig);
        controller.Pig = pig;

        // The first element of each row is a float literal, which makes every row a float[]; the
        // rows hold four, four and three x values.
        var xs = new[] { new[] { -350f, -250, -380, -300 }, new[] { 0f, 80, -60, 20 }, new[] { 350f, 260, 380 } };
        controller.Paths = new PathGizmoHelper[xs.Length];
        for (var i = 0; i < xs.Length; i++)
        {
            var path = Obj("Path " + (i + 1), 0, 0);
            controller.Paths[i] = path.AddComponent<PathGizmoHelper>();
            controller.Paths[i].Points = new Transform[xs[i].Length];
            for (var j = 0; j < xs[i].Length; j++)
            {
                // Points spread evenly from 430 down to -430: four points give 430, 143.3, -143.3
                // and -430, and three give 430, 0 and -430.
                var y = 430 - 860f * j / (xs[i].Length - 1);
                controller.Paths[i].Points[j] = Obj("Point " + (j + 1), xs[i][j], y, path).transform;
            }
        }
        controller.PeriodMin = 1;
        controller.PeriodMax = 3;
        controller.TimeFromMaxToMin = 30;
        controller.MaximumPigsOnScreen = 3;
        controller.RestartTimer = 1;
        Act<ActionRestartGame>(controller.OnRestart, controllerObj);
        Report = () =>
        {
            var fallen = new List<string>();
            // A pig counts as fallen when its collider is enabled, and it is listed at its rounded
            // screen pixels, for example "fallen pigs: at 512 384".
            foreach (PigLogicS11 p in Object.FindObjectsOfType(typeof(PigLogicS11)))
            {
                if (p.GetComponent<Collider>().enabled)
                {
                    var at = Host.ScreenOf(p.gameObject);
                    fallen.Add(Logs.Fmt("at {0} {1}", Mathf.RoundToInt(at.x), Mathf.RoundToInt(at.y)));
                }
            }
            return "fallen pigs: " + (fallen.Count > 0 ? string.Join(", ", fallen) : "none");
        };
    }
}
