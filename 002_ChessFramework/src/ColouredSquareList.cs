/*
 * Keeps an ordered list of coloured squares and turns the whole list into one string of
 * two-character groups, or back again. It does this by joining or splitting the strings that each
 * ColouredSquare writes and reads.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ChessFrameWork
{
    public class ColouredSquareList
    {
        private List<ColouredSquare> m_aColouredSquareList = new List<ColouredSquare>();
        
        public ColouredSquareList() { }
        public ColouredSquareList(String strCols)
        {
            // An odd length leaves one trailing character unread, so five characters give two
            // squares.
            for (int a = 0; a < (strCols.Length / 2) ; a++)
            {
                m_aColouredSquareList.Add(new ColouredSquare(strCols.Substring(a * 2, 2)));
            }
        }

        public ColouredSquare GetSquare(int nIndex)
        {
            return m_aColouredSquareList[nIndex];
        }

        public int Count()
        {
            return m_aColouredSquareList.Count;
        }
        public String GetString()
        {
            StringBuilder strColSqIn = new StringBuilder();
            foreach (ColouredSquare aSq in m_aColouredSquareList)
            {
                aSq.AppendTo(strColSqIn);
            }

            // Squares appear in the order they were added, which is the order the string
            // constructor restores.
            return strColSqIn.ToString();
        }

        public void Add(ColouredSquare _sq)
        {
            m_aColouredSquareList.Add(_sq);
        }
       
    };
}
