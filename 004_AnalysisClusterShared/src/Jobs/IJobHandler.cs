using System;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Jobs
{
    /// <summary>
    /// Provides a common interface to handle InternalLight.Jobs.Worker.Abstract jobs.
    /// Its implementors will usually achive this by using other instances to do the actual work.
    /// A single InternalLight.Jobs.Worker.Abstract job will be handled by a single job handler.
    /// The job will be disposed after the inital job is finished and no more jobupdates should be used.
    /// Please adhere to that to avoid producing wrong results.
    /// It is not thread safe.
    /// All methods are asynchonous and should not block the calling thread.
    /// </summary>
    public interface IJobHandler : IDisposable
    {
        /// <summary>
        /// Runs the job and reports through the post-back; the job must not be used after it
        /// finishes.
        /// </summary>
        Task Handle(AAnalysisJob job, IJobResultPostBack jobResultPostBack);

        /// <summary>
        /// Aborts the running job.
        /// </summary>
        Task Stop();

        /// <summary>
        /// Applies changed settings to a job that is already running.
        /// </summary>
        Task UpdateJob(AAnalysisJob job);
    }

    /// <summary>
    /// Typed version; the in and out variance lets a handler for a derived job or result be used
    /// through base types.
    /// </summary>
    public interface IJobHandler<in TJob, out TResult> : IJobHandler
        where TJob : AAnalysisJob
        where TResult : JobResult
    {
        /// <summary>
        /// Typed overload of the non-generic Handle.
        /// </summary>
        Task Handle(TJob job, IJobResultPostBack<TResult> jobResultPostBack);

        Task UpdateJob(TJob job);
    }
}
