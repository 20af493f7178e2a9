/*
 * Turns JSON into concrete job and result subclasses. Read parses the current value into a
 * JsonDocument, and the subclass's GetType picks a type from a case-insensitively matched
 * discriminator property: "Name" for jobs, "ResultName" for results. The raw text is then
 * deserialized again as that type. Write serializes by runtime type, so subclass properties are
 * kept.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace AnalysisCluster.Shared.Jobs;

public abstract class PolymorphicJsonConverter<T> : JsonConverter<T> where T : class
{
    public abstract Type GetType(JsonElement jsonElement);

    public override bool CanConvert(Type typeToConvert)
    {
        // This is true for T itself and for its base types such as object, but false for
        // subclasses of T, so deserializing a concrete subclass does not route back into this
        // converter.
        return typeToConvert.IsAssignableFrom(typeof(T));
    }

    public override T? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (JsonDocument.TryParseValue(ref reader, out var doc))
        {
            Type modelType = GetType(doc.RootElement);

            // Fresh options are used here: property names match case-insensitively, and none of
            // the caller's options or converters apply to this inner pass.
            return (T?)JsonSerializer.Deserialize(
                doc.RootElement.GetRawText(),
                modelType,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }

        throw new JsonException("Failed to parse JsonDocument");
    }

    public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
    {
        // Casting to object makes the serializer use the runtime subclass type. The caller's
        // options are not passed on.
        JsonSerializer.Serialize(writer, (object)value);
    }
}

public class JobConverter : PolymorphicJsonConverter<AAnalysisJob>
{
    public override Type GetType(JsonElement jsonElement)
    {
        // If the property is missing, the lookup yields a default element, and GetString throws
        // instead of returning null. An unknown name throws NotSupportedException.
        string typeName = jsonElement.GetElementFromInsensitiveName("Name").GetString()!;

        return typeName switch
        {
            "Position" => typeof(Position.PositionAnalysisJob),
            "Infinite" => typeof(Infinite.InfiniteAnalysisJob),
            "DedicatedJob" => typeof(Dedicated.DedicatedJob),
            "Report" => typeof(Reports.ReportJob),
            "NullJob" => typeof(NullJob),
            "BatchPosition" => typeof(Batch.BatchPositionAnalysisJob),
            "SpeedTest" => typeof(SpeedTest.SpeedTestJob),
            "MachineSpeed" => typeof(MachineSpeed.MachineSpeedJob),
            "Suicide" => typeof(Suicide.SuicideJob),
            _ => throw new NotSupportedException("No type for name " + typeName)
        };
    }
}

public class JobResultConverter : PolymorphicJsonConverter<JobResult>
{
    public override Type GetType(JsonElement jsonElement)
    {
        string typeName = jsonElement.GetElementFromInsensitiveName("ResultName").GetString()!;

        return typeName switch
        {
            "PositionResult" => typeof(Position.PositionAnalysisJobResult),
            "InfiniteResult" => typeof(Infinite.InfiniteJobResult),
            "ReportResult" => typeof(Reports.ReportJobResult),
            "DedicatedJobReadyResult" => typeof(Dedicated.DedicatedJobReadyResult),
            "DedicatedJobResult" => typeof(Dedicated.DedicatedJobResult),
            "BatchPositionResult" => typeof(Batch.BatchPositionAnalysisJobResult),
            "SuicideResult" => typeof(Suicide.SuicideJobResult),
            "SpeedTestResult" => typeof(SpeedTest.SpeedTestJobResult),
            "MachineSpeedResult" => typeof(MachineSpeed.MachineSpeedJobResult),
             _ => throw new NotSupportedException("No type for name " + typeName)
        };
    }
}

public static class JsonElementExtensions
{
    /// <summary>
    /// Returns the first property whose name matches ignoring case, so "name" matches "Name". It
    /// returns a default JsonElement when none matches.
    /// </summary>
    public static JsonElement GetElementFromInsensitiveName(this JsonElement jsonElement, string propName)
    {
        return jsonElement.EnumerateObject().FirstOrDefault(p => string.Compare(p.Name, propName, StringComparison.OrdinalIgnoreCase) == 0).Value;
    }
}
