/*
 * Serializable records of extra words, each with its level and a rewarded flag, plus an integer
 * rewarded count.
 */
using Core;
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.Events;
using Core.Extensions;
using SimpleJSON;

namespace CrossChallenge {
	[Serializable]
	public class ExtraWordsProgressInfo {
        public List<ExtraWordRecord> extraWordRecords;
        public int rewardedCount;
    }

    [Serializable]
    public class ExtraWordRecord {
        public string word;
        public int level;
        public bool rewarded;
    }
}
