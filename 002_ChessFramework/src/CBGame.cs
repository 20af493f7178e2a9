using FrameWork;

namespace ChessFrameWork
{
    /// <summary>
    /// A game: its header and its moves from a start position. A new game starts from the
    /// initial position.
    /// </summary>
    public class CBGame : ICloneReadWritable
    {
        public CBGame()
        {
            Header = new CHeader();
            Moves = new CBMoves();
        }

        /// <summary>
        /// A deep copy.
        /// </summary>
        public CBGame(CBGame _gm)
        {
            Header = new CHeader(_gm.Header);
            Moves = new CBMoves(_gm.Moves);
        }

        public CHeader Header { get; set; }

        public CBMoves Moves { get; set; }

        public CBMoves GetMoves()
        {
            return Moves;
        }

        /// <summary>
        /// The header, then the moves as CBMoves.WriteToDataBuffer2 writes them.
        /// </summary>
        public bool ReadFromDataBuffer(DataBuffer _buf)
        {
            Header = new CHeader();
            if (!Header.ReadFromDataBuffer(_buf))
                return false;
            Moves = new CBMoves();
            Moves.ReadFromDataBuffer2(_buf, 0);
            return true;
        }

        public void WriteToDataBuffer(DataBuffer _buf)
        {
            Header.WriteToDataBuffer(_buf);
            Moves.WriteToDataBuffer2(_buf);
        }

        /// <summary>
        /// The same layout as ReadFromDataBuffer.
        /// </summary>
        public bool ReadFromDataBuffer2(DataBuffer _buf)
        {
            return ReadFromDataBuffer(_buf);
        }

        public void WriteToDataBuffer2(DataBuffer _buf)
        {
            WriteToDataBuffer(_buf);
        }

        public bool CReadFromDataBuffer(DataBuffer _bf)
        {
            return ReadFromDataBuffer(_bf);
        }

        public void CWriteToDataBuffer(DataBuffer _bf)
        {
            WriteToDataBuffer(_bf);
        }
    }
}
