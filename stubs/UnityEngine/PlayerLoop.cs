// Stand-in for the Unity engine (UnityEngine): the player loop that the engine runs, driven by the host.
// Not part of the engine's API: the host calls Start, Frame or Run, Pause, Press and Release.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 0.02f;

        class Routine
        {
            public IEnumerator body;
            public double until;
            public WWW www;
        }

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Action> later = new List<Action>();
        static readonly Queue<KeyValuePair<bool, Vector2>> taps = new Queue<KeyValuePair<bool, Vector2>>();
        static double time, fixedTime;

        // A fresh scene: forgets every behaviour, coroutine and queued input of the last one.
        public static void Reset()
        {
            behaviours.Clear();
            pending.Clear();
            routines.Clear();
            later.Clear();
            taps.Clear();
        }

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            pending.Add(behaviour);
            Call(behaviour, "Awake");
        }

        // Runs an action at the start of the next frame's coroutine step (stand-in SDKs answer this way).
        internal static void Later(Action action) { later.Add(action); }

        public static void Start()
        {
            List<MonoBehaviour> starting = new List<MonoBehaviour>(pending);
            pending.Clear();
            foreach (MonoBehaviour behaviour in starting)
                Call(behaviour, "Start");
        }

        // Queues a press or a release at a point in screen pixels; each frame takes one.
        public static void Press(Vector2 point) { taps.Enqueue(new KeyValuePair<bool, Vector2>(true, point)); }
        public static void Release(Vector2 point) { taps.Enqueue(new KeyValuePair<bool, Vector2>(false, point)); }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                Call(behaviour, "OnApplicationPause", paused);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
                Frame();
        }

        public static void Frame()
        {
            Start();
            Input.down = Input.up = false;
            if (taps.Count > 0) {
                KeyValuePair<bool, Vector2> tap = taps.Dequeue();
                Input.mousePosition = tap.Value;
                Input.down = tap.Key;
                Input.up = !tap.Key;
            }
            Time.deltaTime = FrameTime * Time.timeScale;
            time += Time.deltaTime;
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-6) {
                fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour behaviour in behaviours.ToArray())
                    Call(behaviour, "FixedUpdate");
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                Call(behaviour, "Update");
            Action[] answers = later.ToArray();
            later.Clear();
            foreach (Action answer in answers)
                answer();
            foreach (Routine routine in routines.ToArray())
                if (routine.until <= time && (routine.www == null || routine.www.isDone))
                    Step(routine);
        }

        internal static void StartCoroutine(IEnumerator body)
        {
            Routine routine = new Routine { body = body };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            if (!routine.body.MoveNext()) {
                routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.until = wait != null ? time + wait.seconds : 0;
            routine.www = routine.body.Current as WWW;
        }

        // Finds the engine's messages, private ones included, by name as the engine does.
        static void Call(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                return;
            try {
                method.Invoke(behaviour, arguments);
            } catch (TargetInvocationException e) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
