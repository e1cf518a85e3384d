// Replacement for DOTween (DG.Tweening): real linear tweens of a transform, driven by the engine
// stand-in's frame loop. A destroyed object's tweens stop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        class Tween
        {
            public Transform target;
            public float duration, elapsed;
            // Moves the target from one fraction of the tween to the next.
            public Action<float, float> step;
        }

        static readonly List<Tween> tweens = new List<Tween>();

        // Moves by that offset over that time, adding to the transform's other tweens.
        public static void DOBlendableMoveBy(this Transform target, Vector3 by, float duration)
        {
            tweens.Add(new Tween { target = target, duration = duration, step = (from, to) => target.localPosition += by * (to - from) });
        }

        public static void DOLocalMoveY(this Transform target, float y, float duration)
        {
            float startY = target.localPosition.y;
            tweens.Add(new Tween { target = target, duration = duration, step = (from, to) => target.localPosition.y = startY + (y - startY) * to });
        }

        // Nothing here resumes a paused tween, so pausing drops it.
        public static void DOPause(this Transform target)
        {
            tweens.RemoveAll(t => t.target == target);
        }

        internal static void Step(float deltaTime)
        {
            tweens.RemoveAll(t => t.target.gameObject.destroyed);
            foreach (Tween tween in tweens.ToArray())
            {
                float from = tween.elapsed / tween.duration;
                tween.elapsed = Math.Min(tween.elapsed + deltaTime, tween.duration);
                tween.step(from, tween.elapsed / tween.duration);
            }
            tweens.RemoveAll(t => t.elapsed >= t.duration);
        }
    }
}
