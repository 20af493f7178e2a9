/*
 * Reads a one-level tree of statistics: a count, then an entry for the given position, then one
 * entry for each move listed in that root entry, each read against the position after its move.
 */
namespace ChessFrameWork;
using FrameWork;
using System.Collections.Generic;


public class OnlineStatistics
{
    private List<OnlineStatEntry> m_vecStat = [];

    public OnlineStatistics() { }

    public void Clear()
    {
        m_vecStat.Clear();
    }

    /// <summary>
    /// Reads the root entry on a copy of rPos. Then, while the count lasts, it plays each root move
    /// on a fresh copy and reads that child. Entry n+1 therefore belongs to root move n. Always
    /// returns true.
    /// </summary>
    public bool ReadFromDataBuffer(DataBuffer rDB, ChessPosition rPos)
    {
        bool boSucceeded = true;
        Clear();
        uint count = rDB.ReadUnsigned();
        var back = new ChessPosition(rPos);
        if (count > 0)
        {
            var rootEntry = new OnlineStatEntry();
            // The root must be read first, because its move list decides how many children follow
            // and which position each child is decoded against.
            rootEntry.ReadFromDataBuffer(rDB, back);
            count--;
            (m_vecStat).Add(rootEntry);
            if (count > 0)
            {
                for (int i = 0; i < rootEntry.GetNMoves() && count > 0; i++, count--)
                {
                    ChessPosition pos = new ChessPosition(rPos);
                    CBMove mv = rootEntry.GetMove(i);
                    pos.Execute(mv);
                    var entry = new OnlineStatEntry(mv);
                    entry.ReadFromDataBuffer(rDB, pos);
                    // Each child's Plaid is copied from the root's count at the same index.
                    entry.Plaid = rootEntry.GetPlaid(i);
                    (m_vecStat).Add(entry);
                }
            }
        }
        return boSucceeded;
    }

    public OnlineStatEntry GetEntry(int n)
    {
        // Index 0 is the root entry. An index out of range throws.
        return (m_vecStat)[n];
    }

    public int Count()
    {
        return (m_vecStat).Count;
    }
}
