/*
 * Summarizes a small selection of games by loading each header synchronously. GetStatistics totals
 * the points in a two-player match. GetSimulStatistics finds the one player common to every game
 * and counts that player's wins, draws and losses. SameEvent checks that all games share one event
 * name. The first two methods return null when there are fewer than 2 or more than 50 games, when
 * the database has no async wrapper, or when a header is missing.
 */
using System;

namespace ChessFrameWork;

using FrameWork;

public class PlayerStatItem
{
    public string Name { get; set; }
    public float Points { get; set; }
}

public class SimulStatItem
{
    public string Name { get; set; }
    public int Wins { get; set; }
    public int Draws { get; set; }
    public int Loses { get; set; }
}

public static class StatUtil
{
    /// <summary>
    /// Selections larger than this make both statistics methods return null.
    /// </summary>
    private const int MAX_SMART_GAMES = 50;

    /// <summary>
    /// Returns the two players, ordered by name, with their point totals, or null if any game
    /// involves a different pair. The first game fixes the pair, and later games match the names
    /// case-insensitively in either colour. For example, A–B 1-0 followed by B–A ½-½ gives A 1.5
    /// and B 0.5.
    /// </summary>
    public static PlayerStatItem[] GetStatistics(IChessDatabase _db, IIndexSubset _subset)
    {
        if (_subset.Count < 2)
        {
            return null;
        }

        var db = AsyncChessDatabase.Get(_db);
        if (db == null)
        {
            return null;
        }

        if (_subset.Count > MAX_SMART_GAMES)
        {
            return null;
        }

        var str1 = "";
        var str2 = "";
        float pt1 = 0;
        float pt2 = 0;
        for (var i = 0; i < _subset.Count; i++)
        {
            var inx = _subset[i];
            var header = db.LoadHeaderSync(inx);
            if (header == null)
            {
                return null;
            }

            var strWh = header.White;
            var strBl = header.Black;

            if (i == 0)
            {
                str1 = strWh;
                str2 = strBl;
                // Ordering the pair ordinally makes the output order independent of who had white
                // in the first game.
                if (string.Compare(str1, str2, StringComparison.Ordinal) > 0)
                {
                    str1 = strBl;
                    str2 = strWh;
                }
            }

            if (strWh.Equals(str1, StringComparison.InvariantCultureIgnoreCase) &&
                strBl.Equals(str2, StringComparison.InvariantCultureIgnoreCase))
            {
                pt1 += header.Result.WhitePoints();
                pt2 += header.Result.BlackPoints();
            }
            else if (strBl.Equals(str1, StringComparison.InvariantCultureIgnoreCase) &&
                     strWh.Equals(str2, StringComparison.InvariantCultureIgnoreCase))
            {
                pt1 += header.Result.BlackPoints();
                pt2 += header.Result.WhitePoints();
            }
            else
            {
                return null;
            }
        }

        var itm = new PlayerStatItem();
        var itm2 = new PlayerStatItem();

        itm.Name = str1;
        itm.Points = pt1;
        itm2.Name = str2;
        itm2.Points = pt2;

        return [itm, itm2];
    }

    /// <summary>
    /// Results other than the three handled here leave the counts unchanged.
    /// </summary>
    private static void Apply(SimulStatItem _itm, GameResult _res, Side _sd)
    {
        switch (_res)
        {
            case GameResult.DRAW:
                _itm.Draws++;
                break;
            case GameResult.WHITE_WINS when _sd == Side.WHITE:
                _itm.Wins++;
                break;
            case GameResult.WHITE_WINS:
                _itm.Loses++;
                break;
            case GameResult.BLACK_WINS when _sd == Side.BLACK:
                _itm.Wins++;
                break;
            case GameResult.BLACK_WINS:
                _itm.Loses++;
                break;
        }
    }

    /// <summary>
    /// Both players of the first game start as candidates, and each is dropped at the first game
    /// they did not play. Exactly one must survive: if both or neither remain, the result is null.
    /// For example, if G plays A, then B, then C, A drops at the second game and G's totals are
    /// returned.
    /// </summary>
    public static SimulStatItem GetSimulStatistics(IChessDatabase _db, IIndexSubset _subset)
    {
        if (_subset.Count < 2)
        {
            return null;
        }

        var db = AsyncChessDatabase.Get(_db);
        if (db == null)
        {
            return null;
        }

        if (_subset.Count > MAX_SMART_GAMES)
        {
            return null;
        }

        string str1 = "";
        string str2 = "";
        var sim1 = new SimulStatItem();
        var sim2 = new SimulStatItem();

        for (var i = 0; i < _subset.Count; i++)
        {
            var inx = _subset[i];
            var header = db.LoadHeaderSync(inx);
            if (header == null)
            {
                return null;
            }

            var strWh = header.White;
            var strBl = header.Black;

            if (i == 0)
            {
                str1 = strWh;
                str2 = strBl;
                sim1.Name = str1;
                sim2.Name = str2;
                // The first game is counted for both candidates before the loop knows which one
                // survives, and the dropped candidate's counts are discarded with it.
                Apply(sim1, header.Result, Side.WHITE);
                Apply(sim2, header.Result, Side.BLACK);
            }
            else
            {
                if (str1 != null)
                {
                    if (strWh.Equals(str1, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Apply(sim1, header.Result, Side.WHITE);
                    }
                    else if (strBl.Equals(str1, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Apply(sim1, header.Result, Side.BLACK);
                    }
                    else
                    {
                        str1 = null;
                        sim1 = null;
                    }
                }

                if (str2 != null)
                {
                    if (strWh.Equals(str2, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Apply(sim2, header.Result, Side.WHITE);
                    }
                    else if (strBl.Equals(str2, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Apply(sim2, header.Result, Side.BLACK);
                    }
                    else
                    {
                        str2 = null;
                        sim2 = null;
                    }
                }

                // The loop stops early once no candidate is left, and the result is then null.
                if (str2 == null && str1 == null)
                {
                    break;
                }
            }
        }

        if (sim1 != null && sim2 != null)
        {
            return null;
        }

        var itm2 = sim2;
        if (sim1 != null)
        {
            itm2 = sim1;
        }

        return itm2;
    }

    /// <summary>
    /// An empty selection returns false and a single game returns true without loading anything.
    /// This method loads headers through _db directly, and event names are compared
    /// case-sensitively.
    /// </summary>
    public static bool SameEvent(IChessDatabase _db, ArrayIndexSubset _subset)
    {
        if (_subset.Count == 0)
        {
            return false;
        }

        if (_subset.Count == 1)
        {
            return true;
        }

        string strEvent = null;

        for (var i = 0; i < _subset.Count; i++)
        {
            var inx = _subset[i];
            var hdr = _db.LoadHeader(inx);
            if (hdr == null)
            {
                return false;
            }

            // While the stored name is null or empty, the next header's event replaces it, so for
            // example "", "X", "X" still counts as one event.
            if (string.IsNullOrEmpty(strEvent))
            {
                strEvent = hdr.Event;
            }
            else if (!strEvent.Equals(hdr.Event))
            {
                return false;
            }
        }

        return true;
    }
}
