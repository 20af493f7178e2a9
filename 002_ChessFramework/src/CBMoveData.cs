using FrameWork;

namespace ChessFrameWork
{
    /// <summary>
    /// A move of a live game: the ply it is played at, the move and the mover's clock after it
    /// (CBTime units, hundredths of a second).
    /// </summary>
    public class CBMoveData
    {
        private MoveRecord m_rec = new MoveRecord();

        public CBMoveData()
        {
        }

        public CBMoveData(int _moveNo, CBMove _mv, int _time)
        {
            MoveNo = _moveNo;
            m_rec = new MoveRecord(_mv);
            Time = _time;
        }

        /// <summary>
        /// Plies played before the move.
        /// </summary>
        public int MoveNo { get; private set; }

        public int Time { get; private set; }

        public CBMove GetMove()
        {
            return new CBMove(m_rec.frSq, m_rec.toSq, m_rec.nProm, m_rec.nType);
        }

        /// <summary>
        /// Gives the move the clock time as its time annotation.
        /// </summary>
        public void FillAnnotation(CBMove _mv)
        {
            _mv.GetOrCreatePAnnotation().Set(new TimeAnno { Time = Time });
        }

        public bool ReadFromDataBuffer(DataBuffer _buf)
        {
            MoveNo = _buf.ReadInt();
            m_rec = new MoveRecord(_buf.ReadByte(), _buf.ReadByte(), _buf.ReadByte(), _buf.ReadByte());
            Time = _buf.ReadInt();
            return true;
        }

        public void WriteToDataBuffer(DataBuffer _buf)
        {
            _buf.WriteInt(MoveNo);
            _buf.WriteByte(m_rec.frSq);
            _buf.WriteByte(m_rec.toSq);
            _buf.WriteByte(m_rec.nType);
            _buf.WriteByte(m_rec.nProm);
            _buf.WriteInt(Time);
        }
    }
}
