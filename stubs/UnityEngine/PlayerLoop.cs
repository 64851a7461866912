// Stand-in of the Unity engine (not Unity's code): the player loop (Engine), Time, coroutines and message sending, enough for the game's scripts to run under .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side: drives frames and application events. Not part of Unity's API.</summary>
    public static class Engine
    {
        /// <summary>Live GameObjects and components, in creation order.</summary>
        internal static readonly List<Object> Live = new List<Object>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static int FrameCount;

        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Type[] pauseParameters = { typeof(bool) };

        /// <summary>One frame: time, Start pass, Update pass, coroutine pass.</summary>
        public static void RunFrame(float deltaTime)
        {
            FrameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.timeSinceLevelLoad += deltaTime;

            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && IsRunning(b))
                {
                    b.started = true;
                    Send(b, "Start", Type.EmptyTypes, null);
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && IsRunning(b))
                {
                    Send(b, "Update", Type.EmptyTypes, null);
                }
            }

            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (!c.finished)
                {
                    c.TryResume();
                }
            }
            Coroutines.RemoveAll(c => c.finished);
        }

        /// <summary>Frames of step until seconds of game time have passed; the last one may be shorter.</summary>
        public static void RunFor(float seconds, float step)
        {
            if (step <= 0f)
            {
                throw new ArgumentOutOfRangeException(nameof(step));
            }
            int full = (int)Math.Floor(seconds / (double)step + 1e-4);
            for (int i = 0; i < full; i++)
            {
                RunFrame(step);
            }
            float rest = seconds - full * step;
            if (rest > step * 1e-4f)
            {
                RunFrame(rest);
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every live MonoBehaviour active in hierarchy.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy)
                {
                    Send(b, "OnApplicationPause", pauseParameters, new object[] { paused });
                }
            }
        }

        /// <summary>Scene change: every GameObject destroyed, coroutines dropped, level time reset.</summary>
        internal static void ResetScene()
        {
            foreach (Object o in Live.ToArray())
            {
                if (o is GameObject go && !go.destroyed && (object)go.transform.parent == null)
                {
                    Object.Destroy(go);
                }
            }
            foreach (Coroutine c in Coroutines)
            {
                c.finished = true;
            }
            Coroutines.Clear();
            Time.timeSinceLevelLoad = 0f;
        }

        internal static bool IsAlive(MonoBehaviour b)
        {
            return !b.destroyed && b.gameObject.activeInHierarchy;
        }

        private static bool IsRunning(MonoBehaviour b)
        {
            return b.enabled && IsAlive(b);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (Object o in Live)
            {
                if (o is MonoBehaviour b)
                {
                    list.Add(b);
                }
            }
            return list;
        }

        /// <summary>Drops coroutines whose owner is destroyed or no longer active in hierarchy.</summary>
        internal static void DropDeadCoroutines()
        {
            foreach (Coroutine c in Coroutines)
            {
                if (!IsAlive(c.owner))
                {
                    c.finished = true;
                }
            }
        }

        /// <summary>After SetActive or SetParent: Awake on activation, coroutines dropped on deactivation.</summary>
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now)
            {
                AwakeTree(go);
            }
            else if (wasActive && !now)
            {
                DropDeadCoroutines();
            }
        }

        /// <summary>Awake for every not-yet-awoken component of go and its active descendants, depth-first.</summary>
        internal static void AwakeTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (!c.destroyed)
                {
                    Awake(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    AwakeTree(child.gameObject);
                }
            }
        }

        internal static void Awake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake", Type.EmptyTypes, null);
            }
        }

        /// <summary>Calls a message method by name (private or public, most derived declaration); skipped when absent.</summary>
        private static void Send(Component target, string message, Type[] parameters, object[] args)
        {
            Type type = target.GetType();
            if (!methodCache.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                }
                methodCache[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            // A message declared as IEnumerator (e.g. IEnumerator Start) runs as a coroutine, as in Unity.
            if (result is IEnumerator routine && target is MonoBehaviour b)
            {
                b.StartCoroutine(routine);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>A running routine; yielded from another coroutine, it makes that one wait until this ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool finished;
        private object waitingOn;
        private float resumeTime;
        private int yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>Resumes when the current wait is over, never in the frame of the yield.</summary>
        internal void TryResume()
        {
            if (!Engine.IsAlive(owner))
            {
                finished = true;
                return;
            }
            if (Engine.FrameCount <= yieldFrame)
            {
                return;
            }
            bool ready;
            if (waitingOn is WaitForSeconds)
            {
                ready = Time.time >= resumeTime;
            }
            else if (waitingOn is Coroutine other)
            {
                ready = other.finished;
            }
            else
            {
                ready = true;
            }
            if (ready)
            {
                Step();
            }
        }

        /// <summary>Runs the routine to its next yield.</summary>
        internal void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch
            {
                finished = true;
                throw;
            }
            if (!more || finished || !Engine.IsAlive(owner))
            {
                finished = true;
                return;
            }
            yieldFrame = Engine.FrameCount;
            waitingOn = routine.Current;
            if (waitingOn is WaitForSeconds wait)
            {
                resumeTime = Time.time + wait.seconds;
            }
        }
    }
}
