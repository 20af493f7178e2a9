/*
 * Holds one player's filter for incoming challenges: an Elo range, a total-minutes range, an
 * increment-seconds range, a minimum rank, a minimum ducat amount and a word of option flags.
 * SetDefaults opens every range wide, and SetByCommandId narrows the clock ranges for a chosen
 * time control and recomputes the Elo window around the user's own rating. CheckChallenge,
 * CheckPlayerItem and StakeExceedsMinDucats then test a challenge, a player or a stake against
 * these values. Every boolean option lives in m_nFlags and travels as one int next to the short
 * fields, while the strength and clock types are not part of the buffer format and are assigned
 * explicitly in Clone.
 */
using FrameWork;
using System.Collections.Generic;

namespace ChessFrameWork
{
	/// <summary>
	/// A ChallengeFormula is a generic description of a challenge: it contains a clock range, 
	/// rating range, plus player requirements (rank, ducats,...) with flags for further
	/// conditions (network meeting, engines, ...).
	/// </summary>
	public class ChallengeFormula : SocketMessageable, ICloneReadWritable
	{
		private const int DEFAULT_MIN_ELO = 0;
		private const int DEFAULT_MAX_ELO = 3500;
		private const int DEFAULT_MIN_TIME = 1;
		private const int DEFAULT_MAX_TIME = 120;
		private const int DEFAULT_MIN_INC = 0;
		private const int DEFAULT_MAX_INC = 100;
		private readonly int DEFAULT_RATING = 1400;

		/// <summary>
		/// Offsets added to the user's own rating in SetByCommandId; with a rating of 1400, WEAKER
		/// gives the window 800..1399 and STRONGER gives 1401..3400.
		/// </summary>
		private readonly int WEAKER_MIN = -600;
		private readonly int WEAKER_MAX = -1;

		private readonly int WEAKEREQUAL_MIN = -400;
		private readonly int WEAKEREQUAL_MAX = 30;

		private readonly int EQUAL_MIN = -180;
		private readonly int EQUAL_MAX = 150;

		private readonly int STRONGEREQUAL_MIN = -40;
		private readonly int STRONGEREQUAL_MAX = 300;

		private readonly int STRONGER_MIN = 1;
		private readonly int STRONGER_MAX = 2000;

		public ChallengeFormula()
		{
			// These placeholders are replaced at once by SetDefaults through the range setters.
			m_aEloRange = new Range(0, 0);
			m_aTotalTimeRange = new Range(0, 0);
			m_aIncrementRange = new Range(0, 0);

			SetDefaults();
		}
		public void SetDefaults()
		{
			// Clearing the whole word first leaves flags that are not set below, such as
			// TYPE_ENGINE, switched off.
			m_nFlags = 0;
			Activated = true;
			PlaysRated = true;
			PlaysUnrated = true;
			WithDucats = true;
			NoEngines = false;
			NoCentaurs = false;
			FastConnectionsOnly = false;
			SetEloRange(new Range(DEFAULT_MIN_ELO, DEFAULT_MAX_ELO));
			SetTotalTimeRange(new Range(DEFAULT_MIN_TIME, DEFAULT_MAX_TIME));
			SetIncrementRange(new Range(DEFAULT_MIN_INC, DEFAULT_MAX_INC));

			SetWithNetMeeting(false);
			// A stake must be worth at least one ducat unless this is changed.
			m_nMinDucats = 1;
			m_nMinRank = 0;

			m_eStrengthType = FormulaStrengthType.ANYBODY;
			m_eClockType = FormulaClockType.ANYCLOCK;
		}

		#region OVERRIDE
		protected override int GetUserMsgType()
		{
			return (int)USERMESSAGE.CHALLENGEFORMULA;
		}
		#endregion
		/// <summary>
		/// Builds a fresh default instance on every call and relies on Equals to compare against
		/// it.
		/// </summary>
		public bool IsDefault => this.Equals(new ChallengeFormula());
		public static List<string> GetStrenghtVector()
		{
			return new List<string>() {
				Messages.Mess("M_STRONGER_ONLY"),
				Messages.Mess("M_STRONGER_AND_EQUAL"),
				Messages.Mess("M_ABOUT_EQUAL"),
				Messages.Mess("M_WEAKER_AND_EQUAL"),
				Messages.Mess("M_WEAKER_ONLY"),
				Messages.Mess("M_ANYBODY") };
		}
		/// <summary>
		/// The list index matches the nChoice cases 0 to 5 handled for command 66 in
		/// SetByCommandId.
		/// </summary>
		public static List<string> GetTimeVector()
		{
			return new List<string>() {
				Messages.Mess("M_BULLET"),
				Messages.Mess("M_FAST_BLITZ"),
				Messages.Mess("M_BLITZ"),
				Messages.Mess("M_BLITZ_INCREMENT"),
				Messages.Mess("M_RAPID"),
				Messages.Mess("M_ANY_TIME_CONTROL")
			};
		}

