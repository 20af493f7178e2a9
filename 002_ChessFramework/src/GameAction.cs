using System;
using FrameWork;

namespace ChessFrameWork
{
    public class GameAction
    {
        public GameActionType m_eType;
        public int m_nVal;
        public MoveRecord m_pMoveRecord;
        public CBMoveData m_pCBMoveData;
        public GameAndDescriptor m_pGameAndDescriptor;
        public CBAnnotation m_pCBAnnotation;
        public CBMoves m_pMoves;
        public CHeader m_pHeader;

        public GameAction() { }


        public CBAnnotation GetPCBAnnotation() { return m_pCBAnnotation; }
        public GameAction(GameActionType eType, int nVal)
        {
            m_eType = eType; m_nVal = nVal;
        }
        public GameAction(int nMoveIndex)
        {
            m_eType = GameActionType.GA_GOTOMOVEINDEX; m_nVal = nMoveIndex;
        }
        public GameAction(CBMove rMove, int nMoveChoice)
        {
            m_eType = GameActionType.GA_SETMOVE;
            m_nVal = nMoveChoice;
            m_pMoveRecord = new MoveRecord(rMove);
        }
        public GameAction(CBAnnotation pAnno, bool bFirstMove)
        {
            m_eType = GameActionType.GA_SETANNOTATION;
            m_nVal = bFirstMove ? 1 : 0;
            m_pCBAnnotation = new CBAnnotation(pAnno);
        }
       
        public GameAction(CBMoveData rMoveData)
        {
            m_eType = GameActionType.GA_CBMOVEDATA;
            m_pCBMoveData = rMoveData;
        }
        public GameAction(GameAndDescriptor rGAD)
        {
            m_eType = GameActionType.GA_SETGAME; m_nVal = 0;
            m_pGameAndDescriptor = new GameAndDescriptor(rGAD);
        }

        public GameAction(string strAnno, bool bFirstMove, bool bPost)
        {
            // Create a game annotation and add the annotext in CBAnnotation
            m_eType = GameActionType.GA_ADDANNOTEXT;
            m_nVal = bFirstMove ? 1 : 0;
            CBAnnotation cb = new CBAnnotation();
            if (bPost)
                cb.AddPostText(strAnno);
            else
                cb.AddPreText(strAnno);
            m_pCBAnnotation = cb;
        }


        public GameAction(GameAction rhs)
        {
            Init();
            Copy(rhs);
        }

        private void Init()
        {
            m_nVal = 0;
        }
        private bool IsValidMove(CBMove rMove, ChessPosition rPos)
        { return rMove.IsValid(rPos.GetBoard()) || rMove.IsNullMove; }

        private void Delete()
        {

        }

        private void SetCBMoveData(CBMoveData _mvd) { m_pCBMoveData = _mvd; m_eType = GameActionType.GA_CBMOVEDATA; }
        private CBMoveData GetPCBMoveData()
        { return m_eType == GameActionType.GA_CBMOVEDATA ? m_pCBMoveData : new CBMoveData(); }

