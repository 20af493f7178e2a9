/*
 * Result for a suicide job; the job-taking constructor copies the job's id so the result matches
 * it.
 */
namespace AnalysisCluster.Shared.Jobs.Suicide;

public class SuicideJobResult : JobResult
{
    public const string Name = "SuicideResult";

    public override string ResultName => Name;

    public SuicideJobResult() { }

    public SuicideJobResult(SuicideJob suicideJob)
    {
        JobId = suicideJob.JobId;
    }
}
