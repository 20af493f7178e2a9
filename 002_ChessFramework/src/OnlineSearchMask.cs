/*
 * Holds the criteria for an online game search and writes them to a buffer in a fixed order. The
 * criteria are player, event and site masks, a year range, a minimum Elo per colour, an ECO range,
 * result, colour and option bits, and an optional search board. Property setters normalise input:
 * strings never become null, player masks drop the space after commas, and the year bounds stay
 * ordered. MatchesPlace and MatchesYear test a game header locally against the site and year
 * criteria.
 */
namespace ChessFrameWork;
using FrameWork;

public class OnlineSearchMask
{
    public const int ELO_NONE = 0;
    public const int YEAR_NONE = 0;
    public const int YEAR_MAX = 3000;
    /// <summary>
    /// Bits are combined in m_nFlags and tested or changed only through ISFLAG and SETFLAG, which
    /// take them as int.
    /// </summary>
    [System.FlagsAttribute]
    private enum FilterFlags
    {
        OLSM_NULL                       = 0,    // 0000 0000
        OLSM_USE_BOARD                  = 0x0001,   // 0000 0001
        OLSM_WITH_POS_STATS             = 0x0002,   // 0000 0010
        OLSM_ONLY_POS_STATS             = 0x0004,   // 0000 0100
        OLSM_WINS                       = 0x0010,   // 0000 0001 0000
        OLSM_DRAWS                      = 0x0020,   // 0000 0010 0000
        OLSM_LOSSES                     = 0x0040,   // 0000 0100 0000
        OLSM_WINS_ONLY                  = 0x0080,   // 0000 1000 0000
        OLSM_WHITE                      = 0x0100,   // 0001 0000 0000
        OLSM_BLACK                      = 0x0200,   // 0010 0000 0000
        OLSM_IGNORE_COLORS              = 0x0400,   // 0100 0000 0000
        OLSM_BEST_GAMES                 = 0x1000,   // 0001 0000 0000 0000
    };
    private string m_strWhMask = "";
    private string m_strBlMask = "";
    private string m_strTournMask = "";
    private string m_strLWTournMask = "";
    private string m_strTitle = "";
    private string m_strPlaceMask = "";
    private string m_strFreeText = "";
    /// <summary>
    /// The ECO range defaults to the whole ushort range and is written as two ushorts.
    /// </summary>
    public ushort m_nMinECO = 0;
    public ushort m_nMaxECO = 0xFFFF;
    /// <summary>
    /// YEAR_NONE as the minimum and YEAR_MAX as the maximum together mean no year filter, as
    /// IsSetYear reads them.
    /// </summary>
    private int m_iMinYear = YEAR_NONE;
    private int m_iMaxYear = YEAR_MAX;
    private int m_iWhiteMinElo = OnlineSearchMask.ELO_NONE;
    private int m_iBlackMinElo = OnlineSearchMask.ELO_NONE;
    private Board m_board = new();
    /// <summary>
    /// By default all three results and both colours are on, while board search, statistics options
    /// and best games are off.
    /// </summary>
    private FilterFlags m_nFlags =
        FilterFlags.OLSM_WINS |
        FilterFlags.OLSM_DRAWS |
        FilterFlags.OLSM_LOSSES |
        FilterFlags.OLSM_BLACK |
        FilterFlags.OLSM_WHITE;
    private Side m_eSideToMove = Side.WHITE;
    private int m_nMoveNo = 0;

