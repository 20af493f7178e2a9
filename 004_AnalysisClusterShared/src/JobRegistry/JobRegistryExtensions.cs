/*
 * Extension methods that let callers pass a whole job to the registry; they unwrap its JobId and
 * forward it to the id-based registry methods.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AnalysisCluster.Shared.Jobs;

namespace AnalysisCluster.Shared.JobRegistry
{
  public static class JobRegistryExtensions
  {
    public static async Task ReturnJob(this IJobRegistry jobRegistry, AAnalysisJob job)
    {
      // A null job yields a null id, which fails the second test, so null jobs and jobs with an
      // empty id are both skipped without calling the registry.
      if (job?.JobId != Guid.Empty && job?.JobId != null)
      {
        await jobRegistry.ReturnJob(job.JobId);
      }
    }

    public static async Task DeleteJob(this IJobRegistry jobRegistry, AAnalysisJob job)
    {
      if (job?.JobId != Guid.Empty && job?.JobId != null)
      {
        await jobRegistry.DeleteJob(job.JobId);
      }
    }

    /// <summary>
    /// There is no id guard here, so an empty JobId is passed to the registry as it is.
    /// </summary>
    public static Task WatchJob(this IJobRegistry jobRegistry, AAnalysisJob job, Action<AAnalysisJob> updateAction, CancellationToken token = default)
    {
      return jobRegistry.WatchJob(job.JobId, updateAction, token);
    }

    public static Task EnsureFinished(this IJobRegistry jobRegistry, AAnalysisJob job)
    {
      // A job that never received an id counts as already finished.
      if (job.JobId == Guid.Empty) return Task.CompletedTask;
      return jobRegistry.EnsureFinished(job.JobId);
    }
  }
}
