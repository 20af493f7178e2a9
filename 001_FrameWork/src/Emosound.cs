/*
 * Sound choices numbered from zero; EMOSOUND_NUM, at 3, equals the number of entries declared
 * before it.
 */
namespace FrameWork
{
    public enum Emosound
    {
        EMOSOUND_NONE,
        EMOSOUND_PING,
        EMOSOUND_GONG,
        EMOSOUND_NUM,
    }
}
