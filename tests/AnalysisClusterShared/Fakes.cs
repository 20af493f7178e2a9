/*
 * Replaces the batch, billing, machine speed, report and log services inside a worker host, so the
 * job tests can read back what jobs wrote. Only the members the tested jobs reach do any work, and
 * every other member throws NotSupportedException. The batch fake keeps the Batch instances it is
 * given, so a test that holds a Batch sees the changes jobs make to it. The log fake answers its
 * aggregations by filtering and grouping a fixed array of LogMessage records passed to its
 * constructor.
 */
using AnalysisCluster.Shared.Batch;
using AnalysisCluster.Shared.EngineCatalog;
using AnalysisCluster.Shared.Jobs.Batch;
using AnalysisCluster.Shared.Logs;
using AnalysisCluster.Shared.Reports;
using AnalysisCluster.Shared.Reports.ReportItems;
using AnalysisCluster.Shared.Worker;

namespace Tests.AnalysisClusterShared;

// The server-side stores the jobs write to, in memory, with the members the jobs call.

class MemoryBatchService : IBatchService
{
    /// <summary>
    /// Batches keyed by Id hold the caller's own instances, not copies. The dictionary and the
    /// results list each serve as their own lock.
    /// </summary>
    readonly Dictionary<Guid, Batch> batches = new();
    readonly List<BatchPositionResult> results = new();

    /// <summary>
    /// Overwrites any batch with the same Id and returns that same instance, which is why
    /// UpdateBatch only delegates here.
    /// </summary>
    public Task<Batch> CreateBatch(Batch batch) { lock (batches) batches[batch.Id] = batch; return Task.FromResult(batch); }
    /// <summary>
    /// An unknown Id throws KeyNotFoundException from the dictionary indexer.
    /// </summary>
    public Task<Batch> GetBatch(Guid batchId) { lock (batches) return Task.FromResult(batches[batchId]); }
    public Task<Batch> UpdateBatch(Batch batch) => CreateBatch(batch);

    public Task<BatchPositionResult> GetPositionResult(Guid batchId, int positionIndex)
    {
        // Single throws when no record matches the batch and index, or when more than one does, so
        // a position written twice through UpdatePositionResult cannot be read back here.
        lock (results) return Task.FromResult(results.Single(r => r.BatchId == batchId && r.PositionIndex == positionIndex));
    }

    public Task<List<BatchPositionResult>> GetBatchResults(Guid batchId, int page = 1, int pageSize = 100, PositionStatus? statusFilter = null)
    {
        // page and pageSize are not applied. Every result of the batch that passes the status
        // filter is returned, and a null filter keeps all statuses.
        lock (results) return Task.FromResult(results.Where(r => r.BatchId == batchId && (statusFilter == null || r.Status == statusFilter)).ToList());
    }

    /// <summary>
    /// Each call appends a new record rather than replacing an earlier one for the same position. A
    /// null status is stored as Completed, so callers pass a status only for other outcomes such as
    /// Failed.
    /// </summary>
    public Task UpdatePositionResult(Guid batchId, int positionIndex, BatchPositionAnalysisJobResult analysisResult, decimal actualCost, PositionStatus? status = null, string errorMessage = null!)
    {
        lock (results)
            results.Add(new BatchPositionResult
            {
                BatchId = batchId, PositionIndex = positionIndex, FEN = analysisResult.FEN, BestLine = analysisResult.LineInfo,
                AllLines = analysisResult.AllLines, ActualCost = actualCost, Status = status ?? PositionStatus.Completed, ErrorMessage = errorMessage
            });
        return Task.CompletedTask;
    }

    /// <summary>
    /// Each call raises only one of the two counters, chosen by failed, and actualCost is not
    /// recorded. The batch must already exist, or the indexer throws.
    /// </summary>
    public Task IncrementCompletedPositions(Guid batchId, decimal actualCost, bool failed = false)
    {
        lock (batches)
        {
            if (failed) batches[batchId].FailedPositions++;
            else batches[batchId].CompletedPositions++;
        }
        return Task.CompletedTask;
    }

    public Task<List<Batch>> GetUserBatches(string username, int limit = 100, int offset = 0) => throw new NotSupportedException();
    public Task<BatchPositionResult> CreatePositionResult(BatchPositionResult result) => throw new NotSupportedException();
    public Task<bool> IsBatchComplete(Guid batchId) => throw new NotSupportedException();
    public Task<BatchApiKey> CreateApiKey(BatchApiKey apiKey) => throw new NotSupportedException();
    public Task<BatchApiKey> GetApiKey(Guid keyId) => throw new NotSupportedException();
    public Task<BatchApiKey> GetApiKeyByHash(string keyHash) => throw new NotSupportedException();
    public Task<List<BatchApiKey>> GetUserApiKeys(string username) => throw new NotSupportedException();
    public Task RevokeApiKey(Guid keyId) => throw new NotSupportedException();
    public Task UpdateApiKeyUsage(Guid keyId) => throw new NotSupportedException();
}

class MemoryBatchBilling : IBatchBillingService
{
    /// <summary>
    /// Running total of every refunded amount. The batch test compares it with the batch's upper
    /// limit minus its actual cost.
    /// </summary>
    public decimal Refunded { get; private set; }

    public Task<Guid> RefundDucats(string username, decimal amount, string description, Guid batchId)
    {
        // Adding rather than assigning means a second refund of the same batch shows up in the
        // total.
        Refunded += amount;
        return Task.FromResult(Guid.NewGuid());
    }

    public Task<decimal> GetUserBalance(string username) => throw new NotSupportedException();
    public Task<Guid> DeductDucats(string username, decimal amount, string description, Guid batchId) => throw new NotSupportedException();
}

