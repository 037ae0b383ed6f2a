/*
 * String comparison helper; usable as a static call or as an extension on a string. Two nulls
 * compare equal, and a null never equals a non-null string.
 */
using System;

public static class StringUtil
{
    public static bool IsEqualToIgnoreCase(this string a, string b)
    {
        return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
}
