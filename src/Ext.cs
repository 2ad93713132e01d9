/*
 * Formats int and string arrays as bracketed, comma-separated text, e.g. {1, 2, 3} gives "[1, 2,
 * 3]" and an empty array gives "[]".
 */
using System.Linq;

public static class Ext
{
	public static string ToMyString(this int[] myInt)
	{
		string my = "[";
		for (int i = 0; i < myInt.Count(); i++)
		{
			// The last element gets no trailing separator.
			if (i != myInt.Count()-1)
				my += myInt[i].ToString() + ", ";
			else
				my += myInt[i].ToString();
		}
		my += "]";
		return my;
	}
	
	public static string ToMyString(this string[] mySS)
	{
		string my = "[";
		for (int i = 0; i < mySS.Count(); i++)
		{
			if (i != mySS.Count()-1)
				my += mySS[i] + ", ";
			else
				my += mySS[i];
		}
		my += "]";
		return my;
	}
}
