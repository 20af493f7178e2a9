/*
 * Checks the core chess model: legal move generation against perft counts, FEN reading and
 * writing, move execution with castling rights, en passant and promotion, mate, stalemate and draw
 * detection, and UCI info lines parsed and sent through JSON. Positions come either from FEN
 * strings or from UCIUtil.ParsePosCmd, which plays a UCI position command's moves and exposes the
 * result as CurrentPosition.
 */
using System.Text.Json;
using ChessFrameWork;
using Xunit;

namespace Tests.ChessFramework;

public class ChessCoreTests
{
    private const string Kiwipete = "r3k2r/p1ppqpb1/bn2pnp1/3PN3/1p2P3/2N2Q1p/PPPBBPPP/R3K2R w KQkq - 0 1";

    /// <summary>
    /// Counts the leaves of the legal move tree. It generates pseudo-legal moves and removes
    /// illegal ones with FilterLegal. At depth 1 it returns the count without playing anything. At
    /// greater depths it plays each move on a new ChessPosition built from pos and sums the counts
    /// one level down.
    /// </summary>
    private static long Perft(ChessPosition pos, int depth)
    {
        var moves = new ChessMoveList();
        pos.CreateMoveList(moves);
        moves.FilterLegal(pos);
        if (depth == 1)
            return moves.Count;
        long count = 0;
        foreach (var mv in moves)
        {
            var next = new ChessPosition(pos);
            next.Execute(mv);
            count += Perft(next, depth - 1);
        }
        return count;
    }

    [Theory]
    [InlineData("", 20, 400, 8902)]
    [InlineData(Kiwipete, 48, 2039, 97862)]
    public void LegalMoveCountsMatchKnownPerft(string fen, long d1, long d2, long d3)
    {
        var pos = new ChessPosition(fen);
        Assert.Equal(new[] { d1, d2, d3 }, new[] { Perft(pos, 1), Perft(pos, 2), Perft(pos, 3) });
    }

    [Fact]
    public void FenRoundTripsAndMovesKeepCastlingRightsAndEnPassantSquare()
    {
        foreach (var fen in new[] { Kiwipete, "rnbqkbnr/ppp1pppp/8/3pP3/8/8/PPPP1PPP/RNBQKBNR w Kq d6 0 3", "8/8/8/8/8/8/8/K1k5 b - - 12 60" })
            Assert.Equal(fen, new ChessPosition(fen).GetFENString());

        Assert.Equal("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1", ChessPosition.StartPosition.GetFENString());
        var gd = UCIUtil.ParsePosCmd("position startpos moves e2e4 g8f6 h2h3");
        // After h2h3, a single step, no en passant square is written. The fullmove number became 2
        // with black's reply, and the halfmove clock is 0 because the last move was a pawn move.
        Assert.Equal("rnbqkb1r/pppppppp/5n2/8/4P3/7P/PPPP1PP1/RNBQKBNR b KQkq - 0 2", gd.CurrentPosition.GetFENString());
        gd = UCIUtil.ParsePosCmd("position startpos moves e2e4");
        // A double step records e3 even though no black pawn can take en passant, and the fullmove
        // number stays 1 until black moves.
        Assert.Equal("rnbqkbnr/pppppppp/8/8/4P3/8/PPPP1PPP/RNBQKBNR b KQkq e3 0 1", gd.CurrentPosition.GetFENString());
    }

