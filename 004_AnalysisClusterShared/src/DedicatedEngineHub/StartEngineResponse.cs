namespace AnalysisCluster.Shared.DedicatedEngineHub;

/// <summary>
/// Answer of the engine hub's StartEngine call; on success the engine follows as EngineReady.
/// </summary>
public class StartEngineResponse
{
    public bool Success { get; set; }

    public ResponseStatus Status { get; set; }

    public enum ResponseStatus
    {
        Started,
        NotEnoughBalance,
        NotPremiumAccount,
        AlreadyHasPremiumEngine,
        NotAuthorized,
        OfferNotFound,
        Failed
    }
}
