namespace AnalysisCluster.Shared.Batch;

/// <summary>
/// Request to create a new API key
/// </summary>
public class CreateApiKeyRequest
{
    public string Description { get; set; } = string.Empty;
    /// <summary>
    /// Number of days until the new key expires.
    /// </summary>
    public int? ExpiresInDays { get; set; }  // null = never expires
}

/// <summary>
/// Response after creating an API key
/// </summary>
public class CreateApiKeyResponse
{
    public Guid Id { get; set; }
    /// <summary>
    /// The only place the full key appears; after this only its hash and prefix are stored.
    /// </summary>
    public string ApiKey { get; set; } = string.Empty;  // Full key - only shown once!
    public string KeyPrefix { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
    public DateTime? ExpiresAt { get; set; }
    public string Warning { get; set; } = "Store this API key securely. You won't be able to see it again.";
}