    /// <summary>
    /// Writes a sized block in this order: version byte 1, the white, black, event and site
    /// strings, then the min and max year and the white and black minimum Elo as ints, then the two
    /// ECO ushorts, then the flags. After that come the optional side byte and board, and finally
    /// the free text. A reader must follow the same order.
    /// </summary>
    public void WriteToDataBuffer(DataBuffer rDB)
    {
        _ = rDB.BeginSizedWrite();
        rDB.WriteByte(1); // version
        rDB.WriteString(WhiteMask);
        rDB.WriteString(BlackMask);
        rDB.WriteString(EventMask);
        rDB.WriteString(SiteMask);
        rDB.WriteInt(MinYear);
        rDB.WriteInt(MaxYear);
        rDB.WriteInt(WhiteMinElo);
        rDB.WriteInt(BlackMinElo);
        rDB.WriteUShort(m_nMinECO);
        rDB.WriteUShort(m_nMaxECO);
        // Flags go out before the board, so a reader can check OLSM_USE_BOARD to learn whether the
        // side byte and board follow.
        rDB.WriteInt((int)m_nFlags);
        if (GetUseBoard())
        {
            rDB.WriteByte((byte)m_eSideToMove);
            m_board.WriteToDataBuffer(rDB);
        }
        rDB.WriteString(FreeText);
        _ = rDB.EndSizedWrite();
    }

    private bool IsSetTournMask()
    {
        return m_strTournMask.Length != 0;
    }

    private bool IsSetPlaceMask()
    {
        return m_strPlaceMask.Length != 0;
    }

    /// <summary>
    /// An empty site mask matches any header. Otherwise the header's site must equal the mask.
    /// </summary>
    public bool MatchesPlace(CHeader _rHdr)
    {
        return IsSetPlaceMask() ? _rHdr.GetSite().Equals(m_strPlaceMask) : true;
    }

    /// <summary>
    /// The year filter counts as set when a minimum is given, or when the maximum is neither 0 nor
    /// 3000. For example, min 0 with max 3000 is not set.
    /// </summary>
    private bool IsSetYear()
    {
        return m_iMinYear != YEAR_NONE || (m_iMaxYear != YEAR_NONE && m_iMaxYear != YEAR_MAX);
    }

    public bool MatchesYear(CHeader _rHdr)
    {
        if (!IsSetYear())
        {
            return true;
        }
        CBDate date = _rHdr.GetDate();
        // Once a year filter is active, a header without a year fails.
        if (date.GetYear() == 0)
        {
            return false;
        }
        // A zero bound on either side means no limit on that side. For example, min 1990 with max
        // 3000 accepts 1995 and rejects 1985.
        return (m_iMinYear == YEAR_NONE || m_iMinYear <= date.GetYear())
                && (m_iMaxYear == YEAR_NONE || m_iMaxYear >= date.GetYear());
    }

    private bool IsSetPlayersMask()
    {
        return m_strWhMask.Length != 0 || m_strBlMask.Length != 0;
    }

    // ------------------------------ GUI-helper ---------------------------
    public void SetSearchBoard(Board rBoard, Side eSideToMove, int nMoveNo)
    {
        m_board = rBoard;
        m_eSideToMove = eSideToMove;
        m_nMoveNo = nMoveNo;
    }

    public void SetIgnoreColors(bool b)
    {
        SETFLAG((int)FilterFlags.OLSM_IGNORE_COLORS, b);
    }

    public void SetUseBoard(bool b)
    {
        SETFLAG((int)FilterFlags.OLSM_USE_BOARD, b);
    }

    public bool GetUseBoard()
    {
        return ISFLAG((int)FilterFlags.OLSM_USE_BOARD);
    }

    /// <summary>
    /// Sets or clears every bit in n, so several flags can change in one call.
    /// </summary>
    private void SETFLAG(int n, bool boo)
    {
        if (boo)
        {
            m_nFlags |= (FilterFlags)n;
        }
        else
        {
            m_nFlags &= ~((FilterFlags)n);
        }
    }

    /// <summary>
    /// True when any bit of n is set.
    /// </summary>
    private bool ISFLAG(int n)
    {
        return (((int)m_nFlags) & n) != 0;
    }

    public Board GetBoard()
    {
        return m_board;
    }

    public Side GetSideToMove()
    {
        return m_eSideToMove;
    }

