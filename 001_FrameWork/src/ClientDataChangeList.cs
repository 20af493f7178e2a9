/*
 * Reads a sized block holding a count and that many ClientDataChange records into a list, then
 * exposes them by index.
 */
using System.Collections.Generic;
using FrameWork;
using static FrameWork.ClientDataChange;

namespace FrameWork
{
    public class ClientDataChangeList
    {
        List<ClientDataChange> m_pList = new List<ClientDataChange>();

        public ClientDataChangeList(CSocketsMessage rMsg)
        {
            DataBuffer aDataBuf = rMsg.GetPDataBuf();
            ReadFromDataBuffer(ref aDataBuf);
        }

        bool ReadFromDataBuffer(ref DataBuffer rBuf)
        {
            m_pList.Clear();

            rBuf.BeginSizedRead();
            int nData = rBuf.ReadInt();
            // A count over 4000 rejects the whole block. The list stays empty, EndSizedRead is not
            // reached, and the constructor ignores the false result.
            if (nData > 4000) return false;

            for (int i = 0; i < nData; i++)
            {
                ClientDataChange cdc = new ClientDataChange();
                if (!cdc.ReadFromDataBuffer(ref rBuf)) break;
                m_pList.Add(cdc);
            }
            rBuf.EndSizedRead();
            return true;
        }

        public int Count()
        {
            return m_pList.Count;
        }
        /// <summary>
        /// n must be between 0 and Count()-1, otherwise List throws ArgumentOutOfRangeException.
        /// </summary>
        public ClientDataChange GetItem(int n)
        {
            return m_pList[n];
        }
    }
}
