using System.Text.Json.Serialization;

namespace ChessFrameWork
{
    /// <summary>
    /// A move as UCI names it: from and to square (file*8 + rank) and a colourless promotion
    /// piece. default(LWMove) and anything Parse cannot read are invalid.
    /// </summary>
    [JsonConverter(typeof(LWMoveJsonConverter))]
    public struct LWMove
    {
        private const string PROM_CHARS = "?kqnbrp";

        private readonly byte m_from;
        private readonly byte m_to;
        private readonly Piece m_prom;
        private readonly bool m_bValid;

        public LWMove(byte _from, byte _to, Piece _prom)
        {
            m_from = _from;
            m_to = _to;
            m_prom = _prom;
            m_bValid = _from < 64 && _to < 64 && _from != _to;
        }

        public byte From => m_from;
        public byte To => m_to;
        public Piece Prom => m_prom;
        public bool Valid => m_bValid;

        /// <summary>
        /// Reads long algebraic notation ("e2e4", "e7e8q"). Never throws: "0000", "(none)" and
        /// other tokens give an invalid move.
        /// </summary>
        public static LWMove Parse(string _str)
        {
            if (_str == null || (_str.Length != 4 && _str.Length != 5))
                return default;

            var from = ParseSquare(_str, 0);
            var to = ParseSquare(_str, 2);
            if (from < 0 || to < 0)
                return default;

            var prom = Piece.NULL;
            if (_str.Length == 5)
            {
                var i = PROM_CHARS.IndexOf(char.ToLowerInvariant(_str[4]));
                if (i < (int)Piece.QUEEN || i > (int)Piece.ROOK)
                    return default;
                prom = (Piece)i;
            }

            return new LWMove((byte)from, (byte)to, prom);
        }

        private static int ParseSquare(string _str, int _i)
        {
            int file = _str[_i] - 'a', rank = _str[_i + 1] - '1';
            if (file < 0 || file > 7 || rank < 0 || rank > 7)
                return -1;
            return Chess.I(file, rank);
        }

        /// <summary>
        /// Long algebraic notation; an invalid move is the UCI null move "0000".
        /// </summary>
        public override string ToString()
        {
            if (!m_bValid)
                return "0000";

            var str = new Square(m_from).ToString() + new Square(m_to).ToString();
            var prom = (int)m_prom & 7;
            if (prom != 0)
                str += PROM_CHARS[prom];
            return str;
        }
    }
}
