/*
 * Memory pairs game. Each bubble prefab is cloned twice, and the clones are shuffled and handed
 * out one per Bird01 in the scene. Birds report touches here: the first is held and the second is
 * compared with it by bubble name. After short delays, a matching pair is rewarded and flown away,
 * while a non-matching pair is hidden again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Game01 : Singleton<Game01>
{
    public List<GameObject> BubblesPrefabs;

    public SoundSource2 TouchBirdSound;
    public SoundSource2 GoodBirdsSound;
    public SoundSource2 WrongBirdsSound;

    void InitializeBirds()
    {
        var randomBubbles = new List<GameObject>();

        BubblesPrefabs.ForEach(prefab =>
            {
                var first = (GameObject)GameObject.Instantiate(prefab);
                first.name = Logs.Fmt("Bubble 1 - {0}", first.GetComponent<Bubble01>().name);

                var second = (GameObject)GameObject.Instantiate(prefab);
                second.name = Logs.Fmt("Bubble 2 - {0}", second.GetComponent<Bubble01>().name);

                randomBubbles.Add(first);
                randomBubbles.Add(second);
            });

        randomBubbles = Randomizer.PermutateList(randomBubbles);
        var birds = (Bird01[])FindObjectsOfType(typeof(Bird01));
        // Needs exactly two birds per prefab: 3 prefabs make 6 bubbles, so 6 Bird01 objects must
        // exist or an exception is thrown.
        if (birds.Length != randomBubbles.Count)
        {
            throw new BrokenLogicException("Birds and bubbles - bad count");
        }

        for (var i = 0; i < birds.Length; ++i)
        {
            var bird = birds[i];
            bird.SetBubble(randomBubbles[i].GetComponent<Bubble01>());
        }
    }

    void Start()
    {
        InitializeBirds();
    }

    /// <summary>
    /// First bird of the current pair; null while waiting for a first touch.
    /// </summary>
    private Bird01 m_bird1;

    public void TouchBird(Bird01 bird)
    {
        TouchBirdSound.Play();

        bird.ShowBubble();

        if (m_bird1 == null)
        {
            m_bird1 = bird;
        }
        else
        {
            var bird1 = m_bird1;
            var bird2 = bird;
            // Cleared before the delayed actions run, so a new pair can begin at once while the
            // previous pair's effects play out.
            m_bird1 = null;

            if (bird1.BubbleName == bird2.BubbleName)
            {
                // On a match, the sound plays at 0.5 s, the bubbles start hiding at 0.6 s and both
                // birds fly away at 0.75 s.
                Utils.DoWithDelay(this, 0.5f, () =>
                    {
                        GoodBirdsSound.Play();
                    });

                TellerIcon.IconAction.Good();

                GEvents.ActionEvent<ProgressTextHelper.ProgressAdd>.Call();

                Utils.DoWithDelay(this, 0.6f, () =>
                    {
                        bird1.HideBubble();
                        bird2.HideBubble();
                    });

                Utils.DoWithDelay(this, 0.75f, () =>
                    {
                        bird1.FlyAway();
                        bird2.FlyAway();
                    });
            }
            else
            {
                // On a miss, both bubbles are hidden at 0.5 s. The birds stay and can be touched
                // again once their hide fades finish.
                Utils.DoWithDelay(this, 0.5f, () =>
                    {
                        WrongBirdsSound.Play();
                    });

                TellerIcon.IconAction.Wrong();

                Utils.DoWithDelay(this, 0.5f, () =>
                    {
                        bird1.HideBubble();
                        bird2.HideBubble();
                    });
            }
        }
    }
}
