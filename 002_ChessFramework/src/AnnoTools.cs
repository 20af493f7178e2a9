namespace ChessFrameWork
{
    /// <summary>
    /// Edits the annotations of a whole game.
    /// </summary>
    public class AnnoTools
    {
        private readonly GameDescriptor m_gd;

        public AnnoTools(GameDescriptor _gd)
        {
            m_gd = _gd;
        }

        /// <summary>
        /// Removes, at the game start and at every move, the records whose kind (the type without
        /// its before-the-move bit) has its bit set in _flags (bit 0 = AT_FILEPROLOG ...); kinds
        /// from 32 up go only with all bits set. Annotations left empty are dropped.
        /// </summary>
        public void UnAnnotate(uint _flags)
        {
            var moves = m_gd.Game.Moves;
            moves.Annotation = Strip(moves.Annotation, _flags);
            UnAnnotate(moves.MainLine, _flags);
        }

        private static void UnAnnotate(CBLine _line, uint _flags)
        {
            foreach (var mv in _line.Moves)
            {
                mv.Annotation = Strip(mv.Annotation, _flags);
                if (!mv.HasVariations)
                    continue;
                foreach (var var in mv.Variations)
                    UnAnnotate(var, _flags);
            }
        }

        private static CBAnnotation Strip(CBAnnotation _anno, uint _flags)
        {
            if (_anno == null)
                return null;
            _anno.RemoveAll(_rec =>
            {
                var kind = (int)_rec.Type & (int)AnnoType.AT_ANNO_BITS;
                return kind < 32 ? (_flags & (1u << kind)) != 0 : _flags == uint.MaxValue;
            });
            return _anno.IsEmpty ? null : _anno;
        }
    }
}
