/*
 * Go writes one fixed build-description line, joined from three literals, through Debug.Log.
 */
using UnityEngine;

public class DefineTester
{
    public DefineTester ()
	{
	}

	public static void Go()
	{
		string s = "Compiling for ";
		
		s += "GOOGLEPLAY : ";
		
		s += "PROD";
		
		Debug.Log(s);
	}
}
