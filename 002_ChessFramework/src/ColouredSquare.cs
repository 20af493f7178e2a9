/*
 * Holds a colour code and a square index for one coloured square. It converts them to and from a
 * two-character string, storing each value as its number plus one. The Get and Set methods and the
 * properties reach the same values.
 */
using System;
using System.Text;
using System.Xml.Serialization;

namespace ChessFrameWork
{
    public class ColouredSquare
    {
        public ColouredSquare()
        { 

        }

        /// <summary>
        /// Characters with codes 4 and 1 give colour 3 on square 0; the string needs at least two
        /// characters.
        /// </summary>
        public ColouredSquare(String strCol)
        {
            col = (byte)strCol[0];
            col--;
            sq = (byte)strCol[1];
            sq--;
        }

        public byte GetColour() { return col; }
        public void SetColour(byte newCol) { col = newCol; }
        public byte GetSquare() { return sq; }
        public void SetSquare(byte newSq) { sq = newSq; }

        public byte col { get; set; }
        public byte sq { get; set; }

        public bool IsValid
        {
            get
            {
                return col > 0 && col < 14 && sq >= 0 && sq < 64;
            }
        }

        public void AppendTo(StringBuilder _sb)
        {
            _sb.Append((char)(col + 1));
            _sb.Append((char)(sq + 1));
        }
    }
}
