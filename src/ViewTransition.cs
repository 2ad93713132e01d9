/*
 * Runs a view transition as a state machine of coroutines. From IDLE, StartTransition stores the
 * callbacks and delays, then goes through preparing, ready (with the ready callback), an optional
 * start delay and loading. OnLoading then waits the minimum delay, calls the waiting callback, and
 * either ends at once or waits for the load. EndTransition moves the sequence toward its end from
 * whatever state it finds. coEndTransition then calls PrepareToExit and OnEnding before returning
 * to IDLE. Subclasses hook the virtual stages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo;
using DorveRo.Network;
using UnityEngine;

public abstract class ViewTransition : MonoBehaviour
{
    protected enum State
	{
		IDLE,
		PREPARINGTOLOAD,
		READYTOLOAD,
		LOADING,
		WAITINGFORLOAD,
		LOADED,
		ENDING
	}
	
	public enum Type
	{
		NONE,
		MENU,
		MEGALUCKYMACHINE,
		GAME,
		BONUSGAME_IN,
		BONUSGAME_OUT,
		JOURNEY
	}

	private State state;

	private float minStartDelay;
	private float minWaitDelay;

	private Action readyToLoadCallback;
	private Action waitingForLoadCallback;
	private Action completionCallback;

	protected Type type;

    private IEnumerator coStartTransition()
    {
        SetState(State.PREPARINGTOLOAD);

        yield return StartCoroutine(PrepareToLoad());

        SetState(State.READYTOLOAD);
        OnReadyToLoad();

        // Zero or negative delays skip the wait.
        if (minStartDelay > 0.0f)
        {
            yield return new WaitForSeconds(minStartDelay);
        }

        SetState(State.LOADING);
        OnLoading();
    }

    private IEnumerator coWaitForLoad()
    {
        // Wait out the minimum delay, if any, before continuing
        if (minWaitDelay > 0.0f)
        {
            yield return new WaitForSeconds(minWaitDelay);
        }

        if (waitingForLoadCallback != null)
        {
            waitingForLoadCallback();
        }

        // LOADED here means EndTransition was called while the state was LOADING.
        if (GetState() == State.LOADED)
        {
            // Exit early if content loaded before getting to this point
            StartCoroutine("coEndTransition");
        }
        else
        {
            SetState(State.WAITINGFORLOAD);
            OnWaitingForLoad();
        }
    }

    public virtual IEnumerator coEndTransition()
    {
        // Necessary, otherwise the coroutine will end immediately because of the coroutine manager giving no frame interval for things outside of Update
        yield return null;

        SetState(State.ENDING);

        yield return StartCoroutine(PrepareToExit());
        OnEnding();

        SetState(State.IDLE);
    }

	protected State GetState()
	{
		return this.state;
	}

	protected void SetState(State state)
	{
		this.state = state;
	}

	protected virtual IEnumerator PrepareToLoad()
	{
        yield return null;
	}

	protected virtual void OnReadyToLoad()
	{
		if (readyToLoadCallback != null)
		{
			readyToLoadCallback();
		}
	}

	protected virtual void OnLoading()
	{
		StartCoroutine("coWaitForLoad");
	}

	protected virtual void OnWaitingForLoad()
	{
		return;
	}

	protected virtual IEnumerator PrepareToExit()
	{
        yield return null;
	}

	protected virtual void OnEnding()
	{
		if (completionCallback != null)
		{
			completionCallback();
		}
	}

	public Type TransitionType 
	{
		get { return this.type; }
		set { this.type = value; }
	}

	public void StartTransition(Action completionCallback = null, Action readyToLoadCallback = null, Action waitingForLoadCallback = null, float minStartDelay = 0, float minWaitDelay = 0)
	{
		this.completionCallback = completionCallback;
		this.readyToLoadCallback = readyToLoadCallback;
		this.waitingForLoadCallback = waitingForLoadCallback;
		this.minStartDelay = minStartDelay;
		this.minWaitDelay = minWaitDelay;

		// While a transition is already running its stage is left alone: the ready and waiting
		// callbacks fire at once and the new completion callback replaces the old one.
		if (GetState() == State.IDLE)
		{
			// Coroutines are started by name, which is what lets StopCoroutine with the same name
			// stop them.
			StartCoroutine("coStartTransition");
		}
		else
		{
			if (this.readyToLoadCallback != null)
			{
				this.readyToLoadCallback();
			}
			if (this.waitingForLoadCallback != null)
			{
				this.waitingForLoadCallback();
			}
		}

	}

	public virtual void EndTransition(bool restartingSession)
	{
		if (restartingSession)
		{
			// Dropping the completion callback means the caller is not notified when the
			// transition ends.
			this.completionCallback = null;
		}

		switch(GetState())
		{
			// When still IDLE or preparing the sequence is stopped and the caller is released through its
			// callbacks without any animation.
			case State.IDLE:
			case State.PREPARINGTOLOAD:
				StopCoroutine("coStartTransition");
				SetState(State.IDLE);
				if (readyToLoadCallback != null)
				{
					readyToLoadCallback();
				}
				if (completionCallback != null)
				{
					completionCallback();
				}
				break;
			// Stopping here means OnLoading never runs, so the waiting callback is not called; the
			// ending starts straight away.
			case State.READYTOLOAD:
				StopCoroutine("coStartTransition");
				StartCoroutine("coEndTransition");
				break;
			case State.WAITINGFORLOAD:
				StartCoroutine("coEndTransition");
				break;
			default:
				// LOADING, LOADED and ENDING only mark the load as done; coWaitForLoad checks for
				// LOADED and ends the transition itself.
				SetState(State.LOADED);
				break;
		}
	}
}
