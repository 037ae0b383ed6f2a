// Stand-in for UnityEngine.Camera: an orthographic camera whose screen and world points are the same
// (there is no renderer). Camera.main finds the enabled camera tagged MainCamera; a scene that has none
// gets one, as every Unity scene of this game carries its main camera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public const string MainCameraTag = "MainCamera";

        public float depth { get; set; }

        public static Camera main
        {
            get
            {
                Camera best = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (!c.isActiveAndEnabled || !c.CompareTag(MainCameraTag))
                        continue;
                    if (best == null || c.depth < best.depth)
                        best = c;
                }
                if (best != null)
                    return best;
                var go = new GameObject("Main Camera");
                go.tag = MainCameraTag;
                return go.AddComponent<Camera>();
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
}
