using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ChessFrameWork
{
    /// <summary>
    /// Writes an LWMove as its UCI string and reads it back through LWMove.Parse.
    /// </summary>
    public class LWMoveJsonConverter : JsonConverter<LWMove>
    {
        public override LWMove Read(ref Utf8JsonReader _reader, Type _type, JsonSerializerOptions _opts)
        {
            return LWMove.Parse(_reader.GetString());
        }

        public override void Write(Utf8JsonWriter _writer, LWMove _mv, JsonSerializerOptions _opts)
        {
            _writer.WriteStringValue(_mv.ToString());
        }
    }
}
