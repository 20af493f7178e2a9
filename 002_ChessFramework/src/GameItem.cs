/*
 * Carries one lobby game between the wire and the list. WriteToDataBuffer appends the game fields
 * after those of ListItem, and ReadFromDataBuffer reads them back in the same order, so the two
 * methods must change together. The watcher ids travel as a count followed by that many ints.
 * AddWatcherId keeps duplicates out, while a read replaces the whole list.
 */
using System.Collections.Generic;
using FrameWork;

namespace ChessFrameWork
{
    /// <summary>
    /// A game in the online lobby's game list: the list item (its title is White's name) with
    /// Black, the event, round, ratings, result, ECO code and the ids of its watchers.
    /// </summary>
    public class GameItem : ListItem
    {
        protected string m_strBlack = "";
        protected string m_strTourn = "";
        protected int m_nRound1;
        protected int m_nRound2;
        protected int m_nEloWhite;
        protected int m_nEloBlack;
        protected GameResult m_eGameResult = GameResult.GAME_UNFINISHED;
        protected int m_nEco;
        /// <summary>
        /// AddWatcherId skips ids already present. ReadFromDataBuffer also rebuilds this list.
        /// </summary>
        private readonly List<int> m_lstWatcherIds = new List<int>();

        public GameItem()
        {
        }

        /// <summary>
        /// The item the message's data holds.
        /// </summary>
        public GameItem(CSocketsMessage _msg)
        {
            var buf = _msg.GetPDataBuf();
            // Rewinds so the read starts at the buffer's first byte, whatever position the
            // message's buffer was left at.
            buf.Rewind();
            ReadFromDataBuffer(buf);
        }

        protected void AddWatcherId(int _id)
        {
            if (!m_lstWatcherIds.Contains(_id))
                m_lstWatcherIds.Add(_id);
        }

        protected void RemoveWatcherId(int _id)
        {
            m_lstWatcherIds.Remove(_id);
        }

        public IReadOnlyList<int> WatcherIds => m_lstWatcherIds;

        public override void WriteToDataBuffer(DataBuffer _buf)
        {
            base.WriteToDataBuffer(_buf);
            _buf.WriteString(m_strBlack);
            _buf.WriteString(m_strTourn);
            _buf.WriteInt(m_nRound1);
            _buf.WriteInt(m_nRound2);
            _buf.WriteInt(m_nEloWhite);
            _buf.WriteInt(m_nEloBlack);
            _buf.WriteInt((int)m_eGameResult);
            _buf.WriteInt(m_nEco);
            // The count comes first so the reader knows how many ints follow. An empty list writes
            // just a zero.
            _buf.WriteInt(m_lstWatcherIds.Count);
            m_lstWatcherIds.ForEach(_buf.WriteInt);
        }

        public override bool ReadFromDataBuffer(DataBuffer _buf)
        {
            // The base fields come first on the wire. If they fail to read, the game fields keep
            // their old values and false is returned.
            if (!base.ReadFromDataBuffer(_buf))
                return false;
            m_strBlack = _buf.ReadString();
            m_strTourn = _buf.ReadString();
            m_nRound1 = _buf.ReadInt();
            m_nRound2 = _buf.ReadInt();
            m_nEloWhite = _buf.ReadInt();
            m_nEloBlack = _buf.ReadInt();
            m_eGameResult = (GameResult)_buf.ReadInt();
            m_nEco = _buf.ReadInt();
            // Cleared so ids from an earlier read don't remain. The ids read are added without the
            // duplicate check of AddWatcherId.
            m_lstWatcherIds.Clear();
            var cnt = _buf.ReadInt();
            for (var i = 0; i < cnt; i++)
                m_lstWatcherIds.Add(_buf.ReadInt());
            return true;
        }
    }
}
