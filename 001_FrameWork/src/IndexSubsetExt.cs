/*
 * Extension methods on IIndexSubset: AsEnumerable yields entries lazily by position, and FindIndex
 * uses the subset's own Find when it is searchable, otherwise scans linearly and returns -1 if
 * absent.
 */
using System.Collections.Generic;

namespace FrameWork
{
	public static class IndexSubsetExt
	{
		public static IEnumerable<int> AsEnumerable(this IIndexSubset _subset)
		{
			int cntTotal = _subset.Count;
			for (int i0 = 0; i0 < cntTotal; ++i0)
			{
				yield return _subset[i0];
			}
		}

		public static int FindIndex(this IIndexSubset _subset, int _inx)
		{
			if (_subset is ISearchableIndexSubset)
			{
				return (_subset as ISearchableIndexSubset).Find(_inx);
			}

			for (int i = 0; i < _subset.Count; ++i)
			{
				if (_subset[i] == _inx)
					return i;
			}

			return -1;
		}
	}
}
