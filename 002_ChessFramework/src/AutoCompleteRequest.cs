/*
 * Builds an autocomplete query from field flags and a prefix, and writes both into one
 * size-prefixed block.
 */
using System;

namespace ChessFrameWork;

using FrameWork;

public class AutoCompleteRequest
{
    /// <summary>
    /// The four single-bit values can be combined, and PLAYER, TOURNAMENT and ANY are preset unions
    /// of them.
    /// </summary>
    [Flags]
    public enum Flags
    {
        LASTNAME  = 0x01,
        FIRSTNAME = 0x02,
        EVENT     = 0x04,
        SITE      = 0x08,
        PLAYER    = LASTNAME | FIRSTNAME,
        TOURNAMENT = SITE | EVENT,
        ANY = LASTNAME | FIRSTNAME | EVENT | SITE
    }

    private int m_idRequest;
    private string m_strQuery;

    private Flags m_flags;

    public AutoCompleteRequest(Flags _flags, string _strPrefix, int _idRequest)
    {
        m_idRequest = _idRequest;
        m_strQuery = _strPrefix;
        m_flags = _flags;
    }

    public void WriteToDataBuffer(DataBuffer _bf)
    {
        _bf.BeginSizedWrite();

        // The flags int comes before the string, so a reader must take them in that order.
        _bf.WriteInt((int)m_flags);
        _bf.WriteString(m_strQuery);

        _bf.EndSizedWrite();
    }
}
