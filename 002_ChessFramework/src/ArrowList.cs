/*
 * Keeps an ordered list of arrows so a set of arrows can travel as text. It packs the whole list
 * into one string of three-character groups, or rebuilds the list from such a string.
 */
using System.Collections.Generic;
using System.Text;

namespace ChessFrameWork
{
    public class ArrowList
    {
        private List<Arrow> m_aArrowList = new List<Arrow>();

        public ArrowList()
        {

        }
        public ArrowList(string strArrows)
        {
            // Integer division drops a trailing partial group, so a 7-character string yields two
            // arrows and the last character is ignored.
            for (int a = 0; a < (strArrows.Length / 3) ; a++)
            {
                m_aArrowList.Add(new Arrow(strArrows.Substring(a * 3, 3)));
            }
        }

        public Arrow GetArrow(int n)
        {
            return m_aArrowList[n];
        }

        public void Add(Arrow aArrow)
        {
            m_aArrowList.Add(aArrow);
        }

        public int Count() { return m_aArrowList.Count; }
        public void Clear() { m_aArrowList.Clear(); }

        public string GetString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Arrow aArr in m_aArrowList)
            {
                aArr.AppendTo(sb);
            }

            return sb.ToString();
        }
    };
}
