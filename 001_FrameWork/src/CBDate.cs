/*
 * Packs a calendar date into one int so that ordering the ints orders the dates. Today builds one
 * from the local clock, and ToString unpacks the fields again.
 */
using System;

namespace FrameWork
{
    /// <summary>
    /// A calendar date packed into one int as year * 512 + month * 32 + day; 0 is no date.
    /// </summary>
    public class CBDate
    {
        private int m_nDate;

        public CBDate()
        {
        }

        public CBDate(int nDays)
        {
            m_nDate = nDays;
        }

        private CBDate(int nYear, int nMonth, int nDay)
        {
            // The year sits above bit 9, the month in bits 5 to 8 and the day in bits 0 to 4: year
            // 10, month 3, day 15 gives 5120 + 96 + 15 = 5231.
            m_nDate = (nYear << 9) | (nMonth << 5) | nDay;
        }

        public static CBDate Today()
        {
            DateTime today = DateTime.Today;
            return new CBDate(today.Year, today.Month, today.Day);
        }

        public int GetDate()    { return m_nDate; }
        public int GetYear()    { return m_nDate >> 9; }
        private int GetMonth()  { return (m_nDate >> 5) & 15; }
        private int GetDay()    { return m_nDate & 31; }

        /// <summary>
        /// The fields don't overlap, so comparing the packed ints compares year, then month, then
        /// day.
        /// </summary>
        public static bool operator >=(CBDate a, CBDate b) { return a.m_nDate >= b.m_nDate; }
        public static bool operator <=(CBDate a, CBDate b) { return a.m_nDate <= b.m_nDate; }

        public override string ToString()
        {
            return m_nDate == 0 ? "" : GetYear().ToString("D4") + "." + GetMonth().ToString("D2") + "." + GetDay().ToString("D2");
        }
    }
}
