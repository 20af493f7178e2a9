/*
 * Builds games mostly from PGN text with PgnParser and checks them through their fields, or by
 * writing them back with PGNSerializer. The Moves helper cuts the move text out of that output for
 * short comparisons. Squares are written as Chess.I(file, rank), both counted from 0, as the San
 * helper shows by mapping 'a' and '1' to 0. Wire and the evaluation-profile test pass objects
 * through a DataBuffer and rewind it between writing and reading.
 */
using System.IO;
using System.Linq;
using ChessFramework;
using ChessFrameWork;
using FrameWork;
using Xunit;

namespace Tests.ChessFramework;

public class GameModelTests
{
    /// <summary>
    /// The text has an escaped quote in a tag, a partial date, a round with a subround, a leading
    /// comment, a $1 glyph and a variation nested in a variation. It uses CRLF endings and ends
    /// with a blank line, because ToPGN must reproduce it byte for byte.
    /// </summary>
    private const string Pgn =
        "[Event \"Club \\\"Open\\\"\"]\r\n[Site \"Berlin\"]\r\n[Date \"2024.05.??\"]\r\n[Round \"3.1\"]\r\n" +
        "[White \"Doe, John\"]\r\n[Black \"Roe, Rick\"]\r\n[Result \"1-0\"]\r\n[WhiteElo \"2100\"]\r\n[ECO \"C20\"]\r\n" +
        "[Annotator \"Me\"]\r\n\r\n" +
        "{Start} 1.e4 e5 2.Nf3 $1 {The usual} (2.f4 exf4 (2...d5 3.exd5) 3.Nf3) 2...Nc6\r\n" +
        "3.Bb5 a6 4.Ba4 Nf6 5.O-O Be7 6.Re1 b5 7.Bb3 d6 8.c3 O-O 1-0\r\n\r\n";

    [Fact]
    public void PgnParsesIntoTheGameTreeAndSerializesBack()
    {
        var gm = PgnParser.ParseGame(Pgn);

        Assert.Equal("Doe", gm.Header.GetWhiteLastName());
        Assert.Equal("Club \"Open\"", gm.Header.Event);
        // Round "3.1" splits into Round 3 and SubRound 1, and a date with "??" for the day still
        // gives its year.
        Assert.Equal((3, 1, 2100, GameResult.WHITE_WINS, 2024), (gm.Header.Round, gm.Header.SubRound, gm.Header.WhElo, gm.Header.Result, gm.Header.GetDate().GetYear()));
        var main = gm.Moves.MainLine;
        // The main line holds 16 half-moves, 8 per side. Index 2 is 2.Nf3, which carries the
        // comment and the symbol 1 from $1.
        Assert.Equal(16, main.Count);
        Assert.Equal("The usual", main[2].Annotation.GetPostText());
        Assert.Equal(new byte[] { 1 }, main[2].Annotation.GetSymbols());
        // The comment before the first move belongs to the move tree's own annotation, not to
        // 1.e4.
        Assert.Equal("Start", gm.Moves.Annotation.GetPostText());
        var var = Assert.Single(main[2].Variations);
        // The variation 2.f4 exf4 3.Nf3 has 3 moves, and its second move, exf4, holds the nested
        // 2...d5 line.
        Assert.Equal(3, var.Count);
        Assert.Single(var[1].Variations);
        Assert.Equal(2, main[8].Type);   // 5.O-O: white short castling

        Assert.Equal(Pgn, PGNSerializer.ToPGN(gm));
        // After 1.e4 e5 the king cannot reach e3, so parsing fails with FormatException.
        Assert.Throws<System.FormatException>(() => PgnParser.ParseGame("1.e4 e5 2.Ke3"));
    }

