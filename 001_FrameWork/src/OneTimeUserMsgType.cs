namespace FrameWork
{
    #region enumOneTimeUserMsgType
    /// <summary>
    /// Values step by ten to leave room for related types, as with OT_SENDLINKSTATS 40 and
    /// OT_REQUESTLINKSTATS 41.
    /// </summary>
    public enum OneTimeUserMsgType
    {
        OT_DEFAULT = 0,	// default
        OT_TEST = 1,		// request a problem set, _pData = problem list, _pData2 unused
        OT_QUERYUPDATE = 10,	// request information about an update, szBuffer = name of client, _pData->szBuffer
        OT_COMMANDSTAT = 20,	// command stat dump, szBuffer = unused, _pData = main part of data, _pData2 unused
        OT_CRASHSTAT = 30,	// crash stat dump, szBuffer = unused, _pData = main part of data, _pData2 unused
        OT_SENDLINKSTATS = 40,	// send link stats in case of a wowza error, szBuffer = unused, _pData = ip and link type, _pData2 = wowza data
        OT_REQUESTLINKSTATS = 41,	// request the server to send link stats, szBuffer = unused, _pData = unused, _pData2 unused
        OT_QUERYHELP = 50,// request a set of helpfiles: in _pData is queried (semicolon-separated), then by the server a  zip file containing the files is returned in  pData2
        OT_FEEDBACK = 60,
    }
    #endregion
}