        public bool Execute(GameDescriptor rGD)
        {
            // Modify game in rGD:
            bool bOk = true;
            switch (m_eType)
            {
                case GameActionType.GA_NEWGAME:
                    {
                        rGD.Reset();
                        rGD.NormalInit();
                    }
                    break;
                case GameActionType.GA_GOTOMOVEINDEX:
                    {
                        if (rGD.Game != null)
                        {
                            rGD.GotoMoveIndex(m_nVal, true);
                            // Success means the descriptor really landed on the requested index.
                            // An index beyond the game leaves it elsewhere and returns false.
                            bOk = rGD.GetMoveIndex() == m_nVal;
                            if (rGD.GetBTM()) { break; }
                        }

                    }
                    break;
                case GameActionType.GA_SETMOVE:
                    {
                        MoveEnterType eType = (MoveEnterType)m_nVal;
                        // A query entry made before the end of the main line is turned into an
                        // overwrite of the main line, so replaying it never stops to ask how to
                        // enter the move.
                        if (eType == MoveEnterType.MET_QUERY && rGD.MoveNo < rGD.Count())
                            eType = MoveEnterType.MET_OVERWRITE_MAIN;
                        // The recorded move type is not passed on here; zero is used instead, and
                        // only squares and promotion take part.
                        _ = rGD.MakeMove(new CBMove(m_pMoveRecord.frSq, m_pMoveRecord.toSq, m_pMoveRecord.nProm, 0), eType, 0);
                    }
                    break;
                case GameActionType.GA_CBMOVEDATA:
                    {
                        ExecuteCBMoveData(m_pCBMoveData, rGD);
                    }
                    break;

                case GameActionType.GA_SETGAME:
                case GameActionType.GA_SETGAME2:
                    {
                        rGD.SetGame(m_pGameAndDescriptor.Game);
                        // The game is set before the move index is applied, because the index is
                        // resolved against the new game's moves.
                        rGD.GotoMoveIndex(m_pGameAndDescriptor.nMoveIndex, true);
                        // The header is assigned again after SetGame, so the header carried in the
                        // action is the one that ends up in the result.
                        rGD.GetGame().Header = m_pGameAndDescriptor.Game.Header;
                    }
                    break;
                case GameActionType.GA_SETANNOTATION:
                    {
                        // A nonzero value, or standing before the first move, puts the annotation
                        // on the game's start. Otherwise it goes on the move just played.
                        if (m_nVal != 0 || rGD.MoveNo == 0)
                            rGD.GetGame().GetMoves().GetOrCreatePAnnotation(m_pCBAnnotation);
                        else
                            rGD.GetPreviousMove().GetOrCreatePAnnotation(m_pCBAnnotation);
                        // The begin/end edit pair follows every annotation change.
                        rGD.BeginEditAnno();
                        rGD.EndEditAnno(AnnoType.AT_UNKNOWN);
                    }
                    break;
                case GameActionType.GA_DELETELINE:
                    {
                        rGD.DeleteLine();
                    }
                    break;
                case GameActionType.GA_PROMOTELINE:
                    {
                        rGD.PromoteLine();
                    }
                    break;
                case GameActionType.GA_DELETEPREVIOUS:
                    {
                        rGD.DeletePreviousMoves();
                    }
                    break;
                case GameActionType.GA_DELETEREMAINING:
                    {
                        rGD.DeleteRemainingMoves();
                    }
                    break;
                case GameActionType.GA_UNANNOTATE:
                    {
                        AnnoTools aT = new AnnoTools(rGD);
                        aT.UnAnnotate((uint)m_nVal);
                    }
                    break;
                case GameActionType.GA_ADDANNOTEXT:
                    {
                        CBAnnotation rAnno = m_nVal > 0 || rGD.MoveNo == 0 ? rGD.GetGame().GetMoves().GetOrCreatePAnnotation() :
                                                                   rGD.GetPreviousMove().GetOrCreatePAnnotation();
                        // Only one text is moved across: post text when present, otherwise pre
                        // text, never both.
                        if (m_pCBAnnotation.HasPostText())
                        {
                            string pPostText = m_pCBAnnotation.GetPostText();
                            rAnno.AddPostText(pPostText);
                        }
                        else if (m_pCBAnnotation.HasPreText())
                        {
                            string pPreText = m_pCBAnnotation.GetPreText();
                            rAnno.AddPreText(pPreText);
                        }
                        rGD.BeginEditAnno();
                        rGD.EndEditAnno(AnnoType.AT_UNKNOWN);
                    }
                    break;
                case GameActionType.GA_SETGAMEMOVES:
                    if (m_pMoves != null)
                    {
                        rGD.GetGame().Moves = m_pMoves;
                        // SetInit runs after the moves are replaced so that the move index is
                        // applied from the new start.
                        rGD.SetInit();
                        rGD.GotoMoveIndex(m_nVal, true);
                    }
                    break;
                case GameActionType.GA_SETGAMEHEADER:
                    if (m_pHeader != null)
                    {
                        rGD.GetGame().Header = m_pHeader;
                    }
                    break;
                default: break;
            }
            return bOk;
        }

        /// <summary>
        /// The control move is the expected last move before the current position. Some types check
        /// it before they run and some after, and a failed pre-check skips execution entirely. At
        /// move number 0 the check always passes.
        /// </summary>
        public bool Execute(GameDescriptor rGD, MoveRecord rControlMove)
        {
            bool bOk = true;
            bool bMustCheckMoveNo = CheckControlMoveBeforeExec();
            if (bMustCheckMoveNo) { bOk = IsControlMoveOk(rGD, rControlMove); }
            if (bOk)
            {
                // The result of Execute is replaced by the post-check result whenever a post-check
                // applies.
                bOk = Execute(rGD);
                bMustCheckMoveNo = CheckControlMoveAfterExec();
                if (bMustCheckMoveNo) { bOk = IsControlMoveOk(rGD, rControlMove); }
            }

            return bOk;
        }

        private bool CanExecute(GameDescriptor rGD, MoveRecord rControlMove)
        {
            // A move-data action also needs its recorded move number to equal the descriptor's
            // current one.
            return IsMoveNoOk(rGD) && (!CheckControlMoveBeforeExec() || IsControlMoveOk(rGD, rControlMove));
        }

