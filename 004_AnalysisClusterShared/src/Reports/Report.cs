/*
 * Holds per-day metrics, most of them kept per core count, that can be read for one core count or
 * summed over all of them. Each combined property sums or concatenates its per-core dictionary on
 * every read and writes to the entry for core count 2. Each Get method returns that same sum when
 * cores is null, or the stored entry otherwise. Reports add key by key through DictionaryHelpers,
 * and ReportExtensions uses this addition to total many reports.
 */
using AnalysisCluster.Shared.Logs;
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.Reports;

public class Report
{
    public static Report operator +(Report l, Report r)
    {
        // Neither DateTime nor Id is copied, so the sum has a default DateTime and an empty Id.
        // Each per-core series is merged first by core count, then by inner key.
        return new Report
        {
            Depths = DictionaryHelpers.AddDictionaries(l.Depths, r.Depths),
            Sources = DictionaryHelpers.AddDictionaries(l.Sources, r.Sources),
            EventCounts = DictionaryHelpers.AddDictionaries(l.EventCounts, r.EventCounts),
            JobStartTimesCores = DictionaryHelpers.AddDictionaries(l.JobStartTimesCores, r.JobStartTimesCores),
            JobTimesCores = DictionaryHelpers.AddDictionaries(l.JobTimesCores, r.JobTimesCores),
            JobDeleteTimesCores = DictionaryHelpers.AddDictionaries(l.JobDeleteTimesCores, r.JobDeleteTimesCores),
            JobDeleteBeforeAssignTimesCores = DictionaryHelpers.AddDictionaries(l.JobDeleteBeforeAssignTimesCores,
                r.JobDeleteBeforeAssignTimesCores),
            JobsPerPodCores = DictionaryHelpers.AddDictionaries(l.JobsPerPodCores, r.JobsPerPodCores),
            WorkTimeRatios = DictionaryHelpers.AddDictionaries(l.WorkTimeRatios, r.WorkTimeRatios),
            ScaleValuesCores = DictionaryHelpers.AddDictionaries(l.ScaleValuesCores, r.ScaleValuesCores),
            WorkerStartTimesCores = DictionaryHelpers.AddDictionaries(l.WorkerStartTimesCores, r.WorkerStartTimesCores)
        };
    }

    public DateTime DateTime { get; set; }
    public string Id { get; set; } = string.Empty;
    public Dictionary<int, long> EventCounts { get; set; } = [];

    public Dictionary<int, long> Depths { get; set; } = [];
    public Dictionary<string, long> Sources { get; set; } = [];

    public WorkTimeRatio WorkTimeRatio
    {
        // Sums seconds over all core counts and recomputes the ratio from the totals: (10 worked,
        // 20 alive) and (30, 40) give 40/60, about 0.667, not 0.625, the mean of the two ratios.
        get { return WorkTimeRatios.Aggregate(new WorkTimeRatio(), (l, r) => l + r.Value); }
        // Writing replaces only the entry for core count 2, so a later read still includes every
        // other core count and may differ from the value written.
        set { WorkTimeRatios[2] = value; }
    }

    public Dictionary<int, WorkTimeRatio> WorkTimeRatios { get; set; } = [];

    public WorkTimeRatio GetWorkTimeRatio(int? cores)
    {
        if (cores == null)
            return WorkTimeRatios.Aggregate(new WorkTimeRatio(), (l, r) => l + r.Value);

        // A missing core count yields a new zero ratio that is not stored.
        return WorkTimeRatios.GetValueOrDefault(cores.Value, new WorkTimeRatio());
    }

    public Dictionary<int, long> JobTimes
    {
        // Example: {2:{10:3}, 4:{10:1, 20:2}} reads as {10:4, 20:2}, and an empty map reads as an
        // empty dictionary.
        get { return DictionaryHelpers.AddDictionaries(JobTimesCores.Values); }
        set { JobTimesCores[2] = value; }
    }

    /// <summary>
    /// The outer key is the core count, and the inner dictionary holds that core count's totals per
    /// key.
    /// </summary>
    public Dictionary<int, Dictionary<int, long>> JobTimesCores { get; set; } = [];

