/*
 * Base report item fields, and a typed sum over mixed item lists.
 */
using System.Numerics;
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.Reports.ReportItems;

public class ReportItem
{
    public string? Id { get; set; }
    public DateTime DateTime { get; set; }
    public int Cores { get; set; }
    public ServerId? ServerId { get; set; }
}

public static class ReportItemExtensions
{
    /// <summary>
    /// Items of other types are skipped, and empty input yields new T(). The fresh seed is always
    /// the first left operand and the + operators here keep the left DateTime and Cores, so both
    /// come out as defaults.
    /// </summary>
    public static T Aggregate<T>(this IEnumerable<ReportItem> items) where T : ReportItem, IAdditionOperators<T, T, T>, new()
    {
        return items.OfType<T>().Aggregate(new T(), (a, b) => a + b);
    }
}
