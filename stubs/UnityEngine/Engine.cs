// Stand-in for the Unity player: the host registers its scenes, loads one and runs frames. Awake runs when a
// scene is loaded or a script added, Start before a script's first Update, then Update, timers and LateUpdate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        // The build's scenes in order: a name and what builds its objects.
        public static readonly List<KeyValuePair<string, Action>> Levels = new List<KeyValuePair<string, Action>>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static int Level = -1;
        internal static int requested = -1;
        static bool loading;

        public static void Load(int level)
        {
            requested = -1;
            Level = level;
            Objects.Clear();
            loading = true;
            Levels[level].Value();
            loading = false;
            foreach (MonoBehaviour script in Scripts()) script.Call("Awake");
        }

        internal static void Added(Component component)
        {
            if (!loading && component is MonoBehaviour script) script.Call("Awake");
        }

        static MonoBehaviour[] Scripts()
        {
            return Objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
        }

        public static void Frame(float seconds)
        {
            if (requested >= 0) Load(requested);
            Time.unscaledDeltaTime = seconds;
            // Unity caps deltaTime at Time.maximumDeltaTime, but here the given step is used
            // whole, however long.
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour script in Scripts())
                if (script.enabled && !script.started)
                {
                    script.started = true;
                    script.Call("Start");
                }
            foreach (MonoBehaviour script in Scripts()) if (script.enabled && script.started) script.Call("Update");
            foreach (MonoBehaviour script in Scripts()) script.RunTimers();
            foreach (MonoBehaviour script in Scripts()) if (script.enabled && script.started) script.Call("LateUpdate");
            Input.keysDown.Clear();
        }

        // Lets game time pass at 60 frames a second.
        public static void Run(float seconds)
        {
            for (int frame = 0; frame < Math.Round(seconds * 60); frame++) Frame(1 / 60f);
        }
    }
}
