/*
 * Stream kinds numbered 0 to 3; values are sequential, not separate bits: MEDIASTREAM_SCRIPT's 3
 * equals VIDEO|AUDIO.
 */
namespace FrameWork
{
    public enum MediaStreamFlags
    {
        MEDIASTREAM_NONE,
        MEDIASTREAM_VIDEO,
        MEDIASTREAM_AUDIO,
        MEDIASTREAM_SCRIPT
    }
}
