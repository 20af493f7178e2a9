/*
 * Search helpers for lists and arrays that return the index of the first item matching a
 * predicate, or -1 when none matches, plus an in-place remove-all.
 */
using System.Collections.Generic;

namespace FrameWork
{
    public static class LinqUtil
    {

        #region FindIndex<T> 等効コードは Jit Specialize されないので Array Version を提供
        public static int FindIndex<T>(List<T> _lst, System.Predicate<T> _pred)
        {
            for (int i = 0; i < _lst.Count; ++i)
            {
                var item = _lst[i];
                if (_pred(item))
                {
                    return i;
                }
            }
            return -1;
        }

        public static int FindIndex<T>(T[] _arr, System.Predicate<T> _pred)
        {
            for (int i = 0; i < _arr.Length; ++i)
            {
                var item = _arr[i];
                if (_pred(item))
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion


        #region RemoveAll コード圧縮優先
        // page moveにて再実装として必要
        // RemoveAtを利用した大量な移動が発生する
        // 単純なコード一個づつ呼ぶと Compare == Predicate Compareの呼び出しコストが追加されている
        private static int SRemoveAll<T>(List<T> _lst, System.Predicate<T> _pred)
        {
            //O(N)
            int rc = 0;//writer

            // Keeps a write index rc and moves each kept item down to it, so after one pass the
            // kept items sit at the front in their old order. A single RemoveRange then cuts the
            // tail. Example: removing evens from [1,2,3,4] writes 3 into slot 1, leaves rc at 2,
            // and RemoveRange(2,2) leaves [1,3] and returns 2.
            for (int i = 0; i < _lst.Count; i++)
            {
                T t = _lst[i];
                if (_pred(t))
                {
                }
                else
                {
                    if (i != rc)
                    {
                        _lst[rc] = t;
                    }
                    ++rc;
                }
            }
            int rv = _lst.Count - rc;
            _lst.RemoveRange(rc, rv);
            return rv;
        }

        #endregion


    }
}
