// Stand-in for DOTween's Sequence: a timeline of nested tweens, intervals and callbacks, played as one tween.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> items = new List<Item>();
        internal float lastTweenInsertTime;
        // Current place on the timeline; -1 before the first frame of a loop that starts fresh.
        private float timelinePosition = -1f;
        private int currentLoop;

        internal Sequence()
            : base(Ease.Linear)
        {
            TweenManager.AddActiveTween(this);
        }

        // A sequence takes no more items once it has played or has been nested.
        internal bool CanAdd
        {
            get { return active && !startupDone && !isSequenced; }
        }

        internal static bool CanNest(Sequence s, Tween t)
        {
            return s != null && s.CanAdd && t != null && t.active && !t.isSequenced && !ReferenceEquals(s, t);
        }

        internal void AddTween(float atPosition, Tween t)
        {
            TweenManager.RemoveActiveTween(t);
            atPosition += t.delay;
            lastTweenInsertTime = atPosition;
            t.isSequenced = true;
            // Infinite loops become one loop here with no warning; DOTween makes the same change
            // but logs a warning.
            if (t.loops < 0)
                t.loops = 1;
            t.autoKill = false;
            t.delay = 0f;
            t.elapsedDelay = 0f;
            t.delayComplete = true;
            items.Add(new Item { time = atPosition, tween = t });
            float end = atPosition + t.FullDuration;
            if (end > duration)
                duration = end;
        }

        internal void AddCallback(float atPosition, TweenCallback callback)
        {
            items.Add(new Item { time = atPosition, callback = callback });
            if (atPosition > duration)
                duration = atPosition;
        }

        /// <summary>
        /// This returns true without sorting the items. DOTween's sequence startup sorts its nested
        /// tweens and callbacks by start time, while this stub's Traverse visits them in the order
        /// they were added.
        /// </summary>
        internal override bool Startup()
        {
            return true;
        }

        internal void KillNested()
        {
            foreach (Item item in items)
            {
                if (item.tween == null)
                    continue;
                var nested = item.tween as Sequence;
                if (nested != null)
                    nested.KillNested();
                item.tween.active = false;
                item.tween.isPlaying = false;
            }
        }

        private float TimelineAt(int loop, float position)
        {
            if (duration <= 0f)
                return 0f;
            float p = position;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                p = duration - position;
            return duration * EaseValue(p / duration);
        }

        internal override void ApplyState(int loopIndex, float position, bool callbacks)
        {
            float target = TimelineAt(loopIndex, position);
            if (loopIndex != currentLoop)
            {
                // End the loop that was playing, then start each following one.
                Traverse(timelinePosition, TimelineAt(currentLoop, duration), callbacks);
                int first = loopIndex - currentLoop > 2 ? loopIndex - 1 : currentLoop + 1;
                for (int loop = first; loop <= loopIndex && active; loop++)
                {
                    float previousEnd = TimelineAt(loop - 1, duration);
                    float start = TimelineAt(loop, 0f);
                    float from = previousEnd;
                    if (start != previousEnd)
                    {
                        Traverse(previousEnd, start, false);
                        from = start <= 0f ? -1f : start;
                    }
                    float to = loop == loopIndex ? target : TimelineAt(loop, duration);
                    Traverse(from, to, callbacks);
                    timelinePosition = to;
                }
                currentLoop = loopIndex;
            }
            else
            {
                Traverse(timelinePosition, target, callbacks);
            }
            // Back at the start without callbacks (a rewind): the callbacks at 0 are due again.
            timelinePosition = target <= 0f && !callbacks ? -1f : target;
        }

        internal override void RewindState()
        {
            if (timelinePosition > 0f)
                Traverse(timelinePosition, 0f, false);
            timelinePosition = -1f;
            currentLoop = 0;
        }

        private void Traverse(float from, float to, bool callbacks)
        {
            if (from == to)
                return;
            if (to > from)
            {
                for (int i = 0; i < items.Count && active; i++)
                {
                    Item item = items[i];
                    if (item.callback != null)
                    {
                        if (callbacks && from < item.time && item.time <= to)
                            InvokeCallback(item.callback);
                        continue;
                    }
                    Tween t = item.tween;
                    float length = t.FullDuration;
                    if (item.time > to || !t.active || t.failed)
                        continue;
                    if (t.startupDone && t.isComplete && item.time + length <= from)
                        continue;
                    if (t.TargetGone())
                    {
                        t.failed = true;
                        continue;
                    }
                    t.Goto(Clamp(to - item.time, length), callbacks, callbacks);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    Item item = items[i];
                    if (item.callback != null)
                    {
                        if (callbacks && to <= item.time && item.time < from)
                            InvokeCallback(item.callback);
                        continue;
                    }
                    Tween t = item.tween;
                    float length = t.FullDuration;
                    if (!t.startupDone || !t.active || t.failed)
                        continue;
                    if (item.time > from || item.time + length < to)
                        continue;
                    if (t.fullPosition <= 0f && to <= item.time)
                        continue;
                    if (t.TargetGone())
                    {
                        t.failed = true;
                        continue;
                    }
                    t.Goto(Clamp(to - item.time, length), callbacks, callbacks);
                }
            }
        }

        private static float Clamp(float value, float max)
        {
            if (value < 0f)
                return 0f;
            return value > max ? max : value;
        }
    }
}
