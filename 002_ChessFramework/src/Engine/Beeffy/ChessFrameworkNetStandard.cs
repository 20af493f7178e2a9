/*
 * Collects helpers for the Beeffy engine: a millisecond timer built on Environment.TickCount,
 * extension methods that run material and exchange evaluations with one fixed table of piece
 * weights, an immutable pair of a score and a move line, and handicap profiles that turn a
 * PlayingStrength into tuned search and blunder settings. GetHandicapConfig hands out shared
 * static instances, and GuessHandicapConfig maps a config back to a strength by reference
 * identity, so only those exact instances round-trip. PredictElo gives a rating estimate for each
 * strength.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FrameWorkNetStandard;

namespace ChessFrameWork.Engine.Beeffy
{
    /// <summary>
    /// Start stores the current tick count and Expired returns the milliseconds since then. Before
    /// Start is called, m_tick is 0, so Expired returns the raw tick count.
    /// </summary>
    internal class CBTick
    {
        private int m_tick;
        public void Start()
        {
            m_tick = Environment.TickCount;
        }
        /// <summary>
        /// Stop does not freeze the reading: Expired keeps growing after it is called.
        /// </summary>
        public void Stop()
        {
        }

        /// <summary>
        /// The subtraction is unchecked int arithmetic, so it stays correct when TickCount wraps,
        /// as long as the interval is under about 24.9 days. For example, a start at 1000 read at
        /// 1250 gives 250.
        /// </summary>
        public int Expired => Environment.TickCount - m_tick;
    }
}

namespace ChessFrameWork.Engine.Beeffy
{
    internal static class EngPosExtentions
    {
        /// <summary>
        /// The king has no entry. The same table is passed to the material sums and to both
        /// exchange evaluators, so changing a weight moves material counts and exchange scores
        /// together.
        /// </summary>
        static readonly Dictionary<Piece, int> g_dctWeight = new Dictionary<Piece, int>
        {
            { Piece.QUEEN, 900 },
            { Piece.ROOK, 450 },
            { Piece.BISHOP, 325 },
            { Piece.KNIGHT, 325 },
            { Piece.PAWN, 100 },
        };

        /// <summary>
        /// Both tests must hold: the board must have fewer than 12 entries that are not NOPIECE,
        /// and the material sum from this table must be below 2100. A board with 10 pieces but a
        /// sum of 2200 therefore does not count as an endgame.
        /// </summary>
        public static bool IsEndGame(this ChessPosition pos) => pos.GetBoard().Count(_pc => _pc != Piece.NOPIECE) < 12 && pos.SumMaterial() < 2100;

        public static int SumMaterial(this ChessPosition pos, Side _sd) => ChessPositionUtils.SumMaterial(pos, _sd, g_dctWeight);

        public static int SumMaterial(this ChessPosition pos) => ChessPositionUtils.SumMaterial(pos, g_dctWeight);

        public static int SEEvalMove(this ChessPosition _pos, CBMove _mv) => ChessPositionUtils.SSEEvalMove(_pos, _mv, g_dctWeight);

        public static int FullExchangeEvalMove(this ChessPosition _pos, CBMove _mv) => ChessPositionUtils.FullExchangeEvalMove(_pos, _mv, g_dctWeight);
    }
}

namespace ChessFrameWork.Engine.Beeffy
{
    /// <summary>
    /// The constructor stores the array reference without copying it, so later changes to the
    /// caller's array show through Line. Line must not be null, because both Move and ToString read
    /// it.
    /// </summary>
    public class EvaluatedLine
    {
        public int Eval { get; }
        public LWMove[] Line { get; }
        public EvaluatedLine(int _eval, LWMove[] _arrMvs)
        {
            Eval = _eval;
            Line = _arrMvs;
        }
        /// <summary>
        /// Returns the first move of the line, or default(LWMove) when the line is empty.
        /// </summary>
        public LWMove Move => Line.FirstOrDefault();
        /// <summary>
        /// Produces the score, a colon and a space, then each move's text followed by a space; for
        /// example, an eval of 35 with two moves gives "35: ", then both moves, with a trailing
        /// space at the end.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append($"{Eval}: ");
            foreach (var mv in Line)
                sb.Append($"{mv} ");
            return sb.ToString();
        }
    }
}

namespace ChessFrameWork.Engine.Beeffy
{
    /// <summary>
    /// A mutable bag of settings. Properties without an initializer start at 0, 0.0 or false. None
    /// of the four profiles below sets the properties that do have initializers (such as
    /// RESIGN_COUNT_THRESH = 7 or ACCEPT_THRESH = 100), so those defaults apply in every profile.
    /// </summary>
    public class HandicapConfig
    {
        public int BASE_DEPTH { get; set; }
        public int MAX_DEPTH { get; set; }
        public int MAX_SEARCH_TIME_MS { get; set; }
        public int RESIGN_THRESH { get; set; }
        public int MIN_MOVES_DRAW_EVAL { get; set; }
        public int RESIGN_COUNT_THRESH { get; set; } = 7;
        public int OFFER_DRAW_COUNT_THRESH { get; set; } = 40;
        public int ACCEPT_DRAW_COUNT_THRESH { get; set; } = 10;
        public int CANDIDATE_BLUNDER_RANGE { get; set; }
        public int DEEP_BLUNDER_THRESH { get; set; }
        public int MIN_EVAL_FOR_1PLY_BLUNDERS { get; set; }
        public int MIN_EVAL_FOR_HIGHER_PLY_BLUNDERS { get; set; }
        public double PLY1_BLUNDER_PROBABILITY { get; set; }
        public double PLY2_BLUNDER_PROBABILITY { get; set; }
        public int MIN_1PLY_BLUNDERVALUE { get; set; }
        public int MIN_EVAL_AFTER_12PLY_BLUNDER { get; set; }
        public int MIN_EVAL_ALWAYS_BESTMOVE { get; set; }
        public int MIN_EVAL_ENDGAME_ALWAYS_BESTMOVE { get; set; }
        public double WIN_ENDGAME_BESTMOVE_PROBABILITY { get; set; }
        public double RECAPTURE_PROBABILITY { get; set; } = 1.0;
        public double EASY_CAPTURE_PROBABILITY { get; set; } = 1.0;
        public int MAX_BLUNDER_NORMAL { get; set; }
        public int MIN_BLUNDER_NORMAL { get; set; }
        public double PLAY_BEST_WEIGHT { get; set; }
        public int SIMILAR_MOVES_MIN_COUNT { get; set; } = 5;
        public int SIMILAR_MOVES_MARGIN { get; set; } = 15;
        public int MAX_LINENUMBER_NORMAL { get; set; }
        public int CLEARYLY_BEST_MARGIN { get; set; } = 80;
        public int MAX_BLUNDER_OPENING { get; set; }
        public int MIN_BLUNDER_OPENING { get; set; }
        public int MAX_LINENUMBER_OPENING { get; set; }
        public int ACCEPT_THRESH { get; set; } = 100;
        public int MIN_EVAL_HUGE_BLUNDERS { get; set; }
        public int MIN_HUGE_BLUNDER_DIVISOR { get; set; }
        public double MAX_HUGE_BLUNDER_DIVISOR { get; set; }
        public int MAX_EVAL_DEFEND_HARDER { get; set; }
        public int MAX_BLUNDER_DEFEND_HARDER { get; set; }
        public int MIN_BLUNDER_DEFEND_HARDER { get; set; }
        public int MAX_LINENUMBER_DEFEND_HARDER { get; set; }
        /// <summary>
        /// Profiles set this and CHECK_MOVE_PROBABILITY anywhere from 0.3 to 6, so the range is not
        /// limited to 0..1.
        /// </summary>
        public double CAPTURE_MOVE_PROBABILITY { get; set; }
        public double CHECK_MOVE_PROBABILITY { get; set; }
        public int MAX_DEPTH_LOSER_SEARCH { get; set; } = 7;
        public int MIN_DEPTH_LOSER_SEARCH { get; set; } = 2;
        public int CAPTURE_MAX_BLUNDER { get; set; }
        public int CHECK_MAX_BLUNDER { get; set; }
        public bool INVITE_PAWN_FORKS { get; set; }
        public int BLUNDER_INCREASE_MARGIN { get; set; } = 60;
        public double BIGGER_BLUNDER_WEIGHT { get; set; }
        public int OPENING_MOVES_AFTER_BOOK { get; set; } = 8;
    }
}

namespace ChessFrameWork.Engine.Beeffy
{
    public static class HandicapConfigs
    {
        #region HandicapConfig
        /// <summary>
        /// Only NEWBY, AMATEUR and CLUB_PLAYER have their own profiles; MASTER, GRANDMASTER and any
        /// other value get Unlimited. The result is a shared instance, so setting a property on it
        /// changes the profile for every caller.
        /// </summary>
        public static HandicapConfig GetHandicapConfig(PlayingStrength value)
        {
            switch (value)
            {
                case PlayingStrength.NEWBY:
                    return Beginner;

                case PlayingStrength.AMATEUR:
                    return Amateur;

                case PlayingStrength.CLUB_PLAYER:
                    return ClubPlayer;
            }
            return Unlimited;
        }
        /// <summary>
        /// HandicapConfig does not overload ==, so these are reference comparisons. A copy with
        /// identical values, Unlimited, or null all return GRANDMASTER, and so
        /// GetHandicapConfig(MASTER) followed by this method yields GRANDMASTER, not MASTER.
        /// </summary>
        public static PlayingStrength GuessHandicapConfig(HandicapConfig _cfg)
        {
            if (_cfg == Amateur)
                return PlayingStrength.AMATEUR;

            if (_cfg == ClubPlayer)
                return PlayingStrength.CLUB_PLAYER;

            if (_cfg == Beginner)
                return PlayingStrength.NEWBY;

            return PlayingStrength.GRANDMASTER;
        }

        /// <summary>
        /// The getter-only property is initialized once, so each read returns the same object.
        /// </summary>
        public static HandicapConfig Beginner { get; } = new HandicapConfig()
        {
            BASE_DEPTH = 2,
            MAX_DEPTH = 6,
            MAX_SEARCH_TIME_MS = 6000,
            RESIGN_THRESH = -1500,
            MIN_MOVES_DRAW_EVAL = 4,
            CANDIDATE_BLUNDER_RANGE = 50,
            DEEP_BLUNDER_THRESH = -500,
            MIN_EVAL_FOR_1PLY_BLUNDERS = -200,
            MIN_EVAL_FOR_HIGHER_PLY_BLUNDERS = -300,
            PLY1_BLUNDER_PROBABILITY = 1.0,
            PLY2_BLUNDER_PROBABILITY = 1.0,
            MIN_1PLY_BLUNDERVALUE = 70,
            MIN_EVAL_AFTER_12PLY_BLUNDER = -900,
            MIN_EVAL_ALWAYS_BESTMOVE = 2000,
            MIN_EVAL_ENDGAME_ALWAYS_BESTMOVE = 800,
            WIN_ENDGAME_BESTMOVE_PROBABILITY = 0.1,
            RECAPTURE_PROBABILITY = 0.7,
            EASY_CAPTURE_PROBABILITY = 0.67,
            MAX_BLUNDER_NORMAL = 100,
            MIN_BLUNDER_NORMAL = 30,
            MAX_LINENUMBER_NORMAL = 30,
            MAX_BLUNDER_OPENING = 40,
            MIN_BLUNDER_OPENING = 10,
            MAX_LINENUMBER_OPENING = 10,
            MIN_EVAL_HUGE_BLUNDERS = 150,
            MIN_HUGE_BLUNDER_DIVISOR = 5,
            MAX_HUGE_BLUNDER_DIVISOR = 1.5,
            MAX_EVAL_DEFEND_HARDER = -400,
            MAX_BLUNDER_DEFEND_HARDER = 90,
            MIN_BLUNDER_DEFEND_HARDER = 20,
            MAX_LINENUMBER_DEFEND_HARDER = 20,
            CAPTURE_MOVE_PROBABILITY = 5,
            CHECK_MOVE_PROBABILITY = 6,
            CAPTURE_MAX_BLUNDER = 150,
            CHECK_MAX_BLUNDER = 80,
            INVITE_PAWN_FORKS = true,
            BIGGER_BLUNDER_WEIGHT = 0.6,
            PLAY_BEST_WEIGHT = 0.0
        };

        /// <summary>
        /// Compared with Beginner, this profile searches deeper and errs less: MAX_DEPTH goes 6, 8,
        /// 11 and MAX_SEARCH_TIME_MS goes 6000, 7000, 10000 from Beginner through ClubPlayer, while
        /// MAX_BLUNDER_NORMAL shrinks from 100 to 60 to 25.
        /// </summary>
        public static HandicapConfig Amateur { get; } = new HandicapConfig()
        {
            BASE_DEPTH = 2,
            MAX_DEPTH = 8,
            MAX_SEARCH_TIME_MS = 7000,
            RESIGN_THRESH = -900,
            MIN_MOVES_DRAW_EVAL = 10,
            CANDIDATE_BLUNDER_RANGE = 30,
            DEEP_BLUNDER_THRESH = -400,
            MIN_EVAL_FOR_1PLY_BLUNDERS = -100,
            MIN_EVAL_FOR_HIGHER_PLY_BLUNDERS = -100,
            MIN_1PLY_BLUNDERVALUE = 70,
            PLY1_BLUNDER_PROBABILITY = 1.0,
            PLY2_BLUNDER_PROBABILITY = 1.0,
            MIN_EVAL_AFTER_12PLY_BLUNDER = -500,
            MIN_EVAL_ALWAYS_BESTMOVE = 900,
            MIN_EVAL_ENDGAME_ALWAYS_BESTMOVE = 500,
            WIN_ENDGAME_BESTMOVE_PROBABILITY = 0.3,
            RECAPTURE_PROBABILITY = 0.8,
            EASY_CAPTURE_PROBABILITY = 0.77,
            MAX_BLUNDER_NORMAL = 60,
            MIN_BLUNDER_NORMAL = 10,
            MAX_LINENUMBER_NORMAL = 8,
            MAX_BLUNDER_OPENING = 20,
            MIN_BLUNDER_OPENING = 0,
            MAX_LINENUMBER_OPENING = 6,
            MIN_EVAL_HUGE_BLUNDERS = 150,
            MIN_HUGE_BLUNDER_DIVISOR = 5,
            MAX_HUGE_BLUNDER_DIVISOR = 1.5,
            MAX_EVAL_DEFEND_HARDER = -350,
            MAX_BLUNDER_DEFEND_HARDER = 50,
            MIN_BLUNDER_DEFEND_HARDER = 10,
            MAX_LINENUMBER_DEFEND_HARDER = 6,
            CAPTURE_MOVE_PROBABILITY = 1,
            CHECK_MOVE_PROBABILITY = 4,
            CAPTURE_MAX_BLUNDER = 90,
            CHECK_MAX_BLUNDER = 70,
            INVITE_PAWN_FORKS = true,
            BIGGER_BLUNDER_WEIGHT = 0.3,
            PLAY_BEST_WEIGHT = 0.1
        };

        public static HandicapConfig ClubPlayer { get; } = new HandicapConfig()
        {
            BASE_DEPTH = 2,
            MAX_DEPTH = 11,
            MAX_SEARCH_TIME_MS = 10000,
            RESIGN_THRESH = -750,
            MIN_MOVES_DRAW_EVAL = 12,
            CANDIDATE_BLUNDER_RANGE = 15,
            DEEP_BLUNDER_THRESH = -300,
            MIN_EVAL_FOR_1PLY_BLUNDERS = 70,
            MIN_EVAL_FOR_HIGHER_PLY_BLUNDERS = -20,
            PLY1_BLUNDER_PROBABILITY = 0.7,
            PLY2_BLUNDER_PROBABILITY = 0.7,
            MIN_EVAL_AFTER_12PLY_BLUNDER = -80,
            MIN_1PLY_BLUNDERVALUE = 90,

            MIN_EVAL_ALWAYS_BESTMOVE = 500,
            MIN_EVAL_ENDGAME_ALWAYS_BESTMOVE = 200,
            WIN_ENDGAME_BESTMOVE_PROBABILITY = 0.6,
            RECAPTURE_PROBABILITY = 1.0,
            EASY_CAPTURE_PROBABILITY = 1.0,
            MAX_BLUNDER_NORMAL = 25,
            MIN_BLUNDER_NORMAL = 5,
            MAX_LINENUMBER_NORMAL = 3,
            MAX_BLUNDER_OPENING = 10,
            MIN_BLUNDER_OPENING = 0,
            MAX_LINENUMBER_OPENING = 2,
            MIN_EVAL_HUGE_BLUNDERS = 400,
            MIN_HUGE_BLUNDER_DIVISOR = 10,
            MAX_HUGE_BLUNDER_DIVISOR = 4.0,
            MAX_EVAL_DEFEND_HARDER = -120,
            MAX_BLUNDER_DEFEND_HARDER = 20,
            MIN_BLUNDER_DEFEND_HARDER = 2,
            MAX_LINENUMBER_DEFEND_HARDER = 2,
            CAPTURE_MOVE_PROBABILITY = 0.3,
            CHECK_MOVE_PROBABILITY = 0.5,
            CAPTURE_MAX_BLUNDER = 50,
            CHECK_MAX_BLUNDER = 30,
            INVITE_PAWN_FORKS = false,
            BIGGER_BLUNDER_WEIGHT = 0.05,
            PLAY_BEST_WEIGHT = 0.3
        };

        /// <summary>
        /// Only the resign and draw settings are set here. BASE_DEPTH, MAX_DEPTH,
        /// MAX_SEARCH_TIME_MS and the blunder settings stay 0, and the initialized properties keep
        /// their declared defaults.
        /// </summary>
        public static HandicapConfig Unlimited { get; } = new HandicapConfig()
        {
            RESIGN_THRESH = -750,
            MIN_MOVES_DRAW_EVAL = 12,
        };
        #endregion
    }
}

namespace ChessFrameWork.Engine.Beeffy
{
    public static class PlayingStrengthExt
    {
        /// <summary>
        /// NEWBY, AMATEUR, CLUB_PLAYER and MASTER give 1200, 1400, 1600 and 2400; GRANDMASTER and
        /// any other value fall through to 2800.
        /// </summary>
        public static int PredictElo(this PlayingStrength _strength)
        {
            switch (_strength)
            {
                case PlayingStrength.NEWBY:
                    return 1200;

                case PlayingStrength.AMATEUR:
                    return 1400;

                case PlayingStrength.CLUB_PLAYER:
                    return 1600;

                case PlayingStrength.MASTER:
                    return 2400;
            }
            return 2800;
        }
    }
}
