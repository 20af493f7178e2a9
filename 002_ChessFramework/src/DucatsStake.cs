using FrameWork;

namespace ChessFrameWork
{
    /// <summary>
    /// Ante and stake go on the wire as shorts, so values outside the short range are truncated
    /// when written.
    /// </summary>
    public class DucatsStake
    {
        protected int m_nAnte;        //	A paltry sum any party may wager when inviting a match.
        protected int m_nStake;       //	The sum player stakes to play for, depending on premium status.
        protected int m_idChallenger;    //	to decide who pays the undrawn-stake, and whether the game touches ratings.
        protected int m_nReserved1;
        protected int m_nReserved2;

        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteShort((short)m_nAnte);
            rBuf.WriteShort((short)m_nStake);
            rBuf.WriteInt(m_idChallenger);
            rBuf.WriteInt(m_nReserved1);
            rBuf.WriteInt(m_nReserved2);

            // The empty sized block must be written here because ReadFromDataBuffer consumes one
            // at the same position.
            rBuf.BeginSizedWrite();
            rBuf.EndSizedWrite();
        }

        public bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_nAnte = rBuf.ReadShort();
            m_nStake = rBuf.ReadShort();
            m_idChallenger = rBuf.ReadInt();
            m_nReserved1 = rBuf.ReadInt();
            m_nReserved2 = rBuf.ReadInt();

            rBuf.BeginSizedRead();
            rBuf.EndSizedRead();
            return true;
        }

        public bool IsSet()
        {
            return m_nAnte != 0 || m_nStake != 0;
        }

        public void SetIdChallenger(int id)
        {
            m_idChallenger = id;
        }

        public int GetNAnte()
        {
            return m_nAnte;
        }

        public int GetNStake()
        {
            return m_nStake;
        }

        /// <summary>
        /// For ante 10 and stake 50, a win gives 60, a draw gives 10 and a loss gives -40.
        /// </summary>
        public int GetGainWin()
        {
            return m_nAnte + m_nStake;
        }

        public int GetGainDraw()
        {
            return m_nAnte;
        }

        public int GetGainLoss()
        {
            return m_nAnte - m_nStake;
        }
    }
}
