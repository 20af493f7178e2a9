/*
 * Merges dictionaries by adding the values stored under matching keys. There are overloads for
 * numeric values, for nested per-key numeric dictionaries, for WorkTimeRatio values and for
 * sequences, which are concatenated. Each two-argument overload copies the left dictionary and
 * folds the right one into the copy, so neither input is changed. The nested overload calls the
 * flat numeric one for each inner dictionary, and the list overloads fold their dictionaries
 * through that same two-argument numeric one.
 */
using System.Numerics;

namespace AnalysisCluster.Shared.Reports;

public static partial class DictionaryHelpers
{
    public static Dictionary<TKey, Dictionary<TKey2, TValue>> AddDictionaries<TKey, TKey2, TValue>(
        IDictionary<TKey, Dictionary<TKey2, TValue>> left, IDictionary<TKey, Dictionary<TKey2, TValue>> right)
        where TValue : INumber<TValue>
    {
        // The copy shares left's inner dictionaries, but each key touched below gets a new inner
        // dictionary from the flat overload, so left's inner dictionaries are never written.
        Dictionary<TKey, Dictionary<TKey2, TValue>> sum = new(left);
        foreach (var keyValue in right)
        {
            if (!sum.ContainsKey(keyValue.Key))
                sum.Add(keyValue.Key, []);

            sum[keyValue.Key] = AddDictionaries(sum[keyValue.Key], keyValue.Value);
        }

        return sum;
    }

    public static Dictionary<TKey, TValue> AddDictionaries<TKey, TValue>(
        IDictionary<TKey, TValue> left, IDictionary<TKey, TValue> right)
        where TValue : INumber<TValue>
    {
        Dictionary<TKey, TValue> sum = new(left);
        foreach (var keyValue in right)
        {
            if (!sum.ContainsKey(keyValue.Key))
                sum.Add(keyValue.Key, TValue.Zero);

            // Example: {1:2, 3:4} plus {3:5, 7:1} gives {1:2, 3:9, 7:1}, because a key found only
            // in right starts at zero.
            sum[keyValue.Key] += keyValue.Value;
        }

        return sum;
    }

    public static Dictionary<TKey, WorkTimeRatio> AddDictionaries<TKey>(
        IDictionary<TKey, WorkTimeRatio> left, IDictionary<TKey, WorkTimeRatio> right)
    {
        Dictionary<TKey, WorkTimeRatio> sum = new(left);
        foreach (var keyValue in right)
        {
            if (!sum.ContainsKey(keyValue.Key))
                sum.Add(keyValue.Key, new WorkTimeRatio());

            sum[keyValue.Key] += keyValue.Value;
        }

        return sum;
    }

    public static Dictionary<TKey, IEnumerable<TValue>> AddDictionaries<TKey, TValue>(
        IDictionary<TKey, IEnumerable<TValue>> left, IDictionary<TKey, IEnumerable<TValue>> right)
    {
        Dictionary<TKey, IEnumerable<TValue>> sum = new(left);
        foreach (var keyValue in right)
        {
            if (!sum.ContainsKey(keyValue.Key))
                sum.Add(keyValue.Key, new List<TValue>());

            // Concat is lazy, so the merged entry is a view over both sequences and shows later
            // changes to them.
            sum[keyValue.Key] = sum[keyValue.Key].Concat(keyValue.Value);
        }

        return sum;
    }

    /// <summary>
    /// An empty list of dictionaries gives an empty dictionary.
    /// </summary>
    public static Dictionary<TKey, TValue> AddDictionaries<TKey, TValue>
        (params IDictionary<TKey, TValue>[] dictionaries) where TValue : INumber<TValue>
        => dictionaries.Aggregate(new Dictionary<TKey, TValue>(),
            (l, r) => AddDictionaries(l, r));

    public static Dictionary<TKey, TValue> AddDictionaries<TKey, TValue>
        (IEnumerable<IDictionary<TKey, TValue>> dictionaries) where TValue : INumber<TValue>
        => dictionaries.Aggregate(new Dictionary<TKey, TValue>(),
            (l, r) => AddDictionaries(l, r));
}
