/*
 * Provides a minimal state machine base for components: each State owns a list of Job objects, and
 * assigning the state property exits the old state, which kills and clears its jobs, before
 * storing and entering the new one. Jobs added to a state therefore end on the next transition,
 * and subclasses supply their own EnterState.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleFSM : MonoBehaviour
{
    public class State
    {
        public List<Job> jobs;

        public State(string name)
        {
            this.name = name;
            jobs = new List<Job>();
        }

        public string name { get; private set; }

        public void AddJob(Job job)
        {
            jobs.Add(job);
        }

        public void ClearJobs()
        {
            // Null entries are skipped for Kill but still removed by the Clear that follows.
            foreach(Job job in jobs)
            {
                if (job != null)
                {
                    job.Kill();
                }
            }
            jobs.Clear();
        }
    }

    public State _state;

    public State state
    {
        get
        {
            return _state;
        }

        set
        {
            // Exit runs before the new value is stored, so assigning the same state again still
            // kills its jobs and then re-enters it; a null old state is skipped by ExitState.
            ExitState(_state);
            _state = value;
            EnterState(_state);
        }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Overrides should not call this base, which only logs a warning; it also receives null when
    /// the state is set to null.
    /// </summary>
    protected virtual void EnterState(State stateEntered)
    {
        Debug.LogWarning("WARNING: SimpleFSM EnterState base implementation shouldn't be called");
    }

    protected virtual void ExitState(State stateExited)
    {
        if (stateExited != null)
        {
            stateExited.ClearJobs();
        }
    }

    protected virtual void Update()
    {
    }

    protected virtual void LateUpdate()
    {
    }
}