    public void SetWins(bool b)
    {
        SETFLAG((int)FilterFlags.OLSM_WINS, b);
    }

    public void SetDraws(bool b)
    {
        SETFLAG((int)FilterFlags.OLSM_DRAWS, b);
    }

    public void SetLosses(bool b)
    {
        SETFLAG((int)FilterFlags.OLSM_LOSSES, b);
    }

    public void SetWhite(bool b)
    {
        SETFLAG((int)FilterFlags.OLSM_WHITE, b);
    }

    public void SetBlack(bool b)
    {
        SETFLAG((int)FilterFlags.OLSM_BLACK, b);
    }

    public void SetGoodGames(bool b)
    {
        SETFLAG((int)FilterFlags.OLSM_BEST_GAMES, b);
    }

    // stored criterias
    public string WhiteMask
    {
        get { return m_strWhMask; }
        // Null or empty becomes "", and ", " becomes ",", so "Smith, John" is stored as
        // "Smith,John".
        set { m_strWhMask = value == null || value.Length == 0 ? "" : value.Replace(", ", ","); }
    }

    public string BlackMask
    {
        get { return m_strBlMask; }
        set { m_strBlMask = value == null || value.Length == 0 ? "" : value.Replace(", ", ","); }
    }

    public string EventMask
    {
        get { return m_strTitle; }
        // Stored in m_strTitle, which WriteToDataBuffer sends as the event mask.
        set { m_strTitle = value == null ? "" : value; }
    }

    public string FreeText
    {
        get { return m_strFreeText; }
        set { m_strFreeText = value == null ? "" : value; }
    }

    public string SiteMask
    {
        get { return m_strPlaceMask; }
        set { m_strPlaceMask = value == null ? "" : value; }
    }

    /// <summary>
    /// Raising the minimum above the maximum pulls the maximum up with it. For example, with max
    /// 1990, setting min 2000 gives 2000 to 2000.
    /// </summary>
    public int MinYear
    {
        get { return m_iMinYear; }
        set
        {
            m_iMinYear = value;
            if (m_iMaxYear < m_iMinYear)
            {
                m_iMaxYear = value;
            }
        }
    }

    /// <summary>
    /// Lowering the maximum below the minimum pulls the minimum down. For example, with min 2000,
    /// setting max 1995 gives 1995 to 1995.
    /// </summary>
    public int MaxYear
    {
        get { return m_iMaxYear; }
        set
        {
            m_iMaxYear = value;
            if (m_iMaxYear < m_iMinYear)
            {
                m_iMinYear = value;
            }
            // Setting 0 stores 3000. Because 0 is first compared with the minimum, a minimum of
            // 1990 also drops to 0, leaving 0 to 3000.
            if (m_iMaxYear == YEAR_NONE)
            {
                m_iMaxYear = YEAR_MAX;
            }
        }
    }

    /// <summary>
    /// Reports a single year only when both bounds are equal, otherwise 0.
    /// </summary>
    public int Year
    {
        get { return (m_iMinYear != m_iMaxYear) ? YEAR_NONE : m_iMinYear; }
        // Sets both bounds directly, skipping the normalisation in MinYear and MaxYear.
        set { m_iMinYear = m_iMaxYear = value; }
    }
    public int WhiteMinElo
    {
        get { return m_iWhiteMinElo; }
        set { m_iWhiteMinElo = value; }
    }
    public int BlackMinElo
    {
        get { return m_iBlackMinElo; }
        set { m_iBlackMinElo = value; }
    }
    /// <summary>
    /// Reads and writes only the OLSM_ONLY_POS_STATS bit.
    /// </summary>
    public bool StatisticsOnly
    {
        get { return ISFLAG((int)FilterFlags.OLSM_ONLY_POS_STATS); }
        set { SETFLAG((int)FilterFlags.OLSM_ONLY_POS_STATS, value); }
    }
}
