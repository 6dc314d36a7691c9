namespace BDEditor.TimeModule
{
    public enum TCFrameMode
    {
	    TC_Rate_23_976 = 279,		// 23.976 fps
	    TC_Rate_23_976_Actual = 8215,
	    TC_Rate_24     = 23,		// 24.000 fps
	    TC_Rate_25     = 24,		// 25.000 fps
	    TC_Rate_29_97  = 29,		// 29.97  fps
        TC_Rate_29_97_Actual = 8221,// 29.97002997002997 fps
        TC_Rate_30     = 4125,		// 30     fps
        TC_Rate_29_97DF= 285,		// 29.97  fps, drop frame
	    /// <summary>
	    /// Shares value 29 with TC_Rate_29_97, so the two compare equal and ToString may return
	    /// either name.
	    /// </summary>
	    TC_Rate_29_97NDF=29,		// 29.97  fps, non-drop
	    TC_Rate_47_952 = 47,		// 47.952 fps
	    TC_Rate_48     = 303,		// 48.000 fps
	    TC_Rate_50     = 49,		// 50.000 fps
	    TC_Rate_59_94  = 59,		// 59.94  fps
        TC_Rate_59_94_Actual = 8251,// 59.94005994005994 fps
        TC_Rate_59_94DF= 315,		// 59.94  fps	drop frame
	    /// <summary>
	    /// Shares value 59 with TC_Rate_59_94; the same naming ambiguity applies.
	    /// </summary>
	    TC_Rate_59_94NDF=59,		// 59.94  fps	non-drop
        TC_Rate_60     = 4155,		// 60     fps
	    TC_Rate_100    = 99,		// 100	  fps
        TC_Rate_120    = 119,       // 120	  fps
        TC_Rate_250    = 249,	    // 250	  fps
        /// <summary>
        /// -1 marks an unknown rate.
        /// </summary>
        TC_Rate_Unknown = -1		        // Unknown
    }
}
