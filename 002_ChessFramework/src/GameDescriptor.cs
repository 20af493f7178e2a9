using System.Collections.Generic;
using System.Linq;

namespace ChessFrameWork
{
    /// <summary>
    /// A game with a cursor: MoveNo plies of the current line have been played from the game's
    /// start position, giving CurrentPosition. The current line is the main line, or the
    /// variations the cursor has entered, each branching off the line before it.
    /// </summary>
    public class GameDescriptor
    {
        /// <summary>
        /// One line of the cursor's path: Pos moves of Line are played. A variation replaces the
        /// move at ParentPos of the line before it and is the VarNo-th variation of that move.
        /// </summary>
        private class Frame
        {
            public CBLine Line;
            public int Pos;
            public int ParentPos;
            public int VarNo;

            public Frame Copy()
            {
                return (Frame)MemberwiseClone();
            }
        }

        private CBGame m_game;
        private ChessPosition m_pos;
        private List<Frame> m_lstFrames = new List<Frame>();
        private int m_cntAnnoEdit;

        /// <summary>
        /// Raised when an annotation edit (BeginEditAnno ... EndEditAnno) ends.
        /// </summary>
        public event AnnoChangedHandler AnnoChanged;

        public GameDescriptor() : this(new CBGame())
        {
        }

        public GameDescriptor(CBGame _gm)
        {
            m_game = _gm;
            SetInit();
        }

        /// <summary>
        /// The same game, with a cursor of its own at the same place.
        /// </summary>
        public GameDescriptor(GameDescriptor _gd)
        {
            m_game = _gd.m_game;
            m_lstFrames = _gd.m_lstFrames.Select(_f => _f.Copy()).ToList();
            m_pos = new ChessPosition(_gd.m_pos);
        }

        /// <summary>
        /// A game without moves starting at _pos, its first move numbered _moveOffset.
        /// </summary>
        public GameDescriptor(ChessPosition _pos, int _moveOffset) : this(new CBGame())
        {
            m_game.Moves.SetStartPosition(_pos);
            StartPosition.MovesOffset = _moveOffset;
            SetInit();
        }

        public CBGame Game => m_game;

        public CBGame GetGame()
        {
            return m_game;
        }

        /// <summary>
        /// Shows _gm, the cursor at its start.
        /// </summary>
        public void SetGame(CBGame _gm)
        {
            m_game = _gm;
            SetInit();
        }

        public StartPosition StartPosition => m_game.Moves.GetStartPosition();

        public ChessPosition CurrentPosition => m_pos;

        public ChessPosition GetPosition()
        {
            return m_pos;
        }

        public int MoveNo => m_lstFrames.Sum(_f => _f.Pos);

        public int GetMoveNo()
        {
            return MoveNo;
        }

        public bool GetBTM()
        {
            return m_pos.IsBTM;
        }

        public Side GetSideToMove()
        {
            return m_pos.SideToMove;
        }

        private Frame Last => m_lstFrames[m_lstFrames.Count - 1];

        /// <summary>
        /// The number of moves of the current line, from the start to its end.
        /// </summary>
        public int Count()
        {
            return MoveNo - Last.Pos + Last.Line.Count;
        }

        /// <summary>
        /// The move played at ply _inx of the current line.
        /// </summary>
        public CBMove GetMove(int _inx)
        {
            foreach (var f in m_lstFrames)
            {
                if (f == Last)
                    return f.Line[_inx];
                if (_inx < f.Pos)
                    return f.Line[_inx];
                _inx -= f.Pos;
            }

            return null;
        }

        /// <summary>
        /// The move that led to the current position; null at the start.
        /// </summary>
        public CBMove GetPreviousMove()
        {
            var moveNo = MoveNo;
            return moveNo == 0 ? null : GetMove(moveNo - 1);
        }

        /// <summary>
        /// Puts the cursor on the game's start position, in the main line.
        /// </summary>
        public void SetInit()
        {
            m_lstFrames = new List<Frame> { new Frame { Line = m_game.Moves.MainLine } };
            m_pos = new ChessPosition(StartPosition.Position);
        }

        /// <summary>
        /// Recomputes the position from the start along the cursor's path.
        /// </summary>
        private void Replay()
        {
            m_pos = new ChessPosition(StartPosition.Position);
            foreach (var f in m_lstFrames)
            {
                for (var i = 0; i < f.Pos; i++)
                    m_pos.Execute(f.Line[i]);
            }
        }

        /// <summary>
        /// Goes to ply _moveNo of the current line, leaving variations that start after it.
        /// </summary>
        public void GotoMove(int _moveNo)
        {
            if (_moveNo < 0)
                _moveNo = 0;
            while (m_lstFrames.Count > 1 && MoveNo - Last.Pos >= _moveNo)
                m_lstFrames.RemoveAt(m_lstFrames.Count - 1);
            Last.Pos = System.Math.Min(Last.Line.Count, _moveNo - (MoveNo - Last.Pos));
            Replay();
        }

