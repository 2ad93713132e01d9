/*
 * Decides whether an app version is below a required minimum. It compares major.minor.patch
 * strings numerically, part by part, and never asks for an upgrade when either string cannot be
 * parsed.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

class VersionUtility
{
	class Version : IComparable<Version>
	{
		/// <summary>
		/// Requires exactly three dot-separated digit groups, so "1.2" or "1.2.3-beta" leave
		/// IsValid false.
		/// </summary>
		private static readonly Regex validator = new Regex(@"^(\d+)\.(\d+)\.(\d+)$");
		public bool IsValid { get; private set; }
		private int[] parts = new int[3];

		public Version(string version)
		{
			if (String.IsNullOrEmpty(version))
			{
				return;
			}

			Match match = validator.Match(version);

			if (!match.Success)
			{
				return;
			}

			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = int.Parse(match.Groups[i + 1].Value);
			}

			IsValid = true;
		}

		/// <summary>
		/// Compares in numeric order, not string order, so 1.10.0 is above 1.9.0 because 10 &gt; 9
		/// at the second part.
		/// </summary>
		public int CompareTo(Version other)
		{
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i] > other.parts[i])
				{
					return 1;
				}

				if (parts[i] < other.parts[i])
				{
					return -1;
				}
			}

			return 0;
		}

		public static bool operator < (Version a, Version b)
		{
			return a.CompareTo(b) == -1;
		}

		public static bool operator > (Version a, Version b)
		{
			return a.CompareTo(b) == 1;
		}
	}

	public static bool IsUpgradeRequired(string appVersion, string minVersion)
	{
		Version client = new Version(appVersion);

		if(!client.IsValid)
		{
			Trace.TraceError("Invalid app version. Not forcing an upgrade.");
			return false;
		}

		Version minimum = new Version(minVersion);

		if(!minimum.IsValid)
		{
			Trace.TraceError("Invalid minimum client version. Not forcing an upgrade.");
			return false;
		}

		// Equal versions return false, so version 2.4.0 against a minimum of 2.4.0 needs no
		// upgrade.
		return client < minimum;
	}
}
