// Replacement for the DOTween tweening library (DG.Tweening), written from the game's calls:
// tweeners, sequences, eases, loops, ids, time scale, pause and kill, advanced every frame by a
// script of its own that the engine stand-in updates.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub defines only seven eases; DOTween's Ease has many more, such as InQuad, OutBack
    /// and OutBounce.
    /// </summary>
    public enum Ease
    {
        Linear, InSine, OutSine, InOutSine, OutQuad, InElastic, OutElastic
    }

    public enum LoopType
    {
        Restart, Incremental
    }

    public abstract class Tween
    {
        public object id;
        public float timeScale = 1;

        internal int loops = 1;
        internal LoopType loopType;
        internal float duration;
        internal bool started, complete, killed, nested, playing = true;
        internal TweenCallback onComplete;

        float position;
        int completedLoops;

        protected Tween()
        {
            DOTween.Add(this);
        }

        internal float FullDuration
        {
            get { return this.loops < 0 ? float.PositiveInfinity : this.duration * this.loops; }
        }

        /// <summary>Time advanced since the start or the last rewind, over all loops.</summary>
        internal float total;

        internal void Advance(float dt)
        {
            if (this.complete || this.killed)
            {
                return;
            }
            if (!this.started)
            {
                this.started = true;
                this.Startup();
            }
            this.total += dt;
            this.position += dt;
            while (this.position >= this.duration)
            {
                this.Seek(this.duration);
                if (this.killed)
                {
                    return;
                }
                if (this.loops >= 0 && this.completedLoops + 1 >= this.loops)
                {
                    this.complete = true;
                    if (this.onComplete != null)
                    {
                        this.onComplete();
                    }
                    return;
                }
                this.completedLoops++;
                this.position -= this.duration;
                if (this.loopType == LoopType.Incremental)
                {
                    this.Increment();
                }
                else
                {
                    this.Rewind();
                }
                if (this.duration <= 0)
                {
                    return;
                }
            }
            this.Seek(this.position);
        }

        /// <summary>Back to the state before the first step (putting the values back when
        /// rewind is set), keeping the values taken at start.</summary>
        internal void Reset(bool rewind)
        {
            if (rewind && this.started)
            {
                this.Rewind();
            }
            this.position = 0;
            this.completedLoops = 0;
            this.total = 0;
            this.complete = false;
        }

        protected virtual void Startup() { }

        /// <summary>Sets what the tween drives to its state at this time in the current loop.</summary>
        protected abstract void Seek(float time);

        /// <summary>Puts the driven values back to where the loop starts.</summary>
        protected abstract void Rewind();

        /// <summary>Moves the start and end on by one loop's change.</summary>
        internal abstract void Increment();

        public void Kill(bool complete = false)
        {
            if (complete && !this.complete && !this.killed && this.loops >= 0)
            {
                this.Advance(this.FullDuration - this.total);
            }
            this.killed = true;
        }

        /// <summary>
        /// Pause and Play return nothing in this stub, whereas DOTween's versions return the tween
        /// so that calls can be chained.
        /// </summary>
        public void Pause()
        {
            this.playing = false;
        }

        public void Play()
        {
            this.playing = true;
        }

        public bool IsActive()
        {
            return !this.killed && !this.complete;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal float amplitude, period;
        internal bool relative;

        internal float Eased(float time)
        {
            return this.duration > 0 ? Easing.Evaluate(this.ease, time / this.duration, this.amplitude, this.period) : 1;
        }
    }

    /// <summary>Drives one value from where it is when the tween starts to an end value.</summary>
    public class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly T endValue;
        T start, end;

        internal TweenerCore(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        protected override void Startup()
        {
            this.start = this.getter();
            this.end = this.relative ? this.add(this.start, this.endValue) : this.endValue;
        }

        protected override void Seek(float time)
        {
            this.setter(this.lerp(this.start, this.end, this.Eased(time)));
        }

        protected override void Rewind()
        {
            this.setter(this.start);
        }

        internal override void Increment()
        {
            var change = this.lerp(this.end, this.start, -1);
            this.start = this.end;
            this.end = change;
        }
    }

    /// <summary>Tweens, intervals and callbacks placed on one timeline.</summary>
    public class Sequence : Tween
    {
        struct Entry
        {
            public float time;
            public Tween tween;
        }

        readonly List<Entry> entries = new List<Entry>();
        float cursor;

        internal Sequence() { }

        public Sequence Append(Tween tween)
        {
            this.Insert(this.cursor, tween);
            this.cursor += tween.FullDuration;
            return this;
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            tween.nested = true;
            this.entries.Add(new Entry { time = atPosition, tween = tween });
            this.duration = Math.Max(this.duration, atPosition + tween.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            this.cursor += interval;
            this.duration = Math.Max(this.duration, this.cursor);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return this.Append(new Callback(callback));
        }

        protected override void Seek(float time)
        {
            foreach (var entry in this.entries.ToArray())
            {
                var local = time - entry.time;
                if (local >= 0 && local >= entry.tween.total && !this.killed)
                {
                    entry.tween.Advance(local - entry.tween.total);
                }
            }
        }

        protected override void Rewind()
        {
            for (int i = this.entries.Count - 1; i >= 0; i--)
            {
                this.entries[i].tween.Reset(true);
            }
        }

        internal override void Increment()
        {
            foreach (var entry in this.entries)
            {
                entry.tween.Increment();
                entry.tween.Reset(false);
            }
        }

        class Callback : Tween
        {
            readonly TweenCallback callback;

            public Callback(TweenCallback callback)
            {
                this.callback = callback;
            }

            protected override void Seek(float time)
            {
                if (this.callback != null)
                {
                    this.callback();
                }
            }

            protected override void Rewind() { }

            internal override void Increment() { }
        }
    }

    static class Easing
    {
        const float Pi2 = (float)(System.Math.PI * 2);

        public static float Evaluate(Ease ease, float t, float amplitude, float period)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)System.Math.Cos(t * System.Math.PI / 2);
                case Ease.OutSine: return (float)System.Math.Sin(t * System.Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)System.Math.Cos(System.Math.PI * t) - 1);
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.OutElastic: return 1 - Elastic(1 - t, amplitude, period);
                case Ease.InElastic: return Elastic(t, amplitude, period);
            }
            return t;
        }

        /// <summary>The elastic "in" curve: a sine wave of the given period whose swing grows
        /// exponentially towards t = 1; amplitude below 1 counts as 1.</summary>
        static float Elastic(float t, float amplitude, float period)
        {
            if (t <= 0 || t >= 1)
            {
                return t <= 0 ? 0 : 1;
            }
            if (period <= 0)
            {
                period = 0.3f;
            }
            float shift;
            if (amplitude < 1)
            {
                amplitude = 1;
                shift = period / 4;
            }
            else
            {
                shift = period / Pi2 * (float)System.Math.Asin(1 / amplitude);
            }
            t -= 1;
            return -(amplitude * (float)System.Math.Pow(2, 10 * t) * (float)System.Math.Sin((t - shift) * Pi2 / period));
        }
    }
}
