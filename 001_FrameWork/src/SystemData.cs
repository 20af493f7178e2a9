using System;

namespace FrameWork
{
    /// <summary>
    /// The client's system description inside the LOGON payload: one string naming the operating
    /// system.
    /// </summary>
    public class SystemData
    {
        private string m_strOS = Environment.OSVersion.ToString();

        public SystemData()
        {
        }

        public bool ReadFromDataBuffer(DataBuffer pBuf)
        {
            m_strOS = pBuf.ReadString();
            return true;
        }

        public void WriteToDataBuffer(DataBuffer pBuf)
        {
            pBuf.WriteString(m_strOS);
        }

        public override string ToString()
        {
            return m_strOS;
        }
    }
}
