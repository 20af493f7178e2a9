using System.Collections.Generic;

namespace ChessFrameWork
{
    /// <summary>
    /// Chess titles packed as CBTitleCode: one of FM/IM/GM, one of WFM/WIM/WGM and the flags HGM,
    /// WWCH and WCH.
    /// </summary>
    public class CBTitle
    {
        private readonly int m_titles;

        public CBTitle(short _titles)
        {
            m_titles = _titles;
        }

        /// <summary>
        /// The titles' abbreviations, space-separated; "" for none.
        /// </summary>
        public string GetAllTitles()
        {
            var lst = new List<string>();
            switch (m_titles & (int)CBTitleCode.CBTC_GM)
            {
                case (int)CBTitleCode.CBTC_GM: lst.Add("GM"); break;
                case (int)CBTitleCode.CBTC_IM: lst.Add("IM"); break;
                case (int)CBTitleCode.CBTC_FM: lst.Add("FM"); break;
            }

            switch (m_titles & (int)CBTitleCode.CBTC_WGM)
            {
                case (int)CBTitleCode.CBTC_WGM: lst.Add("WGM"); break;
                case (int)CBTitleCode.CBTC_WIM: lst.Add("WIM"); break;
                case (int)CBTitleCode.CBTC_WFM: lst.Add("WFM"); break;
            }

            if ((m_titles & (int)CBTitleCode.CBTC_HGM) != 0)
                lst.Add("HGM");
            if ((m_titles & (int)CBTitleCode.CBTC_WWCH) != 0)
                lst.Add("WWCH");
            if ((m_titles & (int)CBTitleCode.CBTC_WCH) != 0)
                lst.Add("WCH");
            return string.Join(" ", lst);
        }
    }
}