class MemorySpeeds : IMachineSpeedService
{
    public List<EngineSpeed> Speeds { get; } = new();

    public Task SaveSpeed(string machineType, string engineName, int speed)
    {
        // Saves are appended in call order and never merged, so repeated saves for one machine and
        // engine give several entries.
        Speeds.Add(new EngineSpeed(machineType, engineName, speed));
        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns the live list, not a snapshot, so an enumeration started after later saves sees them
    /// as well.
    /// </summary>
    public Task<IEnumerable<EngineSpeed>> GetSpeeds() => Task.FromResult<IEnumerable<EngineSpeed>>(Speeds);
    public Task<IReadOnlyDictionary<(string MachineType, string EngineName), int>> GetMedianSpeeds() => throw new NotSupportedException();
}

class MemoryReportService : IReportService
{
    public List<ReportItem> Items { get; } = new();

    /// <summary>
    /// Items collects everything added through either method, in order, without locking.
    /// </summary>
    public Task AddReport(ReportItem report) { Items.Add(report); return Task.CompletedTask; }
    public Task AddReports(IEnumerable<ReportItem> reportItems) { Items.AddRange(reportItems); return Task.CompletedTask; }
    public Task<IEnumerable<ReportItem>> GetAll() => Task.FromResult<IEnumerable<ReportItem>>(Items);
    public Task<IEnumerable<TReportItem>> GetReports<TReportItem>(DateTime forDay, ServerId? serverId = null) where TReportItem : ReportItem => throw new NotSupportedException();
    public Task<IEnumerable<TReportItem>> GetReports<TReportItem>(DateTime start, DateTime end, ServerId? serverId = null) where TReportItem : ReportItem => throw new NotSupportedException();
}

/// <summary>A small log store: the aggregations the event id and source reports use, over a list of records.</summary>
class MemoryLogFinder(params LogMessage[] logs) : ILogFinder
{
    /// <summary>
    /// Shared window for the aggregations. start is inclusive and end is exclusive, and a null
    /// bound or null server id removes that limit. A record stamped exactly at end is left out,
    /// which keeps the next day's first log out of a day's report.
    /// </summary>
    IEnumerable<LogMessage> In(DateTime? start, DateTime? end, ServerId? serverId) =>
        logs.Where(l => (start == null || l.TimeStamp >= start) && (end == null || l.TimeStamp < end) && (serverId == null || l.Properties.ServerId == serverId));

    /// <summary>
    /// Not filtered by time. Each distinct server id across all records appears once, including a
    /// null value if a record carries none.
    /// </summary>
    public Task<IEnumerable<ServerId?>> GetDistinctServerIds() => Task.FromResult(logs.Select(l => l.Properties.ServerId).Distinct());

    /// <summary>
    /// Counts records per event id inside the window. For example, two records of id 1010 and one
    /// of 2001 give (1010, 2) and (2001, 1), in order of first occurrence.
    /// </summary>
    public Task<IEnumerable<GroupCount>> AggregateEventIds(DateTime? start, DateTime? end, ServerId? serverId = null) =>
        Task.FromResult(In(start, end, serverId).GroupBy(l => l.Properties.EventId.Id).Select(g => new GroupCount(g.Key, g.Count())));

    /// <summary>
    /// Groups the same window by SourceContext, so records with equal source strings are counted
    /// together.
    /// </summary>
    public Task<IEnumerable<GroupCount<string>>> AggregateSources(DateTime? start, DateTime? end, ServerId? serverId = null) =>
        Task.FromResult(In(start, end, serverId).GroupBy(l => l.Properties.SourceContext).Select(g => new GroupCount<string>(g.Key, g.Count())));

    public Task<IEnumerable<LogMessage>> FindLogs(FindLogs findLogs) => throw new NotSupportedException();
    public Task<IEnumerable<GroupCount>> AggregateJobTimes(DateTime? start = null, DateTime? end = null, ServerId? serverId = null) => throw new NotSupportedException();
    public Task<IEnumerable<GroupCount>> AggregateDepths(DateTime? start = null, DateTime? end = null) => throw new NotSupportedException();
    public Task<IEnumerable<GroupCount>> AggregateJobStartTimes(DateTime? start, DateTime? end, ServerId? serverId = null) => throw new NotSupportedException();
    public Task<IEnumerable<GroupCount>> AggregateJobDeletionTimes(DateTime? start, DateTime? end, ServerId? serverId = null) => throw new NotSupportedException();
    public Task<IEnumerable<GroupCount>> AggregateJobDeletionBeforeAssignedTimes(DateTime? start, DateTime? end, ServerId? serverId = null) => throw new NotSupportedException();
    public Task<IEnumerable<ScaleValues>> GetScaleValue(DateTime? start, DateTime? end, ServerId? serverId = null) => throw new NotSupportedException();
    public Task<IEnumerable<GroupCount>> AggregateJobsPerPod(DateTime? start, DateTime? end, ServerId? serverId = null) => throw new NotSupportedException();
    public Task<PodDeletionStats> GetPodDeletionStats(DateTime? start, DateTime? end, ServerId? serverId = null) => throw new NotSupportedException();
    public Task<DucatStats> GetDucatStats(DateTime? start, DateTime? end) => throw new NotSupportedException();
    public Task<IEnumerable<DucatStatsPerServer>> GetDucatStatsPerServer(DateTime? start, DateTime? end) => throw new NotSupportedException();
    public Task<IEnumerable<WorkerSession>> GetSessionsInRange(DateTime startTime, DateTime endTime, ServerId? serverId = null) => throw new NotSupportedException();
    public Task<IEnumerable<WorkerSession>> GetSessionsForWorker(string workerName) => throw new NotSupportedException();
}
