/*
 * Defines ShowType and the TriggerStage flags; each stage is one bit, so WillEnterLevel and
 * DidEnterLevel OR-ed give 12.
 */
using System;
using UnityEngine;

namespace CrossChallenge {
    [Serializable]
    public enum ShowType { None, Answer, Placeholder, Hint, }

    [Flags]
    public enum TriggerStage { BeforeScene = 1, AfterScene = 1 << 1, WillEnterLevel = 1 << 2, DidEnterLevel = 1 << 3, WillExitLevel = 1 << 4, DidExitLevel = 1 << 5, MatchAnswer = 1 << 6, MatchAnswerFinished = 1 << 7, }

}
