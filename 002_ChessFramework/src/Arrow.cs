/*
 * Represents one arrow drawn on the board as a colour code and two square indices. It converts the
 * arrow to and from a three-character string in which each value is written as its number plus
 * one, and ArrowList chains these triples together. The transparency value is kept only in memory
 * and never enters the string.
 */
using System.Text;
using System.Xml.Serialization;

namespace ChessFrameWork
{
    public class Arrow
    {
        public Arrow()
        {
        }

        public Arrow(byte _col, byte _frSq, byte _toSq)
        {
            col = _col;
            frSq = _frSq;
            toSq = _toSq;
            m_nTransparency = 0;
        }

        /// <summary>
        /// Reverses AppendTo: characters with codes 3, 13 and 29 give colour 2, from-square 12 and
        /// to-square 28. The string needs at least three characters.
        /// </summary>
        public Arrow(string strArrow)
        {
            col = (byte)strArrow[0];
            col--;
            frSq = (byte)strArrow[1];
            frSq--;
            toSq = (byte)strArrow[2];
            toSq--;
        }

        public byte col { get; set; }
        public byte frSq { get; set; }
        public byte toSq { get; set; }
        public byte m_nTransparency { get; set; }

        public bool IsValid
        {
            get
            {
                return col > 0 && col < 14 && frSq >= 0 && frSq < 64 && toSq >= 0 && toSq < 64;
            }
        }

        public void AppendTo(StringBuilder _strArrws)
        { 
            _strArrws.Append((char)(col + 1));
            _strArrws.Append((char)(frSq + 1));
            _strArrws.Append((char)(toSq + 1));
        }
    }
}
