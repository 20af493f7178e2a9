/*
 * Lets callers that hold only base job and post-back types reach a typed handler. The untyped
 * Handle and UpdateJob overloads pattern-match to TJob and TResult and forward to the typed
 * overloads. Subclasses implement the typed Handle and may override UpdateJob, Stop and
 * DisposeImpl.
 */
using System;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Jobs;

public abstract class GenericJobHandler<TJob, TResult>
    : IJobHandler<TJob, TResult>, IDisposable
    where TJob : AAnalysisJob
    where TResult : JobResult
{
    private bool disposedValue = false; // To detect redundant calls

    public abstract Task Handle(TJob job, IJobResultPostBack<TResult> jobResultPostBack);
    public async Task Handle(AAnalysisJob job, IJobResultPostBack jobResultPostBack)
    {
        // If either the job or the post-back has the wrong type, the call completes without
        // handling anything.
        if (job is TJob tJob)
            if (jobResultPostBack is IJobResultPostBack<TResult> typedPostBack)
                await Handle(tJob, typedPostBack);
    }

    public async Task UpdateJob(AAnalysisJob job)
    {
        if (job is TJob tJob)
        {
            await UpdateJob(tJob);
        }
    }

    public virtual Task UpdateJob(TJob job)
    {
        return Task.CompletedTask;
    }

    public virtual Task Stop()
    {
        return Task.CompletedTask;
    }

    public virtual void DisposeImpl() { }

    protected virtual void Dispose(bool disposing)
    {
        // This flag ensures that repeated Dispose calls run DisposeImpl only once.
        if (!disposedValue)
        {
            if (disposing)
            {
                DisposeImpl();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
