/*
 * Produces pseudo-random numbers from a masked Park-Miller generator. The static Random class
 * creates one shared generator on first use, under a lock, and returns integers in [0,n).
 * Alongside it: a singleton that returns one lazily created GUID, an inclusive integer range built
 * on Pair, and a holder for a uint and its bytes.
 */
using System;
using System.Linq;

namespace FrameWork
{
	#region Random Generator
	//
	// Random Generator
	//
	public class RandomGenerator
    {
        //
        // Park and Miller "minimal" random number generator with a mask.
        // Returns a uniform random deviate between 0.0 and 1.0.
        // Pass 1 (the default) to seed from the system random generator.
        //

        public RandomGenerator(long _idum = 1)
        {
            idum = _idum;

            IA = 16807;
            IM = 2147483647;
            AM = 1.0 / IM;
            IQ = 127773;
            IR = 2836;
            MASK = 123459876;
            // The value 1 means "seed from System.Random", so 1 itself can never be used as a
            // literal seed.
            if (idum == 1)
            {
                System.Random random = new System.Random();
                idum = random.Next();
            }
        }


		/// <summary>
		/// Get returns a value in [0,1), so for positive n truncation gives 0..n-1, e.g. 0.73 * 10
		/// gives 7.
		/// </summary>
		public int GetInt(int n)		{ return (int) (Get() * n); }
        public double Get()
        {
            // The mask is XORed in before the step and removed after it, so the stored state stays
            // masked between calls.
            idum ^= MASK;
            long k = idum / IQ;
            // This is Schrage's method: IM = IA*IQ + IR (16807*127773 + 2836), so IA*idum mod IM
            // is computed without overflow.
            idum = IA * (idum - k * IQ) - IR * k;
            if (idum < 0) idum += IM;
            double ans = AM * idum;
            idum ^= MASK;
            return ans;
        }

        /// <summary>
        /// Writes 0..nNumbers-1, then does five passes that swap each slot with a random one,
        /// leaving a permutation. pArr needs at least nNumbers elements.
        /// </summary>
        public void FillSequence(int[] pArr, int nNumbers)
        {
	        for(int i = 0; i < nNumbers; i++) pArr[i] = i;
	        for(int i = 0 ; i < 5 ; i++)
	        {
		        for(int j = 0 ; j < nNumbers ; j++)
		        {
			        int temp = pArr[j];
			        int dst = GetInt(nNumbers);
			        pArr[j] = pArr[dst];
			        pArr[dst] = temp;
		        }
	        }
        }

        //
        // Members:
        //
	    private long         idum;
        private long IA, IM, IQ, IR, MASK;
        private double   AM;
    };

    //
    // Random class
    //
    public static class Random
    {
        private static RandomGenerator gen = null;
        private static readonly object genLock = new object();

	    // In the interval [0,n)
        public static int Get(int n)
        {
            lock (genLock)
            {
                if (gen == null)
                    gen = new RandomGenerator(1);

                return gen.GetInt(n);
            }
         }
    }
	;
	#endregion

	/// <summary>
	/// RandomGuidSource class
	/// </summary>
	public class RandomGuidSource : IGuidSource
	{
		private RandomGuidSource() {}
		/// <summary>
		/// The GUID is made on the first call and returned unchanged after that.
		/// </summary>
		public Guid GetHWGuid()		{ if(m_guid.Equals(System.Guid.Empty)) m_guid = System.Guid.NewGuid(); return m_guid; }

		public static IGuidSource Instance		{ get { return g_src; } }
		//
		private static readonly RandomGuidSource g_src = new RandomGuidSource();

		private System.Guid m_guid;
	};

    //
    // Range class
    //
	public class Range : Pair<int, int>
	{
	    public Range(int nMin, int nMax)		{ First = nMin; Second = nMax; }
        /// <summary>
        /// Both bounds are inclusive: Range(2,5) accepts 2 and 5.
        /// </summary>
        public bool IsInside(int nIs)           { if (First <= nIs && nIs <= Second) return true; else return false; }

	    public int Min					        { get { return First; } set { First = value; } }
	    public int Max					        { get { return Second; } set { Second = value; } }
	    public Range Clone()                    { return new Range(Min, Max); }
    };

    public class ScrollBar
    {

    }

    internal class union
    {
        public uint n = 0;
        public byte[] b = new byte[sizeof(uint)];
    };
}
