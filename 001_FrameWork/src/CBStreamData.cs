/*
 * Base for stream messages that carry sender and receiver ids, a channel, a receiver count, a
 * sender name and a Flags word that mixes text style bits with addressing bits. Building one from
 * a socket message rewinds the payload and runs the virtual ReadFromDataBuffer. It then takes the
 * sender and receiver ids from the message itself. The base read and write do nothing, so
 * subclasses supply the layout. Init resets counters and ids to a fresh state.
 */
using FrameWork;
using System;
using System.Collections.Generic;

namespace FrameWork
{
    public class CBStreamData
    {
        /// <summary>
        /// Bits 0 and 1 are text style, bit 12 marks automatic messages, and bits 13 to 18 are
        /// addressing. ADDRESS covers every addressing bit so they can be cleared together.
        /// </summary>
        [Flags]
        public enum Flags
        {
            ITALIC = 1 << 0,
            UNDERLINE = 1 << 1,

            // used by the server to indicate that this is an automatic message that needs no translation
            AUTOMATIC = 1 << 12,

            TO_GROUP = 1 << 13,
            TO_OBSERVERS = 1 << 14,
            TO_CHANNEL = 1 << 15,
            TO_INDIVIDUALS = 1 << 16,
            TO_OBSERVERSANDPLAYERS = 1 << 17,
            TO_SESSION = 1 << 18,

            /// <summary>
            /// Combines the four basic targets, without TO_OBSERVERSANDPLAYERS or TO_SESSION.
            /// </summary>
            TO_UNSPECIFIED_SET = (TO_GROUP | TO_OBSERVERS | TO_CHANNEL | TO_INDIVIDUALS),
            ADDRESS = (TO_UNSPECIFIED_SET | TO_OBSERVERSANDPLAYERS | TO_SESSION)
        }
        protected Flags m_nFlags;
        /// <summary>
        /// Private, but readable and writable both through GetNTotalReceivers/SetNTotalReceivers
        /// and through the NTotalReceivers property.
        /// </summary>
        int m_nTotalReceivers;
        protected int m_nReserved;
        protected int m_nChannel;
        protected int m_idSender;
        protected int m_idReceiver;
        protected int m_idQuoted;
        protected string m_strSenderName = "";
        protected List<int> m_arrReceivers = new List<int>();

        public CBStreamData()
        {
        }
        public CBStreamData(CSocketsMessage rMsg)
        {
            DataBuffer aDataBuf = rMsg.GetPDataBuf();
            aDataBuf.Rewind();
            ReadFromDataBuffer(aDataBuf);
            // Set after the read, so the ids from the message header win over any the payload read
            // set.
            m_idSender = rMsg.GetIdSender();
            m_idReceiver = rMsg.GetIdReceiver();
        }

        public virtual bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            return true;
        }
        public virtual void WriteToDataBuffer(DataBuffer rBuf)
        { }

        /// <summary>
        /// The total receiver count starts at 1, not 0. The sender name and receiver list are left
        /// as they are.
        /// </summary>
        public virtual void Init()
        {
            m_nFlags = 0;
            m_nTotalReceivers = 1;
            m_nChannel = 0;
            m_nReserved = 0;
            m_idSender = m_idReceiver = m_idQuoted = 0;
        }

        public bool IsToIndividuals()
        {
            return m_nFlags.Is(Flags.TO_INDIVIDUALS);
        }

        public void SetIdReceiver(int nId)
        {
            m_idReceiver = nId;
        }
        public int GetIdReceiver()
        {
            return m_idReceiver;
        }

        public int GetIdSender()
        {
            return m_idSender;
        }
        public void SetIdSender(int nId)
        {
            m_idSender = nId;
        }

        public int GetNTotalReceivers()
        {
            return m_nTotalReceivers;
        }
        public void SetNTotalReceivers(int n)
        {
            m_nTotalReceivers = n;
        }
        public string GetSenderName()
        {
            return m_strSenderName;
        }
        public string SenderName
        {
            get { return m_strSenderName; }
            set { m_strSenderName = value; }
        }
        public int NTotalReceivers
        {
            get { return m_nTotalReceivers; }
            set { m_nTotalReceivers = value; }
        }

        public int GetNChannel()
        {
            return m_nChannel;
        }
        public void SetNChannel(int n)
        {
            m_nChannel = n;
        }
        public bool IsToChannel()
        {
            return m_nFlags.Is(Flags.TO_CHANNEL);
        }

        public void SetToObservers(bool b)
        {
            // Clears every addressing bit first, so afterwards TO_OBSERVERS is either the only
            // address bit or none is set. Set returns the new value, which is why the result is
            // assigned back.
            m_nFlags = m_nFlags.Set(Flags.ADDRESS, false);
            m_nFlags = m_nFlags.Set(Flags.TO_OBSERVERS, b);
        }
    }
}
