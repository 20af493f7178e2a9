/*
 * Bundles a square highlight map and an arrow list as the markings on one board, and reports
 * whether neither of them holds anything.
 */
using System;
using System.Xml.Serialization;

namespace ChessFrameWork
{
    public class BoardAttributes
    {
        /// <summary>
        /// The copy shares the same HighlightBoard and ArrowList objects as the source, so a change
        /// made through either object is seen by both.
        /// </summary>
        public BoardAttributes(BoardAttributes r)
        {
            aHighlightBoard = r.aHighlightBoard;
            aArrowList = r.aArrowList;
        }
        public BoardAttributes()
        {
            aHighlightBoard = new HighlightBoard();
            aArrowList = new ArrowList();
        }

        public bool IsEmpty()
        {
            if (aArrowList.Count() != 0)
                return false;

            // Scans all 64 squares instead of calling HighlightBoard.IsEmpty, so a square that was
            // explicitly set to HC_NULL still counts as empty here.
            for (int n = 0; n < 64; n++)
            {
                if (aHighlightBoard.GetCol(n) != HighlightColor.HC_NULL)
                    return false;
            }

            return true;
        }

        public HighlightBoard aHighlightBoard { get; set; }
        public ArrowList aArrowList { get; set;  }
    }
}
