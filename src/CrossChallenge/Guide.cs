/*
 * Base for one-time tutorial overlays whose completion is stored per guide type. Show activates
 * the content, calls the subclass hook and, when autoHideInTime is positive, schedules AutoHide.
 * Done cancels that schedule, calls OnHide, saves the type as done and deactivates the content.
 */
using UnityEngine;

namespace CrossChallenge
{
	public abstract class Guide : MonoBehaviour
	{
		private const string KEY_FORMAT = "crossch_guide_{0}";

		public GameObject content;
		
		public float autoHideInTime;
		
		public abstract GuideType Type { get; }
		
		protected abstract void OnShow(GuideContext context);
		
		protected abstract void OnHide();

		public virtual void Initialize()
		{}
		
		public virtual void Deinitialize()
		{}
		
		public void Show(GuideContext context)
		{
			content.SetActive(true);
			OnShow(context);

			if (autoHideInTime > 0)
			{
				this.Invoke(nameof(AutoHide), autoHideInTime);
			}
		}

		protected virtual void AutoHide()
		{
			Done();	
		}
		
		public void Done()
		{
			// Cancelling first keeps a pending AutoHide from calling Done again after a manual
			// finish.
			CancelDone();
			OnHide();
			SetDone(Type, true);
			content.SetActive(false);
		}

		protected void CancelDone()
		{
			CancelInvoke(nameof(AutoHide));
		}

		public bool IsShowing()
		{
			return content.activeSelf;
		}

		public static void SetDone(GuideType type, bool isDone)
		{
			// The key embeds the enum name, so renaming a GuideType member loses its stored flag.
			CPlayerPrefs.SetBool(
				string.Format(KEY_FORMAT, type.ToString()), 
				isDone);
			CPlayerPrefs.Save();
		}
		
		public static bool IsDone(GuideType type)
		{
			return CPlayerPrefs.GetBool(
				string.Format(KEY_FORMAT, type.ToString()),
				false);
		}
	}
}