    [Fact]
    public void MovesFromBareSquaresCastleTakeEnPassantAndPromote()
    {
        // white O-O (king two files), black O-O-O; a rook leaving its corner drops that right
        var gd = UCIUtil.ParsePosCmd("position fen r3k2r/8/8/8/8/8/8/R3K2R w KQkq - 0 1 moves e1g1 e8c8");
        Assert.Equal("2kr3r/8/8/8/8/8/8/R4RK1 w - - 2 2", gd.CurrentPosition.GetFENString());
        gd = UCIUtil.ParsePosCmd("position fen r3k2r/8/8/8/8/8/8/R3K2R w KQkq - 0 1 moves a1a8");
        // The rook capture on a8 removes white's queenside right, since the a1 rook left its
        // corner. It also removes black's queenside right, since the a8 rook is gone. The capture
        // resets the halfmove clock to 0.
        Assert.Equal("R3k2r/8/8/8/8/8/8/4K2R b Kk - 0 1", gd.CurrentPosition.GetFENString());

        gd = UCIUtil.ParsePosCmd("position startpos moves e2e4 a7a6 e4e5 d7d5 e5d6");
        Assert.Equal("rnbqkbnr/1pp1pppp/p2P4/8/8/8/PPPP1PPP/RNBQKBNR b KQkq - 0 3", gd.CurrentPosition.GetFENString());

        // promotion piece as given, colourless from UCI; black promotes by capture
        gd = UCIUtil.ParsePosCmd("position fen 1r5k/P7/8/8/8/8/6p1/K6N w - - 0 1 moves a7b8n g2h1q");
        Assert.Equal("1N5k/8/8/8/8/8/8/K6q w - - 0 2", gd.CurrentPosition.GetFENString());
    }

    [Fact]
    public void MateAndStalemateHaveNoLegalMove()
    {
        Assert.False(UCIUtil.ParsePosCmd("position startpos moves f2f3 e7e5 g2g4 d8h4").CurrentPosition.HasLegalMove());
        Assert.False(new ChessPosition("7k/5Q2/6K1/8/8/8/8/8 b - - 0 1").HasLegalMove());
        // in check, with one way out
        Assert.True(new ChessPosition("7k/6Q1/8/6K1/8/8/8/8 b - - 0 1").HasLegalMove());
    }

    [Fact]
    public void DrawCheckerFindsRepetitionFiftyMovesAndDeadMaterial()
    {
        var gd = UCIUtil.ParsePosCmd("position startpos moves g1f3 g8f6 f3g1 f6g8 g1f3 g8f6 f3g1");
        // After seven plies the start position has occurred twice, at the beginning and after ply
        // 4, which is not yet a repetition draw.
        Assert.Equal(DrawChecker.DrawType.NO, DrawChecker.Check(gd));
        gd.MakeMove(new CBMove(45, 55, Piece.NULL, 0)); // f6g8: the start position a third time
        Assert.Equal(DrawChecker.DrawType.REPETITION, DrawChecker.Check(gd));

        Assert.Equal(DrawChecker.DrawType.FIFTY_MOVES, DrawChecker.Check(new GameDescriptor(new ChessPosition("8/8/8/3k4/8/8/1R6/K7 w - - 100 90"), 90)));
        // King and one bishop against a lone king count as dead material. The next line adds a
        // second bishop, and that position is not a draw.
        Assert.Equal(DrawChecker.DrawType.INSUFFICIENT_MATERIAL, DrawChecker.Check(new GameDescriptor(new ChessPosition("8/8/8/3k4/8/8/1B6/K7 w - - 0 90"), 90)));
        Assert.Equal(DrawChecker.DrawType.NO, DrawChecker.Check(new GameDescriptor(new ChessPosition("8/8/8/3k4/8/8/1BB5/K7 w - - 0 90"), 90)));
    }

    [Fact]
    public void MovesParseFromUciAndTravelAsJson()
    {
        Assert.False(LWMove.Parse("(none)").Valid);
        Assert.False(LWMove.Parse("0000").Valid);
        Assert.False(default(LWMove).Valid);
        var info = UCIUtil.ParseEngineSearchInfo("info depth 3 seldepth 4 multipv 1 score mate -2 nodes 10 nps 100 pv e7e8q a2a1 string x y");
        Assert.Equal(new[] { "e7e8q", "a2a1" }, info.PV.Select(m => m.ToString()));
        Assert.Equal(("x y", 2), (info.DebugString, EngineEvalConst.GetMovesToMate(info.Eval)));

        var back = JsonSerializer.Deserialize<EngineSearchInfo>(JsonSerializer.Serialize(info))!;
        Assert.Equal(info.ToUCIString(), back.ToUCIString());
        // ToUCIString writes the fields in its own fixed order, with nodes and nps before multipv,
        // so the output differs from the parsed line's order.
        Assert.Equal("info depth 3 seldepth 4 nodes 10 nps 100 multipv 1 score mate -2 pv e7e8q a2a1 string x y", back.ToUCIString());
    }
}
