/*
 * Writes the given id into the JobId of every progress report and final result it receives.
 */
using AnalysisCluster.Shared.Jobs;

namespace AnalysisCluster.Shared.ResultPostBacks;

public class SetJobIdResultPostBack(Guid id) : TransformResultPostBack<JobResult>(result => result.JobId = id);
