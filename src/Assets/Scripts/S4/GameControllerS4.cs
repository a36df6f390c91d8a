/*
 * Runs the pig-sinking round. Once the start teller finishes, it starts a difficulty timer and a
 * sinking loop. The loop waits a random period, sends Sink to up to m_currentDifficulty pigs from
 * the front of a shuffled pool, removes them from the pool, and schedules itself again. Saved pigs
 * return through PigSaved and are shuffled back in. Stop and game-done events call
 * StopAllCoroutines, and restart rebuilds the pool and starts both loops again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ex2D.Detail;
using GEvents;

[ComponentDescription(Name = "Game Controller", WorkingScene = "scene-04")]
public class GameControllerS4 : ComponentBase
{
	public List<GameObject> Pigs;
	public float[] StepTimeDifficultyUp;
	public float MaxValuePeriodSink;
	public float MinValuePeriodSink;
	public float MaxSinkSpeed;
	public float MinSinkSpeed;
	public HelpPointData HelpPoint;
	
	public EventPoint OnRestart = new EventPoint();
	public EventPoint OnSink = new EventPoint();
	public EventPoint OnSaving = new EventPoint();
	public EventPoint OnSave = new EventPoint();
	public EventPoint OnNoSink = new EventPoint();

	private int m_currentDifficulty = 1;
	/// <summary>
	/// Set when the first sinking pig becomes the help point; restart does not clear it, so the
	/// help is shown once per component lifetime.
	/// </summary>
	private bool m_showHelp;

	private List<GameObject> m_availablePigs = new List<GameObject>();

	private void Start()
	{
		m_availablePigs.AddRange(Randomizer.PermutateList(Pigs));
	}

	[EventHandler]
	private void OnMashaHided(Page.StartTellerIsDone ev)
	{
		NextDifficulty();
		SinkPigs();
	}

	private void SinkPigs()
	{
		Utils.DoWithDelay(this, UnityEngine.Random.Range(MinValuePeriodSink, MaxValuePeriodSink), () => {
			for (int i = 0; i < m_currentDifficulty; ++i)
			{
				if (m_availablePigs.Count > 0)
				{
					m_availablePigs[0].SendMessage("Sink", UnityEngine.Random.Range(MinSinkSpeed, MaxSinkSpeed));

					OnSink.Raise(gameObject);

					if (!m_showHelp)
					{
						m_showHelp = true;

						HelpPoint.SetPointPosition(0, m_availablePigs[0].transform.position);
						HelpPoint.SetPointPosition(1, m_availablePigs[0].transform.position);

						GEvents.ActionEvent<HelperLogic.ShowHelp>.Call(new HelperLogic.ShowHelp());
					}
					
					m_availablePigs.RemoveAt(0);
				}
			}
			
			SinkPigs();
		});
	}

	private void PigSaved(GameObject pig)
	{
		m_availablePigs.Add(pig);
		m_availablePigs = Randomizer.PermutateList(m_availablePigs);

		OnSave.Raise(gameObject);

		// A full pool means no pig is sinking, so OnNoSink is raised.
		if (m_availablePigs.Count == Pigs.Count)
			OnNoSink.Raise(gameObject);
	}

	private void PigSaving()
	{
		OnSaving.Raise(gameObject);

		// When the pool is one away from Pigs.Count, the pig being saved is the only one out, so
		// OnNoSink is raised while the save is still in progress.
		if (Mathf.Abs(m_availablePigs.Count - Pigs.Count) == 1)
			OnNoSink.Raise(gameObject);
	}

	private void NextDifficulty()
	{
		// The delay index is difficulty - 1. With three steps, difficulty goes 1→2→3→4, and the
		// recursion stops once the value passes the array length.
		Utils.DoWithDelay(this, StepTimeDifficultyUp[m_currentDifficulty - 1], () => {
			m_currentDifficulty++;
			if (m_currentDifficulty <= StepTimeDifficultyUp.Length)
				NextDifficulty();
		});
	}

	[EventHandler]
	private void OnStopGame(ActionStopGame.StopGame ev)
	{
		StopAllCoroutines();
		OnRestart.Raise(gameObject);
	}

	[EventHandler]
	private void OnRestartGame(ActionRestartGame.RestartGame ev)
	{
		m_availablePigs.Clear();
		m_availablePigs.AddRange(Randomizer.PermutateList(Pigs));
		m_currentDifficulty = 1;

		NextDifficulty();
		SinkPigs();
	}

	[EventHandler]
	private void OnGameDone(Page.GameIsDone ev)
	{
		StopAllCoroutines();
	}
}
