namespace FrameWork
{
    #region enumNONWINDOWSFLAGS
    // a set of flags that are used mainly for open type code to distinguish between certain features that the nonwindows plattform
    // is able to provide while Windows does not offer them (therefore the enums named NonWindows) or it is not safe to use them
	// in certain occasions (such as with certain okt::VariantRenderers)
	
	public enum NonPureWindowsFlags
	{
		/// <summary>
		/// Each nonzero value is its own power of two, so platforms can be combined with OR and
		/// tested with AND; NONE is 0.
		/// </summary>
		NONWINDOWSFLAGS_NONE				= 0,
		NONWINDOWSFLAGS_APPLEMOBILE_PHONE	= 1,
		NONWINDOWSFLAGS_SILVERLIGHT			= 2,
        NONWINDOWSFLAGS_ANDROIDMOBILE		= 4,
		NONWINDOWSFLAGS_APPLEMOBILE_IPAD		= 8,
        NONWINDOWSFLAGS_WINDOWSPHONE        = 16
	}
    #endregion
}
