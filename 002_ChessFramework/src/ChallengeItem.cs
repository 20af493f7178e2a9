/*
 * Holds one game challenge between two players: the two player ids, status, colour mode, a flag
 * bitmask, clock settings, rating data, an optional formula and ducat stake, and a title that
 * carries the opponent's name. An instance is filled from a socket message payload by
 * ReadFromDataBuffer and turned back into a CHALLENGE UserDataMessage by GetSocketsMessage through
 * WriteToDataBuffer, so those two methods must keep the same field order. A local tick stamp and
 * m_nLiveTimeSecs drive IsExpired, and the lifetime is recomputed from the clock settings after
 * every read. The status code in eType decides IsIncoming, IsAccepted and the image chosen by
 * GetImage. Equals and GetHashCode look only at the two ids and the clock settings, so list
 * lookups find a challenge whatever its status.
 */
using System;
using FrameWork;

namespace ChessFrameWork
{
    public class ChallengeItem : ListItem, ISocketMessageable, IDataBufferSerializable 
    {
        /// <summary>
        /// Status codes kept in eType, which Status returns and SetStatus stores as a short.
        /// </summary>
        public const int	 CHALLENGE_INCOMING = 0;	// someboby wants to play with me
        public const int	 CHALLENGE_OUTGOING = 1;	// I want to play with somebobdy
        public const int	 CHALLENGE_ACCEPTED = 2;	// is accepted
        public const int	 CHALLENGE_DECLINED = 3;	// is declined

        public const int	 CHALLENGE_WITHDRAWN = 4;	// challenger has withdrawn

        public const int	 CHALLENGE_MODIFIED = 5;	// challenger has modified

        public const int	 CHALLENGE_INCOMING_SEEK = 6;	// incoming challenge of our seek pseudo opponent
        public const int	 CHALLENGE_OUTGOING_SEEK = 7;	// outgoing challenge of our to seek players
        public const int    CHALLENGE_RESUME = 8;

        public const int CHALLENGE_OUTGOINGNAME   = 9;
        public const int CHALLENGE_WITHDRAWNNAME  =10;
        public const int CHALLENGE_EXPIRED        =11;

        /// <summary>
        /// Rematch reply codes form a separate set whose values overlap the status codes above, so
        /// they must not be compared with Status.
        /// </summary>
        public const int	CHALLENGE_REMATCH_DECLINE   = 0;
        public const int	CHALLENGE_REMATCH_ONEMORE = 1;
        public const int	CHALLENGE_REMATCH_ACCEPT  = 2;

        public const int CHALLENGE_NAME_NOTFOUND = 1;
        public const int CHALLENGE_NAME_WRONGROOM = 2;

        /// <summary>
        /// Evaluates to 0x1000000, bit 24 of m_nFlags, far above the other flag bits used here (1
        /// to 0x2000).
        /// </summary>
        public const int CHALLENGE_DECLINED_BY_USER = 0x10000 * 0x100; // just a flag, not sent


        /// <summary>
        /// Millisecond stamp from Environment.TickCount taken at construction or by SetLiveTimeSec;
        /// IsExpired measures elapsed time from it.
        /// </summary>
        private int		m_nTickCount;		// not sent

        private int		m_idChallenger;		
        private int		m_idToBeChallenged;		
        /// <summary>
        /// Whoever changed the challenge last; GetSocketsMessage makes this id the sender and the
        /// other party the receiver.
        /// </summary>
        private int		m_idLastModifiedBy;		

        private ChallengeColorMode  m_nColorMode;
        private int		m_nGroupId;		// groups challenges to one player into one line in ChallengYours view
        /// <summary>
        /// Bits: 1 rated, 2 with clock, 4 transmit game, 8 takeback, 16 NetMeeting, 32 analysis, 64
        /// resume, 0x2000 ducat stake, plus CHALLENGE_DECLINED_BY_USER.
        /// </summary>
        private int		m_nFlags;		// WITHCLOCK, RATED, ...
        private short		m_nConnQuality;		// of my opponent
        private short		m_nReserved;

        private ClockParams	m_clockParams = new ClockParams();
        private RatingType m_eRatingType;
        private EloRating m_aEloRating = new EloRating();
        private ChallengeFormula m_aFormula = new ChallengeFormula();
        private DucatsStake m_aDucatsStake = new DucatsStake();
        private ClockRange m_clockRange = new ClockRange();

