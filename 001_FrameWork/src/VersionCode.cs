/*
 * Holds a program version: family, major, minor, beta count, server protocol, crypt index and two
 * reserved ints. It reads and writes these fields in one fixed order through DataBuffer, or
 * unpacks the first four from a single packed integer. The default crypt key is kept in memory
 * only and is not part of the buffer format.
 */
using System;


namespace FrameWork
{
	public class VersionCode
	{
		public enum ProgFamily
		{
			PROGFAMILY_PORTAL      = 20,      
			PROGFAMILY_FRITZ       = 100,
			PROGFAMILY_CLIENT      = 160,
			PROGFAMILY_APPLET      = 1021,  
			PROGFAMILY_POCKETPC    = 1100,
			PROGFAMILY_PHONE       = 1200,
			PROGFAMILY_APPLE_IPHONE   = 1225,
			PROGFAMILY_APPLE_IPAD     = 1226,
			PROGFAMILY_APPLE_WATCH    = 1227,
			PROGFAMILY_ANDROID        = 1230,
			PROGFAMILY_WINDOWSPHONE   = 1231,
			PROGFAMILY_WEBCLIENT   = 1250,
			PROGFAMILY_PHONE_MAX   = 1251,
			PROGFAMILY_OSX         = 1300,
			PROGFAMILY_METRO       = 1350,
			PROGFAMILY_DATASYNC    = 1800
		};

		private enum VersionFlag
		{
			VFLAG_NONE   = 0,
			VFLAG_64BIT  = 1
		};

		private const uint DEFAULT_CRYPTKEY = 2997720833;
		private const uint CRYPTKEY_INDEX = 1;

		private short m_nFamily;
		private short m_nMinor;
		private short m_nMajor;
		private short m_nBetaCount;
		private short m_nServerProtocol;
		private short m_nCryptIndex;
		private int   m_nReserved1;
		private int   m_nReserved2;
		private int   m_nDefaultCryptKey;

		public VersionCode()
		{
		}

		/// <summary>
		/// Note the parameter order: nMajor comes before nMinor. The crypt index is first zeroed
		/// and then set to CRYPTKEY_INDEX.
		/// </summary>
		public VersionCode (short nFamily, short nMajor, short nMinor, short nBetaCount, short nServerProtocol) 
		{
			m_nFamily = nFamily;
			m_nMinor = nMinor;
			m_nMajor = nMajor;
			m_nBetaCount = nBetaCount;
			m_nServerProtocol = nServerProtocol;

			m_nCryptIndex = 0;


			SetNCryptIndex ((short)CRYPTKEY_INDEX);
			UInt32 smallKey = DEFAULT_CRYPTKEY;
			// The cast keeps all 32 bits, so a uint above int.MaxValue is stored as a negative
			// int.
			SetNDefaultCryptKey ((int)smallKey);
		}

		public override string ToString ()
		{
			return "";
		}

        public int GetNDefaultCryptKey()
		{
			return m_nDefaultCryptKey;
		}

		/// <summary>
		/// Field order must match WriteToDataBuffer exactly: six shorts, then the two reserved
		/// ints. m_nDefaultCryptKey is neither read nor changed here.
		/// </summary>
		public void ReadFromDataBuffer(DataBuffer rBuf)
		{
			m_nFamily = rBuf.ReadShort ();
			m_nMajor = rBuf.ReadShort ();
			m_nMinor = rBuf.ReadShort ();
			m_nBetaCount = rBuf.ReadShort ();
			m_nServerProtocol = rBuf.ReadShort ();
			m_nCryptIndex = rBuf.ReadShort ();
			m_nReserved1 = rBuf.ReadInt ();
			m_nReserved2 = rBuf.ReadInt ();

		}
		public void WriteToDataBuffer(DataBuffer pBuf)
		{
			pBuf.WriteShort (m_nFamily);
			pBuf.WriteShort (m_nMajor);
			pBuf.WriteShort (m_nMinor);
			pBuf.WriteShort (m_nBetaCount);
			pBuf.WriteShort (m_nServerProtocol);
			pBuf.WriteShort (m_nCryptIndex);
			pBuf.WriteInt (m_nReserved1);
			pBuf.WriteInt (m_nReserved2);
		}
		 
		public void CreateFromCompressed(UInt64 n)
		{
			// The family takes 12 bits from bit 24, and major, minor and beta take one byte each
			// below it. For example, 0x4B0020103 gives family 1200 (PROGFAMILY_PHONE), major 2,
			// minor 1 and beta 3. The remaining fields reset to 0, and the default crypt key is
			// left unchanged.
			m_nFamily = (short)((n >> 24) & 0xFFF);
			m_nMajor = (short)((n >> 16) & 0xFF);
			m_nMinor = (short)((n >> 8) & 0xFF);
			m_nBetaCount = (short)((n) & 0xFF);
			m_nServerProtocol = 0;

			m_nCryptIndex = 0;
			m_nReserved1 = 0;
			m_nReserved2 = 0;
		}

		public void SetNCryptIndex(short n)
		{
			m_nCryptIndex = n;
		}

		public short GetNCryptIndex()
		{
			return m_nCryptIndex;
		}

		public void SetNDefaultCryptKey(int n)
		{
			m_nDefaultCryptKey = n;
		}
	}
}
