/*
 * List update flags, each on its own bit so that several can be combined with bitwise or.
 */
using System.Net.Sockets;



namespace FrameWork
{
    public enum ListUpdateStatus
    {
        LISTUPDATE_CLIENTSOPEN = 0x01,
	    LISTUPDATE_CLIENTSCLOSED = 0x02,
	    LISTUPDATE_SESSIONSOPEN = 0x04,
	    LISTUPDATE_SESSIONSCLOSED = 0x08,
	    /// <summary>
	    /// LISTUPDATE_SESSIONS is 0x0C, with both session bits set.
	    /// </summary>
	    LISTUPDATE_SESSIONS = (LISTUPDATE_SESSIONSOPEN | LISTUPDATE_SESSIONSCLOSED),
        LISTUPDATE_SEEKSALWAYS = 0x10
    }
}
