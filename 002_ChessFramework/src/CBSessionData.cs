/*
 * Describes one game session: game and group IDs, a word of SessionBits flags, clock parameters
 * and the white and black player names. Every boolean option is one bit in m_nFlags; each Get/Is
 * accessor tests its bit through IntFlagsExt.Is, and each setter reassigns the field from
 * IntFlagsExt.Set. Serialization writes IDs, flags, clock parameters and both names in a fixed
 * order that ReadFromDataBuffer consumes the same way; both methods are virtual, so derived
 * classes may override them.
 */
using System;
using FrameWork;

namespace ChessFrameWork
{
    public class CBSessionData
    {
        protected int                   m_idGame;
        protected int                   m_idGroup;
        /// <summary>
        /// All flag accessors below read and write this one field, and GetNFlags/SetNFlags expose
        /// it as a raw int.
        /// </summary>
        protected SessionBits           m_nFlags;
        /// <summary>
        /// Created up front so ReadFromDataBuffer can fill it in place even after the default
        /// constructor.
        /// </summary>
        protected ClockParams           m_aClockParams=new ClockParams();
        /// <summary>
        /// Names start as empty strings, so on a fresh object IsEqual's Equals calls have a
        /// non-null receiver.
        /// </summary>
        protected String                m_strWhite="";
        protected String                m_strBlack="";

        /// <summary>
        /// Relies on field defaults: IDs zero, flags holding the enum's zero value, names empty.
        /// </summary>
        public CBSessionData()
        {}

        /// <summary>
        /// Sets the game ID and clears group and flags; the clock parameters and names keep their
        /// initializers.
        /// </summary>
        public CBSessionData(int idGame)
        {
            this.m_idGame = idGame;
            this.m_idGroup = 0;
            this.m_nFlags = SessionBits.NONE;
        }

        public int GetIdGame()
        {
            return this.m_idGame;
        }
        public void SetIdGame(int id)
        {
            this.m_idGame = id;
        }

        public int GetIdGroup()
        {
            return this.m_idGroup;
        }
        public void SetIdGroup(int id)
        {
            this.m_idGroup = id;
        }

