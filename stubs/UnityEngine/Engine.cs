// Stand-in for the Unity engine's player loop, Time, Debug and Application: fixed frames of 0.02 s
// that send the engine's messages to live behaviours. Written for this project, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives behaviours in fixed 0.02 s frames: each Step sends Start, FixedUpdate and Update
    /// once, runs due invokes, then carries out the queued destroys; Time, Application and Debug
    /// are thin holders that this loop feeds.
    /// </summary>
    public static class Engine
    {
        public const float FixedStep = 0.02f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        private static long frame;

        // Runs at the start of each frame, before FixedUpdate: the host feeds its input here.
        public static event Action frameStarted;

        private class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float rate;
        }

        // One fixed frame: Start, FixedUpdate, Update, repeating invokes, then the frame's destroys.
        public static void Step()
        {
            frame++;
            Time.time = (float)(frame * (double)FixedStep);
            frameStarted?.Invoke();
            List<Behaviour> live = LiveObjects().SelectMany(g => g.components.OfType<Behaviour>()).ToList();
            foreach (Behaviour b in live)
            {
                if (!b.started && Running(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Exactly one FixedUpdate runs per Update, unlike Unity, where FixedUpdate runs zero
            // or more times per rendered frame.
            foreach (Behaviour b in live)
            {
                if (Running(b))
                {
                    Send(b, "FixedUpdate");
                }
            }
            foreach (Behaviour b in live)
            {
                if (Running(b))
                {
                    Send(b, "Update");
                }
            }
            invocations.RemoveAll(i => !i.target);
            foreach (Invocation invocation in invocations.ToList())
            {
                // A rate shorter than a frame calls once a frame.
                if (invocation.time <= Time.time + 1e-4f)
                {
                    while (invocation.time <= Time.time + 1e-4f)
                    {
                        invocation.time += invocation.rate;
                    }
                    Send(invocation.target, invocation.method);
                }
            }
            EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FixedStep);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        private static bool Running(Behaviour b)
        {
            return !b.isDestroyed && b.enabled && b.gameObject.isLive && b.gameObject.activeInHierarchy;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            var found = new List<GameObject>();
            foreach (GameObject root in roots.ToList())
            {
                Walk(root, found);
            }
            return found;
        }

        private static void Walk(GameObject go, List<GameObject> found)
        {
            if (go.isDestroyed || !go.activeSelf)
            {
                return;
            }
            found.Add(go);
            foreach (Transform child in go.transform.children.ToList())
            {
                Walk(child.gameObject, found);
            }
        }

        // Sends a message as Unity does: a method of that name with no parameters, private ones too.
        internal static void Send(Component target, string message)
        {
            Type type = target.GetType();
            string key = type.AssemblyQualifiedName + ":" + message;
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            if (method != null)
            {
                try
                {
                    method.Invoke(target, null);
                }
                catch (TargetInvocationException e)
                {
                    // Rethrows the behaviour's own exception out of Step, unlike Unity, which logs
                    // an exception from a message and goes on with the frame.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        // Brings a live object's behaviours alive: Awake, then OnEnable, each once.
        internal static void Awaken(GameObject go)
        {
            if (!go.isLive || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
            {
                Wake(b);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Awaken(child.gameObject);
            }
        }

        internal static void Wake(Behaviour b)
        {
            if (b.isDestroyed)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.onEnableCalled && !b.isDestroyed)
            {
                b.onEnableCalled = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Disable(GameObject go)
        {
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true))
            {
                if (b.onEnableCalled)
                {
                    b.onEnableCalled = false;
                    Send(b, "OnDisable");
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float rate)
        {
            invocations.Add(new Invocation { target = target, method = method, time = Time.time + delay, rate = rate });
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj)
            {
                destroyQueue.Add(obj);
            }
        }

        // The end of a frame: what Destroy was given is gone now.
        public static void EndFrame()
        {
            List<Object> queued = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (Object obj in queued)
            {
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.isLive && go.activeInHierarchy)
                {
                    Disable(go);
                }
                foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true))
                {
                    if (b.awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                roots.Remove(go);
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                {
                    t.gameObject.isDestroyed = true;
                    foreach (Component c in t.gameObject.components)
                    {
                        c.isDestroyed = true;
                    }
                }
            }
            else if (obj is Component c && !(obj is Transform))
            {
                if (c is Behaviour b)
                {
                    if (b.onEnableCalled)
                    {
                        b.onEnableCalled = false;
                        Send(b, "OnDisable");
                    }
                    if (b.awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                }
                c.gameObject.components.Remove(c);
                c.isDestroyed = true;
            }
            else if (!(obj is Transform))
            {
                obj.isDestroyed = true;
            }
        }

        // A new scene: every live object goes but those kept on load.
        public static void ClearScene()
        {
            foreach (GameObject root in roots.ToList())
            {
                if (!root.keepOnLoad)
                {
                    DestroyNow(root);
                }
            }
            destroyQueue.Clear();
        }
    }

    public static class Time
    {
        public static float time;
        public static float fixedDeltaTime = Engine.FixedStep;
        /// <summary>
        /// deltaTime stays fixed at one step here, where in Unity it follows the real frame time.
        /// </summary>
        public static float deltaTime = Engine.FixedStep;
    }

    public enum LogType
    {
        /// <summary>
        /// Only Log exists, unlike Unity's LogType, which also has Error, Assert, Warning and
        /// Exception.
        /// </summary>
        Log
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Log(object message, LogType type)
        {
            // The stack trace handed to listeners is always empty here, where Unity supplies one.
            logMessageReceived?.Invoke(message?.ToString() ?? "Null", "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Application.Log(message, LogType.Log);
        }
    }
}
