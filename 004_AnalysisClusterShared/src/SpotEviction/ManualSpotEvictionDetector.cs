/*
 * Reports a simulated eviction when the named worker's stored status carries a SimulateEviction
 * time. It then saves the worker with that time cleared, so each simulated eviction is reported
 * once.
 */
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.SpotEviction;

public class ManualSpotEvictionDetector : ISpotEvictionDetector
{
    private readonly IWorkerStatusRepo workerRepo;
    private readonly string workerName;

    public string CloudProvider => "manual";

    public ManualSpotEvictionDetector(IWorkerStatusRepo workerRepo, string workerName)
    {
        this.workerRepo = workerRepo;
        this.workerName = workerName;
    }

    public async Task<SpotEvictionNotice?> CheckForEviction(CancellationToken cancellationToken)
    {
        var worker = await workerRepo.GetSingle(workerName);

        // Covers both a missing worker and a worker with no pending simulated eviction.
        if (worker?.SimulateEviction == null)
            return null;

        var evictionTime = worker.SimulateEviction.Value;

        // Clear the flag
        var clearedWorker = worker.WithSimulateEviction(null);
        // The cleared status is saved before the notice is returned. If Save throws, the exception
        // reaches the caller and no notice is reported.
        await workerRepo.Save(clearedWorker);

        return new SpotEvictionNotice(
            Action: "simulate",
            EvictionTime: evictionTime,
            CloudProvider: CloudProvider
        );
    }
}