        /// <summary>
        /// Lifetime in seconds, set from ClockParams after each read or directly by SetLiveTimeSec.
        /// </summary>
        private int m_nLiveTimeSecs;

        public ChallengeItem()
        {
            m_nTickCount = Environment.TickCount;
        }

        /// <summary>
        /// Clock settings and range get new objects, while the Elo rating and formula are assigned
        /// through the setters; the last-modifier id, connection quality and ducat stake keep their
        /// defaults.
        /// </summary>
        public ChallengeItem(ChallengeItem _aItem)
        {
            eType			= _aItem.eType;
            m_strTitle			= _aItem.m_strTitle;
            m_nLiveTimeSecs		= _aItem.m_nLiveTimeSecs;
            ClockParams             = new ClockParams(_aItem.ClockParams);
            ClockRange              = new ClockRange(_aItem.ClockRange);
            ChallengerId            = _aItem.ChallengerId;
            ToBeChallengedId        = _aItem.ToBeChallengedId;
            ColorMode               = _aItem.ColorMode;
            Flags                   = _aItem.Flags;
            // Copying the stamp lets the copy expire at the same moment as the source.
            TickCount               = _aItem.TickCount;
            SetEloRating(_aItem.GetEloRating());
            SetFormula(_aItem.GetFormula());
            SetRatingType(_aItem.GetRatingType());
            SetGroupId(_aItem.GetGroupId());
        }
        public void AdjustLiveTimeToClockParams()
        {
            m_nLiveTimeSecs = ClockParams.GetLiveTimeSecs();
        }

        /// <summary>
        /// The base receives CHALLENGE_INCOMING, but Init reads the type from the payload and
        /// overwrites eType; the tick stamp is taken only after reading.
        /// </summary>
        public ChallengeItem(string _rOpponent, CSocketsMessage _rMsg) 
            : base(_rOpponent, CHALLENGE_INCOMING)
        {
            Init(_rMsg);
            m_nTickCount = Environment.TickCount;
        }

        

        private void Init(CSocketsMessage _rMsg)
        {
            // With no payload buffer the fields keep their defaults and the lifetime stays 0.
            DataBuffer pBuf = _rMsg.GetPDataBuf();
            if(pBuf!=null)
            {
                // Rewinding makes reading start at the beginning of the payload even if it was
                // read before.
                pBuf.Rewind();
                ReadFromDataBuffer(pBuf);
            }
        }

