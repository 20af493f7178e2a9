/*
 * Holds the fields of one JSON request body, each mapped to a short fixed JSON key by its
 * attribute. Guid and User are get-only constants that are written on every serialization, while
 * every other property is set by the caller before sending.
 */
using ChessFrameWork;
using System;
using System.Text.Json.Serialization;

namespace ChessFrameWorkNetStandard.Chess_Engines
{
    /// <summary>
    /// the JSON request that is given to the API
    /// </summary>
    internal class TeraBrainRequest
    {
        /// <summary>
        /// the position in the current game
        /// </summary>
        [JsonPropertyName("Pos")]
        public ChessPosition Position { get; set; }
        [JsonPropertyName("Var")]
        public LWMove[] Moves { get; set; }

        [JsonPropertyName("Eval")]
        public int CentiPawnEval { get; set; }

        [JsonPropertyName("Depth")]

        public int Depth { get; set; }

        [JsonPropertyName("Nodes")]

        public long Nodes { get; set; }
        [JsonPropertyName("Speed")]

        public long Speed { get; set; }
        [JsonPropertyName("Engine")]

        public string EngineName { get; set; }
        [JsonPropertyName("MultiPV")]

        public int MultiPV { get; set; }
        /// <summary>
        /// Get-only, so the serializer emits this constant but never fills it when reading JSON
        /// back.
        /// </summary>
        [JsonPropertyName("Guid")]
        public string Guid => "<TERABRAIN_APP_GUID>";
        [JsonPropertyName("User")]
        public string User => "Remoteengine";

        [JsonPropertyName("Secs")]
        public long Seconds { get; set; }

    }
}
