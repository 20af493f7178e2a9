/*
 * Job type that carries the SUICIDE priority, set in its constructor.
 */
namespace AnalysisCluster.Shared.Jobs.Suicide;

public class SuicideJob : AAnalysisJob
{
    public override string Name => "Suicide";

    public SuicideJob() : base()
    {
        JobPriority = JobPriority.SUICIDE;
    }
}
