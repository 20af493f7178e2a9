/*
 * Maps square indices to highlight colours sparsely: only squares that were set have an entry, and
 * any other index reads as HC_NULL. A small extension maps the red, green and yellow colours to
 * one-letter strings and every other colour to an empty string.
 */
using System;
using System.Collections.Generic;

namespace ChessFrameWork
{
    public class HighlightBoard
    {
        private Dictionary<int, HighlightColor> eColArr = new Dictionary<int, HighlightColor>();

        public HighlightBoard() 
        {
        }

        public void Clear()
        {
            eColArr.Clear();
        }

        public void SetCol(int nIndex, HighlightColor aCol) 
        {
            eColArr[nIndex] = aCol;
        }

        public HighlightColor GetCol(int nIndex) 
        {
            if(eColArr.ContainsKey(nIndex))
                return eColArr[nIndex];

            return HighlightColor.HC_NULL;
        }

        /// <summary>
        /// Counts entries, so a square set explicitly to HC_NULL makes the board non-empty.
        /// </summary>
        public bool IsEmpty() 
        {
            return (eColArr.Count == 0);
        }

        public override String ToString() 
        {
            String strRet = "";
            foreach (KeyValuePair<int, HighlightColor> pair in eColArr)
            {
                // Each key and colour number is joined with no separator, in dictionary order. For
                // example, square 12 with colour value 2 adds "122".
                strRet = strRet + pair.Key + (int)(pair.Value);
            }

            return strRet;
        }
    }

    public static class HighlightColorExt
    {
        public static string ToPGNString(this HighlightColor _col)
        {
            switch (_col)
            {
                case HighlightColor.HC_RED:
                    return "R";
                case HighlightColor.HC_GREEN:
                    return "G";
                case HighlightColor.HC_YELLOW:
                    return "Y";
                default:
                    return "";
            }
        }
    }
}
