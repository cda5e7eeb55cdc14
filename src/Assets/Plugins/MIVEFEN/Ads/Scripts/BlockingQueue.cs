using System;
using System.Collections.Generic;
using System.Threading;

namespace MIVEFEN.Networking
{
	/// <summary>
	/// T must be a class because the dequeue methods return null to mean empty, timed out or shut
	/// down. A null item cannot be told apart from these.
	/// </summary>
	internal sealed class BlockingQueue<T> : IBlockingQueue<T>, IDisposable
		where T : class
	{
		private Queue<T> _queue = new Queue<T>();
		private readonly object _lock = new object();
		private readonly AutoResetEvent _waitHandle = new AutoResetEvent(false);
		private EventWaitHandle _shutdownHandle =  new ManualResetEvent(false);

		internal BlockingQueue() { }

		public void Enqueue(T message)
		{
			// After Close, every method throws ObjectDisposedException.
			if (this.disposed)
				throw new ObjectDisposedException("MessageQueue.waitHandle");

			lock (this._lock)
			{
				this._queue.Enqueue(message);
			}

			// Tip toe a little – if the listening thread is killed between these two statements, we want to shut down anyway.
			this._waitHandle.Set();
		}

		/// <summary>
		/// Returns null instead of throwing when the queue is empty, so callers can drain it
		/// without waiting.
		/// </summary>
		public T DequeueNonBlocking()
		{
			if (this.disposed)
				throw new ObjectDisposedException("MessageQueue.waitHandle");

			lock (this._lock)
			{
				try
				{
					return this._queue.Dequeue();
				}
				catch (InvalidOperationException)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Blocks until an item arrives or the shutdown handle is signalled, in which case it
		/// returns null.
		/// </summary>
		public T Dequeue()
		{
			if (this.disposed)
				throw new ObjectDisposedException("MessageQueue.waitHandle");

			T dequeued = null;
			while (true)
			{
				lock (this._lock)
				{
					// Two threads may have acquired the above lock at the same time – ensure we grab anything that may
					// have been enqueued before trying to lock again
					try
					{
						dequeued = this._queue.Dequeue();
					}
					catch (InvalidOperationException)
					{
						// Not a big deal, will loop and block on wait handle until signaled the next
						// time something is enqueued
					}
				}

				if (dequeued != null)
				{
					return dequeued;
				}

				// Allow this to be shutdown
				int result = WaitHandle.WaitAny(new WaitHandle[] { _waitHandle, _shutdownHandle });
				// Index 1 is the shutdown handle.
				if (result == 1)
					return null;
			}
		}

		/// <summary>
		/// Timeout is in milliseconds. Each wake-up that finds the queue empty restarts the full
		/// timeout, so the total wait can exceed it.
		/// </summary>
		public T Dequeue(int timeout)
		{
			if (this.disposed)
				throw new ObjectDisposedException("MessageQueue.waitHandle");

			T dequeued = null;
			while (true)
			{
				lock (this._lock)
				{
					// Two threads may have acquired the above lock at the same time – ensure we grab anything that may
					// have been enqueued before trying to lock again
					try
					{
						dequeued = this._queue.Dequeue();
					}
					catch (InvalidOperationException)
					{
						// Not a big deal, will loop and block on wait handle until signaled the next
						// time something is enqueued
					}
				}

				if (dequeued != null)
				{
					return dequeued;
				}

				// Allow this to be shutdown
				int result = WaitHandle.WaitAny(new WaitHandle[] { _waitHandle, _shutdownHandle }, timeout);
				// A timeout or a shutdown signal both yield null.
				if (result == WaitHandle.WaitTimeout || result==1)
					return null;
			}
		}

		/// <summary>
		/// Returns this same queue, so every peer shares it.
		/// </summary>
		public IBlockingQueue<T> GetForNewPeer()
		{
			return this;
		}

		public void Close()
		{
			this._waitHandle.Reset();
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		#region Implementation of IDisposable

		void IDisposable.Dispose()
		{
			this.Close();
		}

		#endregion

		/// <summary>
		/// Replaces the default shutdown handle. Waiting callers pick it up on their next wait,
		/// because the handle array is rebuilt each loop.
		/// </summary>
		public void SetShutdownWaitHandle(EventWaitHandle shutdownHandle)
		{
			this._shutdownHandle = shutdownHandle;
		}

		#region IDisposable Members

		private bool disposed;

		private void Dispose(bool disposing)
		{
			// This is only ever called with true, and there is no finalizer.
			if (!disposing) 
				return;
			
			this.disposed = true;

			try
			{
				this._waitHandle.Close();
			}
			catch (Exception){}
		}
		#endregion
	}
}
