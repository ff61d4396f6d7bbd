// Stand-in for the Unity engine: the frame loop, and the keys, touches and mouse clicks that
// host/ and tests/ feed into it. A frame is a fixed 1/60 s of game time; no wall clock is read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public IEnumerator body;
            public long dueFrame;
        }

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static long frameCount { get; private set; }

        /// <summary>
        /// Every exception and error the console printed, so that tests can notice one.
        /// </summary>
        public static readonly List<string> errors = new List<string>();

        /// <summary>
        /// One frame: pending Start, then Update, then the coroutines that are due.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            behaviours.RemoveAll(b => b.destroyed);
            MonoBehaviour[] live = behaviours.ToArray();
            foreach (MonoBehaviour b in live)
            {
                if (b.awoken && !b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in live)
            {
                if (b.started && b.gameObject.activeInHierarchy) Call(b, "Update");
            }
            foreach (MonoBehaviour b in live)
            {
                foreach (Routine r in b.routines.ToArray())
                {
                    if (r.dueFrame <= frameCount && b.routines.Contains(r)) Step(b, r);
                }
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        /// <summary>
        /// Runs at least one frame, then frames until no coroutine waits, or maxSeconds of game time.
        /// </summary>
        public static void RunUntilIdle(float maxSeconds = 10)
        {
            long end = frameCount + (long)(maxSeconds * 60);
            do Frame(); while (behaviours.Any(b => b.routines.Count > 0) && frameCount < end);
        }

        /// <summary>
        /// Destroys every object that carries a script, for a fresh scene.
        /// </summary>
        public static void Reset()
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) Object.Destroy(b.gameObject);
            behaviours.Clear();
            errors.Clear();
        }

        public static void Key(KeyCode key)
        {
            Input.keys.Add(key);
            Frame();
            Input.keys.Clear();
        }

        /// <summary>
        /// A swipe: one finger Began at its first point, Moved, then Ended at its second.
        /// </summary>
        public static void Swipe(Vector2 from, Vector2 to)
        {
            Finger(TouchPhase.Began, from);
            Finger(TouchPhase.Moved, to);
            Finger(TouchPhase.Ended, to);
        }

        public static void Tap(Vector2 at)
        {
            Finger(TouchPhase.Began, at);
            Finger(TouchPhase.Ended, at);
        }

        static void Finger(TouchPhase phase, Vector2 at)
        {
            Input.touches = new[] { new Touch { phase = phase, position = at } };
            Input.mousePosition = at;
            Frame();
            Input.touches = new Touch[0];
        }

        /// <summary>
        /// A mouse click: OnMouseDown on the scripts of the object whose collider the ray hits.
        /// </summary>
        public static void Click(Vector2 at)
        {
            Input.mousePosition = at;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(at), out RaycastHit hit))
            {
                foreach (MonoBehaviour b in hit.collider.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(b, "OnMouseDown");
            }
            Frame();
        }

        internal static void Awaken(GameObject go)
        {
            foreach (GameObject g in go.Tree().Where(g => g.activeInHierarchy).ToList())
            {
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
        }

        /// <summary>
        /// Calls a script's own method by name, as the engine does, printing what it throws.
        /// </summary>
        static void Call(MonoBehaviour b, string name)
        {
            Type t = b.GetType();
            if (!methods.TryGetValue((t, name), out MethodInfo m))
            {
                methods[(t, name)] = m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            try
            {
                m?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Step(MonoBehaviour owner, Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                {
                    owner.routines.Remove(r);
                    return;
                }
                int frames = r.body.Current is WaitForSeconds w ? (int)Math.Ceiling(w.seconds * 60 - 0.001) : 1;
                r.dueFrame = frameCount + Math.Max(1, frames);
            }
            catch (Exception e)
            {
                owner.routines.Remove(r);
                Debug.LogException(e);
            }
        }
    }
}