        /// <summary>
        /// Follows the WriteToDataBuffer layout up to its sized block, then consumes a second sized
        /// block holding the challenger's ClientData, which WriteToDataBuffer does not produce.
        /// </summary>
        public override bool ReadFromDataBuffer(DataBuffer _pDataBuf)
        {
            m_eType		= (short) _pDataBuf.ReadInt();
            m_idChallenger	= _pDataBuf.ReadInt();
            m_idToBeChallenged	= _pDataBuf.ReadInt();
            m_idLastModifiedBy	= _pDataBuf.ReadInt();
            m_nColorMode	= (ChallengeColorMode) _pDataBuf.ReadInt();
            m_nGroupId		= _pDataBuf.ReadInt();
            m_nFlags		= _pDataBuf.ReadInt();
            m_nConnQuality	= _pDataBuf.ReadShort();
            m_nReserved		= _pDataBuf.ReadShort();
            m_clockParams.ReadFromDataBuffer(_pDataBuf);
            m_eRatingType	= (RatingType) _pDataBuf.ReadShort();
            // Without the with-clock bit the clock values just read are replaced by zeros and the
            // rating type by SLOW; they were still consumed, so later fields stay aligned.
            if(!m_nFlags.Is(2))
            {
                m_clockParams = new ClockParams(0,0,0);
                m_eRatingType = RatingType.SLOW;
            }
            m_aEloRating.ReadFromDataBuffer(_pDataBuf);
            // The formula is on the wire only when this flag is true; otherwise m_aFormula keeps
            // whatever it held before.
            bool bActivated	= _pDataBuf.ReadBool();
            if(bActivated)
            {
                m_aFormula.ReadFromDataBuffer(_pDataBuf);
            }

            // The ducat stake is read only when bit 0x2000 is set in the flags already read,
            // matching the conditional write.
            _pDataBuf.BeginSizedRead();
            if(GetWithDucatsStake())
            {
                m_aDucatsStake.ReadFromDataBuffer(_pDataBuf);
            }

            m_clockRange.ReadFromDataBuffer( _pDataBuf);
            // The title read is capped at 40 characters.
            _pDataBuf.ReadString(ref m_strTitle, 40);
            _pDataBuf.EndSizedRead();

            _pDataBuf.BeginSizedRead();
            ClientData aChallengerData = new ClientData();
            aChallengerData.ReadFromDataBuffer(_pDataBuf);

            // The challenger's name is prepended unless the title already contains it, ignoring
            // case: title "5 min" with name "P1" becomes "P1 5 min", while "p1 blitz" stays as it
            // is.
            string ChallengerName = aChallengerData.GetName();
            if(!string.IsNullOrEmpty(ChallengerName))
            {
                if(m_strTitle.IndexOf(ChallengerName,StringComparison.InvariantCultureIgnoreCase)<0)
                {
                    m_strTitle = ChallengerName + " " + m_strTitle;
                }
            }
            _pDataBuf.EndSizedRead();

            // Recomputed on every read, so a challenge without a clock gets its lifetime from the
            // zeroed clock settings.
            AdjustLiveTimeToClockParams();
            return true;
        }
        public CSocketsMessage GetSocketsMessage()
        {
            int idSender    = m_idLastModifiedBy;
            // With challenger 10 and challenged 20, a last modifier of 20 sends to 10 and a last
            // modifier of 10 sends to 20; any other last modifier also sends to 20.
            int idReceiver   = m_idLastModifiedBy==m_idToBeChallenged ? m_idChallenger :  m_idToBeChallenged  ;

            UserDataMessage aMsg = new UserDataMessage(UserDataMsgType.CHALLENGE);
            aMsg.SetIdReceiver(idReceiver);
            aMsg.SetIdSender(idSender);
            DataBuffer	pBuf = aMsg.GetPDataBuf();
            WriteToDataBuffer(pBuf);
            return aMsg;
        }
        /// <summary>
        /// The title is written inside the sized block; no challenger ClientData block follows it.
        /// </summary>
        public override void WriteToDataBuffer(DataBuffer _aBuf)
        {
            _aBuf.WriteInt(m_eType);
            _aBuf.WriteInt(m_idChallenger);
            _aBuf.WriteInt(m_idToBeChallenged);
            _aBuf.WriteInt(m_idLastModifiedBy);
            _aBuf.WriteInt((int)m_nColorMode);
            _aBuf.WriteInt(m_nGroupId);
            _aBuf.WriteInt(m_nFlags);
            _aBuf.WriteShort(m_nConnQuality);
            _aBuf.WriteShort(m_nReserved);
            m_clockParams.WriteToDataBuffer(_aBuf);
            _aBuf.WriteShort((short)m_eRatingType);
            m_aEloRating.WriteToDataBuffer(_aBuf);
            _aBuf.WriteBool(m_aFormula.Activated);
            if(m_aFormula.Activated)
                m_aFormula.WriteToDataBuffer(_aBuf);

            _aBuf.BeginSizedWrite();

            if(GetWithDucatsStake())
                m_aDucatsStake.WriteToDataBuffer(_aBuf);

            m_clockRange.WriteToDataBuffer(_aBuf);
            _aBuf.WriteString(m_strTitle);  // Opponent
            
            _aBuf.EndSizedWrite();
        }

        
        /// <summary>
        /// True when the other challenge has the same clock settings, swapped challenger and
        /// challenged ids, the same rated and with-clock flags, and an equal stake.
        /// </summary>
        public bool IsMirrorChallenge(ChallengeItem _pIn)
        {
            return
                   m_clockParams.Equals(_pIn.m_clockParams)
                && m_idChallenger				== _pIn.m_idToBeChallenged
                && m_idToBeChallenged			== _pIn.m_idChallenger
                && GetRated()				== _pIn.GetRated()
                && WithClock				== _pIn.WithClock
                && GetDucatsStake() == _pIn.GetDucatsStake();
        }



        public bool IsAccepted {get {return eType==CHALLENGE_ACCEPTED;} }

        /// <summary>
        /// A modified challenge counts as incoming, as do plain and seek incoming challenges.
        /// </summary>
        public bool IsIncoming { get{ return  eType == CHALLENGE_INCOMING		
            || eType == CHALLENGE_INCOMING_SEEK	|| eType==CHALLENGE_MODIFIED;}
        }


