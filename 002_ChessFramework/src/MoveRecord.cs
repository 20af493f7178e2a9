namespace ChessFrameWork
{
    /// <summary>
    /// A move as four bytes: from, to, type, promotion piece.
    /// </summary>
    public class MoveRecord
    {
        public byte frSq;
        public byte toSq;
        public byte nType;
        public byte nProm;

        public MoveRecord()
        {
        }

        public MoveRecord(CBMove _mv) : this(_mv.From, _mv.To, _mv.Type, (int)_mv.Prom)
        {
        }

        public MoveRecord(byte _frSq, byte _toSq, int _type, int _prom)
        {
            frSq = _frSq;
            toSq = _toSq;
            nType = (byte)_type;
            nProm = (byte)_prom;
        }

        /// <summary>
        /// Same from and to squares.
        /// </summary>
        public bool SquareEqual(MoveRecord _rec)
        {
            return _rec != null && _rec.frSq == frSq && _rec.toSq == toSq;
        }
    }
}
