/*
 * Analysis result type for position jobs, identified by the name PositionResult.
 */
namespace AnalysisCluster.Shared.Jobs.Position;

public class PositionAnalysisJobResult : AnalysisJobResult
{
    public const string Name = "PositionResult";

    public override string ResultName => Name;


}