        public bool GetWithClock()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.WITHCLOCK);
        }
        public void SetWithClock(bool b)
        {
            // SessionBits is passed by value, so the result of IntFlagsExt.Set has to be assigned
            // back for the change to stick; every setter follows this pattern.
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.WITHCLOCK, b);
        }

        public bool GetRated()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.RATED);
        }
        public void SetRated(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.RATED, b);
        }

        public bool GetAllowTransmit()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.ALLOWTRANSMITGAME);
        }
        public void SetAllowTransmit(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.ALLOWTRANSMITGAME, b);
        }

        public bool GetWithNetMeeting()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.WITHNETMEETING);
        }
        public void SetWithNetMeeting(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.WITHNETMEETING, b);
        }

        public bool GetWithStreaming()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.WITHSTREAMING);
        }
        public void SetWithStreaming(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.WITHSTREAMING, b);
        }

        public bool GetAllowTakeback()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.TAKEBACK);
        }
        public void SetAllowTakeback(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.TAKEBACK, b);
        }

        public bool GetIsAnalysis()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.ANALYSIS);
        }
        public void SetIsAnalysis(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.ANALYSIS, b);
        }

        public bool    GetIsResume()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.RESUME);
        }
        public void    SetIsResume(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.RESUME, b);
        }

        public bool GetIsTournament()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.IN_TOURNAMENT);
        }
        public void SetIsTournament(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.IN_TOURNAMENT, b);
        }

        public bool GetIsSimul()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.IN_SIMUL);
        }
        public void SetIsSimul(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.IN_SIMUL, b);
        }

        /// <summary>
        /// The only option exposed as a property rather than a method pair; it uses the same
        /// test-and-reassign pattern.
        /// </summary>
        public bool HasStartMoves
        {
            get
            {
                return IntFlagsExt.Is(this.m_nFlags, SessionBits.WITH_STARTMOVES);
            }
            set
            {
                this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.WITH_STARTMOVES, value);
            }
        }

        public bool IsPrivate()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.PRIVATE);
        }
        public void SetIsPrivate(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.PRIVATE, b);
        }

        public bool IsPremium()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.PREMIUM);
        }
        public void SetIsPremium(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.PREMIUM, b);
        }


        public bool IsAutoStartEncoder()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.AUTOSTARTENCODER);
        }
        public void SetIsAutoStartEncoder(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.AUTOSTARTENCODER, b);
        }

        public bool GetWithDucatsStake()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.DUCATSSTAKE);
        }
        public void SetWithDucatsStake(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.DUCATSSTAKE, b);
        }

        /// <summary>
        /// White and black centaur bits are separate, so each side is marked independently; the
        /// engine bits below work the same way.
        /// </summary>
        public bool IsWhiteCentaur()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.WHITE_CENTAUR);
        }
        public bool IsBlackCentaur()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.BLACK_CENTAUR);
        }
        public void SetWhiteCentaur(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.WHITE_CENTAUR, b);
        }
        public void SetBlackCentaur(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.BLACK_CENTAUR, b);
        }

        public bool IsWhiteEngine()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.WHITE_ENGINE);
        }
        public bool IsBlackEngine()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.BLACK_ENGINE);
        }
        public void SetWhiteEngine(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.WHITE_ENGINE, b);
        }
        public void SetBlackEngine(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.BLACK_ENGINE, b);
        }

        public bool GetBlockEngines()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.BLOCK_ENGINES);
        }
        public void SetBlockEngines(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.BLOCK_ENGINES, b);
        }

        public bool IsMatch()
        {
            return IntFlagsExt.Is(this.m_nFlags, SessionBits.MATCH);
        }
        public void SetMatch(bool b)
        {
            this.m_nFlags = IntFlagsExt.Set(this.m_nFlags, SessionBits.MATCH, b);
        }
        public ClockParams GetClockParams()
        {
            return m_aClockParams;
        }
        public void SetClockParams(ClockParams rP)
        {
            m_aClockParams = rP;
        }

        public void SetStrWhite(String str)
        {
            m_strWhite =str;
        }
        public String GetStrWhite()
        {
            return (m_strWhite);
        }
        public void SetStrBlack(String str)
        {
            m_strBlack = str;
        }
        public String GetStrBlack()
        {
            return (m_strBlack);
        }

        virtual public void MakeMePolymorphicForDynamicCastsDummy()
        {
        }

        /// <summary>
        /// SetNFlags replaces all options at once: 0 yields the enum's zero value, and any int is
        /// accepted, even one setting bits with no named SessionBits member.
        /// </summary>
        public int GetNFlags()
        {
            return((int)this.m_nFlags);
        }
        public void SetNFlags(int n)
        {
            this.m_nFlags = (SessionBits)n;
        }

        /// <summary>
        /// Compares only the two player names, case-sensitively via String.Equals; IDs, flags and
        /// clock parameters are ignored. Being private, only code in this class can call it.
        /// </summary>
        bool IsEqual(CBSessionData rSD)
        {
            return (m_strWhite.Equals(rSD.m_strWhite) &&
                m_strBlack.Equals(rSD.m_strBlack));
        }

        /// <summary>
        /// Order is game ID, group ID, flags as int, clock parameters, white name, black name;
        /// ReadFromDataBuffer must mirror it exactly.
        /// </summary>
        public virtual void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteInt(m_idGame);
            rBuf.WriteInt(m_idGroup);
            rBuf.WriteInt((int)m_nFlags);
            m_aClockParams.WriteToDataBuffer(rBuf);
            rBuf.WriteString(m_strWhite);
            rBuf.WriteString(m_strBlack);
        }

        /// <summary>
        /// Reads in the write order, filling the existing clock parameters object and passing a
        /// limit of 100 for each name. It always returns true, so a short or malformed buffer is
        /// never signalled through the return value.
        /// </summary>
        public virtual bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_idGame = rBuf.ReadInt();
            m_idGroup = rBuf.ReadInt();
            m_nFlags = (SessionBits)rBuf.ReadInt();
            m_aClockParams.ReadFromDataBuffer(rBuf);
            rBuf.ReadString(ref m_strWhite, 100);
            rBuf.ReadString(ref m_strBlack, 100);
            return true;
        }

        /// <summary>
        /// Resets flags and IDs but leaves names and clock parameters untouched; protected, so only
        /// this class and derived classes can call it.
        /// </summary>
        protected void Init()
        {
            m_nFlags = SessionBits.NONE;
            m_idGame = 0;
            m_idGroup = 0;
        }
    }
}
