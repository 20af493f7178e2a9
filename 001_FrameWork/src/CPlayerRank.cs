namespace FrameWork
{
    /// <summary>
    /// A player's rank (PlayerRankType) and premium flag; compressed, the rank is the low 4 bits and
    /// the premium flag bit 4.
    /// </summary>
    public class CPlayerRank
    {
        private const int PREMIUM_BIT = 0x10;

        public int m_nRank;
        private bool m_bPremium;

        public CPlayerRank()
        {
            m_nRank = (int)PlayerRankType.GUEST;
        }

        public CPlayerRank(PlayerRankType eRank)
        {
            m_nRank = (int)eRank;
        }

        public void CreateFromCompressed(int n)
        {
            m_nRank = n & 0xF;
            m_bPremium = (n & PREMIUM_BIT) != 0;
        }

        public int GetNCompressed()
        {
            return (m_nRank & 0xF) | (m_bPremium ? PREMIUM_BIT : 0);
        }

        public void SetIsPremium()
        {
            m_bPremium = true;
        }

        public override string ToString()
        {
            return ((PlayerRankType)m_nRank).ToString();
        }
    }
}
