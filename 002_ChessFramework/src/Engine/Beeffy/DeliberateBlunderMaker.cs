/*
 * Declares a component with a playing strength, a highest book move, add and remove calls for
 * engine listeners, and an event reporting two evaluations with an array of moves.
 */
using ChessFrameWork.UIControllers;

namespace ChessFrameWork.Engine.Beeffy
{
    public interface IDeliberateBlunderMaker
    {
        event TacticsBlowPossibleHandler OnTacticsBlowPossible;

        int HighestBookMove { get; set; }
        void AddOriginalListener(IChessEngineListener _lstnr);
        void RemoveOriginalListener(IChessEngineListener _lstnr);
        PlayingStrength PlayingStrength { get; set; }
    }

    public delegate void TacticsBlowPossibleHandler(object _sender, int _bestEval, int _badEval, LWMove[] _arrMoves);

    [System.Reflection.Obfuscation(Feature = "rule=features:AllObfuscations")]
    public enum PlayingStrength
    {
        /// <summary>
        /// Values run from 0 to 4 in the listed order, so casting to int lets strengths be
        /// compared.
        /// </summary>
        NEWBY = 0,
        AMATEUR = 1,
        CLUB_PLAYER = 2,
        MASTER = 3,
        GRANDMASTER = 4
    }

}
