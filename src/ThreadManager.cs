using System;
using System.Threading;

/// <summary>
/// Runs work off the main thread. The work must only touch data that the main thread reads
/// after a flag the work sets last (as FriendController does with facebookFriendsReady).
/// </summary>
public static class ThreadManager
{
	/// <summary>
	/// Queues the action on a thread-pool thread; an exception it throws is logged, not raised.
	/// </summary>
	public static void RunAsync(Action action)
	{
		ThreadPool.QueueUserWorkItem(state =>
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.TraceError("ThreadManager.RunAsync: " + e);
			}
		});
	}
}
