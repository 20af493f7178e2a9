/*
 * Wraps a chess player's data object, m_aData, together with rank, status, rating and client
 * flags, and serializes it. Constructors either create an empty ChessCBPlayerData and set a name,
 * id and rank, or take everything from a ChessClientData through FillFromClientData. Later updates
 * arrive through ApplyClientDataChange, which adjusts the status and can rewrite one Elo rating.
 * Most getters cast m_aData to ChessCBPlayerData, so they rely on it holding that type.
 */
using FrameWork;

namespace ChessFrameWork;


public class ChessPlayerItem : PlayerItem, IDataBufferSerializable
{
    public ChessPlayerItem() : base()
    {
        m_aData = new ChessCBPlayerData();
    }

    public ChessPlayerItem(string rName, int nRank, int nId=0) : base()
    {
        m_aData  = new ChessCBPlayerData();
        Init(rName, nId);
        CPlayerRank aRank = new CPlayerRank();
        aRank.m_nRank = nRank;
        SetRank(aRank);
    }

    /// <summary>
    /// The CBPlayerData created here does not last: FillFromClientData replaces it with a
    /// ChessCBPlayerData built from pData.
    /// </summary>
    public ChessPlayerItem(ChessClientData pData) : base(pData.GetName(), pData.GetNRank())
    {
        m_aData = new CBPlayerData();
        Init(pData.GetName(), pData.GetNId());
        FillFromClientData(pData);
    }

    /// <summary>
    /// Takes over only m_aData from the source; every other field keeps its default.
    /// </summary>
    public ChessPlayerItem(ChessPlayerItem _itm) { m_aData = _itm.m_aData; }

    private ChessPlayerItem _itm;

    /// <summary>
    /// Sets the status and the listed client flags to fixed starting values and clears both engine
    /// names, so every constructor that calls it starts from the same defaults.
    /// </summary>
    private void Init(string rName, int nId)
    {
        SetUserId(rName);
        m_nId = nId;
        m_eStatus = 2;
        m_bCanReceivePayments = false;
        m_bEngineAnywhere = false;
        m_bOptimalClient = false;
        m_bMobileClient = false;
        m_bHasSerial = false;
        m_bSuspected = false;
        m_bPremium = false;
        m_sEngName = "";
        m_sReducedEngName = "";
    }

    public void ApplyClientDataChange(ClientDataChange rCDC)
    {
        int nStatus = m_eStatus;
        rCDC.ApplyStatusChange(ref nStatus);
        SetStatus(nStatus);

        // The second value packs the rating type in its upper 16 bits and the rating in its lower
        // 16; e.g. (3 << 16) | 1850 yields type 3 and rating 1850.
        if (rCDC.IsValue1() && rCDC.GetNVal1() == (int)enumClientDataChangeValue.PLAYER_RATCHNAGE)
        {
            RatingType nR = (RatingType)(rCDC.GetNVal2() >> 16);
            int ratingVal = (rCDC.GetNVal2() & 0xFFFF);
            // Reads, updates and stores the rating back, so the change reaches the player data
            // even if EloRating is a value type.
            EloRating eR = GetChessCBPlayerData().m_aEloRating;
            eR.SetElo(ratingVal, nR);
            GetChessCBPlayerData().m_aEloRating = eR;
        }
    }

    public void FillChessPlayerItem(ChessPlayerItem aChessPlayerItem)
    {
        aChessPlayerItem.m_aData = m_aData;
        aChessPlayerItem.SetRank(GetRank());
        aChessPlayerItem.SetUserId(GetUserIdStr());
    }

    /// <summary>
    /// The data object is replaced first, so SetRank below writes into the new ChessCBPlayerData;
    /// premium accounts get the premium mark on the rank before it is stored.
    /// </summary>
    public void FillFromClientData(ChessClientData pData)
    {
        m_aData = new ChessCBPlayerData(pData);
        SetUserId(pData.GetUserIdStr());
        SetStatus(pData.GetStatus());
        m_aConnQuality = pData.GetConnQuality();

        CPlayerRank aRank = new CPlayerRank();
        aRank.CreateFromCompressed(pData.GetNRankCompressed());

        if (pData.GetIsPremiumAccount())
        {
            aRank.SetIsPremium();
        }

        SetRank(aRank);

        m_bCanReceivePayments = pData.CanReceivePayments();
        m_bEngineAnywhere = pData.GetEngineAllowed();
        m_bOptimalClient = pData.HasOptimalClient();
        m_bMobileClient = pData.HasMobileClient();
        m_bHasSerial = pData.HasSerial();
        m_bSuspected = pData.HasSuspected();
        m_bPremium = pData.GetIsPremiumAccount();
    }

    public ChessCBPlayerData GetChessCBPlayerData()
    {
        // Returns null when m_aData holds an object of another type, and the callers here use the
        // result directly.
        return m_aData as ChessCBPlayerData;
    }

    public CPlayerRank GetRank()
    {
        return GetChessCBPlayerData().GetRank();
    }

    //virtual
    public override string Title
    {
        get
        {
            uint title = (uint)(GetChessCBPlayerData().m_eFIDETitle);
            CBTitle cbTitle = new CBTitle((short)title);
            return cbTitle.GetAllTitles();
        }
    }

    public void SetRank(CPlayerRank r)
    {
        (m_aData as ChessCBPlayerData).SetRank(r);
        m_eType = (short)r.m_nRank;
    }

    public string BlitzRatingStr
    {
        get
        {
            // A rating of zero or below shows as an empty string.
            int elo = (m_aData as ChessCBPlayerData).m_aEloRating.GetElo(RatingType.BLITZ);
            if (elo > 0)
                return "" + elo;
            return "";
        }
    }

    public string BulletRatingStr
    {
        get
        {
            int elo = (m_aData as ChessCBPlayerData).m_aEloRating.GetElo(RatingType.BULLET);
            if (elo > 0)
                return "" + elo;
            return "";
        }
    }

    public string strRank
    {
        get
        {
            return ((m_aData as ChessCBPlayerData).GetRank()) + "";
        }
    }

    public string Distance
    {
        get
        {
            // Without a local player position, the fixed string "20000" is returned in place of a
            // computed distance.
            if (m_geoLocalPlayer != null)
            {
                return "" + m_aData.GeoCoords.GetSphericDistFast(m_geoLocalPlayer);
            }
            return "20000";
        }
    }

    public bool m_bMayChallenge { get; set; }
    public bool m_bMayChatTo { get; set; }
    public string m_sEngName { get; set; }
    public string m_sReducedEngName { get; set; }

    public string Nation
    {
        get
        {
            return CBNation.GetNationStr(m_aData.GeoCoords.GetCountry());
        }
    }

    /// <summary>
    /// Writes the player data and then the picture bytes inside one BeginWrite scope;
    /// ReadFromDataBuffer reads them back in the same order.
    /// </summary>
    public override void WriteToDataBuffer(DataBuffer _pDataBuf)
    {
        using (_pDataBuf.BeginWrite())
        {
            m_aData.WriteToDataBuffer(_pDataBuf);
            _pDataBuf.WriteByteArray(m_bPicture);
        }
    }

    public override bool ReadFromDataBuffer(DataBuffer _pDataBuf)
    {
        using (_pDataBuf.BeginRead())
        {
            // The result of the inner read is not checked; this method returns true once both
            // parts are read.
            m_aData.ReadFromDataBuffer(_pDataBuf);
            m_bPicture = _pDataBuf.ReadByteArray();
            return true;
        }
    }
}
