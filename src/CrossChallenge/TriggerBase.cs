/*
 * Base of triggers: each declares a flag mask of stages, and IsTriggeredAt matches on any
 * overlapping flag.
 */
namespace CrossChallenge
{
	public abstract class TriggerBase
	{
		/// <summary>
		/// 触发器关心的阶段（可组合）
		/// </summary>
		protected abstract TriggerStage TriggerStage { get; }

		public abstract void Check(TriggerStage stage);

		public bool IsTriggeredAt(TriggerStage stage)
		{
			return (TriggerStage & stage) != 0;
		}
	}
}
