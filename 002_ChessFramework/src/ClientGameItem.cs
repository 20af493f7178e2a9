/*
 * Client-side game entry that tracks watcher ids, builds a CHeader from the stored game fields,
 * and splits a combined tournament string into site, nation and event.
 */
using System.Text.RegularExpressions;
using FrameWork;

namespace ChessFrameWork;

public class ClientGameItem : GameItem
{

    public ClientGameItem() : base()
    {
    }

    public ClientGameItem(CSocketsMessage rMsg) : base(rMsg)
    {
    }

    public void AddWatcher(int nId, string strName)
    {
        AddWatcherId(nId);
    }

    /// <summary>
    /// A null player is ignored; otherwise only its id is recorded.
    /// </summary>
    public void AddWatcher(PlayerItem pPlayerItem)
    {
        if (pPlayerItem != null)
        {
            AddWatcherId(pPlayerItem.Id);
        }
    }

    public void RemoveWatcher(int idWatcher)
    {
        RemoveWatcherId(idWatcher);
    }

    public override string ToString()
    {
        return base.ToString();
    }

    public CHeader GetHeader()
    {
        CHeader aHeader = new CHeader
        {
            White = Title,
            Black = m_strBlack,
            Event = m_strTourn,
            Round = m_nRound1,
            SubRound = m_nRound2,
            WhElo = m_nEloWhite,
            BlElo = m_nEloBlack,
            Result = m_eGameResult,
            ECOCode = m_nEco
        };
        return aHeader;
    }

    public static bool Split(string _strTourn, out string _strSite, out string _strNat, out string _strEvent)
    {
        _strEvent = _strNat = _strSite = null;
        if (string.IsNullOrEmpty(_strTourn)) return false;

        // The pattern needs site text up to a slash, exactly three capital letters, a comma, then
        // the event; e.g. "Site/ABC,Open" gives "Site", "ABC" and "Open", while "Site/abc,Open"
        // fails and leaves all three outputs null.
        Match m = g_regexTourn.Match(_strTourn);
        if (m.Length == 0)
        {
             return false;
        }
        _strSite = m.Groups["site"].Value;
        _strNat = m.Groups["nat"].Value;
        _strEvent = m.Groups["event"].Value;
        return true;
    }

    private static readonly Regex g_regexTourn = new Regex(@"^(?<site>[^/]*)/(?<nat>[A-Z]{3}),(?<event>.*)$",
        RegexOptions.Compiled | RegexOptions.Singleline);
}
