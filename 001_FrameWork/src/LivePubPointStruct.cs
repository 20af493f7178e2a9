using FrameWork;


namespace FrameWork
{
    /// <summary>
    /// FORMAT_NONE is 0, the value of an unset format.
    /// </summary>
    public enum LivePubPointFormat
    {
        FORMAT_NONE,
        FORMAT_RTMP,
        FORMAT_SMOOTHSTREAMING,
        FORMAT_RTPMPEG2TS
    }

    /// <summary>
    /// ACTION_INPROGRESS is 100, well above the rest, so it does not move when new actions are
    /// appended after ACTION_DELETEURLSTREAMING.
    /// </summary>
    public enum LivePubPointAction	// these are actions that can be triggered on the LiveMediaServer instance
    {
        ACTION_NONE,
        ACTION_STOP,
        ACTION_SHUTDOWN,
        ACTION_DELETE,
        ACTION_CREATECHANNEL,
        ACTION_STARTCHANNEL,
        ACTION_CREATEPROGRAM,
        ACTION_STARTPROGRAM,
        ACTION_CREATELOCATOR,
        ACTION_START,
        ACTION_LINK,
        ACTION_UNLINK,
        ACTION_REQUEST_STATS,
        ACTION_SEND_ALERT,
        ACTION_ADDREDIRECT,
        ACTION_CREATEURLSTREAMING,
        ACTION_STARTURLSTREAMING,
        ACTION_STOPURLSTREAMING,
        ACTION_DELETEURLSTREAMING,
        ACTION_INPROGRESS = 100
    }

    /// <summary>
    /// OK is 0, so a default answer reads as success; the remaining members take implicit values in
    /// order, so inserting one renumbers everything after it.
    /// </summary>
    public enum LivePubPointActionAnswer    // these are the answers to the actions
    {
        OK,				// action was performed without any issues
        ALREADY_EXISTS,	// entity on the server to be created on the server (eg channel) exists already
        NOT_FOUND,		// entity accessed on the server does not exist (any more)
        UNKNOWN,		// unknown result
        FEEDBACK,	// feedback is OK (you can proceed to start it)
        CREATING_FAILED,	// failed to create the entity on the server
        SERVER_NOT_CONNECTED,	// server is not connected to us (socket not open, engine not running)
        TIMEOUT,
        LINKOK,
        LINKNOTOK,
        UNLINKOK,
        UNLINKNOTOK,
        STATS,			// statistics follows
        NVIEWERS,
    }
}
