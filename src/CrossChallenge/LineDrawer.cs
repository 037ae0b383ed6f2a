/*
 * Draws the swipe path with one LineRenderer, reached through the static instance that Awake sets.
 * Begin resets the line to gray at full opacity, Draw replaces all points, and End recolors the
 * line and fades it out before clearing. Clear also stops a running fade.
 */
using System.Collections;
using Core.Extensions;
using Extensions;
using UnityEngine;

namespace CrossChallenge
{
    public class LineDrawer : MonoBehaviour
    {
        public static LineDrawer instance;
        
        public LineRenderer line;

        private IEnumerator fading;

        void Awake()
        {
            instance = this;
            line = GetComponent<LineRenderer>();
        }

        void OnDestroy()
        {
            instance = null;
        }

        public void Begin()
        {
            var color = "#898989".ToColor();
            line.startColor = color;
            line.endColor = color;
            // Restores the opacity that an earlier fade may have left near zero.
            line.material.color = line.material.color.Alpha(1);
            Clear();
        }

        public void End(Color color)
        {
            line.material.color = Color.white;
            fading = StartFading(color);
            StartCoroutine(fading);
        }

        private IEnumerator StartFading(Color color)
        {
            line.startColor = color;
            line.endColor = color;
            float alpha = 1;
            // Alpha drops by 5 per second, so at 60 fps the fade lasts about 12 frames.
            while (alpha >= 0)
            {
                line.material.color = line.material.color.Alpha(alpha);
                alpha -= Time.deltaTime * 5;
                yield return null;
            }
            
            Clear();
        }

        public void Clear()
        {
            StopFading();
            line.positionCount = 0;
        }

        private void StopFading()
        {
            if (fading != null)
            {
                StopCoroutine(fading);
                fading = null;
            }
        }

        public void Draw(Vector3[] positions)
        {
            line.positionCount = positions.Length;
            line.SetPositions(positions);
        }
    }
}
