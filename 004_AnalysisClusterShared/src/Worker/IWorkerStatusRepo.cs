/*
 * Storage for WorkerStatus records, fetched singly by worker name or in bulk by names. Other reads
 * return all workers, or filter by core count, Working status or ServerId. Records can be saved,
 * fetched or created in one call, or deleted singly or many at once. It also lists the server ids
 * in use.
 */
using AnalysisCluster.Shared.Worker;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Worker
{
    public interface IWorkerStatusRepo
    {
        Task Save(WorkerStatus workerStatus);
        Task<WorkerStatus> GetSingle(string workerName);
        Task<IEnumerable<WorkerStatus>> Get(params string[] names);
        Task<IEnumerable<WorkerStatus>> GetAll();
        Task<IEnumerable<WorkerStatus>> GetOfSize(int cores);
        Task<WorkerStatus> GetOrCreate(WorkerStatus workerStatus);
        Task Delete(WorkerStatus workerStatus);
        Task DeleteMany(IEnumerable<WorkerStatus> workers);
        Task<IEnumerable<WorkerStatus>> GetOfStatus(Working status);
        Task<IEnumerable<WorkerStatus>> GetByServerId(ServerId serverId);
        Task<IEnumerable<ServerId>> GetServerIds();
    }
}
