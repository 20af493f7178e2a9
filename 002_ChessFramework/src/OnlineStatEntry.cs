/*
 * Holds the statistics read for one position: the game count, result totals, Elo sums and counts,
 * a date from which the latest year is taken, and the moves played from that position with a count
 * per move. ReadFromDataBuffer needs the position the entry describes, because move bytes are
 * decoded against it. Each move also gets its notation generated after being played on a copy of
 * that position. strGames is filled on read, and strMoves by SetMove.
 */
namespace ChessFrameWork;
using System.Collections.Generic;
using FrameWork;
public class OnlineStatEntry
{
    /// <summary>
    /// The move leading to this entry, stored as a new CBMove built from the argument.
    /// </summary>
    private CBMove m_aMove = new();
    private int m_iLastYear = 0;
    /// <summary>
    /// 64-bit totals, read with ReadInt64 and paired with the count fields.
    /// </summary>
    private long m_nWhiteEloSum;
    private long m_nBlackEloSum;
    private int m_nWhiteEloCount;
    private int m_nBlackEloCount;
    private int m_nLosses;
    private int m_nDraws;
    private int m_nWins;
    private int m_nLines;
    private int m_nGames;
    private int m_nDate;
    private readonly List<CBMove> m_vecMoves = [];
    private readonly List<int> m_vecCount = [];
    private int m_nMoveNr;

    public OnlineStatEntry()
    {
        strMoves = "";
        strGames = "";
        strScore = "";
        m_iLastYear = 0;
        strMoveNr = "";
    }

    public OnlineStatEntry(CBMove aMove)
    {
        strMoves = "";
        strGames = "";
        strScore = "";
        m_iLastYear = 0;
        strMoveNr = "";
        m_aMove = new CBMove(aMove);
    }

    public string strMoveNr { get; set; }
    public string strMoves { get; set; }
    /// <summary>
    /// The move-number text is put in front of the move's notation.
    /// </summary>
    public string strMoveFull { get { return strMoveNr + m_aMove.Notation; } }
    public string strGames { get; set; }
    public string strScore { get; set; }
    public CBMove GetMove()
    {
        return m_aMove;
    }

    /// <summary>
    /// Reads the games, date, losses, draws, wins and lines ints, then the white count and white
    /// 64-bit sum, then the black count and black 64-bit sum. After that come a move count byte,
    /// that many move bytes, and that many unsigned counts. Always returns true.
    /// </summary>
    public bool ReadFromDataBuffer(DataBuffer rDB, ChessPosition rPos)
    {
        bool boSucceeded = true;
        // All reads happen inside the BeginRead scope, which is disposed when the block ends.
        using (rDB.BeginRead())
        {
            m_nGames = rDB.ReadInt();
            strGames = m_nGames.ToString();
            m_nDate = rDB.ReadInt();
            // The latest year is taken from the packed date int through CBDate.
            var date = new CBDate(m_nDate);
            m_iLastYear = date.GetYear();
            m_nLosses = rDB.ReadInt();
            m_nDraws = rDB.ReadInt();
            m_nWins = rDB.ReadInt();
            m_nLines = rDB.ReadInt();
            m_nWhiteEloCount = rDB.ReadInt();
            m_nWhiteEloSum = rDB.ReadInt64();
            m_nBlackEloCount = rDB.ReadInt();
            m_nBlackEloSum = rDB.ReadInt64();
            // A single byte, so at most 255 moves follow. A value of 0 skips both the move codes
            // and the counts.
            var sec = (int)rDB.ReadByte();
            if (sec > 0)
            {
                // NumBoard is set up from the entry's own position, so every move code is resolved
                // against it.
                var nb = new NumBoard();
                {
                    Board board = rPos.GetBoard();
                    nb.Init(board, 1);
                }
                var nt = new CBNotation();
                var mc = new MoveCoder();
                for (int i = 0; i < sec; i++)
                {
                    // MoveCoder decodes each byte with its index i as the key.
                    byte iMv = mc.Decode(rDB.ReadByte(), (byte)i);
                    // Codes of 0 or FULL_MOVE_INFO and above are skipped. No extra bytes are read
                    // for them here.
                    if (iMv > 0 && iMv < NumBoard.FULL_MOVE_INFO)
                    {
                        // Each move works on its own copy of rPos, so every continuation starts
                        // from the same position.
                        var pos = new ChessPosition(rPos);
                        var mv = new CBMove();
                        nb.Decode(mv, iMv, pos.GetBTM());
                        mv.CalcMoveContext(pos);
                        pos.Execute(new Square(mv.From), new Square(mv.To), mv.Prom);
                        // Notation is generated from the copy after the move has been executed on
                        // it.
                        mv.Notation = nt.GenNotation(pos, mv, true);
                        m_vecMoves.Add(mv);
                    }
                }
                // Counts come after all move bytes: one unsigned value for each code read, skipped
                // codes included.
                for (int i = 0; i < sec; i++)
                {
                    m_vecCount.Add((int)rDB.ReadUnsigned());
                }
            }
        }
        return boSucceeded;
    }

