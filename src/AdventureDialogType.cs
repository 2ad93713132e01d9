/*
 * Names three adventure dialog moments: intro, node complete and outro.
 */
using Newtonsoft.Json;

public enum AdventureDialogType
{
	INTRO,
	NODE_COMPLETE,
	OUTRO
}
