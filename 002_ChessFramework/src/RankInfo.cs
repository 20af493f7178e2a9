/*
 * Rank-information messages. RankInfoRequest sends a user id as a socket message of a fixed type.
 * RankInfoData reads and writes the reply, which holds rank values plus per-rating game and Elo
 * requirements in two parallel 12-slot arrays. GetReqElo and GetReqGames return a slot only when
 * the matching flag is set in the received type, and return 0 otherwise.
 */
namespace ChessFrameWork;

using FrameWork;

public class RankInfoData : SocketMessageable
{
    private RankInfoFlags m_type;
    private PlayerRankType m_rank;
    private int m_val;
    private bool m_bEloDataSet;
    private int m_iReserved;
    /// <summary>
    /// Both arrays are indexed by EloResultData.GetArrayIndex and always hold 12 slots.
    /// </summary>
    private readonly int[] m_arrGames = new int[12];
    private readonly int[] m_arrElo = new int[12];

    private int m_iLoginDays;

    public RankInfoData()
    {
    }

    public RankInfoData(CSocketsMessage _msg) : base(_msg)
    {
    }

    public override void WriteToDataBuffer(DataBuffer _pDataBuf)
    {
        _pDataBuf.WriteInt((int)m_type);
        _pDataBuf.WriteInt((int)m_rank);
        _pDataBuf.WriteInt(m_val);
        _pDataBuf.WriteBool(m_bEloDataSet);
        _pDataBuf.WriteInt(m_iReserved);

        // Games and Elo are written interleaved, one pair per slot after the length, so the reader
        // must consume them in pairs.
        int nLen;

        nLen = m_arrGames.Length;
        _pDataBuf.WriteInt(nLen);

        for (var i = 0; i < nLen; i++)
        {
            _pDataBuf.WriteInt(m_arrGames[i]);
            _pDataBuf.WriteInt(m_arrElo[i]);
        }

        // Login days are written inside a BeginWrite scope, which ReadFromDataBuffer matches with
        // BeginRead.
        using (_pDataBuf.BeginWrite())
        {
            _pDataBuf.WriteInt(m_iLoginDays);
        }
    }

    public override bool ReadFromDataBuffer(DataBuffer _pDataBuf)
    {
        m_type = (RankInfoFlags)_pDataBuf.ReadInt();
        m_rank = (PlayerRankType)_pDataBuf.ReadInt();
        m_val = _pDataBuf.ReadInt();
        m_bEloDataSet = _pDataBuf.ReadBool();
        m_iReserved = _pDataBuf.ReadInt();

        var nLen = _pDataBuf.ReadInt();

        // Every pair is read so the buffer stays aligned, but pairs beyond 12 are dropped. If
        // fewer pairs arrive, the remaining slots keep their earlier values.
        for (var i = 0; i < nLen; i++)
        {
            var nGames = _pDataBuf.ReadInt();
            var nElo = _pDataBuf.ReadInt();

            if (i < m_arrGames.Length && i < m_arrElo.Length)
            {
                m_arrGames[i] = nGames;
                m_arrElo[i] = nElo;
            }
        }

        using (_pDataBuf.BeginRead())
        {
            m_iLoginDays = _pDataBuf.ReadInt();
        }

        return true;
    }

    public int GetReqElo(RatingType _type)
    {
        if (m_type.IsAny(RankInfoFlags.ELO))
        {
            return m_arrElo[EloResultData.GetArrayIndex(_type)];
        }

        return 0;
    }

    public int GetReqGames(RatingType _type)
    {
        if (m_type.IsAny(RankInfoFlags.NGAMES))
        {
            return m_arrGames[EloResultData.GetArrayIndex(_type)];
        }

        return 0;
    }
}

public class RankInfoRequest : SocketMessageable
{
    private string m_strUID;

    public RankInfoRequest(string _strUID)
    {
        m_strUID = _strUID;
    }

    protected override int GetUserMsgType()
    {
        return (int)DLT.USERTYPE_XML_CHC;
    }

    protected override SocketsMessageType GetSocketsMsgType()
    {
        return MessageTypes.TM_USER_RANK_INFO;
    }

    public override void WriteToDataBuffer(DataBuffer _pDataBuf)
    {
        _pDataBuf.WriteString(m_strUID);
    }
}
