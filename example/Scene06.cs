/*
 * Lays out three pictures, Cat, Dog and Fox, along the bottom at x -300, 0 and 300, and a frame
 * for each along the top with x mirrored, so the Cat frame sits at 300 above the Fox picture. Each
 * frame collects only its own UID, and each name gets a Tale speech sound.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void Scene06()
    {
        var page = Page(5, 3, "Touch", "Return", "Right", "Show", "Go");
        var controller = Obj("Picture controller", 0, 0);
        var pictures = controller.AddComponent<ScenarioPictureController>();
        // The teller's start sends DoMashaHelper to the picture controller.
        Message(page.GetComponent<Page>().OnTellerStart, page, controller, "DoMashaHelper");
        // Three start steps of 1 each.
        pictures.TimeStepForStartGame = new List<float> { 1, 1, 1 };
        var objects = new List<ScenarioPictureController.GameObjectData>();
        var x = -300;
        foreach (var uid in new[] { "Cat", "Dog", "Fox" })
        {
            Sound("Tale" + uid, "Speech");
            var picture = Sprite(uid, x, -250, 150, 150);
            picture.AddComponent<SmoothMoves.BoneAnimation>().DefaultClip = "Show";
            var frame = Sprite(uid + "Frame", -x, 150, 160, 160);
            frame.AddComponent<CItemsCollector>().Items = new[] { uid };
            objects.Add(new ScenarioPictureController.GameObjectData { ItemUID = uid, DraggedObj = picture, Collector = frame });
            x += 300;
        }
        pictures.Objects = objects.ToArray();
        pictures.HelpPoints = Help();
        Message(pictures.OnShowPicture, controller, null, "Play");
        PlaySound(pictures.OnShowPicture, controller, "Show");
        PlaySound(pictures.OnDoGame, controller, "Go");
    }
}
