/*
 * Flags: None is 0, GamePlay 1, and MaxValue 1 << 31, which is int.MinValue.
 */
using System;

[Flags]
public enum MultiTesting
{
    None = 0 << 1,
    GamePlay = 1,
    MaxValue = 1 << 31,
}
