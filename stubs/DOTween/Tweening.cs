// Stand-in for the DOTween package (not served by any registry): the one tween the game calls,
// moving a transform's local y over time through the engine's frame loop. Written for this project.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        internal Transform Target;
        internal float From, To, Duration, Elapsed;
    }

    public static class ShortcutExtensions
    {
        /// <summary>Moves localPosition.y to endValue in a straight line over duration seconds of scaled time.</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            var tween = new Tweener { Target = target, From = target.localPosition.y, To = endValue, Duration = duration };
            TweenRunner.Instance.Tweens.Add(tween);
            return tween;
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner _instance;
        internal readonly List<Tweener> Tweens = new List<Tweener>();

        internal static TweenRunner Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("[DOTween]");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<TweenRunner>();
                }
                return _instance;
            }
        }

        private void Update()
        {
            foreach (var tween in Tweens.ToArray())
            {
                if (tween.Target == null) { Tweens.Remove(tween); continue; }
                tween.Elapsed += Time.deltaTime;
                var p = tween.Target.localPosition;
                tween.Target.localPosition = new Vector3(p.x, Mathf.Lerp(tween.From, tween.To, tween.Elapsed / tween.Duration), p.z);
                if (tween.Elapsed >= tween.Duration) Tweens.Remove(tween);
            }
        }
    }
}
