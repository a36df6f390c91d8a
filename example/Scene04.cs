/*
 * Builds three pigs at x -300, 0 and 300. Each pig has a sink point 100 below it, a splash sound,
 * and a water child that plays on OnSink. A game controller then takes the pig list together with
 * the sink periods, speeds and difficulty steps, and it restarts the game on OnRestart.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void Scene04()
    {
        Page(3, 5, "Sink", "Save", "Splash");
        var pigs = new List<GameObject>();
        for (var i = 0; i < 3; i++)
        {
            // x is -300, 0 and 300 for i = 0, 1 and 2.
            var x = -300 + i * 300;
            var pig = Sprite("Pig" + (i + 1), x, 0, 150, 150);
            pig.GetComponent<Collider>().enabled = false; // on while sinking (PigLogicS4.Sink)
            pig.AddComponent<SmoothMoves.BoneAnimation>().DefaultClip = "Idle";
            var logic = pig.AddComponent<PigLogicS4>();
            logic.SinkTargetPoint = Obj("Pig" + (i + 1) + "Bottom", x, -100).transform;
            logic.SpeedForSave = 200;
            PlaySound(logic.OnSink, pig, "Splash");
            // OnIdle sends Play with no target object given.
            Message(logic.OnIdle, pig, null, "Play");
            var water = Obj("Pig" + (i + 1) + " water", x, 0, pig);
            water.AddComponent<SmoothMoves.BoneAnimation>().DefaultClip = "Sink";
            Message(logic.OnSink, pig, water, "Play");
            pigs.Add(pig);
        }

        // Created after the pigs, so the pigs handle StopGame before the controller restarts the game.
        var controller = Obj("Game controller", 0, 0);
        pigs.ForEach(pig => pig.GetComponent<PigLogicS4>().GameController = controller);
        var game = controller.AddComponent<GameControllerS4>();
        game.Pigs = pigs;
        // Two difficulty steps, at 5 and at 10.
        game.StepTimeDifficultyUp = new[] { 5f, 10f };
        // Sink periods run between 2 and 3 and sink speeds between 20 and 40, against a save speed
        // of 200 set on each pig.
        game.MinValuePeriodSink = 2;
        game.MaxValuePeriodSink = 3;
        game.MinSinkSpeed = 20;
        game.MaxSinkSpeed = 40;
        game.HelpPoint = Help();
        Act<ActionRestartGame>(game.OnRestart, controller);
        PlaySound(game.OnSink, controller, "Sink");
        PlaySound(game.OnSave, controller, "Save");
    }
}
