// Stand-in for HOTween 1.x: HOTween.To tweens named fields and properties by reflection over frames
// with the ease given, then calls OnComplete; a Sequence plays its tweens and callbacks in order.
// Tweens advance once a frame through Engine.OnFrame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }
}

namespace Holoville.HOTween
{
    using Holoville.HOTween.Core;

    public enum EaseType
    {
        Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic,
        EaseInQuart, EaseOutQuart, EaseInOutQuart, EaseInQuint, EaseOutQuint, EaseInOutQuint,
        EaseInCirc, EaseOutCirc, EaseInOutCirc, EaseInBack, EaseOutBack, EaseInOutBack
    }

    public class TweenEvent
    {
        public IHOTweenComponent tween { get; internal set; }
        public object[] parms { get; internal set; }
    }

    public interface IHOTweenComponent { }

    public abstract class ABSTweenComponentParms
    {
        internal float delay;
        internal TweenDelegate.TweenCallback onComplete, onStart, onUpdate;
        internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
        internal object[] onCompleteParms;
    }

    public class TweenParms : ABSTweenComponentParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType ease = EaseType.EaseOutQuad;

        public TweenParms Prop(string p_propName, object p_endVal) { props.Add(new KeyValuePair<string, object>(p_propName, p_endVal)); return this; }
        public TweenParms Ease(EaseType p_easeType) { ease = p_easeType; return this; }
        public TweenParms Delay(float p_delay) { delay = p_delay; return this; }
        public TweenParms OnStart(TweenDelegate.TweenCallback f) { onStart = f; return this; }
        public TweenParms OnUpdate(TweenDelegate.TweenCallback f) { onUpdate = f; return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallback f) { onComplete = f; return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms f, params object[] p) { onCompleteWParms = f; onCompleteParms = p; return this; }
    }

    public class SequenceParms : ABSTweenComponentParms
    {
        public SequenceParms OnComplete(TweenDelegate.TweenCallbackWParms f, params object[] p) { onCompleteWParms = f; onCompleteParms = p; return this; }
    }

    public abstract class ABSTweenComponent : IHOTweenComponent
    {
        internal ABSTweenComponentParms parms;
        internal float elapsed;
        internal bool paused, killed, completed, inSequence;

        public bool isPaused { get { return paused; } }
        public virtual bool isEmpty { get { return false; } }
        public bool isComplete { get { return completed; } }
        public abstract float duration { get; }

        public void Play() { paused = false; if (!inSequence) HOTween.Add(this); }
        public void Pause() { paused = true; }
        public void Kill() { killed = true; HOTween.Remove(this); }

        /// <summary>Moves the tween to the given time; true once it has ended.</summary>
        internal abstract bool GoTo(float time);

        internal void Complete()
        {
            completed = true;
            if (parms.onComplete != null) parms.onComplete();
            if (parms.onCompleteWParms != null) parms.onCompleteWParms(new TweenEvent { tween = this, parms = parms.onCompleteParms });
        }
    }

    public class Tweener : ABSTweenComponent
    {
        readonly object target;
        readonly float time;
        readonly List<Prop> props = new List<Prop>();
        bool startedUp;

        class Prop
        {
            public MemberInfo member;
            public Type type;
            public object from, to;
        }

        internal Tweener(object target, float duration, TweenParms p)
        {
            this.target = target;
            time = duration;
            parms = p;
            foreach (KeyValuePair<string, object> kv in p.props)
            {
                Type t = target.GetType();
                MemberInfo m = (MemberInfo)t.GetProperty(kv.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? t.GetField(kv.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null) throw new ArgumentException("HOTween: " + t.Name + " has no property " + kv.Key);
                props.Add(new Prop { member = m, type = m is PropertyInfo ? ((PropertyInfo)m).PropertyType : ((FieldInfo)m).FieldType, to = kv.Value });
            }
        }

        public override float duration { get { return parms.delay + time; } }

        object Get(Prop p) { return p.member is PropertyInfo ? ((PropertyInfo)p.member).GetValue(target) : ((FieldInfo)p.member).GetValue(target); }
        void Set(Prop p, object v)
        {
            if (p.member is PropertyInfo) ((PropertyInfo)p.member).SetValue(target, v);
            else ((FieldInfo)p.member).SetValue(target, v);
        }

        internal override bool GoTo(float t)
        {
            UnityEngine.Object uo = target as UnityEngine.Object;
            if ((object)uo != null && uo == null) { killed = true; return true; }
            if (t < parms.delay) return false;
            if (!startedUp)
            {
                startedUp = true;
                foreach (Prop p in props) p.from = Get(p);
                if (parms.onStart != null) parms.onStart();
            }
            float f = time <= 0 ? 1f : Math.Min(1f, (t - parms.delay) / time);
            float e = Ease.Apply(((TweenParms)parms).ease, f);
            foreach (Prop p in props) Set(p, Lerp(p, e));
            if (parms.onUpdate != null) parms.onUpdate();
            return f >= 1f;
        }

        static object Lerp(Prop p, float e)
        {
            object a = p.from, b = p.to;
            if (p.type == typeof(Quaternion))
            {
                Vector3 ea = ((Quaternion)a).eulerAngles, eb = b is Vector3 ? (Vector3)b : ((Quaternion)b).eulerAngles;
                return Quaternion.Euler(ea + (eb - ea) * e);
            }
            if (p.type == typeof(Vector3)) return (Vector3)a + ((Vector3)b - (Vector3)a) * e;
            if (p.type == typeof(Color))
            {
                Color ca = (Color)a, cb = (Color)b;
                return ca + (cb - ca) * e;
            }
            if (p.type == typeof(int)) return (int)Math.Round((int)a + (Convert.ToSingle(b) - (int)a) * e);
            float fa = Convert.ToSingle(a), fb = Convert.ToSingle(b);
            return Convert.ChangeType(fa + (fb - fa) * e, p.type);
        }
    }

    public class Sequence : ABSTweenComponent
    {
        readonly List<KeyValuePair<float, object>> items = new List<KeyValuePair<float, object>>();
        float length;
        int next;

        public Sequence() : this(new SequenceParms()) { }
        public Sequence(SequenceParms p) { parms = p; paused = true; }

        public override float duration { get { return length; } }
        public override bool isEmpty { get { return items.Count == 0; } }

        public float Append(IHOTweenComponent tween)
        {
            ABSTweenComponent c = (ABSTweenComponent)tween;
            HOTween.Remove(c);
            c.inSequence = true;
            items.Add(new KeyValuePair<float, object>(length, c));
            length += c.duration;
            return length;
        }

        public void AppendCallback(TweenDelegate.TweenCallback callback) { items.Add(new KeyValuePair<float, object>(length, callback)); }

        public void Clear()
        {
            items.Clear();
            length = 0;
            next = 0;
            elapsed = 0;
            completed = false;
        }

        internal override bool GoTo(float t)
        {
            while (next < items.Count && items[next].Key <= t)
            {
                KeyValuePair<float, object> item = items[next];
                ABSTweenComponent c = item.Value as ABSTweenComponent;
                if (c != null)
                {
                    if (!c.GoTo(t - item.Key) && !c.killed) return false;
                    if (!c.killed) c.Complete();
                }
                else ((TweenDelegate.TweenCallback)item.Value)();
                next++;
            }
            return next >= items.Count;
        }
    }

    public class HOTween : MonoBehaviour
    {
        static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
        static bool hooked;

        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            Tweener t = new Tweener(p_target, p_duration, p_parms);
            Add(t);
            return t;
        }

        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
        {
            return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
        }

        internal static void Add(ABSTweenComponent c)
        {
            if (!hooked) { hooked = true; Engine.OnFrame += Update; }
            if (!running.Contains(c) && !c.completed && !c.killed) running.Add(c);
        }

        internal static void Remove(ABSTweenComponent c) { running.Remove(c); }

        static void Update()
        {
            foreach (ABSTweenComponent c in running.ToArray())
            {
                if (c.paused || c.killed) continue;
                c.elapsed += Time.deltaTime;
                bool done;
                try { done = c.GoTo(c.elapsed); }
                catch (Exception e) { Engine.LogException(e); done = true; c.killed = true; }
                if (!done) continue;
                running.Remove(c);
                if (!c.killed) Engine.Guard(c.Complete);
            }
        }
    }

    static class Ease
    {
        public static float Apply(EaseType e, float t)
        {
            float u = 1f - t;
            const float s = 1.70158f;
            switch (e)
            {
                case EaseType.Linear: return t;
                case EaseType.EaseInQuad: return t * t;
                case EaseType.EaseOutQuad: return 1f - u * u;
                case EaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
                case EaseType.EaseInCubic: return t * t * t;
                case EaseType.EaseOutCubic: return 1f - u * u * u;
                case EaseType.EaseInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * u * u * u;
                case EaseType.EaseInQuart: return t * t * t * t;
                case EaseType.EaseOutQuart: return 1f - u * u * u * u;
                case EaseType.EaseInOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * u * u * u * u;
                case EaseType.EaseInQuint: return t * t * t * t * t;
                case EaseType.EaseOutQuint: return 1f - u * u * u * u * u;
                case EaseType.EaseInOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 1f - 16f * u * u * u * u * u;
                case EaseType.EaseInCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case EaseType.EaseOutCirc: return (float)Math.Sqrt(1f - u * u);
                case EaseType.EaseInOutCirc: return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f : ((float)Math.Sqrt(1f - 4f * u * u) + 1f) / 2f;
                case EaseType.EaseInBack: return t * t * ((s + 1f) * t - s);
                case EaseType.EaseOutBack: return 1f - u * u * ((s + 1f) * u - s);
                // EaseInOutBack joins the In and Out halves with the same 1.70158 overshoot.
                // HOTween's EaseInOutBack, like Penner's formula, multiplies the overshoot by
                // 1.525 for this ease, so the peaks differ from the library's. Both curves still
                // pass through 0, 0.5 and 1.
                default: return t < 0.5f ? Apply(EaseType.EaseInBack, 2f * t) / 2f : 0.5f + Apply(EaseType.EaseOutBack, 2f * t - 1f) / 2f;
            }
        }
    }
}
