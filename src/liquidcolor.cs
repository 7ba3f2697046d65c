using System.Runtime.InteropServices;

/** One RGBA palette color, 8 bits per channel: */
public struct liq_color
{
    public byte r, g, b, a;
}

/// <summary>
/// Entries always marshals as 256 slots, but only the first count of them hold colors.
/// </summary>
public struct liq_palette
{
    /** Number of entries in the palette: */
    public int count;

    /** RGBA colors, only the first [count] entries are used */
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
    public liq_color[] entries;
}

public enum liq_error
{
    LIQ_OK = 0,

    /*
     Unsuccessful processing. Make it higher than 99 to leave
     space for unexpected errors.
     */

    LIQ_QUALITY_TOO_LOW = 99,

    /// <summary>
    /// Later members count up from here, so LIQ_INVALID_POINTER is 105. Inserting one shifts every
    /// code after it.
    /// </summary>
    LIQ_VALUE_OUT_OF_RANGE = 100,
    LIQ_OUT_OF_MEMORY,
    LIQ_ABORTED,
    LIQ_BITMAP_NOT_AVAILABLE,
    LIQ_BUFFER_TOO_SMALL,
    LIQ_INVALID_POINTER,
};