    public Dictionary<int, long> GetJobTimes(int? cores)
    {
        if (cores == null)
            return DictionaryHelpers.AddDictionaries(JobTimesCores.Values);

        // A present entry is the stored instance, so changing the returned dictionary changes the
        // report. A missing entry gives a new empty dictionary.
        return JobTimesCores.GetValueOrDefault(cores.Value, []);
    }

    public Dictionary<int, long> JobStartTimes
    {
        get { return DictionaryHelpers.AddDictionaries(JobStartTimesCores.Values); }
        set { JobStartTimesCores[2] = value; }
    }

    public Dictionary<int, Dictionary<int, long>> JobStartTimesCores { get; set; } = [];

    public Dictionary<int, long> GetJobStartTimes(int? cores)
    {
        if (cores == null)
            return DictionaryHelpers.AddDictionaries(JobStartTimesCores.Values);

        return JobStartTimesCores.GetValueOrDefault(cores.Value, []);
    }

    public Dictionary<int, long> JobDeleteTimes
    {
        get { return DictionaryHelpers.AddDictionaries(JobDeleteTimesCores.Values); }
        set { JobDeleteTimesCores[2] = value; }
    }

    public Dictionary<int, Dictionary<int, long>> JobDeleteTimesCores { get; set; } = [];

    public Dictionary<int, long> GetJobDeleteTimes(int? cores)
    {
        if (cores == null)
            return DictionaryHelpers.AddDictionaries(JobDeleteTimesCores.Values);

        return JobDeleteTimesCores.GetValueOrDefault(cores.Value, []);
    }

    public Dictionary<int, long> JobDeleteBeforeAssignTimes
    {
        get { return DictionaryHelpers.AddDictionaries(JobDeleteBeforeAssignTimesCores.Values); }
        set { JobDeleteBeforeAssignTimesCores[2] = value; }
    }

    public Dictionary<int, Dictionary<int, long>> JobDeleteBeforeAssignTimesCores { get; set; } = [];

    public Dictionary<int, long> GetJobDeleteBeforeAssignTimes(int? cores)
    {
        if (cores == null)
            return DictionaryHelpers.AddDictionaries(JobDeleteBeforeAssignTimesCores.Values);

        return JobDeleteBeforeAssignTimesCores.GetValueOrDefault(cores.Value, []);
    }

    public Dictionary<int, long> JobsPerPod
    {
        get { return DictionaryHelpers.AddDictionaries(JobsPerPodCores.Values); }
        set { JobsPerPodCores[2] = value; }
    }

    public Dictionary<int, Dictionary<int, long>> JobsPerPodCores { get; set; } = [];

    public Dictionary<int, long> GetJobsPerPod(int? cores)
    {
        if (cores == null)
            return DictionaryHelpers.AddDictionaries(JobsPerPodCores.Values);

        return JobsPerPodCores.GetValueOrDefault(cores.Value, []);
    }

    public IEnumerable<ScaleValues> ScaleValues
    {
        // Concatenates lazily, in the order in which the dictionary enumerates its core counts.
        get { return ScaleValuesCores.Values.Aggregate(Enumerable.Empty<ScaleValues>(), (l, r) => l.Concat(r)); }
        set { ScaleValuesCores[2] = value; }
    }

    public Dictionary<int, IEnumerable<ScaleValues>> ScaleValuesCores { get; set; } = [];

    public IEnumerable<ScaleValues> GetScaleValues(int? cores)
    {
        if (cores == null)
            return ScaleValuesCores.Values.Aggregate(Enumerable.Empty<ScaleValues>(), (l, r) => l.Concat(r));

        return ScaleValuesCores.GetValueOrDefault(cores.Value, []);
    }

    public Dictionary<int, long> WorkerStartTimes
    {
        get { return DictionaryHelpers.AddDictionaries(WorkerStartTimesCores.Values); }
        set { WorkerStartTimesCores[2] = value; }
    }

    public Dictionary<int, Dictionary<int, long>> WorkerStartTimesCores { get; set; } = [];

    public Dictionary<int, long> GetWorkerStartTimes(int? cores)
    {
        if (cores == null)
            return DictionaryHelpers.AddDictionaries(WorkerStartTimesCores.Values);

        return WorkerStartTimesCores.GetValueOrDefault(cores.Value, []);
    }
}
