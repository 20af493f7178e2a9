/*
 * Checks that online-play objects survive socket framing: a message is written into a send frame,
 * rebuilt from the received bytes, then turned back into game data or a challenge. The game test
 * also shows which user message type makes CBGameData read the game. The challenge test appends
 * the challenger's client data as the server does before forwarding, then judges the challenge
 * with a ChallengeFormula.
 */
using ChessFrameWork;
using FrameWork;
using Xunit;

namespace Tests.ChessFramework;

public class OnlineDataTests
{
    /// <summary>A message sent as a frame and read back by the peer, as the connection does.</summary>
    private static CSocketsMessage Wire(CSocketsMessage msg)
    {
        var frame = new DataBuffer();
        Assert.True(msg.FillSendBuf(frame, 0));
        var rx = new CSocketsMessage();
        // The receiver is given only the logical part of the frame's array, as the receiving side
        // would see it.
        Assert.Equal(0, rx.ConstructFromReceiveBuf(new DataBuffer(frame.GetLogicalArray(), frame.GetLogicalSize()), 0));
        return rx;
    }

    [Fact]
    public void GameDataTravelsAsAUserMessageAndOnlyItsReplyTypesCarryTheGame()
    {
        var gm = PgnParser.ParseGame("[White \"Smith, John\"]\n[Black \"Jones, Rick\"]\n\n1.e4 e5 2.Nf3 *");
        var sent = new CBGameData(new GameAndDescriptor(new GameDescriptor(gm)), 42) { Banner = "Live", WebSite = "site", WrapUrl = "wrap" };
        sent.SetType((int)EGameDataType.LIVEGAME);

        var rx = Wire(sent.GetSocketsMessage());
        Assert.Equal((int)SocketsMessageType.USER, rx.GetSType());
        var got = new CBGameData(rx);

        Assert.Equal(42, got.GetIdGame());
        Assert.Equal(("Live", "site", "wrap"), (got.Banner, got.WebSite, got.WrapUrl));
        Assert.Equal(3, got.GetPGameAndDescriptor().Game.Moves.MainLine.Count);
        // The short name joins the first three letters of each player's last name.
        Assert.Equal("Smi Jon", got.GetShortName());
        Assert.True(got.IsGameInProgress());

        // Re-typed as GAME, the same frame gives id 0 and an empty main line: with this type the
        // constructor does not read the game.
        rx.SetUserType((int)UserDataMsgType.GAME);
        var other = new CBGameData(rx);
        Assert.Equal(0, other.GetIdGame());
        Assert.Equal(0, other.GetPGameAndDescriptor().Game.Moves.MainLine.Count);
    }

    [Fact]
    public void AChallengeRelayedWithItsChallengerReachesTheOpponentWhoseFormulaJudgesIt()
    {
        var elo = new EloRating();
        elo.SetElo(1850, RatingType.BLITZ);
        var ch = new ChallengeItem { ChallengerId = 7, ToBeChallengedId = 9, WithClock = true, Rated = true, ClockParams = new ClockParams(3, 2) };
        ch.SetRatingType(RatingType.BLITZ);
        ch.SetEloRating(elo);
        ch.SetOpponentName("Ann");

        var toServer = Wire(ch.GetSocketsMessage());
        Assert.Equal((int)SocketsMessageType.USER, toServer.GetSType());
        Assert.Equal((int)UserDataMsgType.CHALLENGE, toServer.GetUserType());
        Assert.Equal(9, toServer.GetIdReceiver());
        // The server appends the challenger's client data before it forwards the challenge.
        var challenger = new ClientData();
        challenger.SetName("Bob");
        challenger.SetText("");
        challenger.SetConnQuality(new ConnectionQuality(3));
        // The challenger's data is added as one sized block at the end of the message's buffer
        // before it is framed again.
        var buf = toServer.GetPDataBuf();
        buf.BeginSizedWrite();
        challenger.WriteToDataBuffer(buf);
        buf.EndSizedWrite();

        var got = new ChallengeItem("Ann", Wire(toServer));
        // On the receiving side, OpponentName joins the challenger's name and the name passed to
        // the constructor.
        Assert.Equal((7, 9, "Bob Ann"), (got.ChallengerId, got.ToBeChallengedId, got.OpponentName));
        Assert.Equal((3, 2, 1850), (got.ClockParams.GetNStartMins(), got.ClockParams.GetNIncSecs(), got.ChallengerRating));
        Assert.True(got.GetRated() && got.IsIncoming && got.GetFormula().Activated);

        var mine = new EloRating();
        mine.SetElo(1900, RatingType.BLITZ);
        var formula = new ChallengeFormula();
        // With a rating of 1900 against the challenger's 1850, the EQUAL-strength formula accepts
        // the challenge and the STRONGER one rejects it.
        formula.SetByCommandId(65, (int)FormulaStrengthType.EQUAL, mine);
        Assert.True(formula.CheckChallenge(got));
        formula.SetByCommandId(65, (int)FormulaStrengthType.STRONGER, mine);
        Assert.False(formula.CheckChallenge(got));
    }
}