        public bool MustExecute(GameDescriptor rGD)
        {
            // Only a jump to the index already current is skipped. Every other action always has
            // to run.
            return (m_eType != GameActionType.GA_GOTOMOVEINDEX ||
                   m_nVal != rGD.GetMoveIndex());
        }

        public bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            Delete();
            bool bOk = true;
            // The wire layout always starts with two ints, type then value, and the type decides
            // what payload follows; WriteToDataBuffer emits the same order, so both sides must
            // change together.
            m_eType = (GameActionType)rBuf.ReadInt();
            m_nVal = rBuf.ReadInt();
            switch (m_eType)
            {
                case GameActionType.GA_SETMOVE:
                    {
                        m_pMoveRecord = new MoveRecord();
                        // A set-move payload is exactly four bytes: from square, to square, move
                        // type, promotion piece. For example, frSq 12, toSq 28, type 0, prom 0 is
                        // written as the bytes 12, 28, 0, 0.
                        byte[] nBuf = new byte[4];
                        rBuf.ReadData(nBuf, 4);
                        m_pMoveRecord.frSq = nBuf[0];
                        m_pMoveRecord.toSq = nBuf[1];
                        m_pMoveRecord.nType = nBuf[2];
                        m_pMoveRecord.nProm = nBuf[3];
                    }
                    break;
                case GameActionType.GA_CBMOVEDATA:
                    {
                        m_pCBMoveData = new CBMoveData();
                        m_pCBMoveData.ReadFromDataBuffer(rBuf);
                    }
                    break;
                case GameActionType.GA_SETGAME:
                    {
                        m_pGameAndDescriptor = new GameAndDescriptor();
                        m_pGameAndDescriptor.ReadFromDataBuffer(rBuf);
                    }
                    break;
                case GameActionType.GA_SETANNOTATION:
                case GameActionType.GA_ADDANNOTEXT:
                    {
                        m_pCBAnnotation = new CBAnnotation();
                        // Annotations are framed by a ushort length ahead of their data, so one
                        // annotation payload can carry at most 65535 bytes.
                        ushort nDataSize = rBuf.ReadUShort();
                        m_pCBAnnotation.ReadFromDataBuffer(nDataSize, rBuf);
                    }
                    break;
                case GameActionType.GA_SETGAME2:
                    {
                        m_pGameAndDescriptor = new GameAndDescriptor();
                        bOk = m_pGameAndDescriptor.ReadFromDataBuffer2(rBuf);
                    }
                    break;
                case GameActionType.GA_SETGAMEMOVES:
                    // The size read here is checked only for being non-negative. WriteToDataBuffer
                    // always writes 0 in this slot.
                    int nSize = rBuf.ReadInt();
                    // The moves and header targets are created on read. A negative size is a
                    // failure; the payload then stays unread, and the buffer position no longer
                    // lines up with the next record.
                    m_pMoves = new CBMoves();
                    if (nSize >= 0)
                        m_pMoves.ReadFromDataBuffer2(rBuf, nSize);
                    else
                        bOk = false;
                    break;
                case GameActionType.GA_SETGAMEHEADER:
                    m_pHeader = new CHeader();
                    m_pHeader.ReadFromDataBuffer(rBuf);
                    break;
                default: break;
            }
            return bOk;
        }

        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteInt((int)m_eType);
            rBuf.WriteInt(m_nVal);
            switch (m_eType)
            {
                case GameActionType.GA_SETMOVE:
                    {
                        byte[] nBuf = new byte[4];
                        nBuf[0] = m_pMoveRecord.frSq;
                        nBuf[1] = m_pMoveRecord.toSq;
                        nBuf[2] = m_pMoveRecord.nType;
                        nBuf[3] = m_pMoveRecord.nProm;
                        rBuf.WriteData(nBuf, 4);
                    }
                    break;
                case GameActionType.GA_CBMOVEDATA:
                    { m_pCBMoveData.WriteToDataBuffer(rBuf); }
                    break;
                case GameActionType.GA_SETGAME:
                    { m_pGameAndDescriptor.WriteToDataBuffer(rBuf); }
                    break;
                case GameActionType.GA_SETANNOTATION:
                case GameActionType.GA_ADDANNOTEXT:
                    {
                        m_pCBAnnotation.WriteToDataBuffer(rBuf);
                    }
                    break;
                case GameActionType.GA_SETGAME2:
                    {
                        m_pGameAndDescriptor.WriteToDataBuffer2(rBuf);
                    }
                    break;
                case GameActionType.GA_SETGAMEMOVES:
                    // This int slot matches the size int that ReadFromDataBuffer takes before the
                    // moves.
                    rBuf.WriteInt(0);
                    m_pMoves.WriteToDataBuffer2(rBuf);
                    break;
                case GameActionType.GA_SETGAMEHEADER:
                    m_pHeader.WriteToDataBuffer(rBuf);
                    break;
                default: break;
            }
        }

        public bool FillExecutedMove(ref CBMove rMove)
        {
            if (m_eType == GameActionType.GA_SETMOVE)
            {
                rMove = new CBMove(m_pMoveRecord.frSq, m_pMoveRecord.toSq,
                    m_pMoveRecord.nProm, m_pMoveRecord.nType);
                return true;
            }
            else if (m_eType == GameActionType.GA_CBMOVEDATA)
            {
                rMove = m_pCBMoveData.GetMove(); return true;
            }
            return false;
        }

        public int GetMoveIndex()
        {
            // This is only valid for actions holding a game and descriptor (set game types). For
            // others the field is null.
            return m_pGameAndDescriptor.nMoveIndex;
        }
        private void Copy(GameAction rhs)
        {
            m_eType = rhs.m_eType; m_nVal = rhs.m_nVal;
            switch (m_eType)
            {
                case GameActionType.GA_SETGAME:
                    { }
                    break;
                case GameActionType.GA_GOTOMOVEINDEX:
                    break;
                // The copy keeps only the type and value; payload fields are not carried over for
                // any type.
                case GameActionType.GA_SETMOVE:
                    { }
                    break;
                case GameActionType.GA_CBMOVEDATA:
                    break;
                default: break;
            }
        }

        public bool ChangesGame()
        {
            return m_eType == GameActionType.GA_SETMOVE ||
        m_eType == GameActionType.GA_CBMOVEDATA ||
        m_eType == GameActionType.GA_SETGAME ||
        m_eType == GameActionType.GA_NEWGAME ||
        m_eType == GameActionType.GA_SETANNOTATION ||
        m_eType == GameActionType.GA_ADDANNOTEXT ||
        m_eType == GameActionType.GA_DELETELINE ||
        m_eType == GameActionType.GA_PROMOTELINE ||
        m_eType == GameActionType.GA_DELETEPREVIOUS ||
        m_eType == GameActionType.GA_DELETEREMAINING ||
        m_eType == GameActionType.GA_UNANNOTATE ||
        m_eType == GameActionType.GA_SETGAMEMOVES ||
        m_eType == GameActionType.GA_SETGAMEHEADER;
        }
        /// <summary>
        /// This list is narrower than ChangesGame: it leaves out whole-game, annotation,
        /// unannotate, moves and header replacement.
        /// </summary>
        private bool ChangesMoves()
        {
            return m_eType == GameActionType.GA_SETMOVE ||
                   m_eType == GameActionType.GA_CBMOVEDATA ||
                   m_eType == GameActionType.GA_NEWGAME ||
                   m_eType == GameActionType.GA_DELETELINE ||
                   m_eType == GameActionType.GA_PROMOTELINE ||
                   m_eType == GameActionType.GA_DELETEPREVIOUS ||
                   m_eType == GameActionType.GA_DELETEREMAINING;
        }

        private bool CheckControlMoveBeforeExec()
        {
            return m_eType == GameActionType.GA_SETMOVE ||
                    m_eType == GameActionType.GA_CBMOVEDATA ||
                    m_eType == GameActionType.GA_SETANNOTATION ||
                    m_eType == GameActionType.GA_ADDANNOTEXT ||
                    m_eType == GameActionType.GA_PROMOTELINE ||
                   m_eType == GameActionType.GA_DELETEREMAINING;
        }

        private bool CheckControlMoveAfterExec()
        {
            return m_eType == GameActionType.GA_GOTOMOVEINDEX ||
                   m_eType == GameActionType.GA_DELETEPREVIOUS ||
                   m_eType == GameActionType.GA_DELETELINE;
        }
        private bool IsControlMoveOk(GameDescriptor rGD, MoveRecord rControlMove)
        { return rGD.MoveNo == 0 || new MoveRecord(rGD.GetPreviousMove()).SquareEqual(rControlMove); }

        private bool IsMoveNoOk(GameDescriptor rGD)
        {
            return m_eType != GameActionType.GA_CBMOVEDATA || m_pCBMoveData.MoveNo == rGD.MoveNo;
        }

        private void ExecuteCBMoveData(CBMoveData rMoveData, GameDescriptor rGD)
        {
            CBMove rCurrMove = rMoveData.GetMove();
            ChessPosition rCurrPosition = rGD.GetPosition();

            // Null moves are accepted even when the board check fails. An invalid move is dropped
            // silently, and the annotation is not touched.
            if (IsValidMove(rCurrMove, rCurrPosition))
            {
                // The move always overwrites the main line. The move it returns receives the
                // annotation data, and the edit is closed as a time annotation.
                CBMove rControlMove = rGD.MakeMove(rCurrMove, MoveEnterType.MET_OVERWRITE_MAIN, 0);
                rMoveData.FillAnnotation(rControlMove);
                rGD.BeginEditAnno();
                rGD.EndEditAnno(AnnoType.AT_TIME);
            }
        }

        private int GetMoveTimeCentiSecs()
        {
            return 0;
        }

        public override string ToString()
        {
            string str = "GameAction: ";
            switch (m_eType)
            {
                case GameActionType.GA_CBMOVEDATA: str += "MoveData"; break;
                case GameActionType.GA_GOTOMOVEINDEX: str += "GotoIndex: " + m_nVal; break;
                case GameActionType.GA_SETMOVE: str += "SetMove"; break;
                case GameActionType.GA_SETGAME: str += "Set Game"; break;
                case GameActionType.GA_SETGAME2: str += "Set Game"; break;
                case GameActionType.GA_SETANNOTATION: str += "Annotation " + m_pCBAnnotation.ToString(); break;
                case GameActionType.GA_UNANNOTATE: str += "UnAnnotate"; break;
                case GameActionType.GA_PROMOTELINE: str += "Promote Line"; break;
                case GameActionType.GA_ADDANNOTEXT: str += "Add Annotext"; break;
                case GameActionType.GA_SETGAMEMOVES: str += "Set Moves"; break;
                case GameActionType.GA_SETGAMEHEADER: str += "Set Header"; break;
                case GameActionType.GA_SETBOARDORIENTATION: str += "Set boardorientation"; break;
                default: break;
            }
            return str;
        }

    }

    public class GameAndDescriptor
    {
        CBGame m_pGame = new CBGame();
        GameDescriptor m_pGameDes = new GameDescriptor();
        public int nMoveIndex;
        public bool m_bNotSaved;

        public GameAndDescriptor() { }
        /// <summary>
        /// Copying goes through the source's descriptor, so the source's own nMoveIndex and
        /// m_bNotSaved are not copied.
        /// </summary>
        public GameAndDescriptor(GameAndDescriptor rGameDes) : this(rGameDes.GameDescriptor) { }
        public GameAndDescriptor(GameDescriptor rGameDes)
        {
            // The game is deep-copied and the new descriptor is pointed at the copy, so edits here
            // do not reach the source game. Position is restored by line stack and move number.
            m_pGame = new CBGame(rGameDes.GetGame());
            m_pGameDes = new GameDescriptor(rGameDes);
            m_pGameDes.SetGame(m_pGame);
            m_pGameDes.GotoMove(rGameDes.GetLineStack(), rGameDes.GetMoveNo());
        }
        public bool ReadFromDataBuffer(DataBuffer aDB)
        {
            // The index is read before the game, but it is applied only once the game has loaded
            // successfully.
            nMoveIndex = aDB.ReadInt();
            m_pGame = new CBGame();
            bool bOk = m_pGame.ReadFromDataBuffer(aDB);
            if (bOk) { m_pGameDes.SetGame(m_pGame); m_pGameDes.GotoMoveIndex(nMoveIndex, true); }
            return bOk;
        }

        public bool ReadFromDataBuffer2(DataBuffer aDB)
        {
            nMoveIndex = aDB.ReadInt();
            m_pGame = new CBGame();
            bool bOk = m_pGame.ReadFromDataBuffer2(aDB);
            if (bOk) { m_pGameDes.SetGame(m_pGame); m_pGameDes.GotoMoveIndex(nMoveIndex, true); }
            return bOk;
        }


        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            // The written index comes from the descriptor's current position, not from the
            // nMoveIndex field.
            rBuf.WriteInt(m_pGameDes.GetMoveIndex());
            m_pGame.WriteToDataBuffer(rBuf);
        }

        public void WriteToDataBuffer2(DataBuffer rBuf)
        {
            rBuf.WriteInt(m_pGameDes.GetMoveIndex());
            m_pGame.WriteToDataBuffer2(rBuf);
        }

        public CBGame Game { get { return m_pGame; } set { m_pGame = value; } }
        public GameDescriptor GameDescriptor { get { return m_pGameDes; } set { m_pGameDes = value; } }
    }
}
