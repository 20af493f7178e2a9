/*
 * Holds server statistics read from a DataBuffer. These are the user count, peak connections,
 * daily games, visitors, up-since and last-reset times, a version, and connection counts by time
 * of day, exposed through a few getters.
 */
using System;

namespace FrameWork
{
  public class StatisticsData
  {
    #region variables
    private CBDate m_dateUpSince           = new CBDate(0);
    private CBTime m_timeUpSince           = new CBTime(0);
    private CBDate m_dateLastResetStatistics = new CBDate(0);
    private CBTime m_timeLastResetStatistics = new CBTime(0);

    long  m_nUsersInDatabase;

    VersionCode m_aVersionCode = new VersionCode();

    long m_nPeakConnections;

    long m_nDailyGames;
    long m_nVisitors;

    CBTime m_timeConnectionPeak = new CBTime(0);

    TimeStatistics m_aTimeStatistics = new TimeStatistics(15);
    #endregion

    public StatisticsData()
    {
    }

    /// <summary>
    /// Fields are read in wire order. The version, the peak time and the TimeStatistics sit inside
    /// a sized block opened by BeginSizedRead and closed by EndSizedRead.
    /// </summary>
    public bool ReadFromDataBuffer(DataBuffer rBuf)
    {
      m_nUsersInDatabase = rBuf.ReadInt();
      m_dateLastResetStatistics = rBuf.ReadCBDate();
      m_timeLastResetStatistics = rBuf.ReadCBTime();
      m_nPeakConnections = rBuf.ReadInt();
      m_nDailyGames = rBuf.ReadInt();
      m_nVisitors = rBuf.ReadInt();
      m_dateUpSince = rBuf.ReadCBDate();
      m_timeUpSince = rBuf.ReadCBTime();
      rBuf.BeginSizedRead();
      {
        int n = rBuf.ReadInt();
        // The int is cast to UInt64, so a negative value is sign-extended.
        m_aVersionCode.CreateFromCompressed((UInt64)n);
        m_timeConnectionPeak = rBuf.ReadCBTime();
        m_aTimeStatistics.ReadFromDataBuffer(rBuf);
      }
      rBuf.EndSizedRead();
      return true;
    }

    /// <summary>
    /// Narrowing back to int loses nothing, because the value was read with ReadInt, whose result
    /// fits in an int.
    /// </summary>
    public int GetPeakConnections()
    {
      return (int)m_nPeakConnections;
    }
    public int GetVisitors()
    {
      return (int)m_nVisitors;
    }
    public TimeStatistics GetTimeStatistics()
    {
      return m_aTimeStatistics;
    }
    public CBDate UpSince()
    {
      return m_dateUpSince;
    }
    public int GetGamesPlayed()
    {
      return (int)m_nDailyGames;
    }
  }
}
