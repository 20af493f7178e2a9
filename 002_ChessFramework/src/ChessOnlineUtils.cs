/*
 * Helpers that decode online-database replies and turn them into opening-book data. The game and
 * header readers hand a DataBuffer to each object's own reader. ReadAndStoreItems and ReadIndexes
 * walk count-prefixed lists whose ids are 1-based on the wire; IdToInx turns those ids into
 * 0-based indexes. FilterToMask copies a local filter into an OnlineSearchMask for a server query.
 * ReadBookResult turns a position's move statistics into book moves that are sorted, weighted and
 * normalized, and it drops some rarely played double pawn pushes along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ChessFrameWork;

using FrameWork;
using FrameWork.Utilities.Diagnostics;

internal static class ChessOnlineUtils
{
    /// <summary>
    /// Moves seen in fewer games than this get weight 0 in SetWeight.
    /// </summary>
    private const int MIN_GAMES_TO_WEIGHT = 50;

    /// <summary>
    /// Together these set the StatToBookMoves threshold, min(5% of a move's games, 100).
    /// </summary>
    private const float MIN_REALLY_PLAID_PART = 0.05f;
    private const int MIN_REALLY_PLAID = 100;

    public static void ReadCBGame(CBGame _gm, DataBuffer _bf)
    {
        _gm.Header.ReadFromDataBuffer(_bf);

        // The encoded game body is a nested buffer, so it is copied into its own DataBuffer before
        // GameEncoder decodes it.
        var dbEnc = new DataBuffer();
        _bf.ReadBuffer(dbEnc);

        GameEncoder.Decode(_gm, dbEnc);
    }

    /// <summary>
    /// This is a lazy iterator: nothing is read from bf until the sequence is enumerated, and each
    /// item's store callback runs just before the item is yielded. Each item is a sized block
    /// holding a 1-based id, an options value that is skipped, and then the payload read by _rdr.
    /// For example, id 1 is stored at index 0.
    /// </summary>
    public static IEnumerable<TData> ReadAndStoreItems<TData>(DataBuffer bf, Action<TData, DataBuffer> _rdr,
        Action<int, TData> _store) where TData : new()
    {
        var cntGames = (int)bf.ReadUnsigned();
        for (var i = 0; i < cntGames; i++)
        {
            bf.BeginSizedRead();

            var inx = (int)bf.ReadUnsigned();
            bf.ReadUnsigned(); // Options

            var item = new TData();

            using (InOutTrace.Create("HandleHeaders ReadFromDataBuffer"))
            {
                _rdr(item, bf);
            }

            bf.EndSizedRead();

            // _store may be null, in which case the items are only yielded.
            _store?.Invoke(IdToInx(inx), item);

            yield return item;
        }
    }

    public static int InxToId(int _inx)
    {
        return _inx + 1;
    }

    public static int IdToInx(int _id)
    {
        return _id - 1;
    }

    public static void ReadHeader(CHeader hdr, DataBuffer bf)
    {
        hdr.ReadFromDataBuffer(bf);
    }

    internal static int[] ReadIndexes(DataBuffer bf)
    {
        var cntGames = (int)bf.ReadUnsigned();
        bf.ReadUnsigned(); // Options

        var lst = new List<int>();
        for (var i = 0; i < cntGames; i++)
        {
            var inx = (int)bf.ReadUnsigned();
            lst.Add(IdToInx(inx));
        }

        return lst.ToArray();
    }

    internal static OnlineSearchMask FilterToMask(ChessDBFilter _fltr)
    {
        var mask = new OnlineSearchMask();

        mask.WhiteMask = _fltr.WhiteMask;
        mask.BlackMask = _fltr.BlackMask;
        mask.EventMask = _fltr.EventMask;
        mask.SiteMask = _fltr.SiteMask;

        // A MaxYear of 0 means no upper limit and is sent as 3000.
        var year = _fltr.MinYear;
        mask.MinYear = year;
        year = _fltr.MaxYear;
        if (year == 0)
        {
            year = 3000;
        }

        mask.MaxYear = year;
        mask.FreeText = _fltr.FreePattern;

        mask.WhiteMinElo = _fltr.MinWhElo;
        mask.BlackMinElo = _fltr.MinBlElo;

        var wins = _fltr.Wins;
        var draws = _fltr.Draws;
        var loses = _fltr.Loses;
        var ignoreCols = _fltr.IgnoreColors;

        mask.SetWhite(true);
        mask.SetBlack(ignoreCols);
        mask.SetWins(wins);
        mask.SetLosses(loses);
        mask.SetDraws(draws);
        mask.SetIgnoreColors(false);

        // A board search is added only when the filter carries a position, using that position's
        // board, side to move and move number.
        if (_fltr.Position != null)
        {
            var pos = _fltr.Position;
            mask.SetSearchBoard(pos.GetBoard(), pos.SideToMove, pos.MoveNo);
            mask.SetUseBoard(true);
        }

        return mask;
    }

    /// <summary>
    /// A leading entry whose move is a null move holds the position's own totals, so it goes to
    /// PosInfo and not into the move list. The remaining moves are then sorted, weighted and
    /// normalized.
    /// </summary>
    internal static void ReadBookResult(DataBuffer bf, BookResult _res)
    {
        var stats = new OnlineStatistics();
        stats.ReadFromDataBuffer(bf, _res.Position);

        var lst = StatToBookMoves(stats, _res.Position);
        _res.BookMoves.AddRange(lst);
        if (_res.BookMoves.Any() && _res.BookMoves[0].Move.IsNullMove)
        {
            _res.PosInfo = _res.BookMoves[0];
            _res.BookMoves.RemoveAt(0);
        }

        // The comparer returns bk2 minus bk1, which sorts by game count descending: with 120 and
        // 80 games it gives -40, so the 120-game move comes first.
        _res.BookMoves.Sort((_bk1, _bk2) => _bk2.Games - _bk1.Games);
        _res.BookMoves.ForEach(_bk => { SetWeight(_bk, _res.Position); });

        BookMoveInfo.NormalizeWeights(_res.BookMoves);
    }

    /// <summary>
    /// The weight is games × (2 × rate)², with the rate replaced by 1 − rate when black is to move.
    /// For example, 200 games at a rate of 0.6 give 288 with white to move, and 200 × 0.8² = 128
    /// with black to move.
    /// </summary>
    private static void SetWeight(BookMoveInfo _obj, ChessPosition _pos)
    {
        var nGames = (double)_obj.Games;

        if (nGames < MIN_GAMES_TO_WEIGHT)
        {
            nGames = 0;
            _obj.Weight = nGames;
            return;
        }

        var rate = _obj.SuccRate;

        if (_pos.IsBTM)
        {
            rate = 1 - rate;
        }

        nGames *= Math.Pow(2 * rate, 2);

        _obj.Weight = nGames;
    }

    /// <summary>
    /// Each entry becomes a BookMoveInfo, in entry order. An entry whose Plaid is below the
    /// threshold is skipped only when it is a two-square pawn push that lands beside an
    /// opposite-coloured pawn. For example, 1000 games give a threshold of min(50, 100) = 50, and
    /// 4000 games give 100.
    /// </summary>
    internal static List<BookMoveInfo> StatToBookMoves(OnlineStatistics _stats, ChessPosition _pos)
    {
        var vc = new List<BookMoveInfo>();

        var count = _stats.Count();
        for (var i = 0; i < count; ++i)
        {
            var entry = _stats.GetEntry(i);

            if (entry.Plaid < Math.Min((int)(entry.GetNGames() * MIN_REALLY_PLAID_PART), MIN_REALLY_PLAID))
            {
                var mv = entry.GetMove();
                // The move context is computed against the position before Piece and the rows are
                // read below.
                mv.CalcMoveContext(_pos);
                if (mv.Piece.Nominal() == Piece.PAWN && Math.Abs(mv.FromRow - mv.ToRow) == 2)
                {
                    var to = mv.ToCol;
                    // The checks on columns 0 and 7 keep the neighbour lookup on the board.
                    if ((to > 0 && _pos[mv.ToCol - 1, mv.ToRow] == mv.Piece.ChangeSide()) ||
                        (to < 7 && _pos[mv.ToCol + 1, mv.ToRow] == mv.Piece.ChangeSide()))
                    {
                        continue;
                    }
                }
            }

            var itm = EntryToBookMove(entry);
            vc.Add(itm);
        }

        return vc;
    }

    private static BookMoveInfo EntryToBookMove(OnlineStatEntry _entry)
    {
        var itm = new BookMoveInfo();
        itm.Move = _entry.GetMove();
        itm.Games = _entry.GetNGames();
        itm.Wins = _entry.GetWins();
        itm.Loses = _entry.GetLosses();
        itm.Draws = _entry.GetDraws();
        itm.LastPlaid = _entry.LastYear;

        // The Elo totals come from the side that made the move, chosen by the colour of the moving
        // piece.
        if (itm.Move.Piece.Side() == Side.WHITE)
        {
            itm.EloCount = _entry.WhiteEloCount;
            itm.EloSum = _entry.WhiteEloSum;
        }
        else
        {
            itm.EloCount = _entry.BlackEloCount;
            itm.EloSum = _entry.BlackEloSum;
        }

        return itm;
    }
}
