/*
 * Packs a fixed number of boolean flags per index into a list of 32-bit words. Flag f of index i
 * is bit (i*nFlags+f) % 32 of word (i*nFlags+f) / 32. Set grows the list on demand, while IsSet
 * and IsDefined treat anything beyond it as unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FrameWork
{
    public class FlagContainer
    {
        private int m_nFlags;
        private List<int> m_aContainer = new List<int>();
        public FlagContainer(int nFlags) { m_nFlags = nFlags; }
        public void Set(int nIndex, int nFlag, bool bSet)
        {
            int nNum = nIndex * m_nFlags + nFlag;
            int nOffset = nNum % 32;

            nNum /= 32;

            if (nNum >= m_aContainer.Count)
            {
                // Growth rounds the word count up to a multiple of 16. With 3 flags, index 20 flag
                // 2 is bit 62, which lands in word 1, so the list grows to 16 words.
                while (m_aContainer.Count < ((nNum + 1 + 15) & (~15)))
                    m_aContainer.Add(0);
            }
            if (nNum < m_aContainer.Count)
            {
                if (bSet)
                    m_aContainer[nNum] |= 1 << nOffset;
                else
                    m_aContainer[nNum] &= ~(1 << nOffset);
            }
        }

        public bool IsSet(int nIndex, int nFlag)
        {
            int nNum = nIndex * m_nFlags + nFlag;
            int nOffset = nNum % 32;
            nNum /= 32;
            return (nNum < m_aContainer.Count) && ((m_aContainer[nNum] & (1 << nOffset)) != 0);
        }
        public bool IsDefined(int nIndex)
        {
            int nNum = nIndex * m_nFlags / 32;
            return (nNum < m_aContainer.Count);
        }
        public void Clear()
        {
            for (int i = 0; i < m_aContainer.Count; i++)
                m_aContainer[i] = 0;
        }

        public int GetNFlags()
        {
            return m_nFlags;
        }
        public int Count()
        {
            // Number of whole indexes the words can hold: 16 words with 3 flags give 512 / 3 =
            // 170.
            return m_aContainer.Count * 4 * 8 / m_nFlags;
        }
        private bool IsComplete(uint n)
        {
            return Count() > n;
        }

    }
}
