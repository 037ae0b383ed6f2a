// Stand-in for DOTween's tween manager: keeps the playing tweens and steps them on the engine's frame clock (Engine.TweenUpdate).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> activeTweens = new List<Tween>();

        internal static void AddActiveTween(Tween t)
        {
            // Subscribing again each time keeps the hook after an Engine.Reset that drops handlers.
            Engine.TweenUpdate -= Update;
            Engine.TweenUpdate += Update;
            activeTweens.Add(t);
        }

        internal static void RemoveActiveTween(Tween t)
        {
            activeTweens.Remove(t);
        }

        private static void Update(float deltaTime, float unscaledDeltaTime)
        {
            try
            {
                UpdateAll(deltaTime, unscaledDeltaTime);
            }
            finally
            {
                activeTweens.RemoveAll(t => !t.active || t.isSequenced);
            }
        }

        private static void UpdateAll(float deltaTime, float unscaledDeltaTime)
        {
            Tween[] snapshot = activeTweens.ToArray();
            foreach (Tween t in snapshot)
            {
                if (!t.active || t.isSequenced)
                    continue;
                if (t.TargetGone())
                {
                    Kill(t);
                    continue;
                }
                if (!t.isPlaying)
                    continue;
                float dt = t.isIndependentUpdate ? unscaledDeltaTime : deltaTime;
                if (!t.delayComplete)
                {
                    t.elapsedDelay += dt;
                    if (t.elapsedDelay < t.delay)
                        continue;
                    dt = t.elapsedDelay - t.delay;
                    t.delayComplete = true;
                }
                t.Goto(t.fullPosition + dt, true, true);
                if (t.failed)
                {
                    Kill(t);
                    continue;
                }
                if (t.active && t.isComplete)
                {
                    t.isPlaying = false;
                    if (t.autoKill)
                        Kill(t);
                }
            }
        }

        internal static void Kill(Tween t)
        {
            if (!t.active)
                return;
            t.active = false;
            t.isPlaying = false;
            var sequence = t as Sequence;
            if (sequence != null)
                sequence.KillNested();
        }

        internal static void Complete(Tween t, bool withCallbacks)
        {
            if (t.loops < 0)
                return;
            t.delayComplete = true;
            t.Goto(t.FullDuration, withCallbacks, true);
            if (!t.active)
                return;
            t.isPlaying = false;
            if (t.failed || t.autoKill)
                Kill(t);
        }

        internal static int KillAll(bool complete)
        {
            int count = 0;
            foreach (Tween t in activeTweens.ToArray())
            {
                if (!t.active || t.isSequenced)
                    continue;
                if (complete)
                    Complete(t, false);
                Kill(t);
                count++;
            }
            activeTweens.Clear();
            return count;
        }

        internal static int KillByTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in activeTweens.ToArray())
            {
                if (!t.active || t.isSequenced || !ReferenceEquals(t.target, target))
                    continue;
                if (complete)
                    Complete(t, false);
                Kill(t);
                count++;
            }
            return count;
        }
    }
}
