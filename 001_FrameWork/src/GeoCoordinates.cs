/*
 * Stores a latitude and longitude in degrees with a CBNCode country tag, built from raw doubles or
 * from degree-minute strings that start with a hemisphere letter. The spherical math uses a sphere
 * of radius 6378 and takes degree inputs, converting through dtr and rtd. GetPointOnArc and
 * GetNewPoint return new instances tagged CBN_NONE.
 */
using System;

namespace FrameWork
{
    public class GeoCoordinates
    {
        private Double m_fLatitude;
        private Double m_fLongitude;
        private CBNCode m_cbnCode;

        public GeoCoordinates()
        {

        }
        /// <summary>
        /// Expects strings such as "N48 30.5" and "E2 15". Any first letter other than N or E makes
        /// that value negative, and an empty string fails on the [0] index.
        /// </summary>
        public GeoCoordinates(string str1, string str2)
        {
            float f1, f2;

            if (str1[0] == 'N')
            {
                f1 = 1.0f;
            }
            else
            {
                f1 = -1.0f;
            }

            if (str2[0] == 'E')
            {
                f2 = 1.0f;
            }
            else
            {
                f2 = -1.0f;
            }

            string s1 = str1.Substring(1);
            string s2 = str2.Substring(1);
            float lat = ConvertPart(s1);
            float lon = ConvertPart(s2);

            m_fLatitude = lat * f1;
            m_fLongitude = lon * f2;

        }
        private float ConvertPart(string str)
        {

            // Splits at the first space into whole degrees and minutes, so "48 30.5" gives 48 +
            // 30.5 / 60 = 48.5083. A part with no space makes IndexOf return -1, and Substring
            // then throws.
            int index = str.IndexOf(' ');

            int l = Convert.ToInt32(str.Substring(0,index).Trim());
            string s = str.Substring(index + 1);

            float r = ParseToDouble(s);

            return l + r / 60;
        }

        /// <summary>
        /// Parses without culture rules. A leading minus sets the sign, digits before the first
        /// non-digit form the whole part, and all digits after any non-digit form the fraction. An
        /// empty string returns 0.
        /// </summary>
        public float ParseToDouble(string strDouble)
        {
            float d = 0;
            float fSign = 1;
            if (strDouble.Length > 0)
            {
                int i = 0;
                if (strDouble[0] == '-')
                {
                    fSign = -1;
                    ++i;
                }
                int idx = 0;
                string sWhole = "";
                string sFrac = "";
                for (; i < strDouble.Length; ++i)
                {
                    if (strDouble[i] >= '0' && strDouble[i] <= '9')
                    {
                        if (idx == 0)
                        {
                            sWhole += strDouble[i];
                        }
                        else
                        {
                            sFrac += strDouble[i];
                        }
                    }
                    else
                    {
                        ++idx;
                    }
                }

                if (sFrac.Length > 0)
                {
                    // Example: "30.5" gives 30 + 5 / 10 = 30.5, and "1.2.3" gives 1 + 23 / 100 =
                    // 1.23.
                    d = Convert.ToSingle(sWhole) + Convert.ToSingle(sFrac) / (float)Math.Pow(10, sFrac.Length);
                }
                else
                {
                    d = Convert.ToSingle(sWhole);
                }
                d *= fSign;
            }
            return d;
        }

        public GeoCoordinates(double fLat, double fLong)
        {
            m_fLatitude = fLat;
            m_fLongitude = fLong;
            m_cbnCode = CBNCode.CBN_NONE;
        }
        public void WriteToDataBuffer(DataBuffer rBuf)
        {
            // Coordinates are narrowed to float, so a write and read round trip can lose
            // precision.
            rBuf.WriteFloat((float)m_fLatitude);
            rBuf.WriteFloat((float)m_fLongitude);
            rBuf.WriteInt((int)m_cbnCode);
        }
        public bool ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_fLatitude = rBuf.ReadFloat();
            m_fLongitude = rBuf.ReadFloat();
            m_cbnCode = (CBNCode)rBuf.ReadInt();
            // The fields are assigned before the range check, so a false result still leaves the
            // read values in place.
            return (int)m_cbnCode >= 0 && (int)m_cbnCode <= 454;
        }
        public CBNCode GetCountry()
        {
            return m_cbnCode;
        }

        public void SetCountry(int n)
        {
            m_cbnCode = (CBNCode)n;
        }
        public CBNCode Country
        {
            get
            {
                return m_cbnCode;
            }
            set
            {
                m_cbnCode = value;
            }
        }

