/*
 * Collects moves the user enters out of turn and hands them back one at a time once legal moves
 * are known. AppendMove accepts any move along a rank, file, diagonal or knight jump. It chains
 * the move when it starts on the previous move's target square and otherwise replaces the queue.
 * GetLegalMove later matches the head of the queue against a legal move list and consumes it.
 */
using System;
using System.Collections.Generic;

namespace ChessFrameWork
{
public class PreMoveQueue
{
	/// <summary>
	///   Queue of premoves: Stored moves queued by the user when it is
	///   not the user's turn.
	/// </summary>
	private List<CBMove> m_vecMoves = new List<CBMove>();

	
	public bool AppendMove(CBMove aMove, int nType)
	{
		bool bValidMove = false;

		if (aMove.From == aMove.To)
			return false;

		// Premoves are simple: just keep a chain of consecutive moves
		if (IsRookMove(aMove.From, aMove.To) ||
			IsBishopMove(aMove.From, aMove.To) ||
			IsKnightMove(aMove.From, aMove.To))
		{
			if (m_vecMoves.Count == 0)
			{
				// Only From and To are kept, so any promotion piece of the input move is dropped;
				// the matching legal move returned later carries its own.
				m_vecMoves.Add(new CBMove(aMove.From, aMove.To, 0, (byte)0));
				bValidMove = true;
			}
			else
			{
				int nLastTo = m_vecMoves[m_vecMoves.Count - 1].To;

				if (aMove.From == nLastTo)
				{
					m_vecMoves.Add(new CBMove(aMove.From, aMove.To, 0, (byte)0));
					bValidMove = true;
				}
				else
				{
					// A move that does not start where the chain ends begins a new chain and
					// discards all queued moves.
					m_vecMoves.Clear();
					m_vecMoves.Add(new CBMove(aMove.From, aMove.To, 0, (byte)0));
					bValidMove = true;
				}
			}
		}

		return bValidMove;
	}

	public CBMove GetMove(int n)
	{
		return m_vecMoves[n];
	}
	
	public int Count()
	{
		return m_vecMoves.Count;
	}
	
	public void Reset()
	{
		m_vecMoves.Clear();
	}
	
	/// <summary>
	/// Only the first queued move is compared, by From and To. On a match it is removed and the
	/// legal move from the list is returned; otherwise the queue is unchanged and a CBMove(0,0,0,0)
	/// comes back.
	/// </summary>
	public CBMove GetLegalMove(ChessMoveList aMoveList)
	{
		var aLegalPreMove = new CBMove(0, 0, 0, 0);
		int nFound = -1;
	
		if (m_vecMoves.Count > 0)
		{
		    for (var i = 0; i < aMoveList.Count; i++)
		    {
			    if (m_vecMoves[0].GetFrom() == aMoveList[i].GetFrom() &&
				    m_vecMoves[0].GetTo() == aMoveList[i].GetTo())
			    {
				    aLegalPreMove = aMoveList[i];
				    nFound = 0;
				    break;
			    }
		    }
		}

		if (nFound != -1)
		{
			m_vecMoves.RemoveAt(nFound);
		}
		
		return aLegalPreMove;
	}

	public bool HasPreMove(int nFrom)
	{
		var bRv = false;
	
		if (m_vecMoves.Count > 0 && m_vecMoves[m_vecMoves.Count - 1].To == nFrom)
		{
			bRv = true;
		}
		
		return bRv;
	}

	private bool IsRookMove(int nFr, int nTo)
	{
	  var sqFrPos = new Square((byte)nFr);
	  var sqToPos = new Square((byte)nTo);

	  if (sqFrPos.File == sqToPos.File || sqFrPos.Rank == sqToPos.Rank)
	    return true;

	  return false;	    
	}

	private bool IsBishopMove(int nFr, int nTo)
	{
	  var sqFrPos = new Square((byte)nFr);
	  var sqToPos = new Square((byte)nTo);

	  if (sqFrPos.File-sqFrPos.Rank == sqToPos.File-sqToPos.Rank)
	    return true;
	  else if (sqFrPos.File+sqFrPos.Rank == sqToPos.File+sqToPos.Rank)
	    return true;

	  return false;
	}

	private bool IsKnightMove(int nFr, int nTo)
	{
	  var sqFrPos = new Square((byte)nFr);
	  var sqToPos = new Square((byte)nTo);

	  if (Math.Abs(sqFrPos.File - sqToPos.File) == 1 && Math.Abs(sqFrPos.Rank - sqToPos.Rank) == 2)
	    return true;
	  else if (Math.Abs(sqFrPos.File - sqToPos.File) == 2 && Math.Abs(sqFrPos.Rank - sqToPos.Rank) == 1)
	    return true;

	  return false;
	}
}

}
