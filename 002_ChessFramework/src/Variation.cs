/*
 * Holds a variation as a list of Move64 values that starts empty; Count returns how many moves the
 * list currently holds.
 */
using System.Collections.Generic;

namespace ChessFrameWork
{

public class Variation
{
	private List<Move64> m_vecMoves = new List<Move64>();

	public Variation()
	{
	}

	public Variation(Variation rVar)
	{
	}

	public Variation(uint nSize)
	{
	}

	public int Count()
	{
		return m_vecMoves.Count;
	}

	public virtual void Clear()
	{
	}

	public void Cut(uint nSize)
	{
	}

	public void Reserve(uint nSize)
	{
	}
}
} // namespace
