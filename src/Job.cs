using System.Collections;
using UnityEngine;

/// <summary>
/// A coroutine that belongs to no scene object: it runs on a runner kept across scene loads
/// (made again if it was destroyed), so it goes on until it ends or is killed.
/// </summary>
public class Job
{
	private class Runner : MonoBehaviour { }

	private static Runner runner;

	private readonly IEnumerator routine;
	private bool started;
	private bool killed;

	public Job(IEnumerator routine, bool start = true)
	{
		this.routine = routine;
		if(start)
			Start();
	}

	public void Start()
	{
		if(started || killed)
			return;
		started = true;

		if(runner == null)
		{
			GameObject go = new GameObject("JobRunner");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
		runner.StartCoroutine(Run());
	}

	/// <summary>
	/// Stops the coroutine; it is not advanced again.
	/// </summary>
	public void Kill()
	{
		killed = true;
	}

	private IEnumerator Run()
	{
		while(!killed && routine.MoveNext())
			yield return routine.Current;
	}
}
