/*
 * Holds character and fair-play ratings, their counts and three applause values, and moves all
 * eleven as shorts through a DataBuffer in a fixed order.
 */
using FrameWork;

namespace ChessFrameWork
{
    public class EvaluationResults
    {
        public short m_nBadCharacter { get; set; }
        public short m_nGoodCharacter { get; set; }
        public short m_nFairPlay { get; set; }
        public short m_nUnfairPlay { get; set; }
        public short m_nCntBadCharacter { get; set; }
        public short m_nCntGoodCharacter { get; set; }
        public short m_nCntFairPlay { get; set; }
        public short m_nCntUnfairPlay { get; set; }
        public short m_nGameApplause { get; set; }
        public short m_nEventApplause { get; set; }
        public short m_nSupportApplause { get; set; }

        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            // The order here puts good character before bad, unlike the property declarations;
            // ReadFromDataBuffer keeps this same order, and a mismatch would put values into the
            // wrong fields.
            rBuf.WriteShort(m_nGoodCharacter);   //  1 - 5
            rBuf.WriteShort(m_nBadCharacter);    //  1 - 5
            rBuf.WriteShort(m_nFairPlay);        //  1 - 5
            rBuf.WriteShort(m_nUnfairPlay);      //  1 - 5
            rBuf.WriteShort(m_nCntGoodCharacter);
            rBuf.WriteShort(m_nCntBadCharacter);
            rBuf.WriteShort(m_nCntFairPlay);
            rBuf.WriteShort(m_nCntUnfairPlay);
            rBuf.WriteShort(m_nGameApplause);      // 0 - 3
            rBuf.WriteShort(m_nEventApplause);     // 0 - 3
            rBuf.WriteShort(m_nSupportApplause);   // 0 - 3

            // An empty sized section follows the fields, and ReadFromDataBuffer opens and closes a
            // matching section after its eleven reads.
            rBuf.BeginSizedWrite();
            rBuf.EndSizedWrite();
        }

        public bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_nGoodCharacter = rBuf.ReadShort();
            m_nBadCharacter = rBuf.ReadShort();
            m_nFairPlay = rBuf.ReadShort();
            m_nUnfairPlay = rBuf.ReadShort();
            m_nCntGoodCharacter = rBuf.ReadShort();
            m_nCntBadCharacter = rBuf.ReadShort();
            m_nCntFairPlay = rBuf.ReadShort();
            m_nCntUnfairPlay = rBuf.ReadShort();
            m_nGameApplause = rBuf.ReadShort();
            m_nEventApplause = rBuf.ReadShort();
            m_nSupportApplause = rBuf.ReadShort();

            // Always reports true; the values read are not checked against the ranges noted on the
            // writes.
            rBuf.BeginSizedRead();
            rBuf.EndSizedRead();
            return true;
        }
    }
}
