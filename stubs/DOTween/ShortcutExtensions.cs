// Stand-in for DOTween's ShortcutExtensions: Transform tweens (move, scale, rotate, punch, shake, path) and DOKill.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Vector3(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Float(target, () => target.position.y,
                v => { Vector3 p = target.position; p.y = v; target.position = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Vector3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Float(target, () => target.localPosition.x,
                v => { Vector3 p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Float(target, () => target.localPosition.y,
                v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenFactory.Vector3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
        }

        // Rotates by byValue on top of whatever else turns the transform: each frame adds only the step since the last one.
        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is ignored in this stub, whereas DOTween passes it on to its
            // rotation plugin.
            float last = 0f;
            return new Tweener(target, duration,
                () => { last = 0f; return true; },
                e =>
                {
                    Quaternion step = Quaternion.Euler(byValue * e) * Quaternion.Inverse(Quaternion.Euler(byValue * last));
                    last = e;
                    target.localRotation = target.localRotation * step;
                });
        }

        private static Tweener Rotation(Transform target, Func<Quaternion> getter, Action<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion startRotation = Quaternion.identity;
            Vector3 startEuler = Vector3.zero;
            Vector3 change = Vector3.zero;
            return new Tweener(target, duration,
                () =>
                {
                    startRotation = getter();
                    startEuler = startRotation.eulerAngles;
                    switch (mode)
                    {
                        case RotateMode.Fast:
                            change = new Vector3(ShortAngle(endValue.x - startEuler.x), ShortAngle(endValue.y - startEuler.y), ShortAngle(endValue.z - startEuler.z));
                            break;
                        case RotateMode.FastBeyond360:
                            change = endValue - startEuler;
                            break;
                        default:
                            change = endValue;
                            break;
                    }
                    return true;
                },
                e =>
                {
                    switch (mode)
                    {
                        case RotateMode.WorldAxisAdd:
                            setter(Quaternion.Euler(change * e) * startRotation);
                            break;
                        case RotateMode.LocalAxisAdd:
                            setter(startRotation * Quaternion.Euler(change * e));
                            break;
                        default:
                            setter(Quaternion.Euler(startEuler + change * e));
                            break;
                    }
                });
        }

        private static float ShortAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
                angle -= 360f;
            else if (angle < -180f)
                angle += 360f;
            return angle;
        }

        // Punches the scale towards start + punch and lets it swing back and forth (vibrato swings a second) to rest at the start.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = Vector3.zero;
            int swings = Math.Max(2, (int)(vibrato * duration));
            elasticity = Mathf.Clamp01(elasticity);
            return new Tweener(target, duration,
                () => { start = target.localScale; return true; },
                e =>
                {
                    float swing = (float)Math.Sin(e * Math.PI * swings);
                    if (swing < 0f)
                        swing *= elasticity;
                    target.localScale = start + punch * (swing * (1f - e));
                });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = Vector3.zero;
            Vector3[] offsets = ShakeOffsets(duration, new Vector3(strength, strength, 0f), vibrato, randomness, fadeOut);
            return new Tweener(target, duration,
                () => { start = target.localPosition; return true; },
                e =>
                {
                    Vector3 p = start + Along(offsets, e);
                    if (snapping)
                        p = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z));
                    target.localPosition = p;
                }).SetEase(Ease.Linear);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Quaternion start = Quaternion.identity;
            Vector3[] offsets = ShakeOffsets(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);
            return new Tweener(target, duration,
                () => { start = target.localRotation; return true; },
                e => target.localRotation = start * Quaternion.Euler(Along(offsets, e))).SetEase(Ease.Linear);
        }

        // Random shake points, vibrato per second, each turned away from the last by about half a turn
        // (less by up to randomness degrees), shrinking to nothing with fadeOut; the last point is the rest.
        private static Vector3[] ShakeOffsets(float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            count = Math.Min(count, 10000);
            var offsets = new Vector3[count + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < count; i++)
            {
                float scale = fadeOut ? 1f - (float)i / count : 1f;
                if (i > 0)
                    angle = angle - 180f + UnityEngine.Random.Range(-randomness, randomness);
                float rad = angle * Mathf.Deg2Rad;
                float cz = UnityEngine.Random.Range(-1f, 1f);
                offsets[i] = new Vector3(strength.x * scale * (float)Math.Cos(rad), strength.y * scale * (float)Math.Sin(rad), strength.z * scale * cz);
            }
            offsets[count] = Vector3.zero;
            return offsets;
        }

        private static Vector3 Along(Vector3[] offsets, float e)
        {
            float f = Mathf.Clamp01(e) * (offsets.Length - 1);
            int i = (int)Math.Floor(f);
            if (i >= offsets.Length - 1)
                return offsets[offsets.Length - 1];
            return Vector3.LerpUnclamped(offsets[i], offsets[i + 1], f - i);
        }

        // Moves through the waypoints in straight lines from the current position, at an even speed.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // This stub ignores pathType, pathMode and resolution and always draws straight lines.
            // DOTween uses resolution for curved paths and pathMode for look-at orientation, and
            // its DOPath also takes a gizmo colour.
            var points = new List<Vector3>();
            var lengths = new List<float>();
            float total = 0f;
            return new Tweener(target, duration,
                () =>
                {
                    points.Clear();
                    lengths.Clear();
                    points.Add(target.position);
                    if (path != null)
                        points.AddRange(path);
                    total = 0f;
                    lengths.Add(0f);
                    for (int i = 1; i < points.Count; i++)
                    {
                        total += Vector3.Distance(points[i - 1], points[i]);
                        lengths.Add(total);
                    }
                    return true;
                },
                e =>
                {
                    if (points.Count == 1 || total <= 0f)
                    {
                        target.position = points[points.Count - 1];
                        return;
                    }
                    float d = Mathf.Clamp01(e) * total;
                    int i = 1;
                    while (i < points.Count - 1 && lengths[i] < d)
                        i++;
                    float segment = lengths[i] - lengths[i - 1];
                    float f = segment > 0f ? (d - lengths[i - 1]) / segment : 1f;
                    target.position = Vector3.LerpUnclamped(points[i - 1], points[i], f);
                });
        }

        // Kills every tween whose target is this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillByTarget(target, complete);
        }
    }
}
