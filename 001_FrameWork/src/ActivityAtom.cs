/*
 * Holds an activity type, a context string and a 64-bit version. Only the context and version are
 * serialized, so aType must come from the constructor when reading.
 */
namespace FrameWork
{
    public class ActivityAtom
    {
        public ACTIVITYTYPE aType;
        public string m_strContext = "";
        public ActivityAtom(ACTIVITYTYPE aType)
        {
            this.aType = aType;
        }
        public long m_nCompressedVersion;
        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteString(m_strContext);
            rBuf.WriteInt64(m_nCompressedVersion);
        }
        public void ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_strContext = rBuf.ReadString();
            m_nCompressedVersion = rBuf.ReadInt64();
        }
    }
}
