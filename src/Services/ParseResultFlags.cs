using System;

namespace Seeker.Services;

/// <summary>
/// Bit flags, so Failed | Cancelled combine to 3.
/// </summary>
[Flags]
public enum ParseResultFlags
{
    /// <summary>
    /// Zero means no bit is set.
    /// </summary>
    None = 0,
    Failed = 1,
    Cancelled = 2
}
