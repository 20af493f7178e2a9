/*
 * Stores connection counts in fixed-width time slots across a day, with the slot width in minutes.
 * It maps a time to its slot and a slot back to decimal hours.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FrameWork
{
  public class TimeStatistics
  {
    private List<int> m_vecNConns = new List<int>();
    private int m_nMinutesPerPoint;

    public TimeStatistics(int nMinutesPerPoint)
    {
      m_nMinutesPerPoint = nMinutesPerPoint;
      Reset();
    }

    public void Reset()
    {

    }

    public void WriteToDataBuffer(DataBuffer rBuf)
    {

    }

    public bool ReadFromDataBuffer(DataBuffer rBuf)
    {
        int nEntries = rBuf.ReadInt();
        m_nMinutesPerPoint = rBuf.ReadInt();
        Reset();
        // Reads at most GetNPoints values, and GetNPoints uses the slot width just read from the
        // buffer.
        for (int i = 0; i < Math.Min(nEntries, GetNPoints()); ++i)
        {
            int nVal = rBuf.ReadInt();
            m_vecNConns.Add(nVal);
        }
        // One more int follows the values; it is read and not used.
        rBuf.ReadInt();
      rBuf.BeginSizedRead();
      rBuf.EndSizedRead();
      return true;
    }
    public void StoreNConnections(int n, CBTime rTime)
    {
      // Example: 47250 seconds give 787 minutes, which is slot 52 at 15 minutes per point. Slots
      // at or past the list's count are ignored.
      int nIndex = (rTime.GetTimeInSeconds() / 60) / GetNMinutesPerPoint();
      if (nIndex < m_vecNConns.Count)
        m_vecNConns[nIndex] = n;
    }
    public int GetNVal(int i)
    {
      if (i < m_vecNConns.Count)
        return m_vecNConns[i];
      return 0;
    }

    public double CalcDecimalTimeOfPoint(int i)
    {
      return i * GetNMinutesPerPoint() / 60.0; //ranges between 0.0 and 24.0
    }
    private Int32 GetNMinutesPerPoint()
    {
      return m_nMinutesPerPoint;
    }
    public int GetNPoints()
    {
      // Divides 1440.5 minutes by the slot width and truncates: a width of 15 gives 96 slots and 7
      // gives 205. The result is never below 1.
      return Math.Max(1, (int)((24 * 60 + 0.5) / GetNMinutesPerPoint()));
    }
    public int GetMaximumVal()
    {
      int nMax = 0;
      foreach (int i in m_vecNConns)
        if (i > nMax)
          nMax = i;
      return nMax;
    }
    public int GetMinimumVal()
    {
      // Starts at 10000000, which is what comes back when the list is empty.
      int nMin = 10000000;
      foreach (int i in m_vecNConns)
        if (i < nMin)
          nMin = i;
      return nMin;
    }
  }
}
