using System.Windows;

namespace FrameWork
{
    /// <summary>
    /// STREAM_CHAT is 0; the comments name who uses each stream.
    /// </summary>
    public enum StreamEnum
    {
        STREAM_CHAT, // all, these do not contain subclients and use normal updating
        STREAM_VOICE,// participants
        STREAM_MIDI,// masters and spectators
        STREAM_VIDEO// masters and spectators
    }
}
