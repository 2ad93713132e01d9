/*
 * Wraps an enumerator so it can be cut short: once Stop drops the inner generator, MoveNext
 * returns false, which ends a coroutine iterating the wrapper; Reset then does nothing and Current
 * throws.
 */
using UnityEngine;
using System.Collections;

// base class
public class StoppableCoroutine : IEnumerator
{
	protected IEnumerator generator;
	
	public StoppableCoroutine(IEnumerator generator)
	{
		this.generator = generator;
	}
	
	public void Stop()
	{
		this.generator = null;
	}
	
	public bool MoveNext()
	{
		if(this.generator != null)
		{
			return this.generator.MoveNext();
		}
		return false;
	}
	
	public void Reset()
	{
		if(this.generator != null)
		{
			this.generator.Reset();
		}
	}
	
	public object Current { get
	{
		if(this.generator != null)
		{
			return this.generator.Current;
		}
		throw new System.InvalidOperationException();
	} }
}

public static class StoppableCoroutineExtensions
{
	/// <summary>
	/// Lets any IEnumerator be wrapped with generator.MakeStoppable().
	/// </summary>
	public static StoppableCoroutine MakeStoppable(this IEnumerator generator)
	{
		return new StoppableCoroutine(generator);
	}
}
