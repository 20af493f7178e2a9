namespace AnalysisCluster.Shared.Batch;

/// <summary>
/// API key for programmatic batch access
/// </summary>
public class BatchApiKey
{
    /// <summary>
    /// Only the hash and a short prefix are stored; the full key cannot be rebuilt from this
    /// record.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string KeyHash { get; set; } = string.Empty;  // SHA-256 hash of the actual API key
    public string KeyPrefix { get; set; } = string.Empty;  // First 12 chars for identification
    public string Username { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
    public DateTime? LastUsedAt { get; set; }
    public DateTime? ExpiresAt { get; set; }
    public DateTime? RevokedAt { get; set; }
    
    // Computed properties
    public bool IsRevoked => RevokedAt.HasValue;
    /// <summary>
    /// A key with no ExpiresAt never expires.
    /// </summary>
    public bool IsExpired => ExpiresAt.HasValue && ExpiresAt.Value < DateTime.UtcNow;
    /// <summary>
    /// Valid only while neither revoked nor expired.
    /// </summary>
    public bool IsValid => !IsRevoked && !IsExpired;
    
    // Usage tracking
    public long TotalBatches { get; set; }
    public long TotalPositions { get; set; }
}

/// <summary>
/// Helper to generate API keys
/// </summary>
public static class BatchApiKeyGenerator
{
    /// <summary>
    /// 32 random bytes become 43 base64 characters once padding is trimmed, so a full key is 48
    /// characters with the prefix.
    /// </summary>
    private const int KeyLengthBytes = 32;  // 256 bits
    private const string Prefix = "cbak_";
    
    /// <summary>
    /// Returns the plain key once together with its hash and display prefix; callers must store
    /// only the hash and prefix.
    /// </summary>
    public static (string ApiKey, string KeyHash, string Prefix) GenerateApiKey()
    {
        // Generate random bytes
        byte[] randomBytes = new byte[KeyLengthBytes];
        using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
        {
            // Key bytes come from a cryptographic random source.
            rng.GetBytes(randomBytes);
        }
        
        // Convert to base64 and make URL-safe
        string keyBody = Convert.ToBase64String(randomBytes)
            .Replace("+", "-")
            .Replace("/", "_")
            .TrimEnd('=');
        
        // Full API key with prefix
        string apiKey = Prefix + keyBody;
        
        // Compute hash for storage (never store the plain key)
        string hash = ComputeSHA256(apiKey);
        // 12 characters: the 5-character "cbak_" plus 7 from the random part.
        string prefix = apiKey.Substring(0, Math.Min(12, apiKey.Length));
        
        return (apiKey, hash, prefix);
    }
    
    /// <summary>
    /// UTF-8 bytes hashed with SHA-256 and returned as 64 uppercase hex characters; comparisons
    /// must use the same casing.
    /// </summary>
    public static string ComputeSHA256(string input)
    {
        using (var sha256 = System.Security.Cryptography.SHA256.Create())
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(input);
            byte[] hash = sha256.ComputeHash(bytes);
            return Convert.ToHexString(hash);
        }
    }
}
