// Stand-in for com.unity3d.player.UnityPlayer (Unity's Java side): messages from Java into GameObjects.
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        private static readonly ConcurrentQueue<(string objectName, string methodName, string arg)> s_Queued =
            new ConcurrentQueue<(string, string, string)>();

        static UnityPlayer()
        {
            Time.FrameStarted += OnFrameStarted;
        }

        // GameObject.Find(objectName)?.SendMessage(methodName, arg). From the engine's thread this happens at
        // once; from any other thread at the start of the next frame, as Unity queues it.
        public static void UnitySendMessage(string objectName, string methodName, string arg)
        {
            if (Time.EngineThreadId != -1 && Thread.CurrentThread.ManagedThreadId != Time.EngineThreadId)
            {
                s_Queued.Enqueue((objectName, methodName, arg));
                return;
            }
            Deliver(objectName, methodName, arg);
        }

        private static void OnFrameStarted()
        {
            while (s_Queued.TryDequeue(out var message))
                Deliver(message.objectName, message.methodName, message.arg);
        }

        private static void Deliver(string objectName, string methodName, string arg)
        {
            GameObject target = GameObject.Find(objectName);
            if (target == null)
            {
                Debug.LogWarning("UnitySendMessage: no GameObject named " + objectName + " for " + methodName);
                return;
            }
            target.SendMessage(methodName, arg);
        }
    }
}
