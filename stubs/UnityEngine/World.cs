// Stand-in for Unity's player loop: one static world of objects and scenes, stepped in fixed
// 1/60 s frames (Start, Update, Invoke, coroutines, end of frame, Destroy, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Runs the frame loop for the start and the tests; not part of Unity's API.</summary>
    public static class Loop
    {
        /// <summary>Every line printed so far: what a player would see change.</summary>
        public static readonly List<string> Output = new List<string>();

        public static void Print(string line)
        {
            Output.Add(line);
            Console.WriteLine(line);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) World.Frame();
        }

        public static void Seconds(float seconds) => Frames((int)Math.Ceiling(seconds * 60 - 0.001));

        /// <summary>Closes the game: every scene and object is gone, as when the player quits.</summary>
        public static void Quit()
        {
            foreach (var go in World.Objects.ToArray()) World.Remove(go);
            World.Objects.Clear();
            World.Coroutines.Clear();
            World.Invokes.Clear();
            World.Pending.Clear();
            World.SceneOps.Clear();
            World.Scenes.Clear();
            World.Active = null;
            Time.frameCount = 0;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed here, unlike Unity, where deltaTime is the measured length of the last frame and
        /// varies; every frame in this stub lasts 1/60 s.
        /// </summary>
        public const float deltaTime = 1f / 60f;
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Derived from the frame count, so frame 30 reads 0.5 s; Unity's Time.time instead adds up
        /// the real frame times.
        /// </summary>
        public static float time => frameCount / 60f;
    }

    internal static class World
    {
        internal sealed class Invoked
        {
            internal readonly MonoBehaviour owner; internal readonly string method; internal readonly float due;
            internal Invoked(MonoBehaviour o, string m, float d) { owner = o; method = m; due = d; }
        }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Invoked> Invokes = new List<Invoked>();
        internal static readonly List<Object> Pending = new List<Object>();
        internal static readonly List<Action> SceneOps = new List<Action>();
        internal static readonly List<SceneData> Scenes = new List<SceneData>();
        internal static readonly SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad");
        internal static SceneData Active, Building;
        internal static SceneData NewObjectScene => Building ?? Active ?? DontDestroyScene;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            var all = new List<MethodInfo>();
            for (Type t = type; t != null; t = t.BaseType)
                all.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1));
            return value == null
                ? all.FirstOrDefault(m => m.GetParameters().Length == 0) ?? all.FirstOrDefault()
                : all.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                  ?? all.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        internal static object Call(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        static void Message(MonoBehaviour mb, string name)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return;
            if (Call(m, mb, null) is IEnumerator routine) mb.StartCoroutine(routine);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && Building == null && c.gameObject.activeInHierarchy) Awake(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Message(mb, "Awake");
        }

        internal static void AwakeAll(IEnumerable<GameObject> objects)
        {
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) Awake(mb);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            var tree = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
            if (nowActive) { if (Building == null) AwakeAll(tree); }
            else Coroutines.RemoveAll(c => tree.Contains(c.owner.gameObject) && !c.owner.gameObject.activeInHierarchy);
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !Pending.Contains(obj)) Pending.Add(obj);
        }

        internal static void Remove(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.SelfAndDescendants().ToList())
                {
                    foreach (var c in t.gameObject.components) c.destroyed = true;
                    t.gameObject.destroyed = true;
                    Objects.Remove(t.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if (obj != null) obj.destroyed = true;
            Coroutines.RemoveAll(co => co.owner.destroyed);
            Invokes.RemoveAll(i => i.owner.destroyed);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                if (!top.MoveNext())
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; Coroutines.Remove(co); }
                    continue;
                }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = top.Current;
                co.yieldFrame = Time.frameCount;
                if (co.waitFor is WaitForSeconds w) co.resumeTime = Time.time + w.seconds - 0.0001f;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) return false;
            switch (co.waitFor)
            {
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return Time.frameCount > co.yieldFrame && Time.time >= co.resumeTime;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > co.yieldFrame;
            }
        }

        internal static void Frame()
        {
            Time.frameCount++;
            // Start runs once, before the first Update, for every awake and active behaviour.
            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in Behaviours().Where(b => b.awoken && !b.started && b.isActiveAndEnabled).ToList())
                {
                    if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) continue;
                    mb.started = any = true;
                    Message(mb, "Start");
                }
            }
            foreach (var mb in Behaviours().Where(b => b.started).ToList())
                if (!mb.destroyed && mb.isActiveAndEnabled) Message(mb, "Update");

            foreach (var inv in Invokes.Where(i => Time.time >= i.due - 0.0001f).ToList())
            {
                Invokes.Remove(inv);
                if (!inv.owner.destroyed) Message(inv.owner, inv.method);
            }
            foreach (var co in Coroutines.ToList())
                if (Coroutines.Contains(co) && Ready(co)) Step(co);
            foreach (var co in Coroutines.Where(c => c.waitFor is WaitForEndOfFrame && c.yieldFrame <= Time.frameCount).ToList())
                if (Coroutines.Contains(co) && !co.owner.destroyed && co.owner.gameObject.activeInHierarchy) Step(co);

            foreach (var obj in Pending.ToList()) Remove(obj);
            Pending.Clear();
            var ops = SceneOps.ToList();
            SceneOps.Clear();
            foreach (var op in ops) op();
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            Objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
    }
}
