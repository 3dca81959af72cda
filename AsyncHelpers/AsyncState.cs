/*
 * Holds a completion event, cancel flag and retry counter.
 */
using System.Threading;

namespace AsyncHelpers
{
	internal class AsyncState
	{
		internal ManualResetEvent CompletedEvent;

		internal bool IsCancelled;

		internal int RetryCount;
	}
}
