/*
 * Builds a running-pig game. The pig scrolls the background at speed 0.1 and is given an inactive
 * mail template. A collected mail destroys itself, sends CollectMail to the pig, plays Right and
 * hides the mailbox's Flag bone. A mail's OnFail stops and restarts the game.
 */
using UnityEngine;

public static partial class Scenes
{
    static void Scene07()
    {
        var page = Page(2, 5, "Right", "Drop");
        Act<ActionStopGame>(page.GetComponent<Page>().OnGameDone, page);
        var background = Obj("Background", 0, 0);
        background.AddComponent<Renderer>();
        var mailbox = Sprite("Mailbox", -300, 200, 150, 150);
        mailbox.AddComponent<CItemsCollector>().Items = new[] { "Mail" };
        mailbox.AddComponent<SmoothMoves.BoneAnimation>();

        var pig = Obj("Pig", -100, -150);
        pig.AddComponent<SmoothMoves.BoneAnimation>();
        pig.AddComponent<Animation>();
        var logic = pig.AddComponent<RunningPigLogic>();
        logic.MailBoneName = "Mail";
        logic.MailPoint = Obj("Mail point", -60, -120, pig).transform;
        // The run clip is an empty clip named Run.
        logic.RunClip = new AnimationClip { name = "Run" };
        logic.Period = 3;
        // Over times 0 to 1, ChangePeriod falls from 1 to 0.5 and ChangeSpeed rises from 1 to 2.
        logic.ChangePeriod = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.5f));
        logic.ChangeSpeed = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 2));
        logic.ProgressStepTime = 2;
        logic.ScrollingObjects = new[] { new RunningPigLogic.ScrollingObjectData { Obj = background, Speed = 0.1f } };
        Act<ActionProgressStep>(logic.OnProgress, pig);
        PlaySound(logic.OnDropMail, pig, "Drop");

        // The template the pig clones: its components and EventPoints are copied into each mail.
        var mail = Sprite("Mail", 0, 0, 60, 40);
        mail.SetActive(false);
        mail.AddComponent<MailLogic>().Speed = 100;
        Message(mail.AddComponent<CTouchable>().OnTouch, mail, null, "GrabMail");
        var item = mail.AddComponent<CCollectedItem>();
        item.AllowDrag = true;
        item.ItemUid = ItemsClass.GetItemUid("Mail");
        item.ReturnToStartPosition = true;
        Message(item.OnCollected, mail, null, "SelfDestroy");
        Message(item.OnCollected, mail, pig, "CollectMail");
        PlaySound(item.OnCollected, mail, "Right");
        Act<ActionHideBone>(item.OnCollected, mail, a => { a.TargetObject = mailbox; a.BoneName = "Flag"; });
        var fail = mail.GetComponent<MailLogic>().OnFail;
        // Both actions go on the same OnFail point, with the stop added first.
        Act<ActionStopGame>(fail, mail);
        Act<ActionRestartGame>(fail, mail);
        logic.Mail = mail;
    }
}
