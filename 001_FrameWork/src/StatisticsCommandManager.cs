/*
 * Command manager for StatisticsFrame that adds no commands.
 */
namespace FrameWork
{
	public class StatisticsCommandManager : CommandManager
	{
		public StatisticsCommandManager(StatisticsFrame aFrame) : base(aFrame)
		{
		}
	}
}