    [Fact]
    public void PgnCastlingWrittenWithZerosReadsAsWithOs()
    {
        // Writes the same game with castling in either spelling, White castling short on move 4
        // and Black long on move 7. It compares the from square, to square and type of every move.
        string Types(string castle, string castleLong) => string.Join(" ", PgnParser.ParseGame(
            $"1. e4 e5 2. Nf3 Nc6 3. Bc4 Bc5 4. {castle} d6 5. d3 Be6 6. a3 Qe7 7. a4 {castleLong} *").Moves.MainLine.Moves.Select(m => (m.From, m.To, m.Type)));
        Assert.Equal(Types("O-O", "O-O-O"), Types("0-0", "0-0-0"));
    }

    [Fact]
    public void PgnDatabaseAppendsReadsReplacesAndDeletesGamesInItsFile()
    {
        var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pgn");
        try
        {
            // Registering the handler for ".pgn" is what lets DBManager.Open hand back a
            // PgnDatabase for this path.
            DBManager.RegisterFileHandler(".pgn", new PgnFileFactory());
            var gm1 = PgnParser.ParseGame(Pgn);
            var gm2 = PgnParser.ParseGame("[White \"B\"]\n[Black \"Émile\"]\n[Result \"1-0\"]\n\n1.d4 d5 1-0");
            using (var db = (PgnDatabase)DBManager.Open(path, false, true))
            {
                // AppendGame returns the index of the new game: 0, then 1.
                Assert.Equal(0, db.AppendGame(gm1));
                Assert.Equal(1, db.AppendGame(gm2));
                // An appended game's header is read by its byte count, a non-ASCII name included.
                Assert.Equal(GameResult.WHITE_WINS, db.LoadHeader(1).Result);
                gm1.Header.White = "Changed";
                // Plays d2-d4 at the start of the game. After reloading, the main line has one
                // move, so the parsed moves were replaced.
                new GameDescriptor(gm1).MakeMove(new CBMove(Chess.I(3, 1), Chess.I(3, 3), Piece.NULL, 0));
                db.ReplaceGame(gm1, 0);
            }

            // A second PgnDatabase opened on the path reads only what was written to the file.
            using (var db = new PgnDatabase(path))
            {
                Assert.Equal(2, db.Count);
                var gm = db.LoadGame(0);
                Assert.Equal("Changed", gm.Header.White);
                Assert.Equal(1, gm.Moves.MainLine.Count);
                Assert.Equal("B", db.LoadHeader(1).White);
                Assert.Equal(2, db.LoadGame(1).Moves.MainLine.Count);
                gm.Header.White = "Not stored";
                // LoadGame returns a separate game, so changing it leaves the stored one
                // unchanged.
                Assert.Equal("Changed", db.LoadGame(0).Header.White);
                db.DeleteGame(0);
                // Deleting game 0 moves the next game down to index 0.
                Assert.Equal("B", db.LoadGame(0).Header.White);
            }

            // The remaining game had no Event tag, yet the file now starts with Event "?", so
            // written headers fill in that tag.
            Assert.StartsWith("[Event \"?\"]", File.ReadAllText(path));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void DatabaseSearchAndHeadToHeadStatisticsRunOverASubset()
    {
        // A database on a MemoryStream, so no file is involved.
        using var db = new PgnDatabase(new MemoryStream(), "mem", false);
        db.AppendGame(PgnParser.ParseGame("[White \"Anna\"]\n[Black \"Bert\"]\n[Result \"1-0\"]\n\n1.e4 e5 1-0"));
        db.AppendGame(PgnParser.ParseGame("[White \"Bert\"]\n[Black \"Anna\"]\n[Result \"1/2-1/2\"]\n\n1.d4 1/2-1/2"));
        db.AppendGame(PgnParser.ParseGame("[White \"Anna\"]\n[Black \"Carl\"]\n[Result \"0-1\"]\n\n1.e4 c5 0-1"));
        var search = AsyncSearchableChessDatabase.Get(db);

        // The masks match regardless of case, and IgnoreColors lets a game match with the two
        // players on either side. That gives games 0 and 1 but not game 2, which has a third
        // player.
        var subset = search.Search(new ChessDBFilter { WhiteMask = "anna", BlackMask = "BERT", IgnoreColors = true }, null);
        Assert.Equal(new[] { 0, 1 }, Enumerable.Range(0, subset.Count).Select(i => subset[i]));
        var stats = StatUtil.GetStatistics(db, subset);
        // Points between the two players: a win plus a draw gives 1.5 for the first player and 0.5
        // for the second.
        Assert.Equal(new[] { ("Anna", 1.5f), ("Bert", 0.5f) }, stats.Select(p => (p.Name, p.Points)));
        // For the full set, whose games include a third player, GetStatistics returns null.
        Assert.Null(StatUtil.GetStatistics(db, new FullIndexSubset(db)));

        var pos = new ChessPosition();
        pos.Execute(new CBMove(Chess.I(4, 1), Chess.I(4, 3), Piece.NULL, 0));
        // Games 0 and 2 reach the position after 1.e4. Only game 2, which ended 0-1, passes the
        // Loses filter.
        subset = search.Search(new ChessDBFilter { Position = pos, Loses = true }, new FullIndexSubset(db));
        Assert.Equal(2, Assert.Single(Enumerable.Range(0, subset.Count).Select(i => subset[i])));
    }

    /// <summary>
    /// An FBK book is a tree of two-byte moves in playing order: from (rank*8+file, 0x40 = last
    /// sibling, 0x80 = end of line), to (rank*8+file, top two bits = 0 good, 1 playable, 2
    /// gambit, 3 bad); a move not ending its line is followed by its replies.
    /// </summary>
    [Fact]
    public void FbkBookAnswersAPositionsMovesWithMarksAndWeights()
    {
        // Turns a square name such as "e2" into rank*8+file, the square form the book summary
        // describes.
        static byte Sq(string s) => (byte)((s[1] - '1') * 8 + s[0] - 'a');
        var data = new byte[]
        {
            Sq("e2"), Sq("e4"),                     // 1.e4, good, replies follow
            (byte)(Sq("e7") | 0x80), Sq("e5"),      //   1...e5, good, end of line
            (byte)(Sq("c7") | 0xC0), (byte)(Sq("c5") | 0x40), // 1...c5, playable, last, end
            (byte)(Sq("d2") | 0xC0), (byte)(Sq("d4") | 0xC0), // 1.d4, bad, last, end
        };
        using var book = new FBKBook(data);

        // Both first moves come back from the start position. The good mark gives weight 10 with
        // MARK_NONE, and the bad mark gives weight -1 with MARK_BAD.
        var res = book.Lookup(new ChessPosition());
        Assert.Equal(new[] { ("e2e4", 10.0, CBSymbol.SMARK.MARK_NONE), ("d2d4", -1.0, CBSymbol.SMARK.MARK_BAD) },
            res.BookMoves.Select(b => (Uci(b.Move), b.Weight, b.Mark)));

        var pos = new ChessPosition();
        pos.Execute(new Square((byte)Chess.I(4, 1)), new Square((byte)Chess.I(4, 3)), Piece.NULL);
        res = book.Lookup(pos);
        // After 1.e4 the replies are read: the good e5 gets weight 10 and the playable c5 gets
        // weight 3.
        Assert.Equal(new[] { ("e7e5", 10.0), ("c7c5", 3.0) }, res.BookMoves.Select(b => (Uci(b.Move), b.Weight)));
        pos.Execute(new Square((byte)Chess.I(3, 6)), new Square((byte)Chess.I(3, 4)), Piece.NULL);
        // After 1.e4 d5 the position is not in the book, so no moves come back.
        Assert.Empty(book.Lookup(pos).BookMoves);
    }

    private static string Uci(CBMove mv) => new Square(mv.From) + new Square(mv.To).ToString();

    /// <summary>
    /// The move context is computed on the position before Execute, while GenNotation is given the
    /// position after the move.
    /// </summary>
    private static string San(string fen, string from, string to, Piece prom = Piece.NULL)
    {
        var pos = new ChessPosition(fen);
        var mv = new CBMove(Chess.I(from[0] - 'a', from[1] - '1'), Chess.I(to[0] - 'a', to[1] - '1'), prom, 0);
        mv.CalcMoveContext(pos);
        pos.Execute(mv);
        return new CBNotation().GenNotation(pos, mv, true);
    }

    [Fact]
    public void SanMarksCastlingPromotionDisambiguationCaptureAndMate()
    {
        Assert.Equal("O-O-O", San("r3k2r/8/8/8/8/8/8/R3K2R w KQkq - 0 1", "e1", "c1"));
        Assert.Equal("O-O", San("r3k2r/8/8/8/8/8/8/R3K2R b KQkq - 0 1", "e8", "g8"));
        Assert.Equal("a8=N", San("7k/P7/8/8/8/8/8/K7 w - - 0 1", "a7", "a8", Piece.KNIGHT));
        Assert.Equal("a8=Q+", San("7k/P7/8/8/8/8/8/K7 w - - 0 1", "a7", "a8", Piece.QUEEN));
        // Two knights on the same rank are told apart by file (Nbd2), and two on the same file by
        // rank (N1d2).
        Assert.Equal("Nbd2", San("k7/8/8/8/8/8/8/1N3N1K w - - 0 1", "b1", "d2"));
        Assert.Equal("N1d2", San("k7/8/8/8/8/1N6/8/1N5K w - - 0 1", "b1", "d2"));
        // With three knights able to reach d2, both file and rank are given, plus x for taking the
        // pawn there.
        Assert.Equal("Nb1xd2", San("k7/8/8/8/8/1N6/3p4/1N3N1K w - - 0 1", "b1", "d2"));
        // The FEN's en passant square d6 makes e5-d6 a capture written exd6.
        Assert.Equal("exd6", San("k7/8/8/3pP3/8/8/8/K7 w - d6 0 1", "e5", "d6"));
        Assert.Equal("Ra8#", San("6k1/5ppp/8/8/8/8/8/R6K w - - 0 1", "a1", "a8"));
        // 23 gives move number 12 followed by three dots, the form used for a Black move.
        Assert.Equal("12...", new CBNotation().GenMoveNumberWithDots(23));
    }

    [Fact]
    public void PreMoveQueueChainsMovesAndPlaysTheFirstOnceLegal()
    {
        var queue = new PreMoveQueue();
        Assert.True(queue.AppendMove(new CBMove(Chess.I(6, 0), Chess.I(5, 2), Piece.NULL, 0), 0));   // Ng1-f3
        // A chained pre-move may start on the square where the previous one ends, f3.
        Assert.True(queue.AppendMove(new CBMove(Chess.I(5, 2), Chess.I(4, 4), Piece.NULL, 0), 0));   // Nf3-e5
        Assert.False(queue.AppendMove(new CBMove(Chess.I(0, 0), Chess.I(1, 3), Piece.NULL, 0), 0));     // a1-b4: no piece moves so
        // HasPreMove is true for e5, the target of the last queued move.
        Assert.True(queue.HasPreMove(Chess.I(4, 4)));

        var pos = new ChessPosition();
        pos.Execute(new CBMove(Chess.I(4, 1), Chess.I(4, 3), Piece.NULL, 0));
        var moves = new ChessMoveList();
        pos.CreateMoveList(moves);
        // An empty queue gives the null move.
        Assert.True(new PreMoveQueue().GetLegalMove(moves).IsNullMove);
        pos.Execute(new CBMove(Chess.I(4, 6), Chess.I(4, 4), Piece.NULL, 0));
        pos.CreateMoveList(moves);
        // With White to move after 1...e5, the first queued move, Ng1-f3, is legal and is returned
        // with its piece filled in. It leaves the queue, so one move is left.
        var mv = queue.GetLegalMove(moves);
        Assert.Equal((Chess.I(6, 0), Chess.I(5, 2), Piece.WHITE_KNIGHT), (mv.GetFrom(), mv.GetTo(), mv.Piece));
        Assert.Equal(1, queue.Count());
    }

    [Fact]
    public void ClockParamsConvertToTimeControlsAndBack()
    {
        var clock = new ClockParams(5, 3, 2);
        var arrTC = new[] { new TControl(), new TControl() };
        // FillTControl fills the two-element array passed by ref. The test pins both converted
        // entries, and the next line checks that they convert back to equal ClockParams.
        clock.FillTControl(ref arrTC);
        Assert.Equal((TCType.TCT_FISCHER, 30000, 300, TCType.TCT_ADDITIONAL, 12000), (arrTC[0].timeType, arrTC[0].time, arrTC[0].moveTime, arrTC[1].timeType, arrTC[1].time));
        Assert.Equal(clock, new ClockParams(arrTC));
        Assert.Equal(new ClockParams(5, 0), new ClockParams(new ClockParams(5, 0).ToTControls()));
        // Settings with a second argument of 0 convert to a TIME_MOVES control, and they also
        // survive the round trip.
        Assert.Equal(TCType.TCT_TIME_MOVES, new ClockParams(5, 0).ToTControls()[0].timeType);
        Assert.Equal(1, new ClockParams(new[] { new TControl { timeType = TCType.TCT_TIME_MOVES, time = 1000 } }).GetNStartMins());
    }

    [Fact]
    public void AnnotationsRoundTripThroughTheGameAndGameActions()
    {
        var gm = PgnParser.ParseGame(Pgn);
        var gd = new GameDescriptor(gm);
        gd.GotoMove(3);
        // Two plies after GotoMove(3), the previous move is 2.Nf3. A GameAction with text and a
        // false last argument sets its pre-text; the later one with true writes a comment after
        // the move instead.
        Assert.True(new GameAction("Pre", false, false).Execute(gd));
        var anno = gd.GetPreviousMove().GetOrCreatePAnnotation();
        anno.Set(new TimeAnno { Ticks = 61_000 });
        anno.Set(new SquareListAnno("Ge4Rd5"));
        anno.Set(new TControlAnno { TControl = new ClockParams(3, 2).ToTControls() });
        // Setting post-text replaces the move's existing comment, "The usual", while its $1 symbol
        // and its variation stay.
        anno.Set(new TextAnno(AnnoType.AT_POSTTEXT) { Text = "Grüße" });

        // The clone must carry every annotation type set above and serialize to the same PGN as
        // the original.
        var copy = gm.DeepClone();
        var mv = copy.Moves.MainLine[2];
        Assert.Equal("Pre", mv.Annotation.GetPreText());
        Assert.Equal("Grüße", mv.Annotation.GetPostText());
        Assert.Equal(61_000, ((TimeAnno)mv.Annotation.Get(AnnoType.AT_TIME)).Ticks);
        Assert.Equal("Ge4Rd5", ((SquareListAnno)mv.Annotation.Get(AnnoType.AT_SQUARE_LIST)).GetSquareListStr());
        Assert.Equal(new ClockParams(3, 2), new ClockParams(((TControlAnno)mv.Annotation.Get(AnnoType.AT_TIME_CONTROL)).TControl));
        Assert.Equal(new byte[] { 1 }, mv.Annotation.GetSymbols());
        Assert.Single(mv.Variations);
        Assert.Equal(PGNSerializer.ToPGN(gm), PGNSerializer.ToPGN(copy));

        // The mask holds only the post-text bit, yet the pre-text also goes while the time
        // annotation stays. The game-start annotation, which held only a comment, is removed
        // entirely.
        new AnnoTools(new GameDescriptor(copy)).UnAnnotate(1u << (int)AnnoType.AT_POSTTEXT);
        Assert.Null(copy.Moves.Annotation);
        Assert.False(copy.Moves.MainLine[2].Annotation.HasPostText());
        Assert.False(copy.Moves.MainLine[2].Annotation.HasPreText());
        Assert.NotNull(copy.Moves.MainLine[2].Annotation.Get(AnnoType.AT_TIME));
    }

    [Fact]
    public void GameDescriptorEntersPromotesAndDeletesVariations()
    {
        var gd = new GameDescriptor(PgnParser.ParseGame("1.e4 e5 2.Nf3 Nc6 *"));
        gd.GotoMove(2);
        var f4 = new CBMove(Chess.I(5, 1), Chess.I(5, 3), Piece.NULL, 0);
        // Entering f4 after 1.e4 e5, where 2.Nf3 already follows, makes it a variation.
        gd.MakeMove(f4, MoveEnterType.MET_NEWLINE, 0);
        // Count is the length of the line the descriptor is on: 3 here in the variation, 4 later
        // on the main line.
        Assert.Equal((3, 3), (gd.MoveNo, gd.Count()));
        Assert.Equal(4, gd.GetMoveIndex());                  // e4 e5 Nf3 (f4
        gd.MakeMove(new CBMove(Chess.I(4, 4), Chess.I(5, 3), Piece.NULL, 0), MoveEnterType.MET_NEWLINE, 0);
        // exf4 continues the variation, and the descriptor keeps the very CBMove object it was
        // given for f4.
        Assert.Same(f4, gd.GetMove(2));
        Assert.Equal("rnbqkbnr/pppp1ppp/8/8/4Pp2/8/PPPP2PP/RNBQKBNR w KQkq - 0 3", gd.CurrentPosition.GetFENString());

        var gd2 = new GameDescriptor(gd);
        // The copy is navigated on its own. Index 3 is Nf3, and index 5 is exf4, where the copy
        // must match the original's position.
        gd2.GotoMoveIndex(3, true);                          // back to 2.Nf3 in the main line
        Assert.Equal(3, gd2.MoveNo);
        Assert.Equal(4, gd2.Count());
        gd2.GotoMoveIndex(5, true);
        Assert.Equal(gd.CurrentPosition, gd2.CurrentPosition);

        gd.PromoteLine();
        // PromoteLine makes the variation the main line and demotes the old main moves to a
        // variation.
        Assert.Equal("1.e4 e5 2.f4 (2.Nf3 Nc6) 2...exf4 *", Moves(gd.Game));
        gd.GotoMove(2);
        gd.MakeMove(new CBMove(Chess.I(6, 0), Chess.I(5, 2), Piece.NULL, 0), MoveEnterType.MET_NEWLINE, 0);
        gd.DeleteLine();
        Assert.Equal("1.e4 e5 2.f4 exf4 *", Moves(gd.Game));
        // After the line is deleted, overwriting at move 2 replaces the rest of the main line with
        // 2.d4.
        gd.MakeMove(new CBMove(Chess.I(3, 1), Chess.I(3, 3), Piece.NULL, 0), MoveEnterType.MET_OVERWRITE_MAIN, 0);
        Assert.Equal("1.e4 e5 2.d4 *", Moves(gd.Game));
        gd.DeletePreviousMoves();
        Assert.Equal((0, 0), (gd.MoveNo, gd.Count()));
        // With the moves before the current point deleted, the game starts from the position after
        // 2.d4, so the PGN gets a FEN tag for it.
        Assert.Contains("[FEN \"rnbqkbnr/pppp1ppp/8/4p3/3PP3/8/PPP2PPP/RNBQKBNR b KQkq d3 0 2\"]", PGNSerializer.ToPGN(gd.Game.DeepClone()));
    }

    [Fact]
    public void EvaluationProfileWritesItsLineInSanFromTheGamePosition()
    {
        var buf = new DataBuffer();
        // Two sized blocks are written. The first holds two shorts, three moves packed as from |
        // to << 6, the int 35 and the engine name; the second holds three ints, the last of them
        // 35.
        buf.BeginSizedWrite();
        buf.WriteShort(2);
        buf.WriteShort(3);
        foreach (var (from, to) in new[] { (Chess.I(6, 0), Chess.I(5, 2)), (Chess.I(1, 7), Chess.I(2, 5)), (Chess.I(5, 0), Chess.I(1, 4)) })
            buf.WriteUShort((ushort)(from | to << 6));
        buf.WriteInt(35);
        buf.WriteString("Engine");
        buf.EndSizedWrite();
        buf.BeginSizedWrite();
        buf.WriteInt(2);
        buf.WriteInt(20);
        buf.WriteInt(35);
        buf.EndSizedWrite();
        buf.Rewind();
        var profile = new EvaluationProfile();
        Assert.True(profile.ReadFromDataBuffer(buf));

        var gd = new GameDescriptor(PgnParser.ParseGame("1.e4 e5 *"));
        gd.GotoMove(1);
        profile.CreateMainLine(gd);
        // After only 1.e4, the stored line gives an empty string.
        Assert.Equal("", profile.GetMainLine());
        gd.GotoMove(2);
        profile.CreateMainLine(gd);
        // After 1...e5 the line is written in SAN with move numbers counted from that position,
        // and it ends with a space.
        Assert.Equal(("2.Nf3 Nc6 3.Bb5 ", "Engine", 35), (profile.GetMainLine(), profile.GetEngineName(), profile.GetEvaluationArray()[1]));
        Assert.Equal("White is slightly better", new VerboseEvaluation(35).ToString());
        Assert.Equal("Black mates", new VerboseEvaluation(29995, Side.BLACK).ToString());
    }

    /// <summary>
    /// Writes the action, rewinds and reads it into a new GameAction, as a receiver of the bytes
    /// would.
    /// </summary>
    private static GameAction Wire(GameAction act)
    {
        var buf = new DataBuffer();
        act.WriteToDataBuffer(buf);
        buf.Rewind();
        var read = new GameAction();
        Assert.True(read.ReadFromDataBuffer(buf));
        return read;
    }

    [Fact]
    public void GameActionsFromTheWireKeepAGameInStep()
    {
        var gdServer = new GameDescriptor(PgnParser.ParseGame(Pgn));
        gdServer.GotoMoveIndex(5, true);                     // 2...exf4 in the variation
        var gdClient = new GameDescriptor();
        // A whole-game action brings an empty client to the same game, position and move index.
        Assert.True(Wire(new GameAction(new GameAndDescriptor(gdServer))).Execute(gdClient));
        Assert.Equal(gdServer.CurrentPosition, gdClient.CurrentPosition);
        Assert.Equal(5, gdClient.GetMoveIndex());

        var act = Wire(new GameAction(new CBMove(Chess.I(5, 0), Chess.I(2, 3), Piece.NULL, 0), (int)MoveEnterType.MET_NEWLINE));
        var filled = new CBMove();
        Assert.True(act.FillExecutedMove(ref filled));
        Assert.Equal(((byte)Chess.I(5, 0), (byte)Chess.I(2, 3)), (filled.From, filled.To));
        // The MoveRecord names e2-e4, which is not the move the client stands after (2...exf4).
        // The action is refused and the client's index stays at 5.
        Assert.False(act.Execute(gdClient, new MoveRecord((byte)Chess.I(4, 1), (byte)Chess.I(4, 3), 0, 0)));
        Assert.Equal(5, gdClient.GetMoveIndex());
        // With a record of the client's actual previous move, Bf1-c4 is entered. Because 3.Nf3
        // already follows exf4, it becomes a variation of that move.
        Assert.True(act.Execute(gdClient, new MoveRecord(gdClient.GetPreviousMove())));
        Assert.True(Wire(new GameAction("Sharp", false, true)).Execute(gdClient));
        Assert.Contains("(2.f4 exf4 (2...d5 3.exd5) 3.Nf3 (3.Bc4 {Sharp})) 2...Nc6", Moves(gdClient.Game));
    }

    private static string Moves(CBGame gm)
    {
        var pgn = PGNSerializer.ToPGN(gm);
        // Keeps only the move text after the header's blank line and joins its lines with spaces.
        return pgn.Substring(pgn.IndexOf("\r\n\r\n") + 4).Trim().Replace("\r\n", " ");
    }
}
