// Stand-in for the Android side's callbacks into Unity: UnitySendMessage delivered on a later frame, as Unity queues it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AndroidStandIn
{
    /// <summary>
    /// Runs work on the engine's frame loop a given number of frames after it was posted, so that a
    /// Java answer reaches the game one frame (or more) after the call, never inside it.
    /// </summary>
    public static class Frames
    {
        class Pending
        {
            public int DueFrame;
            public Action Work;
        }

        static readonly List<Pending> pending = new List<Pending>();

        /// <summary>Runs work at the end of the frame that comes frames frames after this one.</summary>
        public static void Post(Action work, int frames = 1)
        {
            pending.Add(new Pending { DueFrame = Time.frameCount + Math.Max(1, frames), Work = work });
            // Re-subscribing keeps exactly one subscription, also after Engine.Reset.
            Engine.TweenUpdate -= OnFrame;
            Engine.TweenUpdate += OnFrame;
        }

        /// <summary>UnitySendMessage(objectName, method, arg) frames frames from now.</summary>
        public static void SendMessage(string objectName, string method, string arg, int frames = 1)
        {
            Post(() => com.unity3d.player.UnityPlayer.UnitySendMessage(objectName, method, arg ?? ""), frames);
        }

        public static void Clear()
        {
            pending.Clear();
        }

        static void OnFrame(float deltaTime, float unscaledDeltaTime)
        {
            if (pending.Count == 0)
            {
                return;
            }
            var due = pending.FindAll(p => p.DueFrame <= Time.frameCount);
            pending.RemoveAll(p => p.DueFrame <= Time.frameCount);
            foreach (Pending p in due)
            {
                p.Work();
            }
        }
    }
}
