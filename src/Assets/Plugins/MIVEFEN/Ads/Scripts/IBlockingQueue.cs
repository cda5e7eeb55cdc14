using System.Threading;

namespace MIVEFEN.Networking
{
	/// <summary>
	/// A thread-safe queue: ad callbacks arrive on the SDK's threads and are queued here, to be run on the main thread.
	/// </summary>
	public interface IBlockingQueue<T>
		where T : class
	{
		void Enqueue(T message);

		/// <summary>The next message, or null if the queue is empty.</summary>
		T DequeueNonBlocking();

		/// <summary>Waits for the next message; null when shut down.</summary>
		T Dequeue();

		/// <summary>Waits up to <paramref name="timeout"/> ms for the next message; null on timeout or shut down.</summary>
		T Dequeue(int timeout);

		IBlockingQueue<T> GetForNewPeer();

		void Close();

		void SetShutdownWaitHandle(EventWaitHandle shutdownHandle);
	}
}
