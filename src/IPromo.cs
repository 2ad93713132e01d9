/*
 * Promotion record with an id, a group, a string enabled flag, and optional duration and end time.
 */
using System;

public interface IPromo
{
	TimeSpan? Duration { get; }

	string Group { get; }

	string Enabled { get; }

	string Id { get; }

	DateTime? Until { get; }
}
