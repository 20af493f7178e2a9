using FrameWork;

namespace ChessFrameWork
{
    /// <summary>
    /// A player's nation, by its CBNCode.
    /// </summary>
    public class CBNation
    {
        private readonly CBNCode m_code;

        public CBNation()
        {
        }

        public CBNation(int _code)
        {
            m_code = (CBNCode)_code;
        }

        public int GetCode()
        {
            return (int)m_code;
        }

        /// <summary>
        /// The nation's IOC code.
        /// </summary>
        public static string GetNationStr(CBNCode _code)
        {
            return _code.ToIOC();
        }
    }
}
