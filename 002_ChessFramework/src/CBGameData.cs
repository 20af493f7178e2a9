/*
 * Wraps a GameAndDescriptor together with a game id, a type bit mask, a reserved int and banner,
 * web site and wrap URL strings, and moves all of it through a DataBuffer. WriteToDataBuffer and
 * ReadFromDataBuffer use the same order: three ints, then the game and descriptor, then a sized
 * block holding the three strings. A sockets message is decoded only for four result message
 * types. Any other message yields an empty GameAndDescriptor with the ints left at zero.
 */
using System;

using FrameWork;

namespace ChessFrameWork
{
    public class CBGameData :  ISocketMessageable
    {
        protected GameAndDescriptor m_pGAD;
        protected int m_idGame;
        protected int m_eType;
        protected int m_nReserved;
        protected bool m_bOwnsGAD;
        protected int m_nGameItemResult;

        /// <summary>
        /// Keeps the caller's GameAndDescriptor by reference and marks it as not owned. The type
        /// stays 0 until SetType is called.
        /// </summary>
        public CBGameData(GameAndDescriptor pGAD, int idGame)
        {
            m_idGame = idGame;
            m_nReserved = 0;
            m_nGameItemResult = 0;
            m_bOwnsGAD = false;
            m_pGAD = pGAD;
        }

        public CBGameData(DataBuffer _bf)
        {
            m_bOwnsGAD = false;
            m_pGAD = null;
            ReadFromDataBuffer(_bf);
        }

        /// <summary>
        /// This form creates its own empty GameAndDescriptor and leaves the id, type and reserved
        /// fields at zero.
        /// </summary>
        public CBGameData()
        {
            m_bOwnsGAD = true;
            m_pGAD = new GameAndDescriptor();
        }

        public CBGameData(CSocketsMessage rMsg)             
        {
            m_bOwnsGAD = false;
            m_pGAD = null;
            if (rMsg.GetUserType() == (Int32)UserDataMsgType.GAMEDATASENDRESULT ||         
                rMsg.GetUserType() == (Int32)UserDataMsgType.REQUESTGAMEDATARESULT || 
                rMsg.GetUserType() == (Int32)UserDataMsgType.REQUESTLIVEGAMEDATARESULT ||
                rMsg.GetUserType() == (Int32)UserDataMsgType.OTHERPLAYERSGAMELIVERESULT)
            {
                DataBuffer pData = rMsg.GetPDataBuf();
                pData.Rewind();
                ReadFromDataBuffer(pData);
            }
            else
            {
                m_bOwnsGAD = true;
                m_pGAD = new GameAndDescriptor();
            }

        }

        public GameAndDescriptor GetPGameAndDescriptor()
        {
            return m_pGAD;
        }

        public int GetIdGame()
        {
            return m_idGame;
        }

        public int GetSType()
        {
            return m_eType;
        }

        public void SetType(int eType)
        {
            m_eType = eType;
        }

        public int GetNGameItemResult()
        {
            return m_nGameItemResult;
        }

        public void SetNGameItemResult(int n)
        {
            m_nGameItemResult = n;
        }

        public CSocketsMessage GetSocketsMessage()
        {
            CSocketsMessage aRet = new CSocketsMessage(SocketsMessageType.USERMESSAGE);
            // Outgoing messages built here always carry the GAMEDATASENDRESULT user type, whatever
            // the stored type mask says.
            aRet.SetUserType((Int16)UserDataMsgType.GAMEDATASENDRESULT);
            DataBuffer pData = aRet.GetPDataBuf();
            WriteToDataBuffer(pData);

            return aRet;
        }

        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteInt(m_idGame);
            rBuf.WriteInt(m_eType);
            rBuf.WriteInt(m_nReserved);

            m_pGAD.WriteToDataBuffer(rBuf);

            // The three strings sit in their own sized block, matched by BeginSizedRead and
            // EndSizedRead in ReadFromDataBuffer.
            rBuf.BeginSizedWrite();
            rBuf.WriteString(Banner);
            rBuf.WriteString(WebSite);
            rBuf.WriteString(WrapUrl);
            rBuf.EndSizedWrite();


        }

        private void ReadFromDataBuffer(DataBuffer rBuf)
        {
            // Any GameAndDescriptor held before is replaced by a fresh one before reading, so this
            // object owns whatever it decodes.
            m_bOwnsGAD = true;
            m_pGAD = new GameAndDescriptor();

            m_idGame = rBuf.ReadInt();
            m_eType = rBuf.ReadInt();
            m_nReserved = rBuf.ReadInt();

            m_pGAD.ReadFromDataBuffer(rBuf);

            rBuf.BeginSizedRead();
            Banner = rBuf.ReadString();
            WebSite = rBuf.ReadString();
            WrapUrl = rBuf.ReadString();
            rBuf.EndSizedRead();


        }

        public bool IsGameInProgress()
        {
           // Returns true only when a game is present, its header result is not yet decided, and
           // the LIVEGAME bit is set in the type mask. A live game with an open result returns
           // true, and the same game with a decided result returns false.
           return m_pGAD != null && ( !m_pGAD.Game.Header.Result.IsDecided() && ((m_eType & (int)EGameDataType.LIVEGAME ) != 0)); 
        }

        public bool CanUnplugAfterReceive()
        {
            return false;
        }

        /// <summary>
        /// Takes the first three letters of each last name, and a name of three or fewer characters
        /// contributes nothing. For example, white "Abcdef" and black "Xy" give "Abc ".
        /// </summary>
        public String GetShortName()
        {
            String strWhite = "";
            String strBlack = "";
            if (m_pGAD.Game.Header.GetWhiteLastName().Length > 3)
                strWhite = m_pGAD.Game.Header.GetWhiteLastName().Substring(0, 3);
            if (m_pGAD.Game.Header.GetBlackLastName().Length > 3)
                strBlack = m_pGAD.Game.Header.GetBlackLastName().Substring(0, 3);
            return strWhite + " " + strBlack;
        }
        public String Banner { get; set; }

        public String WebSite { get; set; }

        public String WrapUrl { get; set; }
    };
}
