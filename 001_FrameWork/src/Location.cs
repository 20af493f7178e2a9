/*
 * Holds seven sensor readings as floats (position, altitude, the two accuracies, course and speed)
 * and copies them to or from a DataBuffer.
 */
namespace FrameWork
{
    public class Location
    {

        //Sensors
        public float m_rLatitiude = 0;
        public float m_rLongitude = 0;
        public float m_rAltitide = 0;
        public float m_rHorizontalAccuracy = 0;
        public float m_rVerticalAccuracy = 0;
        public float m_rCourse = 0;
        public float m_rSpeed = 0;

        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            // The order of these writes is the wire format. ReadFromDataBuffer must read the same
            // seven floats in the same order, and a new field has to go in at the same place in
            // both methods.
            rBuf.WriteFloat(m_rLatitiude);
            rBuf.WriteFloat(m_rLongitude);
            rBuf.WriteFloat(m_rAltitide);
            rBuf.WriteFloat(m_rHorizontalAccuracy);
            rBuf.WriteFloat(m_rVerticalAccuracy);
            rBuf.WriteFloat(m_rCourse);
            rBuf.WriteFloat(m_rSpeed);
        }
        public void ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_rLatitiude = rBuf.ReadFloat();
            m_rLongitude = rBuf.ReadFloat();
            m_rAltitide = rBuf.ReadFloat();
            m_rHorizontalAccuracy = rBuf.ReadFloat();
            m_rVerticalAccuracy = rBuf.ReadFloat();
            m_rCourse = rBuf.ReadFloat();
            m_rSpeed = rBuf.ReadFloat();
        }
    }
}
