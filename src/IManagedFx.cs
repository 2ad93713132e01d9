/*
 * Managed effect played as a coroutine that signals its end through fxCompleteCallback; it also
 * carries a group name and a coroutainer.
 */
using System.Collections;

public delegate void fxCompleteCallback(IManagedFx fx);

public interface IManagedFx
{
	string Group { get; set; }

	FxCoroutainer Coroutainer { get; set; }

	IEnumerator Play(fxCompleteCallback completeCallback);

	IEnumerator CleanUp();
}
