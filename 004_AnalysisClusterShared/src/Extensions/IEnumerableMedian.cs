/*
 * Extension methods that return the middle element of an int sequence, either directly or through
 * a selector.
 */
namespace AnalysisCluster.Shared.Extensions;

public static class IEnumerableMedian
{
    public static int Median(this IEnumerable<int> source)
    {
        ArgumentNullException.ThrowIfNull(source, nameof(source));

        var sorted = source.OrderBy(x => x).ToArray();
        if (sorted.Length == 0)
        {
            throw new InvalidOperationException("Sequence contains no elements");
        }

        // There is no averaging: with an even count the upper middle is taken, so {1, 2, 3, 4}
        // gives 3.
        return sorted[sorted.Length / 2];
    }

    public static int Median<T>(this IEnumerable<T> source, Func<T, int> selector)
        => source.Select(selector).Median();
}