		#region WRITABLE
		/// <summary>
		/// Field order and widths must match ReadFromDataBuffer exactly; the ranges are cast to
		/// short, so values above 32767 would not survive the trip.
		/// </summary>
		public override void WriteToDataBuffer(DataBuffer _pDataBuf)
		{
			using (_pDataBuf.BeginWrite())
			{
				_pDataBuf.WriteShort((short)m_aEloRange.Min);
				_pDataBuf.WriteShort((short)m_aEloRange.Max);
				_pDataBuf.WriteShort((short)m_aTotalTimeRange.Min);
				_pDataBuf.WriteShort((short)m_aTotalTimeRange.Max);
				_pDataBuf.WriteShort((short)m_aIncrementRange.Min);
				_pDataBuf.WriteShort((short)m_aIncrementRange.Max);
				_pDataBuf.WriteShort(m_nMinRank);
				_pDataBuf.WriteInt((int)m_nFlags);
				_pDataBuf.WriteShort(m_nMinDucats);
			}
		}
		/// <summary>
		/// Reads into the existing Range objects, so anyone holding them through the public range
		/// properties sees the new values; it always reports success.
		/// </summary>
		public override bool ReadFromDataBuffer(DataBuffer _pDataBuf)
		{
			using (_pDataBuf.BeginRead())
			{
				m_aEloRange.Min = _pDataBuf.ReadShort();
				m_aEloRange.Max = _pDataBuf.ReadShort();
				m_aTotalTimeRange.Min = _pDataBuf.ReadShort();
				m_aTotalTimeRange.Max = _pDataBuf.ReadShort();
				m_aIncrementRange.Min = _pDataBuf.ReadShort();
				m_aIncrementRange.Max = _pDataBuf.ReadShort();
				m_nMinRank = _pDataBuf.ReadShort();
				m_nFlags = (FormulaFlags)_pDataBuf.ReadInt();
				m_nMinDucats = _pDataBuf.ReadShort();
				return true;
			}
		}
		#endregion
		/// <summary>
		/// Picks the rating pool for a clock type: FASTBLITZ and BLITZINCREMENT map to BLITZ, and
		/// any type not listed, including BLITZ itself and ANYCLOCK, also falls back to BLITZ.
		/// </summary>
		private RatingType GetRatingOfFormulaClockType(FormulaClockType eType)
		{
			switch (eType)
			{
				case FormulaClockType.BULLET:
					return RatingType.BULLET;
				case FormulaClockType.FASTBLITZ:
				case FormulaClockType.BLITZINCREMENT:
					return RatingType.BLITZ;
				case FormulaClockType.SLOW:
					return RatingType.SLOW;
				default:
					return RatingType.BLITZ;
			}
		}

