// Stand-in for DOTween (DG.Tweening): value, move, scale and text tweens over game time, run each
// frame by a component on a kept object, as DOTween's own [DOTween] object does.
using System.Collections.Generic;
using System.Text;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum ScrambleMode
    {
        None,
        All,
    }

    public class Tween
    {
        public TweenCallback onComplete;
        internal Object m_Target;
        internal float m_Duration;
        internal float m_Elapsed;
        internal bool m_Paused;
        internal System.Action<float> m_Apply;
    }

    public sealed class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenComponent s_Runner;

        internal static Tweener Add(Object target, float duration, System.Action<float> apply)
        {
            if (s_Runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<DOTweenComponent>();
                s_Tweens.Clear();
            }
            Tweener t = new Tweener { m_Target = target, m_Duration = duration, m_Apply = apply };
            s_Tweens.Add(t);
            return t;
        }

        /// <summary>Moves a value from the getter's value to endValue over duration seconds (ease out).</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = getter();
            return Add(null, duration, t => setter(start + (endValue - start) * t));
        }

        internal static int Pause(Object target)
        {
            int n = 0;
            foreach (Tween t in s_Tweens)
            {
                if (t.m_Target == (object)target)
                {
                    t.m_Paused = true;
                    n++;
                }
            }
            return n;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.m_Target is Object && !t.m_Target)
                {
                    s_Tweens.Remove(t);
                    continue;
                }
                if (t.m_Paused)
                {
                    continue;
                }
                t.m_Elapsed += dt;
                float p = t.m_Duration <= 0 ? 1 : Mathf.Clamp01(t.m_Elapsed / t.m_Duration);
                t.m_Apply(p >= 1 ? 1 : -p * (p - 2));
                if (p >= 1)
                {
                    s_Tweens.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    public sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping flag is ignored here; in DOTween, true rounds each moved value to whole
        /// numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = target.position;
            return DOTween.Add(target, duration, t => target.position = start + (endValue - start) * t);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return DOTween.Add(target, duration, t => target.localScale = start + (endValue - start) * t);
        }

        /// <summary>Pauses the tweens on the transform; returns how many.</summary>
        public static int DOPause(this Transform target)
        {
            return DOTween.Pause(target);
        }

        /// <summary>Writes the text in over duration: a growing part on the way (rich text tags
        /// whole), all of it at the end.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None)
        {
            int visible = 0;
            for (int i = 0; i < endValue.Length; i++)
            {
                if (richTextEnabled && endValue[i] == '<' && endValue.IndexOf('>', i) > i)
                {
                    i = endValue.IndexOf('>', i);
                    continue;
                }
                visible++;
            }
            return DOTween.Add(target, duration, t => target.text = t >= 1 ? endValue : Visible(endValue, (int)(visible * t), richTextEnabled));
        }

        static string Visible(string text, int count, bool rich)
        {
            StringBuilder sb = new StringBuilder();
            int shown = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (rich && text[i] == '<' && text.IndexOf('>', i) > i)
                {
                    int end = text.IndexOf('>', i);
                    sb.Append(text, i, end - i + 1);
                    i = end;
                    continue;
                }
                if (shown < count)
                {
                    sb.Append(text[i]);
                    shown++;
                }
            }
            return sb.ToString();
        }
    }
}
