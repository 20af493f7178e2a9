/*
 * Holds a magnetic and a true heading and copies them to or from a DataBuffer, magnetic first.
 * Reads must follow the same order as writes.
 */
namespace FrameWork
{
    //Sensors
    public class Compass
    {
        private float m_rMagneticHeading = 0;
        private float m_rTrueHeading = 0;

        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            rBuf.WriteFloat(m_rMagneticHeading);
            rBuf.WriteFloat(m_rTrueHeading);
        }
        public void ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_rMagneticHeading = rBuf.ReadFloat();
            m_rTrueHeading = rBuf.ReadFloat();
        }
    }
}
