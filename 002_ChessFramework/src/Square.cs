/*
 * Wraps a board square index in a byte, converts implicitly to and from byte, and derives rank and
 * file through the Chess helpers.
 */
using System;

namespace ChessFrameWork
{

public struct Square : IComparable
{
	public Square(byte _sq)
	{
		m_sq = _sq;
	}

	// Retrieving the index
	public byte Rank => (byte)Chess.R(m_sq);

	public byte File => (byte)Chess.C(m_sq);

	public bool IsValid()
	{
		return !(m_sq < 0 || m_sq > 63);
	}

	public byte Value 
	{	
		get
		{
			return m_sq;
		}
		set
		{
			m_sq = value;
		}
	}

	// Standardized conversions
	public static implicit operator byte(Square _sq)
	{
		return _sq.m_sq;
	}

	public static implicit operator Square(byte _sq)
	{
		return new Square(_sq);
	}
	
	int IComparable.CompareTo(Object obj)
	{
		if (obj is Square)
			return m_sq.CompareTo(((Square)obj).m_sq);

		return 1;
	}

	/// <summary>
	/// Formats the square as a file letter plus a one-based rank; for example, File 4 and Rank 3
	/// give "e4".
	/// </summary>
	public override string ToString()
	{
		char _file = (char)('a' + File);
		return _file + (Rank + 1).ToString();
	}

	private byte m_sq;
}

} // namespace
