// Stand-in for the Unity engine's player loop. Unity is not on these machines: this plays the
// host's part as the engine does it. Adding a component calls its Awake (on an inactive object,
// when the object is first activated); a frame calls Start once,
// then Update on active behaviours, then steps the coroutines (a WaitForSeconds waits that many
// seconds of frame time); a key pressed before a frame is down for that frame only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> awake = new HashSet<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>
        /// Drops the behaviours, coroutines and keys of the scene played before.
        /// </summary>
        public static void NewScene()
        {
            behaviours.Clear();
            awake.Clear();
            started.Clear();
            routines.Clear();
            keysDown.Clear();
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (awake.Contains(behaviour) && behaviour.gameObject.activeSelf && started.Add(behaviour))
                {
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (started.Contains(behaviour) && behaviour.gameObject.activeSelf && behaviours.Contains(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                routine.wait -= deltaTime;
                if (routine.wait <= 0 && !routine.Step())
                {
                    routines.Remove(routine);
                }
            }
            keysDown.Clear();
        }

        internal static bool IsKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            if (behaviour.gameObject.activeSelf)
            {
                Awake(behaviour);
            }
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (behaviours.Contains(behaviour) && awake.Add(behaviour))
            {
                Send(behaviour, "Awake");
            }
        }

        internal static void Remove(MonoBehaviour behaviour)
        {
            behaviours.Remove(behaviour);
        }

        internal static void StartCoroutine(IEnumerator body)
        {
            Routine routine = new Routine(body);
            if (routine.Step())
            {
                routines.Add(routine);
            }
        }

        private static void Send(MonoBehaviour behaviour, string message)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }

        private class Routine
        {
            private readonly IEnumerator body;
            public float wait;

            public Routine(IEnumerator body)
            {
                this.body = body;
            }

            public bool Step()
            {
                if (!body.MoveNext())
                {
                    return false;
                }
                WaitForSeconds waitForSeconds = body.Current as WaitForSeconds;
                wait = waitForSeconds == null ? 0 : waitForSeconds.seconds;
                return true;
            }
        }
    }
}
