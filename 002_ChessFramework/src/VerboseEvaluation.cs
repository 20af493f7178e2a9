/*
 * Turns an integer evaluation into a localized verbal verdict. Values are from white's point of
 * view, and the two-argument constructor negates a score given for black. ToString checks the
 * thresholds on each side from the largest down, from the mate text to a slight edge. Scores
 * within ±22 give the equal text.
 */
using Resources = ChessFrameworkMonoLib.ChessFormat.Logic.Resources;

namespace ChessFrameWork;

using FrameWork;

public class VerboseEvaluation
{
    private readonly int m_eval;

    private const int EV_TOTALLY_WINNING = 200;
    private const int EV_WINNING = EV_TOTALLY_WINNING - 40;
    private const int EV_ADVANTAGE = 70;
    private const int EV_SLIGHT_ADVANTAGE = 30;
    /// <summary>
    /// These are the thresholds ToString uses, largest first. Each comparison is strict, so a value
    /// exactly on a threshold gets the milder verdict: 70 gives "slightly better", not "better".
    /// </summary>
    private const int EV_EX_MATING = 20000;
    private const int EV_EX_CLEARLY_WINNING = 420;
    private const int EV_EX_WINNING = 350;
    private const int EV_EX_DECISIVE = 250;
    private const int EV_EX_CLEARLY_BETTER = 130;
    private const int EV_EX_BETTER = EV_ADVANTAGE;
    private const int EV_EX_SLIGHTLY_BETTER = EV_SLIGHT_ADVANTAGE;
    private const int EV_EX_EDGE = 22;

    public VerboseEvaluation(int _eval)
    {
        m_eval = _eval;
    }

    /// <summary>
    /// A score given for _sd is made white-relative, so 50 for black is stored as -50.
    /// </summary>
    public VerboseEvaluation(int _eval, Side _sd)
    {
        if (_sd == Side.WHITE)
            m_eval = _eval;
        else
            m_eval = -_eval;
    }

    public override string ToString()
    {
        // For example, 300 is above 250 but not above 350, so it maps to the decisive-advantage
        // text, while 23 to 30 gives the edge text.
        if (m_eval > EV_EX_EDGE)
        {
            if (m_eval > EV_EX_MATING)
            {
                return Resources.verboseEval.M_EV_WHITE_MATES;
            }

            if (m_eval > EV_EX_CLEARLY_WINNING)
            {
                return Resources.verboseEval.M_EV_WHITE_CLEARLY_WINNING;
            }

            if (m_eval > EV_EX_WINNING)
            {
                return Resources.verboseEval.M_EV_WHITE_WINNING;
            }

            if (m_eval > EV_EX_DECISIVE)
            {
                return Resources.verboseEval.M_EV_WHITE_DECISIVE_ADVANTAGE;
            }

            if (m_eval > EV_EX_CLEARLY_BETTER)
            {
                return Resources.verboseEval.M_EV_WHITE_CLEARLY_BETTER;
            }

            if (m_eval > EV_EX_BETTER)
            {
                return Resources.verboseEval.M_EV_WHITE_BETTER;
            }

            if (m_eval > EV_EX_SLIGHTLY_BETTER)
            {
                return Resources.verboseEval.M_EV_WHITE_SLIGHTLY_BETTER;
            }

            return Resources.verboseEval.M_EV_WHITE_EDGE;
        }

        // This mirrors the white branch with negated thresholds, and -22 to 22 inclusive falls
        // through to the equal text.
        if (m_eval < -EV_EX_EDGE)
        {
            if (m_eval < -EV_EX_MATING)
            {
                return Resources.verboseEval.M_EV_BLACK_MATES;
            }

            if (m_eval < -EV_EX_CLEARLY_WINNING)
            {
                return Resources.verboseEval.M_EV_BLACK_CLEARLY_WINNING;
            }

            if (m_eval < -EV_EX_WINNING)
            {
                return Resources.verboseEval.M_EV_BLACK_WINNING;
            }

            if (m_eval < -EV_EX_DECISIVE)
            {
                return Resources.verboseEval.M_EV_BLACK_DECISIVE_ADVANTAGE;
            }

            if (m_eval < -EV_EX_CLEARLY_BETTER)
            {
                return Resources.verboseEval.M_EV_BLACK_CLEARLY_BETTER;
            }

            if (m_eval < -EV_EX_BETTER)
            {
                return Resources.verboseEval.M_EV_BLACK_BETTER;
            }

            if (m_eval < -EV_EX_SLIGHTLY_BETTER)
            {
                return Resources.verboseEval.M_EV_BLACK_SLIGHTLY_BETTER;
            }

            return Resources.verboseEval.M_EV_BLACK_EDGE;
        }

        return Resources.verboseEval.M_EV_EQUAL;
    }
}
