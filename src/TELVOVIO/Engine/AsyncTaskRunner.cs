/*
 * Runs AsyncTask work on one background thread and each task's finalization on the main thread
 * through a coroutine. AddTask queues a task and wakes the worker. The worker runs ExecuteTask in
 * queue order and moves each task to a second queue, which the coroutine drains by calling
 * FinalizeTask.
 */
using System;
using System.Collections;
using System.Threading;
using System.Collections.Generic;

namespace TELVOVIO.Engine
{
	public class AsyncTaskRunner
	{
		public AsyncTaskRunner()
		{
			this.workerThread = null;
			this.executableTasks = new Queue<AsyncTask>();
			this.finalizableTasks = new Queue<AsyncTask>();
			this.sleepLock = new object();
			this.executableTasksLock = new object();
			this.finalizableTasksLock = new object();
		}

		public void Start()
		{
			// Start may be called only once; a second call throws.
			if (this.workerThread != null)
			{
				throw new InvalidOperationException();
			}
			
			this.workerThread = new Thread(this.RunThreaded);
			this.workerThread.IsBackground = true;
			this.workerThread.Start();
			
			CoroutineRunner.Run(this.RunFinalizers());
		}
		
		public void AddTask(AsyncTask task)
		{
			lock (this.executableTasksLock)
			{
				this.executableTasks.Enqueue(task);
			}
			
			lock (this.sleepLock)
			{
				Monitor.Pulse(this.sleepLock);
			}
		}
		
		public IEnumerator RunFinalizers()
		{
			bool mustYield = false;
			
			while (true)
			{
				if (mustYield)
				{
					// After finding the queue empty, the coroutine waits a frame before checking
					// again; otherwise all ready tasks are finalized within one frame.
					yield return null;
					mustYield = false;
				}
				
				AsyncTask task;
				
				try
				{
					lock (this.finalizableTasksLock)
					{
						task = this.finalizableTasks.Dequeue();
					}
				}
				catch (InvalidOperationException)
				{
					mustYield = true;
					continue;
				}
				
				// FinalizeTask runs outside the lock, so the worker can keep queuing finished
				// tasks in the meantime.
				task.FinalizeTask();
			}
		}
		
		private void RunThreaded()
		{
			while (true)
			{
				AsyncTask task;
				
				try
				{
					lock (this.executableTasksLock)
					{
						task = this.executableTasks.Dequeue();
					}
				}
				catch (InvalidOperationException)
				{
					lock (this.sleepLock)
					{
						// Sleeps until AddTask pulses the lock after queuing work.
						bool isEmpty;
						lock (this.executableTasksLock)
						{
							isEmpty = this.executableTasks.Count == 0;
						}
						
						if (isEmpty)
						{
							Monitor.Wait(this.sleepLock);
						}
					}
					
					continue;
				}
				
				task.ExecuteTask();
				
				lock (this.finalizableTasksLock)
				{
					this.finalizableTasks.Enqueue(task);
				}
			}
		}
		
		private Thread workerThread;
		private Queue<AsyncTask> executableTasks;
		private Queue<AsyncTask> finalizableTasks;
		private object sleepLock;
		private object executableTasksLock;
		private object finalizableTasksLock;
	}
}
