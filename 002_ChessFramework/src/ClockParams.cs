/*
 * Holds a game's clock settings (base minutes, increment seconds and extra minutes) and converts
 * them to and from TControl arrays, whose times are in hundredths of a second, and to and from a
 * DataBuffer. From these values it estimates an average game length, which decides between bullet,
 * blitz and slow and so the rating type used for humans or engines. Equality and hashing use only
 * the start, increment and added minutes.
 */
using FrameWork;
using System;
using System.Linq;

namespace ChessFrameWork
{
    public class ClockParams : IDataBufferSerializable, ICloneReadWritable
    {
        private int m_nStartMins;   //  0 for instant time-control.
        private int m_nIncSecs;     //  0 for no Inc.
        private short m_nAddMins;    //  0 for no additional time; negative for free add-time.
        private short m_nAddSecs;    //  Not implemented yet; zero.
        private int m_nReserved2;   //  Zero.

        const int SECS_NO_CLOCK = 30 * 60;         //  Used when no clock has been specified.

        public ClockParams()
        {
        }

        public ClockParams(ClockParams aParams)
        {
            m_nStartMins = aParams.m_nStartMins;
            m_nIncSecs = aParams.m_nIncSecs;
            m_nAddMins = aParams.m_nAddMins;
            m_nAddSecs = aParams.m_nAddSecs;
            m_nReserved2 = aParams.m_nReserved2;
        }

        public ClockParams(int nStartMins, int nInc, int nAddMins = 0)
        {
            m_nStartMins = nStartMins;
            m_nIncSecs = nInc;
            m_nAddMins = (short)nAddMins;  //  0 for no additional time; negative for free add-time.
            m_nAddSecs = 0;                   //  Not implemented yet; zero.
            m_nReserved2 = 0;                 //  Zero.

            CheckBounds();
        }

    	/// <summary>
    	/// An absent or empty array leaves every field at zero, so IsDefined is false; otherwise
    	/// the first entry's type alone decides whether an increment is read.
    	/// </summary>
    	public ClockParams(TControl[] arrTC)
        {
            m_nStartMins = 0;                 //  0 for instant time-control.
            m_nIncSecs = 0;                   //  0 for no Inc.
            m_nAddMins = 0;                   //  0 for no additional time; negative for free add-time.
            m_nAddSecs = 0;                   //  Not implemented yet; zero.
            m_nReserved2 = 0;                 //  Zero.

            if (arrTC != null  &&  arrTC.Any())
            {
                if(arrTC[0].timeType == TCType.TCT_TIME_MOVES)
                {
                    // Adding 3000 before dividing by 6000 rounds hundredths of a second to the
                    // nearest minute; e.g. 17999 becomes 20999 / 6000 = 3.
                    m_nStartMins = ((arrTC[0].time + 3000) / 6000);
                }
                else if (arrTC[0].timeType == TCType.TCT_FISCHER)
                {
                    m_nStartMins = ((arrTC[0].time + 3000) / 6000);
                    // Adding 50 rounds hundredths of a second to the nearest second; e.g. 249
                    // gives 2 and 250 gives 3.
                    m_nIncSecs = ((arrTC[0].moveTime + 50) / 100);
                }

                   // Extra time is taken only from a second entry of the additional type that has
                   // a nonzero time.
                   if(arrTC.Length > 1 && arrTC[1].time != 0 && arrTC[1].timeType == TCType.TCT_ADDITIONAL)
                {
                    m_nAddMins = (short)((arrTC[1].time + 3000) / 6000);
                }

                CheckBounds();

                // A control that rounds to zero minutes with no increment would be instant, so it
                // is raised to one minute; e.g. time 2000 gives 5000 / 6000 = 0, which becomes 1.
                if (m_nStartMins < 1  &&  m_nIncSecs == 0)
                {
                    m_nStartMins = 1;
                }
            }
        }
        
        public void WriteToDataBuffer(DataBuffer _pDataBuf)
        {
            // The start and increment go out as full ints and the added and reserved values as
            // shorts; ReadFromDataBuffer reads them in the same order.
            _pDataBuf.WriteInt(m_nStartMins);
            _pDataBuf.WriteInt(m_nIncSecs);
            _pDataBuf.WriteShort(m_nAddMins);
            _pDataBuf.WriteShort(m_nAddSecs);
            _pDataBuf.WriteInt(m_nReserved2);
        }

