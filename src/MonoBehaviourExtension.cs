using UnityEngine;
using System.Collections;

public static class MonoBehaviourExtension
{
    /// <summary>
    /// Captures the first yielded value whose type is exactly T. Read it through Value once the
    /// coroutine has finished.
    /// </summary>
    public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour obj, IEnumerator coroutine)
    {
        Coroutine<T> coroutineObj = new Coroutine<T>();
        coroutineObj.coroutine = obj.StartCoroutine(coroutineObj.InternalRoutine(coroutine));
        return coroutineObj;
    }
}

public class Coroutine<T>
{
    private T returnVal;
    private System.Exception e;

    public Coroutine coroutine;

    public T Value
    {
        get
        {
            // Value is default(T) if no T was yielded.
            if (e != null)
                throw e; // Re-throw any error that occurred on the sub-routine
            return returnVal;
        }
    }

    public IEnumerator InternalRoutine(IEnumerator coroutine)
    {
        while (true)
        {
            try
            {
                // Check the enumerator
                if (!coroutine.MoveNext())
                    break;
            }
            catch (System.Exception e)
            {
                this.e = e;
                break;
            }

            // Check if the enumerator yielded a value
            object yielded = coroutine.Current;
            // Exact type match: nulls and subclasses of T are passed through as ordinary yields.
            if (yielded != null && yielded.GetType() == typeof(T))
            {
                returnVal = (T)yielded;
                yield break; // Found the desired type, exit.
            }

            // Allow the enumerator to yield
            yield return coroutine.Current;
        }
    }
}
