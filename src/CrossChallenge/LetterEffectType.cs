/*
 * Unknown is 0, so a default LetterEffectType is Unknown, not None.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CrossChallenge {
    public enum LetterEffectType
    {
        Unknown,
        None,
    }
}