        /// <summary>
        /// Only WHITE and BLACK are swapped; any other colour mode is left unchanged.
        /// </summary>
        public void ExchangeColors()
        {
            if(m_nColorMode==ChallengeColorMode.WHITE)
                m_nColorMode=ChallengeColorMode.BLACK;
            else if(m_nColorMode==ChallengeColorMode.BLACK)
                m_nColorMode=ChallengeColorMode.WHITE;
        }

        /// <summary>
        /// Sets the accepted status, flips the colour and records the acceptor as the challenged
        /// party, which for a seek replaces the id 1 with a real player id.
        /// </summary>
        public void AcceptBy(int _idAcceptor)
        {
            eType = CHALLENGE_ACCEPTED;
            ExchangeColors();
            ToBeChallengedId = _idAcceptor;
        }

        public int ChallengerId
        {
            set { m_idChallenger = value; }
            get { return m_idChallenger; }
        }

        public int ToBeChallengedId
        {
            set { m_idToBeChallenged = value; }
            get { return m_idToBeChallenged; }
        }
        public void SetOpponentName(string _rStr) { m_strTitle = _rStr; }
        /// <summary>
        /// Puts the low 16 bits of the challenger id in the upper half and ORs in the challenged
        /// id: challenger 0x12345 and challenged 7 give 0x23450007.
        /// </summary>
        public	int	GetUniqueId()		 { return ((m_idChallenger & 0xFFFF) <<16 ) | m_idToBeChallenged; }

        public string   OpponentName { get { return m_strTitle; }}

        public	int		Status { get { return eType; } }
        /// <summary>
        /// The cast to short wraps any status outside the short range.
        /// </summary>
        public	void	SetStatus(int	_nNewStatus) { eType = (short) _nNewStatus; }


        public  int GetGroupId() { return m_nGroupId; }
        public void SetGroupId(int _nId)	{ m_nGroupId = _nId; }
        public bool WithClock 
        { 
            get{ return  m_nFlags.Is(2)	; }
            set { m_nFlags = m_nFlags.Set(2	, value); }
        }
        public	bool GetRated()				  { return m_nFlags.Is(1)	; }
        public	void SetRated(bool _b)			  { m_nFlags = m_nFlags.Set(1	,_b); }

        public	bool GetTakebackAllowed()	 { return m_nFlags.Is( 8)	; }
        public	void SetTakebackAllowed(bool _b)	 { m_nFlags = m_nFlags.Set(8,_b); }

        public  bool GetAllowTransmitGame() { return m_nFlags.Is( 4); }
        public  void SetAllowTransmitGame(bool _b) { m_nFlags = m_nFlags.Set(4, _b); }

        public	bool GetWithNetMeeting()		  { return m_nFlags.Is( 16)	; }
        public	void SetWithNetMeeting(bool _b)	  { m_nFlags = m_nFlags.Set(16	, _b); }

        public  bool GetIsAnalysis() { return m_nFlags.Is( 32); }
        public  void SetIsAnalysis(bool _b) { m_nFlags = m_nFlags.Set(32, _b); }

        public  bool GetIsResume() { return m_nFlags.Is( 64); }
        public  void SetIsResume(bool _b) { m_nFlags = m_nFlags.Set(64, _b); }

        public  bool GetWithDucatsStake() { return m_nFlags.Is( 0x2000); }
        public  void SetWithDucatsStake(bool _b) { m_nFlags = m_nFlags.Set(0x2000, _b); }

        public  bool GetDeclinedByUser() { return m_nFlags.Is( CHALLENGE_DECLINED_BY_USER); }
        public  void SetDeclinedByUser(bool _b) { m_nFlags = m_nFlags.Set(CHALLENGE_DECLINED_BY_USER, _b); }

        /// <summary>
        /// A challenged id of 1 marks a seek instead of a real player; GetImage's test for ids
        /// above 1 uses the same convention.
        /// </summary>
        public bool		IsSeek		 { get { return m_idToBeChallenged==1; } }
        public	EloRating	Rating	 { get { return m_aEloRating; }  }
        /// <summary>
        /// Looks up the Elo for the current rating type without the null check that ChallengerElo
        /// makes.
        /// </summary>
        public int ChallengerRating { get { return m_aEloRating.GetElo(RatingType); }
        }