        public bool ReadFromDataBuffer(DataBuffer _pDataBuf)
        {
            // Only the low 16 bits of the start and increment are kept; e.g. a stored -1 reads
            // back as 65535.
            m_nStartMins = _pDataBuf.ReadInt() & 0xFFFF;
            m_nIncSecs = _pDataBuf.ReadInt() & 0xFFFF;
            m_nAddMins = _pDataBuf.ReadShort();
            m_nAddSecs = _pDataBuf.ReadShort();
            m_nReserved2 = _pDataBuf.ReadInt();

            CheckBounds();

            return true;
        }
        
        public override string ToString()
        {
            // Prints e.g. "5m + 3s", or just "5m" when there is no increment.
            return m_nStartMins.ToString() + "m" + (m_nIncSecs == 0 ? "" : (" + " + m_nIncSecs.ToString() + "s"));
        }

        /// <summary>
        /// Needs an array with at least two entries: index 0 gets the main control and index 1 the
        /// additional time, both in hundredths of a second.
        /// </summary>
        public void FillTControl(ref TControl[] pTC)
        {
            pTC[0].time = GetNStartMins() * 60 * 100;
            pTC[0].moveTime = GetNIncSecs() * 100;
            pTC[0].moves = TControl.REST_OF_GAME;
            pTC[0].timeType = GetNIncSecs() == 0 ? TCType.TCT_TIME_MOVES : TCType.TCT_FISCHER;

            pTC[1].time = GetNAddMins() * 60 * 100;
            pTC[1].moveTime = 0;
            pTC[1].moves = TControl.REST_OF_GAME;
            pTC[1].timeType = TCType.TCT_ADDITIONAL;

            // When the free add-time is at least as large as the base, e.g. start 5 and add -5,
            // the additional entry's time is set to 0; a smaller negative, e.g. -3 with start 5,
            // stays as -18000.
            if ((-GetNAddMins()) >= GetNStartMins())
            {
                pTC[1].time = 0;
            }
        }

        public int GetAvGameTimeSeconds()
        {
            if (!IsDefined)
                return SECS_NO_CLOCK;
            //  Let's say base clock is 10m then estimate (10 * 60 seconds) plus  (inc(5s) * allot. 40-move game) =>  600 + 200 => 800 seconds.
            return (m_nStartMins * 60) + (40 * m_nIncSecs);
        }

        public int GetAvGameTimeMinutes()
        {
            return GetAvGameTimeSeconds() / 60;
        }

        public int GetNStartMins()
        {
            return m_nStartMins;
        }

        public void SetNStartMins(int _nStartMins)
        {
            m_nStartMins = _nStartMins;
        }

        public int GetNIncSecs()
        {
            return m_nIncSecs;
        }

        public void SetNIncSecs(int _nIncSecs)
        {
            m_nIncSecs = _nIncSecs;
        }

        public int GetNAddMins()
        {
            return m_nAddMins;
        }

        public void SetNAddMins(int _nAddMins)
        {
            m_nAddMins = (short)_nAddMins;
        }

        void CheckBounds()
        {
        }

        public void SetByCommandId(int nMinutes, int nSeconds)
        {
            SetNStartMins(nMinutes);
            SetNIncSecs(nSeconds);
        }

        public RatingType HumanRatingType =>
            GetHumanRatingType(GameType.GAME_TYPE_CLASSICAL_CHESS);
        
        /// <summary>
        /// Classical chess always gets a rating from the clock type, because GetClockType yields
        /// one of the three handled cases; variants are mapped by game type alone, with blitz for
        /// any type not listed.
        /// </summary>
        public RatingType GetHumanRatingType(GameType eGameType)
        {
            RatingType eRatingType = RatingType.NONE;

            if(eGameType == GameType.GAME_TYPE_CLASSICAL_CHESS)
            {
                ClockType eClockType = GetClockType();
                switch (eClockType)
                {
                    case ClockType.CT_BULLET:   eRatingType = RatingType.BULLET; break;
                    case ClockType.CT_BLITZ:    eRatingType = RatingType.BLITZ; break;
                    case ClockType.CT_SLOW:     eRatingType = RatingType.SLOW; break;
                }
            }
            else
                {
                switch (eGameType)
                {
                    case GameType.GAME_TYPE_GIVEAWAY_CHESS:    eRatingType = RatingType.GIVEAWAY; break;
                    case GameType.GAME_TYPE_CHESS_960:         eRatingType = RatingType.CHESS_960; break;
                    case GameType.GAME_TYPE_OUK_CHATRANG:      eRatingType = RatingType.OUK_CHATRANG; break;
                    case GameType.GAME_TYPE_TWIN_CHESS:        eRatingType = RatingType.TWIN_CHESS; break;
                    
                    default:
                        eRatingType = RatingType.BLITZ; break;  // Use blitz as default for other game types (should not happen)
                }
            }

            return eRatingType;
        }

