// Stand-in for the Unity engine (UnityEngine): the frame loop, coroutines, time, logging and randomness.
// Engine is the stand-in's own driver of Unity's player loop; the example and the tests run its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();

        internal static MethodInfo Method(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Calls a message such as Awake, Start or Update; like Unity, an exception is logged and play goes on.</summary>
        static void Send(MonoBehaviour mb, string message)
        {
            try { Method(mb.GetType(), message)?.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            live.Add(mb);
            Send(mb, "Awake");
        }

        /// <summary>One frame: Start once on new behaviours, then Update, then every coroutine advances.</summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            foreach (var mb in live.ToArray()) if (mb && mb.enabled && started.Add(mb)) Send(mb, "Start");
            foreach (var mb in live.ToArray()) if (mb && mb.enabled && started.Contains(mb)) Send(mb, "Update");
            foreach (var r in routines.ToArray()) if (!r.owner || !Step(r)) routines.Remove(r);
            live.RemoveAll(mb => !mb);
        }

        /// <summary>Runs frames until the condition holds; false if it still fails after maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 1000)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) Frame();
            return condition();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Coroutine { owner = owner };
            r.stack.Push(routine);
            if (Step(r)) routines.Add(r);
            return r;
        }

        /// <summary>Runs a coroutine to its next wait; false once it has ended.</summary>
        static bool Step(Coroutine r)
        {
            try
            {
                while (r.stack.Count > 0)
                {
                    var e = r.stack.Peek();
                    if (!e.MoveNext()) r.stack.Pop();
                    else if (e is CustomYieldInstruction) return true;
                    else if (e.Current is IEnumerator nested) r.stack.Push(nested);
                    else return true;
                }
            }
            catch (Exception e) { Debug.LogError(e); }
            return false;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float end;
        public WaitForSecondsRealtime(float time) { end = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < end;
    }

    public static class Time
    {
        /// <summary>The length of one frame of the stand-in's loop.</summary>
        public static float deltaTime = 0.02f;
        public static float time;
        public static float realtimeSinceStartup => time;
    }

    public static class Debug
    {
        /// <summary>Every line logged so far (the stand-in's own record of the console).</summary>
        public static readonly List<string> log = new List<string>();
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        static void Write(string kind, object message)
        {
            log.Add(kind + message);
            Console.WriteLine(kind + message);
        }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }
}
