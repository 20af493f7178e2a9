/*
 * Identifies a server by cloud provider, instance id and a spot flag, and converts it to and from
 * the text form "provider/instance" with an optional "?spot=true" or "?spot=false" query. TryParse
 * checks that form strictly and Parse throws when it fails. ToString writes the query only for
 * spot servers, so "a/b?spot=false" reads back as an on-demand id that prints as "a/b".
 */
using System;

namespace AnalysisCluster.Shared.Worker;

[System.Text.Json.Serialization.JsonConverter(typeof(ServerIdConverter))]
public record struct ServerId(string CloudProvider, string InstanceId, bool IsSpot = false) {
    /// <summary>
    /// Uses empty strings, so it differs from default(ServerId), whose strings are null; ToString
    /// gives "/", which TryParse reads back as Empty.
    /// </summary>
    public static ServerId Empty { get; } = new ServerId("", "", false);

    public static bool TryParse(string value, out ServerId serverId) {
        serverId = default;
        if (string.IsNullOrWhiteSpace(value)) return false;
        var mainPart = value;
        var isSpot = false;
        var spotSpecified = false;
        // With a query, exactly one '?' is allowed, every pair must be key=value, keys other than
        // spot are ignored, a repeated spot key keeps the last value, and a query without spot
        // fails. Example: "aws/i-1?spot=True" gives ("aws", "i-1", true).
        if (value.Contains('?')) {
            var split = value.Split('?');
            if (split.Length != 2) return false;
            mainPart = split[0];
            var query = split[1];
            if (string.IsNullOrEmpty(query)) return false;
            var pairs = query.Split('&');
            foreach (var pair in pairs) {
                var kv = pair.Split('=');
                if (kv.Length != 2) return false;
                if (kv[0].Equals("spot", StringComparison.OrdinalIgnoreCase)) {
                    spotSpecified = true;
                    if (string.IsNullOrEmpty(kv[1])) return false;
                    if (!bool.TryParse(kv[1], out isSpot)) {
                        if (kv[1].Equals("true", StringComparison.OrdinalIgnoreCase)) isSpot = true;
                        else if (kv[1].Equals("false", StringComparison.OrdinalIgnoreCase)) isSpot = false;
                        else return false;
                    }
                }
            }
            if (!spotSpecified) return false;
        }
        var parts = mainPart.Split('/');
        if (parts.Length != 2) return false;
        // Two parts that are both empty can only come from "/", giving the empty id; a single
        // empty side, as in "aws/", fails.
        if (string.IsNullOrEmpty(parts[0]) && string.IsNullOrEmpty(parts[1])) {
            // Allow fully empty value to produce Empty sentinel
            if (mainPart != "/") return false;
        }
        else if (string.IsNullOrEmpty(parts[0]) || string.IsNullOrEmpty(parts[1])) {
            return false;
        }
        serverId = new ServerId(parts[0], parts[1], isSpot);
        return true;
    }

    public static ServerId Parse(string value) {
        // Null or empty input returns the empty id without parsing, while whitespace-only input
        // reaches TryParse, fails and throws.
        if (string.IsNullOrEmpty(value)) return new ServerId("", "", false);
        if (TryParse(value, out var serverId)) return serverId;
        throw new FormatException("Invalid ServerId format");
    }

    public ServerId WithSpot(bool isSpot) => new ServerId(this.CloudProvider, this.InstanceId, isSpot);
    public ServerId AsSpot() => this.WithSpot(true);
    public ServerId AsOnDemand() => this.WithSpot(false);

    public override string ToString() => IsSpot ? $"{this.CloudProvider}/{this.InstanceId}?spot=true" : $"{this.CloudProvider}/{this.InstanceId}";
}
