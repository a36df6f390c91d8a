/*
 * Spawns pig clones along randomly ordered paths. The spawn interval shrinks from PeriodMax to
 * PeriodMin over TimeFromMaxToMin seconds after the start teller ends. Pigs report back by
 * SendMessage: PigFall and PigStandup change a fallen count, and PigDestroy lowers the on-screen
 * count. When the fallen count reaches MaximumPigsOnScreen, spawning stops, and after RestartTimer
 * a StopGame event and OnRestart follow. A RestartGame event resets the counters and starts
 * spawning again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ComponentDescription(Name = "Pig Controller", WorkingScene = "scene-11")]
public class PigController : ComponentBase {
    public GameObject Pig;

    public PathGizmoHelper[] Paths;

    public float PeriodMin;
    public float PeriodMax;

    public float TimeFromMaxToMin;

    /// <summary>
    /// Shuffled path order; each path is used once before the order is reshuffled.
    /// </summary>
    private List<int> m_indexes = new List<int>();

    private int m_currentPath;
    private float m_period;
    private float m_startTime;

    public int MaximumPigsOnScreen;

    public float RestartTimer;
    private int m_pigCount;
    private int m_pigFall;

    /// <summary>
    /// Так как мы текущий не можем сменить путь при быстром клике на экран
    /// нам необходимо чтобы путь не прокладывался до таго момента
    /// пока все не упадут.
    /// </summary>
    private bool m_pigGenerated = true;

    /// <summary>
    /// Помощь необходимо показывать один раз, чтобы не перегружать сцену
    /// </summary>
    private bool m_showHelp = true;

    public EventPoint OnRestart = new EventPoint();

    [GEvents.EventHandler]
    private void OnMashaHided(Page.StartTellerIsDone ev)
    {
        m_startTime = Time.time;
        m_indexes.AddRange(Randomizer.RandomizedIndices(Paths.Length));
        StartCoroutine(WaitForPigGenerate());
    }

    private IEnumerator WaitForPigGenerate()
    {
        // The period is Min + (Max - Min) * (1 - clamp01(elapsed / TimeFromMaxToMin)). With Min 1,
        // Max 3, 60 s and 30 s elapsed, it waits 2 s; from 60 s on, it waits 1 s.
        yield return new WaitForSeconds(m_period = Mathf.Clamp(PeriodMin + (PeriodMax - PeriodMin) * (1f - Mathf.Clamp01((Time.time - m_startTime) / TimeFromMaxToMin)), PeriodMin, PeriodMax));
        GoPig();
        if (m_pigGenerated)
            StartCoroutine(WaitForPigGenerate());
    }

    private void GoPig()
    {
        // At the cap, the tick spawns nothing but the loop keeps going; only PigDestroy lowers the
        // count.
        if (m_pigCount == MaximumPigsOnScreen) return;

        GameObject clone = (GameObject)Instantiate(Pig);

        Transform[] points = Paths[m_indexes[m_currentPath++]].Points;
        List<Vector3> path = new List<Vector3>();
        for (int i = 0; i < points.Length; i++)
        {
            path.Add(points[i].position);
        }
        clone.SendMessage("Move", path);

        if (m_showHelp)
        {
            clone.SendMessage("YouShowHelp");
            m_showHelp = false;
        }

        // Reshuffles after the last index so the next pig starts a new round of paths.
        if (m_currentPath == m_indexes.Count)
        {
            m_currentPath = 0;
            m_indexes.Clear();
            m_indexes.AddRange(Randomizer.RandomizedIndices(Paths.Length));
        }

        m_pigCount++;
    }

    private void PigDestroy()
    {
        m_pigCount--;
    }

    private void PigFall()
    {
        m_pigFall++;
        if (m_pigFall == MaximumPigsOnScreen)
        {
            m_pigGenerated = false;
            Utils.DoWithDelay(this, RestartTimer, () =>
            {
                GEvents.ActionEvent<ActionStopGame.StopGame>.Call(new ActionStopGame.StopGame());
                OnRestart.Raise(gameObject);
            });
        }
    }

    private void PigStandup()
    {
        m_pigFall--;
        if (!m_pigGenerated)
        {
            // The old loop may still be waiting, so its coroutines are stopped before a single new
            // loop starts.
            StopAllCoroutines();
            m_pigGenerated = true;
            StartCoroutine(WaitForPigGenerate());
        }
    }

    [GEvents.EventHandler]
    private void OnRestartGame(ActionRestartGame.RestartGame ev)
    {
        m_pigCount = 0;
        m_pigFall = 0;
        // Resetting the start time returns the spawn period to PeriodMax.
        m_startTime = Time.time;
        m_pigGenerated = true;
        m_indexes.Clear();
        m_indexes.AddRange(Randomizer.RandomizedIndices(Paths.Length));
        StartCoroutine(WaitForPigGenerate());
    }

    [GEvents.EventHandler]
    private void OnGameDone(Page.GameIsDone ev)
    {
        m_pigGenerated = false;
        StopAllCoroutines();
    }
}
