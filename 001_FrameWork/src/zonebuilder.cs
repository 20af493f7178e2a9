using System;
using System.IO;
using System.Collections.Generic;

namespace FrameWork
{
    /// <summary>
    /// Builds zone of soundfont preset
    /// </summary>
    class ZoneBuilder : StructureBuilder
    {
        /// <summary>
        /// The previous zone read. Its counts are only known once the next record's start indices
        /// arrive.
        /// </summary>
        private Zone lastZone;
        /// <summary>
        /// Reads binary data
        /// </summary>
        /// <param name="br">Reader</param>
        /// <returns>Object containig data</returns>
        public override object Read(System.IO.BinaryReader br)
        {
            Zone z = new Zone();
            z.generatorIndex = br.ReadUInt16();
            z.modulatorIndex = br.ReadUInt16();




            // Counts come from the next record's start. Example: generator indices 4 then 9 give
            // the earlier zone 5 generators. A smaller next index wraps through the UInt16 cast.
            if (lastZone != null)
            {
                lastZone.generatorCount = (UInt16)(z.generatorIndex - lastZone.generatorIndex);
                lastZone.modulatorCount = (UInt16)(z.modulatorIndex - lastZone.modulatorIndex);
            }
           
            data.Add(z);
            lastZone = z;
            return z;
        }
        /// <summary>
        /// Writes nothing; only checks that the object is a zone
        /// </summary>
        /// <param name="bw">Writer</param>
        /// <param name="o">Zone object</param>
        public override void Write(System.IO.BinaryWriter bw, object o)
        {
            Zone z = (Zone)o;
        }
        /// <summary>
        /// Loads data and assigns modulators and generators
        /// </summary>
        /// <param name="modulators">Array of modulators of soundfont</param>
        /// <param name="generators">Array of generators of soundfont</param>
        public void Load(Modulator[] modulators, Generator[] generators)
        {
            // The last record only closes the counts of the zone before it. It gets no arrays and
            // is removed afterwards.
            for (int i = 0; i < data.Count - 1; i++)
            {
                Zone z = (Zone)data[i];
                z.Generators = new Generator[z.generatorCount];
                System.Array.Copy(generators, z.generatorIndex, z.Generators, 0, z.generatorCount);

                z.Modulators = new Modulator[z.modulatorCount];
                System.Array.Copy(modulators, z.modulatorIndex, z.Modulators, 0, z.modulatorCount);

            }
            // Load must run once, after all records have been read. A second call would drop
            // another real zone.
            data.RemoveAt(data.Count - 1);

        }
        /// <summary>
        /// Zones of preset
        /// </summary>
        public Zone[] Zones
        {
            get
            {
                List<Zone> result = new List<Zone>();
                foreach (var item in data)
                {
                    result.Add(item as Zone);
                }
                return result.ToArray();
            }
        }
        /// <summary>
        /// Length
        /// </summary>
        public override int Length
        {
            // Each record is two UInt16 values, 4 bytes in all.
            get { return 4; }
        }
    }
}
