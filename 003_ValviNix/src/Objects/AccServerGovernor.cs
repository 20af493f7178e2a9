/*
 * A plain mutable holder of five settable values, with no logic of its own.
 */
namespace ValviNix.Objects
{
	public class AccServerGovernor
	{
		public bool Master { get; set; }

		public int PanicLevel { get; set; }

		public int Exceptions { get; set; }

		public int DiskFreeGB { get; set; }

		public bool Shutdown { get; set; }
	}
}
