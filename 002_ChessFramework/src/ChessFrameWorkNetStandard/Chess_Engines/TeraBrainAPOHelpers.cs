using ChessFrameWorkNetStandard.Chess_Engines;
using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using ChessFrameWork;
namespace ChessFrameWorkNetStandard.Chess_Engines
{
    /// <summary>
    /// Serializer that just takes a FEN string and makes into a Chess position and back
    /// </summary>
    public class PositionJsonConverter : JsonConverter<ChessFrameWork.ChessPosition>
    {
        public override ChessPosition Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Expects the token to be a FEN string; a non-string token makes GetString throw.
            return new ChessPosition(reader.GetString());
           
        }

        public override void Write(Utf8JsonWriter writer, ChessPosition value, JsonSerializerOptions options)
        {
            string jsonRequest = value.GetFENString();
            writer.WriteStringValue(jsonRequest);
        }
    }
    /// <summary>
    /// Same thing but with LW move arrays takes the first 3 moves and creates a string 
    /// </summary>
    public class LWMoveArrayConverter : JsonConverter<LWMove[]>
    {
        public override LWMove[]? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Only writing is supported, so a TeraBrainRequest cannot be deserialized while this
            // converter is registered.
            throw new NotSupportedException("Reading move arrays is not supported.");
        }

        public override void Write(Utf8JsonWriter writer, LWMove[] value, JsonSerializerOptions options)
        {
            // Take(3) keeps at most three moves, so a five-move line becomes "m1 m2 m3"; an empty
            // array writes an empty string.
            string arrayContents = string.Join(" ", value.Take(3).Select(mv => mv.ToString()));

          
            writer.WriteStringValue(arrayContents);
        }
    }
}
