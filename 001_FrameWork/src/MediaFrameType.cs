namespace FrameWork
{
    /// <summary>
    /// MEDIAFRAME_NONE is 0, so an unset frame type reads as no frame.
    /// </summary>
    public enum MediaFrameType
    {
        MEDIAFRAME_NONE,
        MEDIAFRAME_KEY,			// key frame (for I, IDR and SPS, PPS NALs)
        MEDIAFRAME_DELTA,		// delta frame (for P NAL)
        MEDIAFRAME_REPEAT       // repeat frame
    }
}
