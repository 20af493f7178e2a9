/*
 * Reads an autocomplete reply, a count and then that many strings in one sized block, lowercasing
 * each into Result.
 */
using System.Collections.Generic;

namespace ChessFrameWork;

using FrameWork;

public class AutoCompleteResponse
{
    private List<string> m_lstRes = new();

    public AutoCompleteResponse()
    {
    }

    /// <summary>
    /// Always returns true, and the list is never cleared, so a second call appends to earlier
    /// results.
    /// </summary>
    public bool ReadFromDataBuffer(DataBuffer _bf)
    {
        _bf.BeginSizedRead();

        var cnt = _bf.ReadInt();

        for (var i = 0; i < cnt; i++)
        {
            var str = _bf.ReadString();
            str = str.ToLower();

            m_lstRes.Add(str);
        }

        _bf.EndSizedRead();

        return true;
    }

    public List<string> Result
    {
        get { return m_lstRes; }
    }
}
