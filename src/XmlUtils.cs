/*
 * Searches only the direct children of an XML node and returns the first match, by node name or by
 * android:name attribute, or null when none matches.
 */
using System;
using System.Xml;

public class XmlUtils
{
	public static XmlNode FindChildNode(XmlNode parent, String name)
	{
		XmlNode child = parent.FirstChild;
		while (child != null)
		{
			// Exact, case-sensitive match on the qualified name, prefix included.
			if (child.Name.Equals(name))
			{
				return child;
			}
			
			child = child.NextSibling;
		}
		return null;
	}
	
	public static XmlElement FindChildElementByAndroidName(XmlNode parent, String androidName)
	{
		XmlNode child = parent.FirstChild;
		String androidNamespace = parent.GetNamespaceOfPrefix("android");
		
		while (child != null)
		{
			if (child is XmlElement &&
			    ((XmlElement)child).GetAttribute("name", androidNamespace) == androidName)
			{
				return child as XmlElement;
			}
			
			child = child.NextSibling;
		}
		return null;
	}
}
