/*
 * Forwards level lifecycle and answer-matching trigger stages to the guide event bus as
 * GUIDE_PROGRESS events that carry the stage.
 */
using Core.Events;
using Core.Extensions;

namespace CrossChallenge
{
	public class GuideTrigger : TriggerBase
	{
		protected override TriggerStage TriggerStage
		{
			get
			{
				// Flags of the six stages handled in Check; a stage added here needs a matching
				// case in Check or it dispatches nothing.
				return TriggerStage.WillEnterLevel
				       | TriggerStage.DidEnterLevel
				       | TriggerStage.WillExitLevel
				       | TriggerStage.DidExitLevel
				       | TriggerStage.MatchAnswer
				       | TriggerStage.MatchAnswerFinished;
			}
		}

		public override void Check(TriggerStage stage)
		{
			// Each case dispatches exactly the stage it received; any other value, including
			// several flags combined, falls through without dispatching.
			switch (stage)
			{
				case TriggerStage.WillEnterLevel:
					GuideManager.EventBus.DispatchEvent(CrossAppEventType.GUIDE_PROGRESS, TriggerStage.WillEnterLevel);
					return;
				case TriggerStage.DidEnterLevel:
					GuideManager.EventBus.DispatchEvent(CrossAppEventType.GUIDE_PROGRESS, TriggerStage.DidEnterLevel);
					return;
				case TriggerStage.WillExitLevel:
					GuideManager.EventBus.DispatchEvent(CrossAppEventType.GUIDE_PROGRESS, TriggerStage.WillExitLevel);
					return;
				case TriggerStage.DidExitLevel:
					GuideManager.EventBus.DispatchEvent(CrossAppEventType.GUIDE_PROGRESS, TriggerStage.DidExitLevel);
					return;
				case TriggerStage.MatchAnswer:
					GuideManager.EventBus.DispatchEvent(CrossAppEventType.GUIDE_PROGRESS, TriggerStage.MatchAnswer);
					return;
				case TriggerStage.MatchAnswerFinished:
					GuideManager.EventBus.DispatchEvent(CrossAppEventType.GUIDE_PROGRESS, TriggerStage.MatchAnswerFinished);
					return;
			}
		}
	}
}
