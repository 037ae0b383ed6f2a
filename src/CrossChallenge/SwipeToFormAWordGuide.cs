/*
 * Tutorial guide that moves a hand across the letter boxes of a word while a line is drawn behind
 * it, repeating the trace before it finishes. OnShow gets the boxes through the context callback,
 * builds a path through their positions and starts a cycle: ShowStartTween waits 0.15 s, Update
 * moves the hand along the path each frame, ShowEndTween waits 0.1 s, and the cycle then restarts
 * or calls Done once playCount reaches maxCount. Every delay goes through ScheduleAfter, which
 * keeps a single pending task and ignores earlier ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CrossChallenge
{
	public class SwipeToFormAWordContext : GuideContext
	{
		public string word;

		/// <summary>
		/// Number of traces before the guide finishes; zero or less keeps it repeating, since
		/// OnEndTweenComplete only finishes when maxCount is positive.
		/// </summary>
		public int loops = 2;
		/// <summary>
		/// Seconds before the first trace; zero starts it at once.
		/// </summary>
		public float delay = 0.75f;

		public Func<string, List<LetterBox>> GetLetterBoxesWithWord;
	}

	public class SwipeToFormAWord : Guide
	{
		public Image hand;

		private Vector3 targetPosition;

		/// <summary>
		/// True only while the hand is moving; Update does nothing otherwise.
		/// </summary>
		private bool isShowing;

		private List<LetterBox> letterBoxes;

		private string currentWord;

		private PathCalculator path;
		private float moveTime;
		private int maxCount = 2;
		private int playCount;
		private bool isScheduleKilled;

		private Action scheduledTask;
		
		public override GuideType Type { get { return GuideType.SwipeToFormAWord; } }

		protected override void OnShow(GuideContext ctx)
		{
			var context = ctx as SwipeToFormAWordContext;
			// Showing the word already being traced is ignored, so a repeated Show does not
			// restart the trace.
			if (Equals(context.word, currentWord))
				return;
			
			hand.gameObject.SetActive(false);
			if (!Mathf.Approximately(context.delay, 0))
			{
				ScheduleAfter(context.delay, () => 
				{
					KillScheduledTask();
					currentWord = context.word;
					letterBoxes = context.GetLetterBoxesWithWord.Invoke(currentWord);
					maxCount = context.loops;
					
					var positions = letterBoxes.ConvertAll(x => x.transform.position);
					path = new PathCalculator(6f, positions.ToArray());
					moveTime = 0;
					playCount = 0;
					targetPosition = positions[0];
					ShowStartTween();
				});
			}
			else
			{
				KillScheduledTask();
				currentWord = context.word;
				letterBoxes = context.GetLetterBoxesWithWord.Invoke(currentWord);
				maxCount = context.loops;

				var positions = letterBoxes.ConvertAll(x => x.transform.position);
				path = new PathCalculator(6f, positions.ToArray());
				moveTime = 0;
				playCount = 0;
				targetPosition = positions[0];
				ShowStartTween();
			}
		}

		protected override void OnHide()
		{
			KillScheduledTask();
			isShowing = false;
			currentWord = null;
			LineDrawer.instance.Clear();
		}

		private void Update()
		{
			if (isShowing)
			{
				if (path.isFinished(moveTime))
				{
					moveTime = 0;
					playCount++;
					
					ShowEndTween();
				}
				else
				{
					moveTime += Time.deltaTime;
					DrawPath();
				}
			}
		}

		private void ShowStartTween()
		{
			isShowing = false;
			LineDrawer.instance.Begin();
			hand.transform.position = targetPosition;
			hand.gameObject.SetActive(false);

			ScheduleAfter(0.15f, OnStartTweenComplete);
		}

		private void OnStartTweenComplete()
		{
			KillScheduledTask();
			isShowing = true;
			hand.gameObject.SetActive(true);
			DrawPathCallback(0);
		}

		private void ShowEndTween()
		{
			isShowing = false;
			ScheduleAfter(0.1f, OnEndTweenComplete);
		}

		private void OnEndTweenComplete()
		{
			KillScheduledTask();
			LineDrawer.instance.Clear();
			hand.gameObject.SetActive(false);

			if (maxCount > 0 && playCount >= maxCount)
			{
				Done();
			}
			else
			{
				ScheduleAfter(0.1f, RestartTween);
			}
		}

		private void RestartTween()
		{
			KillScheduledTask();
			ShowStartTween();
		}

		private void DrawPath()
		{
			// Path points up to the current time are smoothed and drawn, and the hand is placed on
			// the last point so it leads the line.
			List<Vector3> pathPoints = PathGenerator.GetSmoothPoints(path.CalculatePath(moveTime, DrawPathCallback).ToArray(), 8);
			LineDrawer.instance.Draw(pathPoints.ToArray());
			hand.transform.position = pathPoints[pathPoints.Count - 1];
		}

		private void DrawPathCallback(int index)
		{
		}

		private void ScheduleAfter(float delay, Action action)
		{
			isScheduleKilled = false;
			scheduledTask = action;
			Timer.Schedule(delay, () =>
			{
				// A timer acts only if its action is still the latest scheduled one and nothing
				// killed it since, so older timers from earlier ScheduleAfter calls do nothing.
				if (isScheduleKilled || !ReferenceEquals(scheduledTask, action))
					return;
				
				scheduledTask?.Invoke();
			}, this);
		}
		
		private void KillScheduledTask()
		{
			// Each scheduled callback calls this first, so a task runs at most once.
			isScheduleKilled = true;
			scheduledTask = null;
		}
	}
}