		/// <summary>
		/// Command 65 sets the strength type and command 66 sets the clock type and its ranges; any
		/// other id changes only the Elo range. FastConnectionsOnly is cleared on every call, so
		/// only a bullet or fast blitz choice leaves it set.
		/// </summary>
		public void SetByCommandId(int nCommandId, int nChoice, EloRating rUserRating)
		{
			FastConnectionsOnly = false;
			switch (nCommandId)
			{
				// set strength type
				case 65:
					m_eStrengthType = (FormulaStrengthType)nChoice;
					break;
				case 66: // set time vectors

					m_eClockType = (FormulaClockType)nChoice;
					// Choosing a time control always turns rated play back on.
					PlaysRated = true;

					switch (nChoice)
					{
						case 0:
							FastConnectionsOnly = true; // set only
							// The predefined ranges are cloned because the setters store the
							// reference and ReadFromDataBuffer writes into it, which would
							// otherwise change the shared preset.
							SetTotalTimeRange(PredefinedClockRanges.BULLET_TIME.Clone());
							SetIncrementRange(PredefinedClockRanges.BULLET_INC.Clone());
							break;
						case 1:
							FastConnectionsOnly = true; // set only
							SetTotalTimeRange(PredefinedClockRanges.FAST_BLITZ_TIME.Clone());
							SetIncrementRange(PredefinedClockRanges.FAST_BLITZ_INC.Clone());
							break;
						case 2:
							SetTotalTimeRange(PredefinedClockRanges.BLITZ_TIME.Clone());
							SetIncrementRange(PredefinedClockRanges.BLITZ_INC.Clone());
							break;
						case 3:
							SetTotalTimeRange(PredefinedClockRanges.BLITZ_INC_TIME.Clone());
							SetIncrementRange(PredefinedClockRanges.BLITZ_INC_INC.Clone());
							break;
						case 4:
							SetTotalTimeRange(PredefinedClockRanges.SLOW_TIME.Clone());
							SetIncrementRange(PredefinedClockRanges.SLOW_INC.Clone());
							break;
						// "Any time control" restores the default minutes but caps the increment
						// at 60 seconds instead of 100.
						case 5:
							SetTotalTimeRange(new Range(DEFAULT_MIN_TIME, DEFAULT_MAX_TIME));
							SetIncrementRange(new Range(DEFAULT_MIN_INC, 60));
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}

			// Set Elo Range
			int _ownRating = DEFAULT_RATING; // default value
			// When the clock type is UNDEFINED, a type is inferred from the current clock ranges
			// so that the rating from the matching pool is used.
			if (rUserRating.HasRating())
			{
				FormulaClockType _timeCtrlType = m_eClockType;
				if (_timeCtrlType == FormulaClockType.UNDEFINED)
					_timeCtrlType = (FormulaClockType)GetTimeVecSel();
				_ownRating = rUserRating.GetElo(GetRatingOfFormulaClockType(_timeCtrlType));
			}
			// A missing or zero rating is treated as 1400.
			if (_ownRating == 0) _ownRating = DEFAULT_RATING;
			// Example: with an own rating of 1500, EQUAL gives 1320..1650 and STRONGEREQUAL gives
			// 1460..1800; ANYBODY ignores the rating and uses 0..3500.
			switch (m_eStrengthType)
			{
				case FormulaStrengthType.STRONGER:
					SetEloRange(new Range(_ownRating + STRONGER_MIN, _ownRating + STRONGER_MAX));
					break;
				case FormulaStrengthType.STRONGEREQUAL:
					SetEloRange(new Range(_ownRating + STRONGEREQUAL_MIN, _ownRating + STRONGEREQUAL_MAX));
					break;
				case FormulaStrengthType.EQUAL:
					SetEloRange(new Range(_ownRating + EQUAL_MIN, _ownRating + EQUAL_MAX));
					break;
				case FormulaStrengthType.WEAKEREQUAL:
					SetEloRange(new Range(_ownRating + WEAKEREQUAL_MIN, _ownRating + WEAKEREQUAL_MAX));
					break;
				case FormulaStrengthType.WEAKER:
					SetEloRange(new Range(_ownRating + WEAKER_MIN, _ownRating + WEAKER_MAX));
					// Only WEAKER and ANYBODY switch unrated play on; the other strengths leave
					// the flag as it was.
					PlaysUnrated = true;
					break;
				case FormulaStrengthType.ANYBODY:
					PlaysUnrated = true;
					SetEloRange(new Range(DEFAULT_MIN_ELO, DEFAULT_MAX_ELO));
					break;
			}
		}

		public bool Activated
		{
			get { return m_nFlags.HasFlag(FormulaFlags.ACTIVATED); }
			set { m_nFlags = m_nFlags.Set(FormulaFlags.ACTIVATED, value); }
		}
		public bool PlaysRated
		{
			get { return m_nFlags.HasFlag(FormulaFlags.PLAYSRATED); }
			set { m_nFlags = m_nFlags.Set(FormulaFlags.PLAYSRATED, value); }
		}
		public bool PlaysUnrated
		{
			get { return m_nFlags.HasFlag(FormulaFlags.PLAYSUNRATED); }
			set { m_nFlags = m_nFlags.Set(FormulaFlags.PLAYSUNRATED, value); }
		}
		public bool WithDucats
		{
			get { return m_nFlags.HasFlag(FormulaFlags.WITHDUCATS); }
			set { m_nFlags = m_nFlags.Set(FormulaFlags.WITHDUCATS, value); }
		}
		public bool NoEngines
		{
			get { return m_nFlags.HasFlag(FormulaFlags.NOENGINES); }
			set { m_nFlags = m_nFlags.Set(FormulaFlags.NOENGINES, value); }
		}
		public bool NoCentaurs
		{
			get { return m_nFlags.HasFlag(FormulaFlags.NOCENTAURS); }
			set { m_nFlags = m_nFlags.Set(FormulaFlags.NOCENTAURS, value); }
		}
		public bool FastConnectionsOnly
        {
			get { return m_nFlags.HasFlag(FormulaFlags.FASTCONNECTIONS_ONLY); }
			set { m_nFlags = m_nFlags.Set(FormulaFlags.FASTCONNECTIONS_ONLY, value);  }
		}
		public bool GetWithNetMeeting()
		{
			return m_nFlags.HasFlag(FormulaFlags.WITHNETMEETING);
		}
		public void SetWithNetMeeting(bool b)
		{
			m_nFlags = m_nFlags.Set(FormulaFlags.WITHNETMEETING, b);
		}

		public bool GetTypeEngine()
		{
			return m_nFlags.HasFlag(FormulaFlags.TYPE_ENGINE);
		}
		public void SetTypeEngine(bool b)
		{
			m_nFlags = m_nFlags.Set(FormulaFlags.TYPE_ENGINE, b);
		}

		/// <summary>
		/// Returns false at the first condition the challenge fails. A deactivated formula accepts
		/// everything, and the challenger's rating is compared only after the rated, ducat, clock
		/// and net-meeting checks.
		/// </summary>
		public bool CheckChallenge(ChallengeItem rChallengeItem)
		{
			if (Activated == false)
				return true; // formula deactivated

			// Check Rated Status
			if (rChallengeItem.GetRated() && PlaysRated == false)
				return false;
			if (rChallengeItem.GetRated() == false && PlaysUnrated == false)
				return false;
			if (rChallengeItem.GetWithDucatsStake() && WithDucats == false)
				return false;

			// Start time is compared in minutes and increment in seconds, matching the units of
			// the two ranges.
			if (m_aTotalTimeRange.IsInside(rChallengeItem.ClockParams.GetNStartMins()) == false)
				return false;		
			if (m_aIncrementRange.IsInside(rChallengeItem.ClockParams.GetNIncSecs()) == false)
				return false;

			// Check network meeting flag
			if (rChallengeItem.GetWithNetMeeting() && GetWithNetMeeting() == false)
				return false;

			// Check ELO Rating
			if (m_aEloRange.IsInside(rChallengeItem.ChallengerRating) == false)
				return false;
			return true;
		}
		/// <summary>
		/// A deactivated formula or a null player passes. Otherwise the player's rank must reach
		/// the minimum, and their Elo in the pool chosen by the clock and game type must lie in the
		/// Elo range.
		/// </summary>
		public bool CheckPlayerItem(ChessPlayerItem pPlayer, ClockParams rClockParams, GameType eGameType)
		{
			if (Activated == false || pPlayer == null)
				return true; // formula deactivated;

			if (pPlayer.GetChessCBPlayerData().Rank.m_nRank < GetNMinRank())
				return false;

			if (!CheckEloRating(pPlayer.GetChessCBPlayerData().m_aEloRating, new CPlayerStatus(pPlayer.m_eStatus), rClockParams, eGameType))
				return false;

			return true;
		}
		/// <summary>
		/// A stake that is not set returns false. Otherwise the negated win gain is compared to the
		/// minimum; for example, a gain of -5 gives 5, which passes a minimum of 1, while a gain of
		/// 0 fails.
		/// </summary>
		public bool StakeExceedsMinDucats(DucatsStake rStake)
		{
			if (rStake.IsSet() == false)
				return false; // That's ok, no stake proposed yet
			if (-rStake.GetGainWin() < m_nMinDucats)
				return false;
			return true;
		}
		private bool CheckEloRating(EloRating rEloRating, CPlayerStatus rStat, ClockParams rClockParams, GameType eGameType)
		{
			int nElo = rEloRating.GetElo(rClockParams.GetHumanRatingType(eGameType));
			return m_aEloRange.IsInside(nElo);
		}
		/// <summary>
		/// Averages each range's bounds, converts them to an average game length in seconds, and
		/// keeps the index of the last threshold that length exceeds. For example, 200 s exceeds 0
		/// and 179, giving 1, and 400 s exceeds 360, giving 3, or 2 if the average increment is 0.
		/// </summary>
		private int GetTimeVecSel()
		{
			int nAvTotalMins = (m_aTotalTimeRange.Max + m_aTotalTimeRange.Min) / 2;
			int nAvIncSecs = (m_aIncrementRange.Max + m_aIncrementRange.Min) / 2;
			ClockParams climp = new ClockParams(nAvTotalMins, nAvIncSecs, 0);
			int nAvGameSecs = climp.GetAvGameTimeSeconds();

			int[] avTimes = new int[] { 0, 179, 240, 360, 900, 9999999 };
			int[] avSel = new int[] { 0, 1, 2, 3, 4 };

			int nSel = 0;
			for (int i = 0; i < avTimes.Length; i++)
			{
				if (nAvGameSecs > avTimes[i])
				{
					nSel = avSel[i];
				}
			}
			if (nSel == 3 && nAvIncSecs == 0)
				nSel = 2; // blitz increment without increment is plain blitz

			return nSel;
		}

		/// <summary>
		/// The setters and the public range properties share the Range object rather than copying
		/// it.
		/// </summary>
		private void SetEloRange(Range rEloRange)
		{
			m_aEloRange = rEloRange;
		}
		private Range GetTotalTimeRange()
		{
			return m_aTotalTimeRange;
		}
		private void SetTotalTimeRange(Range rRange)
		{
			m_aTotalTimeRange = rRange;
		}
		private Range GetIncrementRange()
		{
			return m_aIncrementRange;
		}
		private void SetIncrementRange(Range rRange)
		{
			m_aIncrementRange = rRange;
		}
		private short GetNMinRank()
		{
			return m_nMinRank;
		}

		public Range EloRange { get { return m_aEloRange; } set { m_aEloRange = value; } }
		public Range TotalTimeRange { get { return m_aTotalTimeRange; } set { m_aTotalTimeRange = value; } }
		public Range IncrementRange { get { return m_aIncrementRange; } set { m_aIncrementRange = value; } }
		public short MinRank { get { return m_nMinRank; } set { m_nMinRank = value; } }
		public short MinDucats { get { return m_nMinDucats; } set { m_nMinDucats = value; } }
        /// <summary>
        /// Neither of these two types is written to the data buffer.
        /// </summary>
        public FormulaStrengthType m_eStrengthType { get; set; }
		public FormulaClockType m_eClockType { get; set; }
				
		/// <summary>
		/// Copies a challenge's clock into the ranges, from the proposed value up to that value
		/// plus the allowed tolerance; for example, 3 minutes with a tolerance of 2 gives 3..5. The
		/// Elo window is recomputed for the current strength type before the rated flags are set,
		/// so the challenge's rated status overrides the unrated setting SetByCommandId may have
		/// turned on.
		/// </summary>
		public void PrepareFor(ChallengeItem _itm, EloRating _ratingMe)
		{
			m_aTotalTimeRange   = new Range(_itm.ClockParams.StartMins, _itm.ClockParams.StartMins + _itm.ClockRange.Mins);
			m_aIncrementRange   = new Range(_itm.ClockParams.IncSecs, _itm.ClockParams.IncSecs + _itm.ClockRange.Secs);

			SetByCommandId(65, (int)m_eStrengthType, _ratingMe);
			PlaysRated          = _itm.Rated;
			PlaysUnrated        = !_itm.Rated;
			WithDucats          = _itm.GetWithDucatsStake();
		}
        public ChallengeFormula Clone()
		{
			// The strength and clock types are assigned explicitly after the deep copy.
			ChallengeFormula _clone =  this.DeepClone();
			_clone.m_eStrengthType = m_eStrengthType;
			_clone.m_eClockType = m_eClockType;
			return _clone;
		}
		/// <summary>
		/// These wrappers expose the buffer read and write methods to the ICloneReadWritable
		/// interface.
		/// </summary>
		public bool CReadFromDataBuffer(DataBuffer _bf) { return this.ReadFromDataBuffer(_bf); }
		public void CWriteToDataBuffer(DataBuffer _bf) { this.WriteToDataBuffer(_bf); }
		private Range m_aEloRange;
		private Range m_aTotalTimeRange;
		private Range m_aIncrementRange;
		private short m_nMinRank;
		private short m_nMinDucats;
		private FormulaFlags m_nFlags;
	}
}
