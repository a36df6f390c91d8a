/*
 * Builds a three-case game. Each case starts 1100 to the left of its place at x -300, 0 or 300. It
 * gets From, Place and Out points at x - 1100, x and x + 1100 as its motion parameters. Tapping a
 * case sends Touch with its index to the logic object. Each case carries transparent open art,
 * opaque closed art, red and blue spring art, and one picture per category, all without colliders.
 * Report describes the cases from left to right once all three stand on the screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static void Scene09()
    {
        Page(3, 2, "CasesIn", "CaseOpen", "CasesShuffle");
        var logicObj = Obj("Cases", 0, 0);
        var logic = logicObj.AddComponent<GameProccesLogicS9>();

        // Art without a collider, so a tap on a case hits the case itself.
        GameObject Art(string name, GameObject parent, float dy, float alpha)
        {
            // Placed at the parent's world position shifted by dy, and tinted white at the given
            // alpha; Obj adds no collider.
            var go = Obj(name, parent.transform.position.x, parent.transform.position.y + dy, parent);
            go.AddComponent<exSprite>().color = Utils.SetAlpha(Color.white, alpha);
            return go;
        }

        logic.Cases = new List<GameProccesLogicS9.Case>();
        logic.MotionParameters = new List<GameProccesLogicS9.MotionParameterData>();
        for (var i = 0; i < 3; i++)
        {
            var x = -300 + 300 * i;
            var box = Sprite("Case" + (i + 1), x - 1100, -50, 200, 200);
            // The collider is off at the start, so a case can't be tapped until something turns it
            // on.
            box.GetComponent<Collider>().enabled = false;
            var index = i;
            // Act runs the setter at once, so IntParam gets this iteration's index: 0, 1 or 2.
            Act<ActionUnityMessage>(box.AddComponent<CTouchable>().OnTouch, box, a =>
            {
                a.TargetObject = logicObj;
                a.MethodName = "Touch";
                a.ParamType = ActionUnityMessage.ParameterType.Integer;
                a.IntParam = index;
            });
            var bottom = Obj("Base", x - 1100, -50, box);
            Art("Base art", bottom, -60, 1);
            // The spring sits 100 above the base.
            var spring = Obj("Spring", x - 1100, 50, box);
            logic.Cases.Add(new GameProccesLogicS9.Case
            {
                Container = box.transform,
                Base = bottom,
                OpenState = Art("Open", box, 0, 0),
                CloseState = Art("Closed", box, 0, 1),
                Spring = spring.transform,
                SpringStates = new List<GameProccesLogicS9.Case.SpringStateData>
                {
                    new GameProccesLogicS9.Case.SpringStateData
                    {
                        // Both spring arts start transparent.
                        SpringState = GameProccesLogicS9.Case.SpringStateTypeEnum.Red, Obj = Art("Red spring", spring, 0, 0)
                    },
                    new GameProccesLogicS9.Case.SpringStateData
                    {
                        SpringState = GameProccesLogicS9.Case.SpringStateTypeEnum.Blue, Obj = Art("Blue spring", spring, 0, 0)
                    },
                },
            });
            logic.MotionParameters.Add(new GameProccesLogicS9.MotionParameterData
            {
                From = Obj("From " + (i + 1), x - 1100, -50, logicObj).transform,
                Place = Obj("Place " + (i + 1), x, -50, logicObj).transform,
                Out = Obj("Out " + (i + 1), x + 1100, -50, logicObj).transform,
            });
        }

        // A category shows one picture on each case.
        logic.Categorys = new List<GameProccesLogicS9.CategoryData>();
        // Two categories; picture i of each is a child of case i, 20 below its centre and
        // transparent.
        foreach (var names in new[] { new[] { "Apple", "Pear", "Plum" }, new[] { "Ball", "Doll", "Car" } })
        {
            var pictures = new List<exSprite>();
            for (var i = 0; i < 3; i++)
            {
                pictures.Add(Art(names[i], logic.Cases[i].Container.gameObject, -20, 0).GetComponent<exSprite>());
            }
            logic.Categorys.Add(new GameProccesLogicS9.CategoryData { Pictures = pictures });
        }

        // Once the three cases stand on the screen: each one's place, name and picture, and what an open one holds.
        Report = () =>
        {
            // Sorted by current x, so left, middle and right describe where the cases stand now,
            // not their list order.
            var cases = logic.Cases.OrderBy(c => c.Container.position.x).ToList();
            // Gives "" until every case is within 512 of the centre in x and shows its open or
            // closed art; Look prints nothing for "".
            if (!cases.TrueForAll(c => Mathf.Abs(c.Container.position.x) < 512
                && System.Math.Max(c.OpenState.GetComponent<exSprite>().color.a, c.CloseState.GetComponent<exSprite>().color.a) > 0.5f))
            {
                return "";
            }
            var places = new[] { "left", "middle", "right" };
            var line = "cases:";
            for (var i = 0; i < cases.Count; i++)
            {
                var c = cases[i];
                // IndexOf maps the sorted case back to its list index, which picks that case's
                // picture in each category; the first visible picture is named, otherwise none.
                var picture = logic.Categorys.Select(k => k.Pictures[logic.Cases.IndexOf(c)]).FirstOrDefault(p => p.color.a > 0.5f);
                // For example "cases: left Case2 Pear open with a blue spring, middle Case1 Apple,
                // right Case3 Plum".
                line += (i > 0 ? ", " : " ") + places[i] + " " + c.Container.name + " " + (picture == null ? "" : picture.name);
                if (c.OpenState.GetComponent<exSprite>().color.a > 0.5f)
                {
                    // A spring counts only if its object is active and visible; with none, the
                    // case reads "open, empty".
                    var spring = c.SpringStates.Find(s => s.Obj.activeSelf && s.Obj.GetComponent<exSprite>().color.a > 0.5f);
                    line += spring == null ? " open, empty" : " open with a " + spring.SpringState.ToString().ToLower() + " spring";
                }
            }
            return line;
        };

        logic.ShowTime = 1;
        logic.HelpPoint = Help();
        Act<ActionProgressStep>(logic.OnTrue, logicObj);
        Act<ActionTellerIcon>(logic.OnTrue, logicObj, a => a.ActionType = TellerIcon.IconActionType.Good);
        Act<ActionTellerIcon>(logic.OnFalse, logicObj, a => a.ActionType = TellerIcon.IconActionType.Wrong);
        PlaySound(logic.OnShowCase, logicObj, "CasesIn");
        PlaySound(logic.OnOpenCase, logicObj, "CaseOpen");
        PlaySound(logic.OnPermutateCase, logicObj, "CasesShuffle");
    }
}
