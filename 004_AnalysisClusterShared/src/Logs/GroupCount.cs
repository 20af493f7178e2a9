/*
 * Key/count pairs for grouped counts, in a long-keyed and a generic form, plus extensions that
 * fold a sequence of pairs into a dictionary. When a key repeats, the dictionary sums its counts.
 * The long-keyed pair can be flagged as stashed, which appends a plus sign to its displayed key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnalysisCluster.Shared.Logs
{
    public class GroupCount
    {
        public GroupCount(long key, long count) : this(key, count, false)
        {
            
        }

        public GroupCount(long key, long count, bool stashed)
        {
            Key = key;
            Count = count;
            Stashed = stashed;
        }

        public long Key { get; set; }
        public long Count { get; set; }
        public bool Stashed {  get; set; }

        public String Display
        {
            get
            {
                // An unstashed key 5 shows as "5"; the same key when stashed shows as "5+".
                if (!Stashed) return Key.ToString();
                return $"{Key}+";
            }
        }
    }

    public class GroupCount<TKey>
    {
        public GroupCount(TKey key, long count)
        {
            Key = key;
            Count = count;
        }
        public TKey Key { get; set; }
        public long Count { get; set; }
    }

    public static class GroupCountExtensions
    {
        public static Dictionary<int, long> ToDictionary(this IEnumerable<GroupCount> groupCounts)
        {
            Dictionary<int, long> result = new Dictionary<int, long>();
            foreach (GroupCount gc in groupCounts)
            {
                // The long key is narrowed to int, so keys outside int range do not keep their
                // value and may merge with other keys.
                int key = (int) gc.Key;

                // Repeated keys add up, e.g. pairs (3,2) and (3,5) give 3 → 7.
                if (result.ContainsKey(key))
                {
                    result[key] += gc.Count;
                }
                else
                {
                    result.Add(key, gc.Count);
                }
            }

            return result;
        }

        public static Dictionary<TKey, long> ToDictionary<TKey>(this IEnumerable<GroupCount<TKey>> groupCounts)
        {
            Dictionary<TKey, long> result = new Dictionary<TKey, long>();
            foreach (GroupCount<TKey> gc in groupCounts)
            {
                TKey key = gc.Key;
                // A null string key becomes the empty string, on the source item as well, so
                // null-keyed string groups are counted under "".
                if (key is null && typeof(TKey) == typeof(string)) key = gc.Key = (TKey) Convert.ChangeType("", typeof(TKey));
                // Null keys of any other type are skipped, because a Dictionary cannot hold a null
                // key.
                if (key is not null)
                {
                    if (result.ContainsKey(key))
                    {
                        result[key] += gc.Count;
                    }
                    else
                    {
                        result.Add(key, gc.Count);
                    }
                }
            }

            return result;
        }
    }
}
