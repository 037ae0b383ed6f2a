/*
 * Dialog context holding an IsReward flag, false unless passed, plus an optional source string.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CrossChallengeRewardContext : DialogContext {
	public bool IsReward { get; private set; }
	
	public CrossChallengeRewardContext(bool isReward = false, string from = null) : base(from) {
		IsReward = isReward;
	}
}