        /// <summary>
        /// The variations the cursor is in, as (branch ply, variation number) pairs; the same
        /// path can be followed in a copy of the game (GotoMove(object, int)).
        /// </summary>
        public object GetLineStack()
        {
            return m_lstFrames.Skip(1).Select(_f => new[] { _f.ParentPos, _f.VarNo }).ToList();
        }

        public void GotoMove(object _lineStack, int _moveNo)
        {
            SetInit();
            foreach (var arr in (List<int[]>)_lineStack)
            {
                Last.Pos = arr[0];
                m_lstFrames.Add(new Frame { Line = Last.Line[arr[0]].Variations[arr[1]], ParentPos = arr[0], VarNo = arr[1] });
            }

            Last.Pos = Last.Line.Count;
            GotoMove(_moveNo);
        }

        /// <summary>
        /// Numbers the moves of the whole game in PGN order: a move, then its variations, then
        /// the next move; the start position is 0. Calls _visit with each number and the cursor
        /// path after that move until it returns true. _lstBase is the path to where _line
        /// branches off, _varNo its number there.
        /// </summary>
        private static bool VisitMoves(CBLine _line, List<Frame> _lstBase, int _varNo, ref int _cnt, System.Func<int, List<Frame>, bool> _visit)
        {
            var parentPos = _lstBase.Count > 0 ? _lstBase[_lstBase.Count - 1].Pos : 0;
            for (var j = 0; j < _line.Count; j++)
            {
                if (_visit(++_cnt, PathTo(_lstBase, _line, j + 1, parentPos, _varNo)))
                    return true;

                var mv = _line[j];
                for (var k = 0; mv.HasVariations && k < mv.Variations.Count; k++)
                {
                    if (VisitMoves(mv.Variations[k], PathTo(_lstBase, _line, j, parentPos, _varNo), k, ref _cnt, _visit))
                        return true;
                }
            }

            return false;
        }

        private static List<Frame> PathTo(List<Frame> _lstBase, CBLine _line, int _pos, int _parentPos, int _varNo)
        {
            var lst = _lstBase.Select(_f => _f.Copy()).ToList();
            lst.Add(new Frame { Line = _line, Pos = _pos, ParentPos = _parentPos, VarNo = _varNo });
            return lst;
        }

        /// <summary>
        /// The number of the current move in PGN order (see GotoMoveIndex); 0 at the start.
        /// </summary>
        public int GetMoveIndex()
        {
            if (MoveNo == 0)
                return 0;

            var cur = m_lstFrames;
            var cnt = 0;
            var found = 0;
            VisitMoves(m_game.Moves.MainLine, new List<Frame>(), 0, ref cnt, (_inx, _lstPath) =>
            {
                if (!SamePath(_lstPath, cur))
                    return false;
                found = _inx;
                return true;
            });
            return found;
        }

