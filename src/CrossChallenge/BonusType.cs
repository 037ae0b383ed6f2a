/*
 * Combinable flags: Letter is 1 and Star is 2, so both OR-ed together give 3.
 */
using System;
using UnityEngine;

namespace CrossChallenge {
    [Flags]
    public enum BonusType { None = 0, Letter = 1, Star = 1 << 1, }
}
