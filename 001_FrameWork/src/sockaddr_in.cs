/*
 * Lays out an IPv4 socket address as a family, a port and four address bytes, in the field order
 * of the Winsock sockaddr_in structure.
 */
namespace FrameWork
{
    public struct sockaddr_in
    {
        public const int Size = 16;
        public short sin_family;
        public ushort sin_port;
        public in_addr sin_addr;
        public struct in_addr
        {
            public _S_un_b S_un_b;
            public struct _S_un_b
            {
                public byte s_b1;
                public byte s_b2;
                public byte s_b3;
                public byte s_b4;
            }
        }
    }
}
