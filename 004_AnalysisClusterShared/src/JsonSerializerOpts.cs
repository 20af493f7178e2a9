/*
 * Provides one shared serializer options instance, set up once in the static constructor with the
 * job and job result converters and camelCase property names.
 */
using AnalysisCluster.Shared.Jobs;
using ChessFramework;
using System.Text.Json;

namespace AnalysisCluster.Shared;

public static class JsonSerializerOpts {
    public static JsonSerializerOptions Default { get; private set; } = new();

    static JsonSerializerOpts() {
        Default.Converters.Add(new JobConverter());
        Default.Converters.Add(new JobResultConverter());
        Default.PropertyNamingPolicy = JsonNamingPolicy.CamelCase;
    }
}
