using FrameWork;

namespace ChessFrameWork
{
    /// <summary>
    /// The moves of a game: the position they start from, the annotation before the first move
    /// and the main line with its variations.
    /// </summary>
    public class CBMoves
    {
        private StartPosition m_posStart = new StartPosition();

        public CBMoves()
        {
        }

        public CBMoves(CBMoves _moves)
        {
            m_posStart = new StartPosition(_moves.m_posStart);
            MainLine = new CBLine(_moves.MainLine);
            Annotation = _moves.Annotation == null ? null : new CBAnnotation(_moves.Annotation);
        }

        public CBLine MainLine { get; private set; } = new CBLine();

        /// <summary>
        /// The annotation before the first move; null when there is none.
        /// </summary>
        public CBAnnotation Annotation { get; set; }

        /// <summary>
        /// Starts the game from _pos, numbering from its full-move number; the moves are dropped.
        /// </summary>
        public void SetStartPosition(ChessPosition _pos)
        {
            m_posStart = new StartPosition(_pos, _pos.MoveNo);
            MainLine = new CBLine();
        }

        public StartPosition GetStartPosition()
        {
            return m_posStart;
        }

        /// <summary>
        /// Keeps the moves but starts them from _posStart.
        /// </summary>
        internal void SetStart(StartPosition _posStart, CBLine _line)
        {
            m_posStart = _posStart;
            MainLine = _line;
        }

        public CBAnnotation GetOrCreatePAnnotation()
        {
            return Annotation ??= new CBAnnotation();
        }

        /// <summary>
        /// Gives the game start a copy of _anno as its annotation.
        /// </summary>
        public CBAnnotation GetOrCreatePAnnotation(CBAnnotation _anno)
        {
            Annotation = new CBAnnotation(_anno);
            return Annotation;
        }

        /// <summary>
        /// Start position, start annotation, then the main line; a line is its move count and per
        /// move the four move bytes, the annotation and the variations. _size is not needed to
        /// read it.
        /// </summary>
        public void ReadFromDataBuffer2(DataBuffer _buf, int _size)
        {
            m_posStart = new StartPosition();
            m_posStart.ReadFromDataBuffer(_buf, GameType.GAME_TYPE_CLASSICAL_CHESS);
            Annotation = ReadAnnotation(_buf);
            MainLine = ReadLine(_buf);
        }

        public void WriteToDataBuffer2(DataBuffer _buf)
        {
            m_posStart.WriteToDataBuffer(_buf);
            WriteAnnotation(_buf, Annotation);
            WriteLine(_buf, MainLine);
        }

        private static CBAnnotation ReadAnnotation(DataBuffer _buf)
        {
            var size = _buf.ReadUShort();
            if (size == 0)
                return null;
            var anno = new CBAnnotation();
            anno.ReadFromDataBuffer(size, _buf);
            return anno;
        }

        private static void WriteAnnotation(DataBuffer _buf, CBAnnotation _anno)
        {
            if (_anno == null)
                _buf.WriteUShort(0);
            else
                _anno.WriteToDataBuffer(_buf);
        }

        private static CBLine ReadLine(DataBuffer _buf)
        {
            var line = new CBLine();
            var cnt = _buf.ReadInt();
            for (var i = 0; i < cnt; i++)
            {
                var mv = new CBMove(_buf.ReadByte(), _buf.ReadByte(), _buf.ReadByte(), _buf.ReadByte());
                mv.Annotation = ReadAnnotation(_buf);
                var cntVar = _buf.ReadInt();
                for (var k = 0; k < cntVar; k++)
                    mv.Variations.Add(ReadLine(_buf));
                line.Append(mv);
            }

            return line;
        }

        private static void WriteLine(DataBuffer _buf, CBLine _line)
        {
            _buf.WriteInt(_line.Count);
            foreach (var mv in _line.Moves)
            {
                _buf.WriteByte(mv.From);
                _buf.WriteByte(mv.To);
                _buf.WriteByte((byte)mv.Prom);
                _buf.WriteByte(mv.Type);
                WriteAnnotation(_buf, mv.Annotation);
                _buf.WriteInt(mv.HasVariations ? mv.Variations.Count : 0);
                if (mv.HasVariations)
                {
                    foreach (var var in mv.Variations)
                        WriteLine(_buf, var);
                }
            }
        }
    }
}