        public double GetSphericDist(GeoCoordinates rGeo)
        {
            // Identical points return 0 at once, since rounding can push the Acos argument just
            // past 1 and yield NaN.
            if (rGeo.Latitude == this.Latitude && rGeo.Longitude == this.Longitude)
            {
                return 0.0f;
            }
            return 6378 * Math.Acos(Math.Sin(dtr(Latitude)) * Math.Sin(dtr(rGeo.Latitude)) + Math.Cos(dtr(Latitude)) * Math.Cos(dtr(rGeo.Latitude)) * Math.Cos(dtr(rGeo.Longitude - Longitude)));
        }

        public int GetSphericDistFast(GeoCoordinates rGeo)
        {
            // Flat approximation with fixed factors per degree that ignores latitude. The result
            // is cut to an int, so a difference of 1° in latitude gives 69.
            double lat = 69.1 * (rGeo.Latitude - Latitude);
            double longi = 53.0 * (rGeo.Longitude - Longitude);
            return (int)Math.Sqrt(lat * lat + longi * longi);
        }

        public double GetAzimuthDirection(GeoCoordinates rGeo)
        {
            // Initial bearing toward rGeo, clockwise from north, in radians between -π and π.
            // GetNewPoint takes degrees, so convert before chaining. From (0,0) to (0,1) this
            // gives π/2.
            return -Math.Atan2(Math.Sin(dtr(Longitude - rGeo.Longitude)) * Math.Cos(dtr(rGeo.Latitude)), Math.Cos(dtr(Latitude)) * Math.Sin(dtr(rGeo.Latitude)) - Math.Sin(dtr(Latitude)) * Math.Cos(dtr(rGeo.Latitude)) * Math.Cos(dtr(Longitude - rGeo.Longitude)));
        }

        public GeoCoordinates GetPointOnArc(GeoCoordinates rGeo, double scalar)
        {

            // Central angle between the two points. For identical points Sin(a) is zero, so the
            // weights below become NaN.
            double a = Math.Acos(Math.Sin(dtr(Latitude)) * Math.Sin(dtr(rGeo.Latitude)) + Math.Cos(dtr(Latitude)) * Math.Cos(dtr(rGeo.Latitude)) * Math.Cos(dtr(rGeo.Longitude - Longitude)));

            // Spherical interpolation weights: a scalar of 0 yields this point and 1 yields rGeo.
            // From (0,0) to (0,90) at 0.5, both weights are 0.7071, which gives latitude 0 and
            // longitude 45.
            double fract1 = Math.Sin((1 - scalar) * a) / Math.Sin(a);
            double fract2 = Math.Sin(scalar * a) / Math.Sin(a);

            double x = fract1 * Math.Cos(dtr(Latitude)) * Math.Cos(dtr(Longitude)) + fract2 * Math.Cos(dtr(rGeo.Latitude)) * Math.Cos(dtr(rGeo.Longitude));
            double y = fract1 * Math.Cos(dtr(Latitude)) * Math.Sin(dtr(Longitude)) + fract2 * Math.Cos(dtr(rGeo.Latitude)) * Math.Sin(dtr(rGeo.Longitude));
            double z = fract1 * Math.Sin(dtr(Latitude)) + fract2 * Math.Sin(dtr(rGeo.Latitude));

            double pLat = Math.Atan2(z, Math.Sqrt(x * x + y * y));
            double pLong = Math.Atan2(y, x);

            return new GeoCoordinates(rtd(pLat), rtd(pLong));
        }

        //from point p, go distance k, at bearing a, calculate geocoordinase
        public GeoCoordinates GetNewPoint(double rDistanceKM, double rAzimuth)
        {

            double c = rDistanceKM / 6378.0;

            // Solves the triangle from the pole. b is the new colatitude, from the law of cosines.
            // A is the longitude change, from the law of sines, which Asin limits to ±90°. From
            // (0,0), a distance of 111.3 at azimuth 90 gives b = π/2 and A ≈ 1°, so about (0,1).
            double b = Math.Acos(Math.Cos(c) * Math.Cos(dtr(90 - m_fLatitude)) + Math.Sin(dtr(90 - m_fLatitude)) * Math.Sin(c) * Math.Cos(dtr(rAzimuth)));
            double A = Math.Asin(Math.Sin(c) * Math.Sin(dtr(rAzimuth)) / Math.Sin(b));

            double fLat = 90-rtd(b);
            double fLong = rtd(A) + m_fLongitude;

            return new GeoCoordinates(fLat, fLong);
        }


        private double dtr(double x)
        {
            return x * (Math.PI / 180.0);
        }
        private double rtd(double x)
        {
            return x / (Math.PI / 180.0);
        }

        public double Latitude
        {
            get
            {
                return m_fLatitude;
            }
            set
            {
                m_fLatitude = value;
            }
        }
        public double Longitude
        {
            get
            {
                return m_fLongitude;
            }
            set
            {
                m_fLongitude = value;
            }
        }
    }
}
