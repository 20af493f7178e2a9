/*
 * Annotation holding up to eight symbol bytes packed into a long, written as its nonzero bytes
 * from the lowest upward.
 */
using FrameWork;
using FrameWork.Utilities.Diagnostics;

namespace ChessFrameWork
{

public class SymbolAnno : AnnoRec
{

	////////////////////////////////////////////////////////////
	// Constructor/Destructor

	public SymbolAnno() : this(0)
	{
	}

	public SymbolAnno(long _symbols) : base(AnnoType.AT_SYMBOL)
	{
		m_symbols = _symbols;
	}

	////////////////////////////////////////////////////////////
	// Reading, writing
	public override bool ReadFromDataBuffer(ushort _ulAnnoLen, DataBuffer _buf)
	{
		using(InOutTrace _trace=InOutTrace.Create("Symb {0}",_ulAnnoLen))
		{
			int annoLen=_ulAnnoLen;
			for(long i = 0;i < annoLen;i++)
			{
				long _byte = _buf.ReadByte();

				// Byte i lands in bits 8i to 8i+7 and is ORed into the current value, mirroring
				// the low-to-high order of _Write.
				m_symbols |= (_byte << (int)(i*8));
			}
      
			return true;
		}
	}

	protected override int CalcAnnoLen()
	{
		int nLen = 0;
	
		// Counts only nonzero bytes, which matches exactly what _Write emits.
		for (ulong l = (ulong)m_symbols; l != 0; l >>= 8)
		{
		    if ((byte)(l & 0xFF) != 0) 
		        ++nLen;
		}
		
		return nLen;
	}

	protected override void _Write(DataBuffer _buf)
	{
		for (ulong l = (ulong)m_symbols; l != 0; l >>= 8)
	    {
			var nSymbol = (byte)(l & 0xFF);
			if (nSymbol != 0)
		    {
		        _buf.WriteByte(nSymbol);
			}
	    }
	}

	////////////////////////////////////////////////////////////
	// Set/get data
	public long GetSymbols()
	{
		return m_symbols;
	}

	public void SetSymbols(long newSymbols)
	{
		m_symbols = newSymbols;
	}

	public void AddSymbol(byte _symbol)
	{
		// The newest symbol takes the low byte. After adding 0x01 then 0x02 the value is 0x0102,
		// which is written as 0x02 then 0x01 and read back as 0x0102.
		m_symbols <<= 8;
		m_symbols |= _symbol;
	}

	public override AnnoRec Clone()
	{
		return new SymbolAnno(m_symbols);
	}
		
	////////////////////////////////////////////////////////////////
	// Member data
	
	private long m_symbols;
}

} // namespace