        public ChallengeColorMode ColorMode { get { return m_nColorMode; } set { m_nColorMode = value; } }
        public	void	SetEloRating( EloRating _rElo)  { m_aEloRating = _rElo; }
        public EloRating GetEloRating() { return m_aEloRating; }
        public RatingType GetRatingType() { return m_eRatingType; }
        public void SetRatingType(RatingType _e) { m_eRatingType = _e; }
        public void SetFormula(ChallengeFormula _rFormula) { m_aFormula = _rFormula; }
        public ChallengeFormula GetFormula() { return m_aFormula; }
        public DucatsStake GetDucatsStake() { return m_aDucatsStake; }
        /// <summary>
        /// Has side effects for accepted challenges: it zeroes the tick stamp, so IsExpired then
        /// measures from tick 0, and it overwrites the title with an upper-cased message.
        /// </summary>
        public string GetImage()
        {
            if(IsAccepted)
            {
                m_nTickCount = 0;
                m_strTitle=Messages.Mess("M_PLAYER_ALREADY_IN_GAME").ToUpper();
                return "Quit32.png";
            }
            else if(IsIncoming)
            {
                // Both ids above 1 means a direct challenge rather than a seek; a ducat stake
                // takes precedence over the time category.
                if(m_idToBeChallenged>1 && m_idChallenger>1)
                    return "Outgoing.png";
                if (GetWithDucatsStake())
                    return  "Ducats.png";
                // Start minutes of 2 or less give bullet, 25 or more give slow, and 3 to 24 give
                // blitz.
                if(m_clockParams.GetNStartMins() <= 2)
                    return "Bullet32.png";
                else if(m_clockParams.GetNStartMins() >= 25)
                    return "Slow32.png";
                return "Blitz32.png";
            }
            else
                return "Incoming.png";
        }
        public bool Rated 
        { 
            get { return GetRated(); } 
            set { SetRated(value); } 
        }
        public int ChallengerElo
        {
            get
            {
                if(m_aEloRating == null) return 0;
                return m_aEloRating.GetElo(m_eRatingType);
            }
        }
        public ClockParams ClockParams {get { return m_clockParams;} set {m_clockParams=value;}}
        public int Flags {get{return m_nFlags;} set{m_nFlags=value;}}

        public ClockRange ClockRange {get { return m_clockRange;} set{m_clockRange=value;}}

        public  int TickCount { get { return m_nTickCount; } set { m_nTickCount = value; } }

        /// <summary>
        /// Lifetime 60 expires once more than 60000 ms have passed since the stamp; with lifetime
        /// 0, one elapsed millisecond is enough.
        /// </summary>
        public bool IsExpired()
        {
            return Environment.TickCount - m_nTickCount > m_nLiveTimeSecs*1000;
        }

        /// <summary>
        /// Restarts the stamp, so the new lifetime counts from now.
        /// </summary>
        public void SetLiveTimeSec(int _nLiveTimeSecs)
        {
            m_nTickCount = Environment.TickCount;
            m_nLiveTimeSecs = _nLiveTimeSecs;
        }

        public override string ToString()
        {
            return $"{m_strTitle} clk={ClockParams} rated={Rated}";
        }

        public int GetLiveTimeSecs()
        {
            return m_nLiveTimeSecs;
        }

        /// <summary>
        /// Status, flags and title are ignored, so an accepted or modified challenge still matches
        /// the original in a list.
        /// </summary>
        public override bool Equals(object _obj)
        { // this is neccessary for IndexOf in List
            ChallengeItem _pIn = _obj as ChallengeItem;
            return _pIn!=null	
                && _pIn.m_idChallenger              == m_idChallenger
                && _pIn.m_idToBeChallenged			== m_idToBeChallenged
                && _pIn.m_clockParams.Equals(m_clockParams);
        }

        /// <summary>
        /// Uses the same fields as Equals, so equal items hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR gives swapped ids the same hash; Equals still tells them apart.
            return m_idChallenger ^ m_idToBeChallenged ^ m_clockParams.GetHashCode();
        }

        public RatingType RatingType { 
            get => m_eRatingType; 
            set => m_eRatingType = value; 
        }

        public bool IsDeclined => Status==CHALLENGE_DECLINED;
    }
}
