using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace AnalysisCluster.Shared.Worker;

/// <summary>
/// Writes a ServerId as its text form and reads it back with Parse, also as a dictionary key.
/// </summary>
public class ServerIdConverter : JsonConverter<ServerId> {
    public override ServerId Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => ServerId.Parse(reader.GetString()!);

    public override void Write(Utf8JsonWriter writer, ServerId value, JsonSerializerOptions options) => writer.WriteStringValue(value.ToString());

    public override ServerId ReadAsPropertyName(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => ServerId.Parse(reader.GetString()!);

    public override void WriteAsPropertyName(Utf8JsonWriter writer, ServerId value, JsonSerializerOptions options) => writer.WritePropertyName(value.ToString());
}
