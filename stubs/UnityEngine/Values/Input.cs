// Stand-in for UnityEngine.Input: keys and mouse pressed by the player program or tests, frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // Keys and buttons: held now; went down this frame; went up this frame; to be released at the end of this frame.
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_ReleaseAtEndOfFrame = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;


        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(MouseKey(button));
        public static bool GetMouseButtonUp(int button) => GetKeyUp(MouseKey(button));

        // Stand-in only: a tap of the key. GetKeyDown is true during the next frame,
        // GetKeyUp during the one after.
        public static void PressKey(KeyCode key)
        {
            HoldKey(key);
            s_ReleaseAtEndOfFrame.Add(key);
        }

        // Stand-in only: the key goes down (GetKeyDown next frame) and stays down until released.
        public static void HoldKey(KeyCode key)
        {
            if (s_Held.Add(key))
                s_Down.Add(key);
        }

        // Stand-in only: called by Engine.Step at the end of each frame.
        public static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            foreach (KeyCode key in s_ReleaseAtEndOfFrame)
            {
                s_Held.Remove(key);
                s_Up.Add(key);
            }
            s_ReleaseAtEndOfFrame.Clear();
        }

        // Stand-in only: nothing pressed, pointer at the origin (Engine.Reset).
        public static void Reset()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_ReleaseAtEndOfFrame.Clear();
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }

        private static KeyCode MouseKey(int button)
        {
            if (button < 0 || button > 6)
                throw new System.ArgumentException("Invalid mouse button index.");
            return KeyCode.Mouse0 + button;
        }
    }
}
