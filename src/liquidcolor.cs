using System.Runtime.InteropServices;

/** One RGBA palette color, 8 bits per channel: */
public struct oblefen_color
{
    public byte r, g, b, a;
}

/// <summary>
/// Entries always marshals as 256 slots, but only the first count of them hold colors.
/// </summary>
public struct oblefen_palette
{
    /** Number of entries in the palette: */
    public int count;

    /** RGBA colors, only the first [count] entries are used */
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
    public oblefen_color[] entries;
}

public enum oblefen_error
{
    OBLEFEN_OK = 0,

    /*
     Unsuccessful processing. Make it higher than 99 to leave
     space for unexpected errors.
     */

    OBLEFEN_QUALITY_TOO_LOW = 99,

    /// <summary>
    /// Later members count up from here, so OBLEFEN_INVALID_POINTER is 105. Inserting one shifts every
    /// code after it.
    /// </summary>
    OBLEFEN_VALUE_OUT_OF_RANGE = 100,
    OBLEFEN_OUT_OF_MEMORY,
    OBLEFEN_ABORTED,
    OBLEFEN_BITMAP_NOT_AVAILABLE,
    OBLEFEN_BUFFER_TOO_SMALL,
    OBLEFEN_INVALID_POINTER,
};
