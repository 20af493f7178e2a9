/*
 * Manages lecture file names that each encode a chess position and a move, and answers questions
 * about them for a given position. A name is the FEN with '/' turned into 'z', followed by "x" and
 * the from-square, "y" and the to-square, "v" and the recorder state, and "u" and the points. The
 * Extract methods take these parts back out. CollectFiles stores the files whose position matches
 * a board in m_vecMoves, and the move and solution lookups read only that list, so CollectFiles
 * must run first. GetQuestionNr and the question total use the full list instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FrameWork;

namespace ChessFrameWork
{
    public class CMSIManager
    {
        /// <summary>
        /// Holds the full list of names; it is filled by a constructor and nothing afterwards
        /// changes it.
        /// </summary>
        List<String> vecFiles = new List<String>();
        public CMSIManager()
        {
            // Each line of the index file becomes one entry as written. This path does not count
            // questions, so GetTotalQuestions returns 0.
            if (File.Exists("Content/index.txt"))
            {
                String[] strarr = File.ReadAllLines("Content/index.txt");
                for (int n = 0; n < strarr.Length; n++)
                {
                    vecFiles.Add(strarr[n]);
                }
            }

        }
        private int nTotalQuestions;
        public CMSIManager(List<String> vecLectures)
        {
            // Removing ".mp4" makes each stored name end with its points number, which
            // ExtractPointsFromFileName reads to the end of the string.
            vecFiles = new List<string>();
            for (int n = 0; n < vecLectures.Count; n++)
            {
                String strFile = vecLectures[n].Replace(".mp4", "");
                vecFiles.Add(strFile) ;
                if (ExtractStateFromFileName(strFile) == EncoderItem.RecorderState.STATE_QUESTION)
                    nTotalQuestions++;
            }
        }
        public String GetIntelligentFileName(ChessPosition rChessPosition, int nFrom, int nTo, EncoderItem.RecorderState eRecorderState, int nPoints) 
        {
            String strFen = rChessPosition.GetFENString();
            String strFile = ExtractFileNameFromFen(strFen);

            // For example, the FEN "k7/8/8/8/8/8/8/K7 w" with squares 12 and 28, state value 2 and
            // 5 points gives "k7z8z8z8z8z8z8zK7 wx12y28v2u5".
            return strFile + "x" + nFrom + "y" + nTo + "v" + (int)eRecorderState + "u" + nPoints;
        }

        public String ExtractFileNameFromFen(String strFen)
        {
            return strFen.Replace('/', 'z');
        }
        public String ExtractFenFromFileName(String strFileName)
        {
            // Every 'z' becomes '/' again, and the FEN is everything before the first 'x'. A name
            // without an 'x' returns an empty string, which GetPositionFromFileName treats as no
            // position.
            String strCMP = strFileName.Replace('z', '/');
            int nidx = strCMP.IndexOf('x');
            if (nidx != -1)
            {
                String strRet = strCMP.Substring(0, nidx);
                return strRet;
            }
            return "";
        }

        public MoveRecord ExtractMoveFromFileName(String strFileName)
        {
            int nidx = strFileName.IndexOf('x');
            int nidxy = strFileName.IndexOf('y');
            int nidxv = strFileName.IndexOf('v');
            int nX = 0;
            int nY = 0;
            // The numbers are parsed only when 'x', 'y' and 'v' all exist in that order; otherwise
            // the move runs from 0 to 0. For example, "…x12y28v2u5" gives squares 12 and 28.
            // Convert.ToInt32 throws on text that is not digits, and the cast to byte keeps only
            // the low eight bits.
            if (nidx != -1 && nidxy != -1 && nidxv != -1 && nidxv > nidxy && nidxy > nidx)
            {
                String strNumber = strFileName.Substring(nidx+1, nidxy-nidx-1);
                String strNumberY = strFileName.Substring(nidxy+1, nidxv-nidxy-1);
                nX = Convert.ToInt32(strNumber);
                nY = Convert.ToInt32(strNumberY);
            }
            return new MoveRecord((byte)nX, (byte)nY, 0, 0);
        }

        public EncoderItem.RecorderState ExtractStateFromFileName(String strFileName)
        {
            EncoderItem.RecorderState eState = EncoderItem.RecorderState.STATE_INVALID;
            int nidx = strFileName.IndexOf('v');
            int nidxU = strFileName.IndexOf('u');
            // A state is read only when 'u' follows 'v' and the name holds both 'k' and 'K', as a
            // FEN with both kings does. Text between the markers that fails to parse leaves 0,
            // which is then cast to a state.
            if (nidx != -1 && nidxU != -1 && nidxU > nidx && strFileName.IndexOf('k') != -1 && strFileName.IndexOf('K') != -1)
            {
                String strNumber = strFileName.Substring(nidx+1, nidxU-nidx-1);
                int nPart = 0;
                int.TryParse(strNumber, out nPart);
                eState = (EncoderItem.RecorderState)nPart;
            }
            return eState;
        }

        public int ExtractPointsFromFileName(String strFileName)
        {
            int nPoints = 0;
            int nidxu = strFileName.IndexOf('u');
            if (nidxu != -1)
            {
                // Takes everything after the first 'u' to the end of the name, so "u5" gives 5.
                // Any trailing text makes TryParse fail, and the result is then 0.
                int.TryParse(strFileName.Substring(nidxu + 1), out nPoints);
            }
            return nPoints;
        }

        public ChessPosition GetPositionFromFileName(String strFileName, out MoveRecord aMoveRecord, out EncoderItem.RecorderState eState, out int nPoints)
        {
            eState = EncoderItem.RecorderState.STATE_INVALID;
            aMoveRecord = new MoveRecord();
            nPoints = 0;

            String strCMP = ExtractFenFromFileName(strFileName);

            // Strips a numeric prefix before the FEN, and both cases need more than eight
            // characters. When the first five characters are digits, eight characters are removed,
            // as in "00000001k7/8…" becoming "k7/8…". When three digits are followed by '-', four
            // characters are removed, as in "001-k7…" becoming "k7…".
            if ( strCMP.Length > 8 && Char.IsDigit(strCMP[0]) &&
                Char.IsDigit(strCMP[1]) && Char.IsDigit(strCMP[2]) &&
                Char.IsDigit(strCMP[3]) && Char.IsDigit(strCMP[4]) ) // remove 00000
                strCMP = strCMP.Substring(8);
            else
            if (strCMP.Length > 8 && strCMP[3] == '-' && Char.IsDigit(strCMP[0]) &&
               Char.IsDigit(strCMP[1]) && Char.IsDigit(strCMP[2])) // remove 000-
                strCMP = strCMP.Substring(4);

            // An empty FEN part returns null, and the out values keep their defaults: an invalid
            // state, an empty move and 0 points. The move is parsed from the unchanged file name,
            // because its markers come after the FEN.
            if (strCMP.Length > 0)
            {
                aMoveRecord = ExtractMoveFromFileName(strFileName);
                ChessPosition rPosition = new ChessPosition();
                rPosition.InitFromFen(strCMP);
                eState = ExtractStateFromFileName(strFileName);
                nPoints = ExtractPointsFromFileName(strFileName);
                return rPosition;
            }

            return null;
        }
        public bool BelongsToPosition(ChessPosition pEndPos, String deMainFile)
        {
            MoveRecord rMove = new MoveRecord();
            int nPoints = 0;
            EncoderItem.RecorderState  eRecorderState = EncoderItem.RecorderState.STATE_INVALID;

            ChessPosition pPosition = GetPositionFromFileName(deMainFile, out rMove, out eRecorderState, out nPoints);

            if (pPosition != null)
            {
                // Compares only what GetBoard returns for the two positions; a name that yields no
                // position never matches.
                if (pPosition.GetBoard().Equals(pEndPos.GetBoard()))
                    return true; 
            }

            return false;
        }

        public List<String> CollectFiles(ChessPosition pEndPos)
        {
            // A new list replaces the old one on each call, and that same instance is returned, so
            // the caller and the later lookups share it.
            m_vecMoves = new List<string>();
            for (int n = 0; n < vecFiles.Count; n++)
            {
                if (BelongsToPosition(pEndPos, vecFiles[n]))
                    m_vecMoves.Add(vecFiles[n]);
            }

            return m_vecMoves;
        }
        private int GetPoints(int n)
        {
            int nPoints = 0;
            // An index at or past the end gives 0 points, and so does a name without a position.
            if (n < m_vecMoves.Count)
            {
                MoveRecord move = new MoveRecord();
                int nTmpPoints = 0;
                EncoderItem.RecorderState eRecorderState = EncoderItem.RecorderState.STATE_INVALID;
                ChessPosition pPosition = GetPositionFromFileName(m_vecMoves[n], out move, out eRecorderState, out nTmpPoints);
                if (pPosition != null)
                {
                    nPoints = nTmpPoints;
                }
            }
            return nPoints;
        }

        public MoveRecord GetMove(int n)
        {
            int nFrom = 0;
            int nTo = 0;
            if (n < m_vecMoves.Count)
            {
                MoveRecord move = new MoveRecord();
                int nTmpPoints = 0;
                EncoderItem.RecorderState eRecorderState = EncoderItem.RecorderState.STATE_INVALID;
                ChessPosition pPosition = GetPositionFromFileName(m_vecMoves[n], out move, out eRecorderState, out nTmpPoints);
                if (pPosition != null)
                {
                    nFrom = move.frSq;
                    nTo = move.toSq;
                }
            }

            // Returns a move from square 0 to square 0 when n is past the end or the name yields
            // no position.
            return new MoveRecord((byte)nFrom, (byte)nTo, 0, 0);
        }

        private List<String> m_vecMoves = new List<string>();
        public bool IsSolution(MoveRecord aMoveCompare, String deFileName)
        {
            bool bRet = false;
            // Scans every collected file and returns true if any of them is in the question state
            // with the same from-square and to-square. No other field of the move is compared.
            for (int n = 0; n < m_vecMoves.Count; n++)
            {
                MoveRecord move = new MoveRecord();
                int nTmpPoints = 0;
                EncoderItem.RecorderState eRecorderState = EncoderItem.RecorderState.STATE_INVALID;
                ChessPosition pPosition = GetPositionFromFileName(m_vecMoves[n], out move, out eRecorderState, out nTmpPoints);
                if (pPosition != null &&
                    eRecorderState == EncoderItem.RecorderState.STATE_QUESTION &&
                    move.frSq == aMoveCompare.frSq && 
                    move.toSq == aMoveCompare.toSq)
                {
                    deFileName = GetFileName(n);
                    bRet = true;
                }
            }

            return bRet;
        }
        private bool IsAlternative(MoveRecord aMoveCompare, String deFileName)
        {
            bool bRet = false;
            for (int n = 0; n < m_vecMoves.Count; n++)
            {
                MoveRecord move = new MoveRecord();
                int nTmpPoints = 0;
                EncoderItem.RecorderState eRecorderState = EncoderItem.RecorderState.STATE_INVALID;
                ChessPosition pPosition = GetPositionFromFileName(m_vecMoves[n], out move, out eRecorderState, out nTmpPoints);
                if (pPosition != null &&
                    eRecorderState == EncoderItem.RecorderState.STATE_ALTERNATIVE &&
                    move.frSq == aMoveCompare.frSq &&
                    move.toSq == aMoveCompare.toSq)
                {
                    deFileName = GetFileName(n);
                    bRet = true;
                }
            }

            return bRet;
        }

        private bool GetWrong(String deFileName)
        {
           
            bool bRet = false;
            for (int n = 0; n < m_vecMoves.Count; n++)
            {
                MoveRecord move = new MoveRecord();
                int nTmpPoints = 0;
                EncoderItem.RecorderState eRecorderState = EncoderItem.RecorderState.STATE_INVALID;
                ChessPosition pPosition = GetPositionFromFileName(m_vecMoves[n], out move, out eRecorderState, out nTmpPoints);
                // Matches any collected file in the wrong state, whatever move it encodes.
                if (pPosition != null && eRecorderState == EncoderItem.RecorderState.STATE_WRONG)
                {
                    deFileName = GetFileName(n);
                    bRet = true;
                }
            }

            return bRet;
        }

        private MoveRecord GetSolutionMove()
        {
            int nFrom = 0;
            int nTo = 0;
            // The loop does not stop at a match, so the last question-state file in the list
            // decides the move. With no such file the result is a move from 0 to 0.
            for (int n = 0; n < m_vecMoves.Count; n++)
            {
                MoveRecord move = new MoveRecord();
                int nTmpPoints = 0;
                EncoderItem.RecorderState eRecorderState = EncoderItem.RecorderState.STATE_INVALID;
                ChessPosition pPosition = GetPositionFromFileName(m_vecMoves[n], out move, out eRecorderState, out nTmpPoints);
                if (pPosition != null && eRecorderState == EncoderItem.RecorderState.STATE_QUESTION )
                {
                    nFrom = move.frSq;
                    nTo = move.toSq;
                }
            }

            return new MoveRecord((byte)nFrom, (byte)nTo, 0, 0);
        }

        private String GetFileName(int n)
        {
            String strFile = "";
            if (n < m_vecMoves.Count)
            {
                strFile = m_vecMoves[n];
            }
            return strFile;
        }
        private String GetBase(String strIn)
        {
            return strIn;
        }
        public String GetNextFile(String strFile)
        {
            String strRet = "";
            // The last three characters are the sequence number, padded back to three digits after
            // the increment: "lesson007" gives "lesson008" and "lesson099" gives "lesson100". When
            // the first of the three is not '0', as in "lesson123", the result is empty. A name
            // shorter than three characters makes Substring throw.
            String strNumber = strFile.Substring(strFile.Length - 3);
            String strBase = strFile.Substring(0, strFile.Length - 3);
            if (strNumber[0] == '0')
            {
                int nn = Convert.ToInt32(strNumber);
                nn++;
                String strNN = "" + nn;
                for (; strNN.Length < 3; strNN = "0" + strNN) ;
                strRet = strBase + strNN;
            }
            return strRet;
        }

        public int GetQuestionNr(String strFileCmp)
        {
            int nRet = 0;
            // Returns the zero-based rank of the matching name among the question-state files. For
            // question files Q1, Q2 and Q3 and a match on Q2, the result is 1. A name that is not
            // found, or is not itself a question, returns the count of all question files.
            for (int n = 0; n < vecFiles.Count; n++)
            {
                String strFile = vecFiles[n];
                if (ExtractStateFromFileName(strFile) == EncoderItem.RecorderState.STATE_QUESTION)
                {
                    if (strFile == strFileCmp)
                        break;
                    nRet++;
                }
            }
            return nRet;
        }

        public int GetTotalQuestions()
        {
            return nTotalQuestions;
        }
    }
}
