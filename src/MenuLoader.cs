/*
 * Adds only an empty constructor to ViewLoader.
 */
using UnityEngine;

public class MenuLoader : ViewLoader
{
	public MenuLoader()
	{
	}
}
