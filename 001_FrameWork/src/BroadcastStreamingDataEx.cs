/*
 * Bundles the streaming endpoints for one game id. Serialization is symmetric: game id, item
 * count, each BroadcastStreamingItemEx, then flags and costs. GetURL picks one endpoint by its
 * streaming type.
 */
using System.Collections.Generic;
using System;

namespace FrameWork
{
 	public class BroadcastStreamingDataEx
    {
        public enum BROADCAST_FLAGS
        {
            LIVE = 1
        }
        
        public List<BroadcastStreamingItemEx> vecItems = new List<BroadcastStreamingItemEx>();
        public int m_nGameId;
        public int m_nFlags;
        public int m_nCosts;

        public BroadcastStreamingDataEx(int nGameId)
        {
            this.m_nGameId = nGameId;
        }

        public void Add(BroadcastStreamingItemEx aItem)
        {
            vecItems.Add(aItem);
        }

        public void WriteToDataBuffer(DataBuffer aBuf)
        {
            aBuf.WriteInt(m_nGameId);
            aBuf.WriteInt(vecItems.Count);
            for (int i = 0; i < vecItems.Count; i++)
            {
                vecItems[i].WriteToDataBuffer(aBuf);
            }
            aBuf.WriteInt(m_nFlags);
            aBuf.WriteInt(m_nCosts);
        }

        /// <summary>
        /// Items are appended without clearing vecItems, so reading into a non-empty instance keeps
        /// the old items ahead of the new ones.
        /// </summary>
        public void ReadFromDataBuffer(DataBuffer aBuf)
        {
            m_nGameId = aBuf.ReadInt();
            int nCount = aBuf.ReadInt();
            for (int i = 0; i < nCount; i++)
            {
                BroadcastStreamingItemEx rItem = new BroadcastStreamingItemEx();
                rItem.ReadFromDataBuffer(aBuf);
                vecItems.Add(rItem);
            }
            m_nFlags = aBuf.ReadInt();
            m_nCosts = aBuf.ReadInt();
        }

        /// <summary>
        /// Returns the first item whose type equals aType exactly, or null if none does. Because
        /// the test is equality, a combined flag value matches only an item stored with that same
        /// combination.
        /// </summary>
        public BroadcastStreamingItemEx GetURL(BroadcastStreamingItemEx.STREAMINGTYPE aType)
        {
            BroadcastStreamingItemEx rBroadcastStreamingItemEx = null;
            for (int i = 0; i < vecItems.Count; i++)
            {
                if (aType == vecItems[i].m_aStreamingType)
                {
                    rBroadcastStreamingItemEx = vecItems[i];
                    break;
                }
            }
            return rBroadcastStreamingItemEx;
        }

        public void SetIsLive()
        {
            // Assigns rather than ORs, so any other bits already in m_nFlags are cleared.
            m_nFlags = (int)BROADCAST_FLAGS.LIVE;
        }
    };
}
