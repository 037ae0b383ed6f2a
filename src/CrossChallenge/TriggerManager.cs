/*
 * Keeps one fixed list of triggers and, for a given stage, runs Check on each trigger whose stage
 * mask overlaps that stage.
 */
using System.Collections.Generic;

namespace CrossChallenge
{
	public static class TriggerManager
	{
		private static readonly List<TriggerBase> triggers = new List<TriggerBase>
		{
			new GuideTrigger(),
		};

		/// <summary>
		/// 在关卡的某个阶段运行所有关心该阶段的触发器
		/// </summary>
		public static void Check(TriggerStage stage)
		{
			foreach (var trigger in triggers)
			{
				if (trigger.IsTriggeredAt(stage))
				{
					trigger.Check(stage);
				}
			}
		}
	}
}
