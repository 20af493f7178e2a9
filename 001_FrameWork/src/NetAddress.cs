using System;
using System.Net;
using System.Net.Sockets;


namespace FrameWork
{
    /// <summary>
    /// Class NetAddress.
    /// Defines a network address
    /// </summary>
    public class NetAddress
    {
        /// <summary>
        /// The m_n port
        /// </summary>
        private int m_nPort;
        /// <summary>
        /// address data as struct
        /// </summary>
        private sockaddr_in addr;
        /// <summary>
        /// reserved data
        /// </summary>
        public byte[] reserved = new byte[8];
        /// <summary>
        /// The m_str host name
        /// </summary>
        private string m_strHostName = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="NetAddress"/> class.
        /// </summary>
        public NetAddress()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetAddress" /> class.
        /// </summary>
        /// <param name="strHostName">host name or IP address</param>
        /// <param name="nPort">port number</param>
        public NetAddress(string strHostName, int nPort)
        {
            m_strHostName = strHostName;
            m_nPort = nPort;

            // try convert to number, name resolving is done in socket classes
            IPAddress ipd = new IPAddress(0);
            // Only IPv4 literals fill the address bytes; host names and IPv6 keep zero bytes and
            // are resolved by the socket classes.
            if (IPAddress.TryParse(m_strHostName, out ipd) && ipd.GetAddressBytes().Length == 4)
            {
                addr.sin_addr.S_un_b.s_b1 = ipd.GetAddressBytes()[0];
                addr.sin_addr.S_un_b.s_b2 = ipd.GetAddressBytes()[1];
                addr.sin_addr.S_un_b.s_b3 = ipd.GetAddressBytes()[2];
                addr.sin_addr.S_un_b.s_b4 = ipd.GetAddressBytes()[3];
            }

            // Swaps the two low bytes: port 8080 (0x1F90) is stored as 0x901F.
            int nIntPort = ((nPort & 0xFF) << 8) | (nPort >> 8);    // convert to network byte order
            addr.sin_port = (ushort)nIntPort;

            // Family 2 is the IPv4 family value used in sockaddr_in.
            addr.sin_family = 2;    // always inet
        }
        /// <summary>
        /// Gets the name of the host.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetHostName()
        {
            return m_strHostName;
        }
        /// <summary>
        /// Gets the port.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public int GetPort()
        {
            return m_nPort;
        }
        /// <summary>
        /// Sets the port.
        /// </summary>
        /// <param name="nPort">The port.</param>
        public void SetPort(int nPort)
        {
            m_nPort = nPort;
            addr.sin_port = (ushort)(((nPort & 0xFF) << 8) | (nPort >> 8));    // convert to network byte order
        }

        /// <summary>
        /// Gets the IP adress.
        /// </summary>
        /// <returns>System.Net.IPAddress.</returns>
        public System.Net.IPAddress GetIPAdress()
        {
            IPAddress tmp = new IPAddress(0);
            // TryParse sets tmp to null on failure, which starts the DNS lookup below.
            IPAddress.TryParse(m_strHostName, out tmp);
            if (tmp == null)
            {
                // Dns.GetHostEntry throws if the name cannot be resolved; if no IPv4 address comes
                // back, null is returned.
                IPHostEntry hostInfo = Dns.GetHostEntry(m_strHostName);
                for (int i = 0; i < hostInfo.AddressList.Length; ++i)
                {
                    if ((int)hostInfo.AddressList[i].AddressFamily == (int)AddressFamily.InterNetwork)
                    {
                        tmp = hostInfo.AddressList[i];
                        break;
                    }
                }
            }

            return tmp;
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>System.String.</returns>
        public override string ToString()
        {
            return GetHostName() + ": " + m_nPort.ToString();
        }

        /// <summary>
        /// Reads from data buffer.
        /// </summary>
        /// <param name="aBuf">a buf.</param>
        public void ReadFromDataBuffer(DataBuffer aBuf)
        {
            // The host name that was read is replaced below by the dotted form of the four address
            // bytes.
            m_strHostName = aBuf.ReadString();
            addr.sin_family = aBuf.ReadShort();
            // The port is kept in network byte order as stored on the wire.
            addr.sin_port = aBuf.ReadUShort();
            m_nPort = ((addr.sin_port & 0xFF) << 8) | (addr.sin_port >> 8);    // convert back to host byte order
            addr.sin_addr.S_un_b.s_b1 = aBuf.ReadByte();
            addr.sin_addr.S_un_b.s_b2 = aBuf.ReadByte();
            addr.sin_addr.S_un_b.s_b3 = aBuf.ReadByte();
            addr.sin_addr.S_un_b.s_b4 = aBuf.ReadByte();
            // Exactly 8 reserved bytes follow the address, matching WriteToDataBuffer.
            for (int i = 0; i < 8; i++)
            {
                reserved[i] = aBuf.ReadByte();
            }

            int nIp1, nIp2, nIp3, nIp4;
            nIp1 = addr.sin_addr.S_un_b.s_b1;
            nIp2 = addr.sin_addr.S_un_b.s_b2;
            nIp3 = addr.sin_addr.S_un_b.s_b3;
            nIp4 = addr.sin_addr.S_un_b.s_b4;
            m_strHostName = nIp1.ToString() + "." + nIp2.ToString() + "." + nIp3.ToString() + "." + nIp4.ToString();
        }

        /// <summary>
        /// Writes to data buffer.
        /// </summary>
        /// <param name="aBuf">a buf.</param>
        public void WriteToDataBuffer(DataBuffer aBuf)
        {
            aBuf.WriteString(m_strHostName);
            aBuf.WriteShort(addr.sin_family);
            // The cast keeps the 16 bits unchanged, so ReadUShort gets the same port back.
            aBuf.WriteShort((short)addr.sin_port);
            aBuf.WriteByte(addr.sin_addr.S_un_b.s_b1);
            aBuf.WriteByte(addr.sin_addr.S_un_b.s_b2);
            aBuf.WriteByte(addr.sin_addr.S_un_b.s_b3);
            aBuf.WriteByte(addr.sin_addr.S_un_b.s_b4);
            for (int i = 0; i < 8; i++)
            {
                aBuf.WriteByte(reserved[i]);
            }

        }

    }
}
