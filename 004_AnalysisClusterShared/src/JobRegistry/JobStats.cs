/*
 * Derives throughput and cost figures from an average job time in milliseconds, using fixed hourly
 * costs per machine.
 */
namespace AnalysisCluster.Shared.JobRegistry;

public class JobStats
{
    public int Count { get; set; }
    public int AvgTimeMS { get; set; }
    public double AvgTimeS => AvgTimeMS / 1000d;
    public double AvgTimeH => AvgTimeMS / 1000d / 3600;
    /// <summary>
    /// When AvgTimeMS is zero, these rates become double infinity rather than throwing.
    /// </summary>
    public double AnalysesPerMS => 1d / AvgTimeMS;
    public double AnalysesPerS => 1 / AvgTimeS;
    public double AnalysesPerH => AnalysesPerS * 3600;
    public double AnalysesPerDollar => AnalysesPerH * EngineHoursPerDollar;
    public double AnalysesPerCent => AnalysesPerH * EngineHoursPerCent;

    public const double CentCostPerHour = 2.7;
    public const int EnginesPerMachine = 2;
    public const int MegaPositions = 720000000;
    /// <summary>
    /// Dividing 2.7 by 2 gives 1.35 cents per engine hour. That is about 0.741 engine hours per
    /// cent and 74.07 per dollar.
    /// </summary>
    public const double CentCostPerEngineHour = CentCostPerHour / EnginesPerMachine;
    public const double DollarCostPerEngineHour = CentCostPerEngineHour / 100d;
    public const double EngineHoursPerCent = 1d / CentCostPerEngineHour;
    public const double EngineHoursPerDollar = EngineHoursPerCent * 100d;
    /// <summary>
    /// Example: an AvgTimeMS of 2000 gives 1800 analyses per hour, so 720000000 / 1800 * 1.35 =
    /// 540000 cents.
    /// </summary>
    public double CostForMegaCent => MegaPositions / AnalysesPerH * CentCostPerEngineHour;
    public double CostForMegaDollar => MegaPositions / AnalysesPerH * DollarCostPerEngineHour;
}
