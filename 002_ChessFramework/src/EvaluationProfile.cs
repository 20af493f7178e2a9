/*
 * Decodes an engine evaluation for one point of a game and turns its moves into a readable main
 * line. The evaluation holds the move index where it starts, a line of compact moves, a score, the
 * engine name and an array of values. ReadFromDataBuffer fills these fields in two sized blocks.
 * CreateMainLine then uses them and builds text only when its game descriptor stands at that same
 * move index.
 */
using System;
using System.Collections.Generic;

using FrameWork;

namespace ChessFrameWork
{
    public class EvaluationProfile
    {
        private int m_nMoveIndex;

        private string m_strMainLine = "";
        private int m_nEval;
        private EvaluationArray m_pEvaluationArr = new EvaluationArray();
        private List<ShortMove> m_vecShortMoves = new List<ShortMove>();
        private string strEngine = "";

        public bool ReadFromDataBuffer(DataBuffer rDB)
        {
            rDB.BeginSizedRead();
            m_nMoveIndex = rDB.ReadShort();
            // Moves are appended to the existing list, so reading into the same object twice keeps
            // the earlier moves as well.
            short nMoves = rDB.ReadShort();
            for (int n = 0; n < nMoves; n++)
            {
                ShortMove aShortMove = new ShortMove(rDB.ReadUShort());
                m_vecShortMoves.Add(aShortMove);
            }

            m_nEval = rDB.ReadInt();
            rDB.ReadString(ref strEngine, 128);
            rDB.EndSizedRead();

            rDB.BeginSizedRead();
            if (m_pEvaluationArr != null)
            {
                m_pEvaluationArr.Reset(0);
                int nItems = rDB.ReadInt();
                // At most 600 values are taken; any values past that count are not read here.
                if (nItems > 600)
                    nItems = 600;

                for (int n = 0; n < nItems; n++)
                {
                    m_pEvaluationArr.Set(n, rDB.ReadInt());
                }
            }

            rDB.EndSizedRead();

            return true;
        }

        public EvaluationArray GetEvaluationArray()
        {
            return m_pEvaluationArr;
        }

        public int Count()
        {
            return m_vecShortMoves.Count;
        }

        public void CreateMainLine(GameDescriptor aGameDesIn)
        {
            m_strMainLine = "";
            // GotoMove is called on a new descriptor built from the input rather than on the input
            // itself.
            GameDescriptor aGameDes = new GameDescriptor(aGameDesIn);

            // For any other move number the main line stays empty.
            if (m_nMoveIndex == aGameDes.MoveNo)
            {
                CBNotation aNotation = new CBNotation();
                aGameDes.GotoMove(m_nMoveIndex);
                ChessPosition pPos = new ChessPosition(aGameDes.GetPosition());

                int nFlag = (aGameDes.GetSideToMove() == ChessFrameWork.Side.BLACK) ? 1 : 0;
                int nStartIndex = m_nMoveIndex;
                int nCnt = 0;
                for (int n = 0; n < m_vecShortMoves.Count; n++)
                {
                    string strMoveNumber = "";
                    // With White to move (flag 0), a number with an added dot goes before moves 0,
                    // 2, 4 and so on, and Black's replies get none. With Black to move (flag 1),
                    // the first move gets its number without the added dot, and later numbers with
                    // the dot go before moves 1, 3 and so on.
                    if ((nFlag == (nCnt & 1)) || (nCnt == 0))
                    {
                        strMoveNumber = aNotation.GenMoveNumberWithDots(nCnt + nStartIndex);
                    }

                    CBMove tmpMove = m_vecShortMoves[n].GetMove();
                    tmpMove.CalcMoveContext(pPos);
                    // The move is played on the position before its notation is generated, so
                    // GenNotation sees the position after the move.
                    pPos.Execute(new Square(tmpMove.From), new Square(tmpMove.To), tmpMove.Prom);

                    string moveNotation = "";
                    moveNotation = aNotation.GenNotation(pPos, tmpMove, true);
                    tmpMove.Notation = moveNotation;

                    if (nFlag == (nCnt & 1))
                    {
                        m_strMainLine += strMoveNumber + "." + moveNotation + " ";
                    }
                    else
                    {
                        m_strMainLine += strMoveNumber + moveNotation + " ";
                    }

                    nCnt++;
                }                
            }
        }

        public String GetMainLine()
        {
            return m_strMainLine;
        }

        public String GetEngineName()
        {
            return strEngine;
        }
    }
}
