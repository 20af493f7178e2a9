/*
 * Holds three axis values and copies them to or from a DataBuffer as X, Y, Z. Both methods must
 * keep that order.
 */
namespace FrameWork
{
    //Sensors
    public class Tilt
    {
        public float m_rX = 0;
        public float m_rY = 0;
        public float m_rZ = 0;

        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteFloat(m_rX);
            rBuf.WriteFloat(m_rY);
            rBuf.WriteFloat(m_rZ);
        }
        public void ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_rX = rBuf.ReadFloat();
            m_rY = rBuf.ReadFloat();
            m_rZ = rBuf.ReadFloat();
        }
    }
}