        /// <summary>
        /// Only the clock type counts here: slow clocks give ENGINE_SLOW and all others give
        /// ENGINE.
        /// </summary>
        public RatingType GetEngineRatingType(GameType eGameType)
        {
            RatingType eRatingType = RatingType.NONE;

                ClockType eClockType = GetClockType();
                switch (eClockType)
                {
                    case ClockType.CT_BULLET:   eRatingType = RatingType.ENGINE; break;
                    case ClockType.CT_BLITZ:    eRatingType = RatingType.ENGINE; break;
                    case ClockType.CT_SLOW:     eRatingType = RatingType.ENGINE_SLOW; break;
                    default:                    eRatingType = RatingType.ENGINE; break;
            }
        
            return eRatingType;
        }

        /// <summary>
        /// An average above 900 seconds is slow, 180 through 900 is blitz, and below 180 is bullet;
        /// e.g. 3m + 2s gives 180 + 80 = 260, which is blitz, 15m + 0s gives exactly 900, still
        /// blitz, and an undefined clock gives 1800, which is slow.
        /// </summary>
        ClockType GetClockType()
        {
            if (GetAvGameTimeSeconds() > (15 * 60))
            {
                return ClockType.CT_SLOW;
            }
            if (GetAvGameTimeSeconds() >= (3 * 60))
            {
                return ClockType.CT_BLITZ;
            }
            return ClockType.CT_BULLET;
        }

        public int GetLiveTimeSecs()
        {
            // Integer square root of the average game seconds, truncated; e.g. 800 gives 28.
            return (int)Math.Sqrt(GetAvGameTimeSeconds());
        }

        public int StartMins { get => m_nStartMins;
            set => m_nStartMins = value;
        }

        public int IncSecs { get => m_nIncSecs;
            set => m_nIncSecs = value;
        }

        public short AddMins { get => m_nAddMins;
            set => m_nAddMins = value;
        }

        public override bool Equals(Object obj)
        {
            //Check for null and type.
            if (obj == null || !(obj is ClockParams))
                return false;
            else
            {
                ClockParams rhs = obj as ClockParams;
                return ((m_nStartMins == rhs.StartMins)  &&  (m_nIncSecs == rhs.m_nIncSecs)  &&  (m_nAddMins == rhs.m_nAddMins));
            }
        }

        public override int GetHashCode()
        {
            // The short AddMins is sign-extended before the OR, so a negative value sets all the
            // upper bits; e.g. AddMins -1 makes the hash -1 whatever the other fields hold. Equal
            // objects still hash alike because the same three fields are used.
            return ((m_nStartMins << 12) | (m_nIncSecs << 4) | m_nAddMins);
        }

        /// <summary>
        /// These are in thousandths of a second, unlike TControl's hundredths; e.g. 5 minutes give
        /// 300000.
        /// </summary>
        public int StartTicks => (m_nStartMins * 60 * 1000);

        public int IncTicks => (m_nIncSecs * 1000);

        public bool IsDefined => m_nStartMins != 0  ||  m_nIncSecs != 0;

        /// <summary>
        /// Builds a single entry with the main control only; unlike FillTControl, AddMins is not
        /// carried over.
        /// </summary>
        public TControl[] ToTControls()
        {
            return new TControl[] { new TControl { timeType = IncSecs == 0 ? TCType.TCT_TIME_MOVES : TCType.TCT_FISCHER,
                                 moveTime = 100 * m_nIncSecs,
                                 time = 6000 * m_nStartMins } };
        }

        public bool CReadFromDataBuffer(DataBuffer _bf)
        {
            return ReadFromDataBuffer(_bf);
        }

        public void CWriteToDataBuffer(DataBuffer _bf)
        {
            WriteToDataBuffer(_bf);
        }

    }
}