        private static bool SamePath(List<Frame> _lst1, List<Frame> _lst2)
        {
            if (_lst1.Count != _lst2.Count)
                return false;
            for (var i = 0; i < _lst1.Count; i++)
            {
                if (_lst1[i].Line != _lst2[i].Line || _lst1[i].Pos != _lst2[i].Pos)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Goes to the move numbered _inx in PGN order: 0 is the start, 1 the first move, and the
        /// moves of a variation follow the move they replace. A number past the game's moves
        /// leaves the cursor at the start.
        /// </summary>
        public void GotoMoveIndex(int _inx, bool _bUpdate)
        {
            SetInit();
            if (_inx <= 0)
                return;

            var cnt = 0;
            List<Frame> lstFound = null;
            VisitMoves(m_game.Moves.MainLine, new List<Frame>(), 0, ref cnt, (_n, _lstPath) =>
            {
                if (_n != _inx)
                    return false;
                lstFound = _lstPath;
                return true;
            });
            if (lstFound == null)
                return;

            m_lstFrames = lstFound;
            Replay();
        }

        /// <summary>
        /// Plays the move at the cursor as MakeMove(_mv, MET_OVERWRITE_MAIN, 0) does: moves after
        /// the cursor are replaced.
        /// </summary>
        public CBMove MakeMove(CBMove _mv)
        {
            return MakeMove(_mv, MoveEnterType.MET_OVERWRITE_MAIN, 0);
        }

        /// <summary>
        /// Plays the move at the cursor, computing its context, and returns the move as the game
        /// holds it (null for MET_CANCEL). MET_OVERWRITE_MAIN / MET_OVERWRITE_LINE replace the
        /// rest of the current line; MET_QUERY and MET_NEWLINE follow the next move or one of its
        /// variations when they are this move, else append it at the line's end or open a new
        /// variation; MET_INSERT inserts it before the rest of the line; MET_NEWMAINLINE and
        /// MET_INSERT_MAIN enter it like MET_NEWLINE and promote its line to the main line.
        /// </summary>
        public CBMove MakeMove(CBMove _mv, MoveEnterType _type, int _line)
        {
            if (_type == MoveEnterType.MET_CANCEL)
                return null;

            _mv.CalcMoveContext(m_pos);
            var f = Last;
            var next = f.Pos < f.Line.Count ? f.Line[f.Pos] : null;
            switch (_type)
            {
                case MoveEnterType.MET_INSERT:
                    f.Line.Moves.Insert(f.Pos, _mv);
                    return Advance(_mv);

                case MoveEnterType.MET_QUERY:
                case MoveEnterType.MET_NEWLINE:
                case MoveEnterType.MET_NEWMAINLINE:
                case MoveEnterType.MET_INSERT_MAIN:
                    CBMove mvDone;
                    if (next == null)
                    {
                        f.Line.Append(_mv);
                        mvDone = Advance(_mv);
                    }
                    else if (next.SameMove(_mv))
                    {
                        mvDone = Advance(next);
                    }
                    else
                    {
                        var varNo = next.HasVariations ? next.Variations.FindIndex(_l => _l.Count > 0 && _l[0].SameMove(_mv)) : -1;
                        if (varNo < 0)
                        {
                            var line = new CBLine();
                            line.Append(_mv);
                            next.Variations.Add(line);
                            varNo = next.Variations.Count - 1;
                        }

                        m_lstFrames.Add(new Frame { Line = next.Variations[varNo], ParentPos = f.Pos, VarNo = varNo });
                        mvDone = Advance(Last.Line[0]);
                    }

                    if (_type == MoveEnterType.MET_NEWMAINLINE || _type == MoveEnterType.MET_INSERT_MAIN)
                    {
                        while (m_lstFrames.Count > 1)
                            PromoteLine();
                    }

                    return mvDone;

                default:
                    f.Line.Moves.RemoveRange(f.Pos, f.Line.Count - f.Pos);
                    f.Line.Append(_mv);
                    return Advance(_mv);
            }
        }

        private CBMove Advance(CBMove _mv)
        {
            m_pos.Execute(_mv);
            Last.Pos++;
            return _mv;
        }

        /// <summary>
        /// An empty game from the initial position.
        /// </summary>
        public void Reset()
        {
            m_game.Header = new CHeader();
            m_game.Moves = new CBMoves();
            SetInit();
        }

        /// <summary>
        /// Starts the game from the initial position.
        /// </summary>
        public void NormalInit()
        {
            StartPosition.NormalInit = true;
            SetInit();
        }

        /// <summary>
        /// Removes the variation the cursor is in; the cursor goes to where it branched off. In
        /// the main line nothing is removed.
        /// </summary>
        public void DeleteLine()
        {
            if (m_lstFrames.Count < 2)
                return;

            var f = Last;
            m_lstFrames.RemoveAt(m_lstFrames.Count - 1);
            Last.Line[f.ParentPos].Variations.RemoveAt(f.VarNo);
            Replay();
        }

        /// <summary>
        /// Swaps the variation the cursor is in with the line it branches off: its moves continue
        /// that line, whose former moves become the variation.
        /// </summary>
        public void PromoteLine()
        {
            if (m_lstFrames.Count < 2)
                return;

            var f = Last;
            m_lstFrames.RemoveAt(m_lstFrames.Count - 1);
            var par = Last;
            var j = f.ParentPos;
            var mvOld = par.Line[j];
            var lstAlts = new List<CBLine>(mvOld.Variations);
            var lineTail = new CBLine();
            lineTail.Moves.AddRange(par.Line.Moves.GetRange(j, par.Line.Count - j));
            lstAlts[f.VarNo] = lineTail;

            var mvNew = f.Line[0];
            if (mvNew.HasVariations)
                lstAlts.AddRange(mvNew.Variations);
            mvOld.Variations.Clear();
            mvNew.Variations.Clear();
            mvNew.Variations.AddRange(lstAlts);

            par.Line.Moves.RemoveRange(j, par.Line.Count - j);
            par.Line.Moves.AddRange(f.Line.Moves);
            par.Pos = j + f.Pos;
        }

        /// <summary>
        /// Makes the current position the game's start; the rest of the current line becomes the
        /// main line.
        /// </summary>
        public void DeletePreviousMoves()
        {
            var f = Last;
            var line = new CBLine();
            line.Moves.AddRange(f.Line.Moves.GetRange(f.Pos, f.Line.Count - f.Pos));
            m_game.Moves.SetStart(new StartPosition(m_pos, m_pos.MoveNo), line);
            SetInit();
        }

        /// <summary>
        /// Removes the moves after the cursor in the current line; a variation left empty is
        /// removed.
        /// </summary>
        public void DeleteRemainingMoves()
        {
            var f = Last;
            f.Line.Moves.RemoveRange(f.Pos, f.Line.Count - f.Pos);
            if (f.Pos == 0 && m_lstFrames.Count > 1)
                DeleteLine();
        }

        public void BeginEditAnno()
        {
            m_cntAnnoEdit++;
        }

        public void EndEditAnno(AnnoType _hint)
        {
            if (m_cntAnnoEdit > 0 && --m_cntAnnoEdit == 0)
                AnnoChanged?.Invoke(this, _hint);
        }
    }
}
