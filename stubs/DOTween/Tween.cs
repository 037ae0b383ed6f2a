// Stand-in for DOTween's Tween: the common state of tweens and sequences (delay, loops, ease, callbacks, playing/complete/killed).
using System;
using System.Runtime.ExceptionServices;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal bool active = true;
        internal bool isSequenced;
        internal bool isPlaying = true;
        internal bool startupDone;
        internal bool isComplete;
        internal bool failed;
        internal float delay;
        internal float elapsedDelay;
        internal bool delayComplete = true;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType;
        internal float easeOvershootOrAmplitude = 1.70158f;
        internal float easePeriod;
        internal bool isIndependentUpdate;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal float fullPosition;
        internal int completedLoops;

        internal Tween(Ease defaultEase)
        {
            easeType = defaultEase;
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // Captures start values at the first play; false when the target cannot be read.
        internal abstract bool Startup();

        // Shows the tween at the given loop and position inside that loop.
        internal abstract void ApplyState(int loopIndex, float position, bool callbacks);

        // Puts the tween back at its start position without callbacks.
        internal abstract void RewindState();

        // True when the tween's target is a destroyed Unity object or its getter/setter failed.
        internal virtual bool TargetGone()
        {
            if (failed)
                return true;
            var unityObject = target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        internal float EaseValue(float t)
        {
            return EaseManager.Evaluate(easeType, t, easeOvershootOrAmplitude, easePeriod);
        }

        // Moves the tween to a time after its delay, counted over all its loops.
        internal void Goto(float newFullPosition, bool internalCallbacks, bool ownCallbacks)
        {
            if (!active)
                return;
            if (!startupDone)
            {
                bool ok;
                try
                {
                    ok = Startup();
                }
                catch (Exception e)
                {
                    failed = true;
                    LogSafeModeError("a tween's start values could not be read", e);
                    ok = false;
                }
                if (!ok)
                {
                    failed = true;
                    return;
                }
                startupDone = true;
            }

            if (newFullPosition < 0f)
                newFullPosition = 0f;
            bool complete;
            int loopIndex;
            float position;
            int doneLoops;
            if (duration <= 0f)
            {
                complete = true;
                doneLoops = loops < 1 ? 1 : loops;
                loopIndex = doneLoops - 1;
                position = 0f;
                newFullPosition = 0f;
            }
            else if (loops > 0 && newFullPosition >= FullDuration)
            {
                complete = true;
                doneLoops = loops;
                loopIndex = loops - 1;
                position = duration;
                newFullPosition = FullDuration;
            }
            else
            {
                complete = false;
                doneLoops = (int)Math.Floor(newFullPosition / duration);
                loopIndex = doneLoops;
                position = newFullPosition - doneLoops * duration;
            }

            ApplyState(loopIndex, position, internalCallbacks);
            fullPosition = newFullPosition;
            completedLoops = doneLoops;
            if (!active || failed)
                return;
            if (ownCallbacks && onUpdate != null)
                InvokeCallback(onUpdate);
            if (complete)
            {
                if (!isComplete)
                {
                    isComplete = true;
                    if (ownCallbacks && onComplete != null)
                        InvokeCallback(onComplete);
                }
            }
            else
            {
                isComplete = false;
            }
        }

        // As DOTween's safe mode: an error inside a callback is logged, and the tween goes on.
        internal static void InvokeCallback(TweenCallback callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                LogSafeModeError("an error inside a tween callback was taken care of", e);
            }
        }

        // With Engine.ThrowExceptions (tests) the error leaves the frame, as the engine's own errors do.
        internal static void LogSafeModeError(string what, Exception e)
        {
            if (UnityEngine.Engine.ThrowExceptions)
                ExceptionDispatchInfo.Capture(e).Throw();
            UnityEngine.Debug.LogWarning("DOTween: " + what + ": " + e);
        }
    }
}
