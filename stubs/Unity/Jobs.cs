// Stand-in for the Unity engine: the job system (IJob, JobHandle, Schedule) run on thread-pool tasks.

using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace Unity.Jobs
{
    /// <summary>
    /// A unit of work that runs once on a worker thread.
    /// </summary>
    public interface IJob
    {
        void Execute();
    }

    /// <summary>
    /// Handle to a scheduled job. A default handle counts as already completed.
    /// </summary>
    public struct JobHandle
    {
        private readonly Task task;

        internal JobHandle(Task task)
        {
            this.task = task;
        }

        public bool IsCompleted
        {
            get
            {
                return task == null || task.IsCompleted;
            }
        }

        /// <summary>
        /// Waits for the job to finish. If Execute threw, the original exception is rethrown here
        /// with its stack trace kept.
        /// </summary>
        public void Complete()
        {
            if (task == null)
            {
                return;
            }
            try
            {
                task.Wait();
            }
            catch (AggregateException e)
            {
                Exception inner = e.InnerException ?? e;
                ExceptionDispatchInfo.Capture(inner).Throw();
                throw;
            }
        }
    }

    public static class IJobExtensions
    {
        /// <summary>
        /// Jobs not yet finished; the engine waits for them before it unloads a scene.
        /// </summary>
        internal static System.Collections.Generic.List<Task> running = new System.Collections.Generic.List<Task>();

        /// <summary>
        /// Runs Execute on a thread-pool thread, on a copy of the job struct as Unity does.
        /// NativeArray fields in the copy share storage with the caller's struct.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData) where T : struct, IJob
        {
            T copy = jobData;
            Task task = Task.Run(() => copy.Execute());
            running.RemoveAll(t => t.IsCompleted);
            running.Add(task);
            return new JobHandle(task);
        }
    }
}
