using System.Linq;
using System.Text.Json.Serialization;

namespace AnalysisCluster.Shared.Version;

/// <summary>
///     Represents a version entry in our version database.
/// </summary>
/// <remarks>Used by cluster orchestrator to keep track of versions of different clients.</remarks>
public class VersionDbInfo
{
    /// <summary>
    ///     Get or set the ID of the version.
    /// </summary>
    public string Id { get; set; } = "";

    /// <summary>
    ///     Get or set the version of the client.
    /// </summary>
    public SemanticVersion Version { get; set; } = new();

    /// <summary>
    ///     Get or set a changelog of the version.
    /// </summary>
    public string ChangeLog { get; set; } = "";

    /// <summary>
    ///     Get or set the version of the client.
    /// </summary>
    public string VersionString
    {
        // Serializes as the dot-joined numbers, so a default instance with no parts yields an
        // empty string.
        get => Version.ToString();
        // Parsing throws on any part that is not an integer, e.g. "1.2.x" or "1.2-beta"; an empty
        // string also fails.
        set => Version = new SemanticVersion(value);
    }

    /// <summary>
    ///     Get or set the file name of the version database entry.
    /// </summary>
    public string FileName { get; set; } = "";

    /// <summary>
    ///     Get or set when the client version was published.
    /// </summary>
    public DateTime PublishedOn { get; set; } = DateTime.UtcNow;

    /// <summary>
    ///     Get or set wether the version is only available for admin users.
    /// </summary>
    public bool AdminOnly { get; set; }
}

/// <summary>
///     Represents a version entry of our download client(s).
/// </summary>
public class VersionInfo
{
    /// <summary>
    ///     Get or set the download url of a given version.
    /// </summary>
    public string Url { get; set; } = "";

    /// <summary>
    ///     Get or set version of a given client.
    /// </summary>
    [JsonIgnore]
    public SemanticVersion Version { get; set; } = new();

    /// <summary>
    ///     Get or set a change log for a given version.
    /// </summary>
    public string ChangeLog { get; set; } = "";

    /// <summary>
    ///     Get or set version as serialized string.
    /// </summary>
    public string VersionString
    {
        // Carries the version in JSON, since the Version property itself is ignored by the
        // serializer.
        get => Version.ToString();
        set => Version = new SemanticVersion(value);
    }

    /// <summary>
    ///     Get or set when the version was published.
    /// </summary>
    public DateTime PublishedOn { get; set; } = DateTime.UtcNow;
}

/// <summary>
///     Represents a list of versions.
/// </summary>
public class VersionList
{
    /// <summary>
    ///     Get or set a list of client versions.
    /// </summary>
    public List<VersionInfo> Versions { get; set; } = new();
}

/// <summary>
///     Implements semantic versioning using operator overloading.
/// </summary>
public class SemanticVersion : IComparable<SemanticVersion>
{
    /// <summary>
    /// Holds any number of parts, not just three; "1.2" and "1.2.0" keep different lengths.
    /// </summary>
    private List<int> versions = new();

    /// <summary>
    ///     Initializes a new instance of <see cref="SemanticVersion" />.
    /// </summary>
    /// <param name="version">A API version as string representation.</param>
    public SemanticVersion(string version)
    {
        // Each dot-separated part becomes one int, e.g. "2.10.3" gives [2, 10, 3].
        versions = version.Split(".").Select(int.Parse).ToList();
    }

    /// <summary>
    ///     Initializes a new instance of <see cref="SemanticVersion" />.
    /// </summary>
    public SemanticVersion()
    {
    }

    /// <summary>
    /// Leading zeros are lost on a round trip, e.g. "1.02" prints as "1.2".
    /// </summary>
    public override string ToString() => string.Join(".", versions);

    /// <summary>
    /// A null other sorts below every instance.
    /// </summary>
    public int CompareTo(SemanticVersion other)
    {
        if (other is null) return 1;
        if (this > other) return 1;
        if (this < other) return -1;

        return 0;
    }

    /// <summary>
    /// Compares part by part numerically, so "1.10" &gt; "1.9"; when the shared parts match, the
    /// shorter version is smaller, so "1.2" &lt; "1.2.0".
    /// </summary>
    public static bool operator <(SemanticVersion a, SemanticVersion b)
    {
        for (var i = 0; i < Math.Min(a.versions.Count, b.versions.Count); i++)
        {
            if (a.versions[i] < b.versions[i]) return true;

            if (a.versions[i] > b.versions[i]) return false;
        }

        // Equal lengths with equal parts means neither is smaller.
        return a.versions.Count < b.versions.Count;
    }

    public static bool operator >(SemanticVersion a, SemanticVersion b)
    {
        for (var i = 0; i < Math.Min(a.versions.Count, b.versions.Count); i++)
        {
            if (a.versions[i] > b.versions[i]) return true;

            if (a.versions[i] < b.versions[i]) return false;
        }

        return a.versions.Count > b.versions.Count;
    }

    /// <summary>
    /// Equality goes through CompareTo, so a null left operand throws while a null right operand
    /// compares as unequal.
    /// </summary>
    public static bool operator ==(SemanticVersion a, SemanticVersion b)
    {
        return a.CompareTo(b) == 0;
    }

    public static bool operator !=(SemanticVersion a, SemanticVersion b)
    {
        return a.CompareTo(b) != 0;
    }

    public static bool operator <=(SemanticVersion a, SemanticVersion b)
    {
        return a.CompareTo(b) <= 0;
    }

    public static bool operator >=(SemanticVersion a, SemanticVersion b)
    {
        return a.CompareTo(b) >= 0;
    }
}