    /// <summary>
    /// An index past the end yields a new empty CBMove. A negative index throws from the List
    /// indexer.
    /// </summary>
    public CBMove GetMove(int nMove)
    {
        return (nMove < m_vecMoves.Count) ? m_vecMoves[nMove] : new CBMove();
    }

    public int GetNMoves()
    {
        return m_vecMoves.Count;
    }

    // ---------------------------- modifiers --------------------------------
    public void Clear()
    {
        // Resets the numeric totals and the move list. The strings, LastYear, the count list and
        // the move are left as they are.
        m_nWhiteEloSum = m_nBlackEloSum = 0;
        m_nWhiteEloCount = m_nBlackEloCount = 0;
        m_nLosses = m_nDraws = m_nWins = m_nLines = 0;
        m_nGames = m_nDate = 0;
        m_vecMoves.Clear();
    }

    public int LastYear
    {
        get { return m_iLastYear; }
        set { m_iLastYear = value; }
    }

    public void SetMove(CBMove aMove)
    {
        strMoves = aMove.Notation;
        m_aMove = new CBMove(aMove);
    }

    public int GetLosses()
    {
        return m_nLosses;
    }

    public int GetDraws()
    {
        return m_nDraws;
    }

    public int GetWins()
    {
        return m_nWins;
    }

    public int GetNGames()
    {
        return m_nGames;
    }

    public void SetNGames(int n)
    {
        m_nGames = n;
    }

    public int GetScore()
    {
        // A percentage where a win counts 1 and a draw ½, rounded by adding half the games before
        // the integer division. For example, 10 games with 3 wins and 4 draws give (300+200+5)/10
        // = 50. With 0 games the result is 0.
        return m_nGames > 0 ? ((100 * m_nWins + 50 * m_nDraws + m_nGames / 2) / m_nGames) : 0;
    }

    public long WhiteEloSum
    {
        get { return m_nWhiteEloSum; }
        set { m_nWhiteEloSum = value; }
    }

    public long BlackEloSum
    {
        get { return m_nBlackEloSum; }
        set { m_nBlackEloSum = value; }
    }

    public int WhiteEloCount
    {
        get { return m_nWhiteEloCount; }
        set { m_nWhiteEloCount = value; }
    }

    public int BlackEloCount
    {
        get { return m_nBlackEloCount; }
        set { m_nBlackEloCount = value; }
    }

    /// <summary>
    /// Set by OnlineStatistics from the parent entry's count for this move.
    /// </summary>
    public int Plaid { get; set; } = 0;
    public int GetPlaid(int _i)
    {
        // No bounds check: _i must be below the number of counts read.
        return m_vecCount[_i];
    }
}
