using System.Text.Json.Serialization;
using ChessFrameWork;
using System.Net.Http;

namespace ChessFrameWorkNetStandard.Chess_Engines
{
    /// <summary>
    /// Takes in number of engine nodes per second. Each node is one move executed on a local board.
    /// </summary>
    /// <param name="Speed"></param>
    public record TeraBrainSpeed(long Speed)
    {

    }
}
