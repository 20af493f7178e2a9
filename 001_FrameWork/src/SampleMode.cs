/*
 * Sample playback modes with explicit values 0 to 3.
 */
namespace FrameWork
{
    public enum SampleMode
    {
        NoLoop = 0,
        LoopContinuously = 1,
        ReservedNoLoop = 2,
        LoopAndContinue = 3
    }
}
