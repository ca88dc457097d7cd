// Stand-in for the Unity engine: the frame loop and script messages, time, input fed by the host,
// the screen and the application. The host (the example and the tests) plays the engine's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the engine: a fresh scene and a frame step.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> Doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> Messages = new Dictionary<(Type, string, int), MethodInfo>();

        internal static bool InFrame;
        internal static string SceneToLoad;

        /// <summary>
        /// Removes every object, kept ones too, and starts the named scene at time 0.
        /// </summary>
        public static void NewScene(string sceneName)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                DestroyNow(go);
            }
            Objects.Clear();
            Behaviours.Clear();
            Doomed.Clear();
            SceneToLoad = null;
            SceneManagement.SceneManager.ActiveScene = sceneName;
            Time.time = 0.0f;
            Input.Clear();
            Application.Clear();
        }

        /// <summary>
        /// One frame: Awake for objects that became active, Start, FixedUpdate, Update and
        /// LateUpdate; then delayed destroys and a requested scene load.
        /// </summary>
        public static void Frame()
        {
            InFrame = true;
            try
            {
                foreach (MonoBehaviour behaviour in Behaviours.ToArray())
                {
                    if (!behaviour.Awoken && !behaviour.Destroyed && behaviour.gameObject.activeInHierarchy)
                    {
                        Awake(behaviour);
                    }
                }

                foreach (MonoBehaviour behaviour in Behaviours.ToArray())
                {
                    if (!behaviour.Started && behaviour.Awoken && Runs(behaviour))
                    {
                        behaviour.Started = true;
                        Send(behaviour, "Start", null);
                    }
                }

                // Exactly one FixedUpdate per frame, just before Update; Unity runs it zero or
                // more times a frame to keep a fixed rate of steps.
                Run("FixedUpdate");
                Run("Update");
                Run("LateUpdate");
            }
            finally
            {
                InFrame = false;
            }

            EndFrame();
        }

        /// <summary>
        /// Builds scene objects from lines "Name: Component Component tag=Tag layer=Layer",
        /// children indented two spaces under their parent, the form prefab files take; a
        /// RectTransform among the components becomes the object's transform. Returns the first
        /// object.
        /// </summary>
        public static GameObject Build(string text)
        {
            return Parse(text.Split('\n'), false);
        }

        internal static GameObject Parse(string[] lines, bool asset)
        {
            List<GameObject> parents = new List<GameObject>();
            GameObject first = null;
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }

                int depth = (line.Length - line.TrimStart().Length) / 2;
                string[] parts = line.Trim().Split(':');
                string[] words = (parts.Length > 1 ? parts[1] : "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
                GameObject go = new GameObject(parts[0].Trim(), asset, words.Where(word => !word.Contains('=')).Select(ComponentType).ToArray());
                parents.RemoveRange(depth, parents.Count - depth);
                go.transform.parent = depth > 0 ? parents[depth - 1].transform : null;
                parents.Add(go);
                first = first ?? go;

                foreach (string word in words)
                {
                    if (word.StartsWith("tag="))
                    {
                        go.tag = word.Substring(4);
                    }
                    else if (word.StartsWith("layer="))
                    {
                        go.layer = LayerMask.NameToLayer(word.Substring(6));
                    }
                }
            }
            return first;
        }

        static Type ComponentType(string name)
        {
            foreach (string full in new[] { name, "UnityEngine." + name, "UnityEngine.UI." + name })
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(full);
                    if (type != null && typeof(Component).IsAssignableFrom(type))
                    {
                        return type;
                    }
                }
            }
            throw new ArgumentException("Unknown component type " + name);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        static void Run(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                if (behaviour.Started && Runs(behaviour))
                {
                    Send(behaviour, message, null);
                }
            }
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return !behaviour.Destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        static void EndFrame()
        {
            foreach (KeyValuePair<Object, float> entry in Doomed.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    Doomed.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }

            if (SceneToLoad != null)
            {
                foreach (GameObject go in Objects.ToArray())
                {
                    if (go.transform.parent == null && !go.KeepOnLoad)
                    {
                        DestroyNow(go);
                    }
                }
                SceneManagement.SceneManager.ActiveScene = SceneToLoad;
                SceneToLoad = null;
            }

            Objects.RemoveAll(go => go.Destroyed);
            Behaviours.RemoveAll(behaviour => behaviour.Destroyed);
            Input.EndFrame();
            Time.time += Time.deltaTime;
        }

        internal static void ScheduleDestroy(Object obj, float due)
        {
            Doomed.Add(new KeyValuePair<Object, float>(obj, due));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.Destroyed)
            {
                return;
            }

            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.Children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component component in go.Components)
                {
                    component.Destroyed = true;
                }
                go.transform.parent = null;
            }
            else if (obj is Component part)
            {
                part.gameObject.Components.Remove(part);
            }
            obj.Destroyed = true;
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            behaviour.Awoken = true;
            Send(behaviour, "Awake", null);
        }

        /// <summary>
        /// Wakes the scripts of an object that became active within a frame, and its children.
        /// </summary>
        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }

            foreach (Component component in go.Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.Awoken && !behaviour.Destroyed)
                {
                    Awake(behaviour);
                }
            }
            foreach (Transform child in go.transform.Children.ToArray())
            {
                AwakeTree(child.gameObject);
            }
        }

        /// <summary>
        /// Calls a script message found by name through the class and its base classes, private
        /// ones included; the most derived declaration wins.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string name, object value)
        {
            int count = value == null ? 0 : 1;
            (Type, string, int) key = (behaviour.GetType(), name, count);
            if (!Messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour) && method == null; type = type.BaseType)
                {
                    foreach (MethodInfo candidate in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == name && candidate.GetParameters().Length == count)
                        {
                            method = candidate;
                            break;
                        }
                    }
                }
                Messages[key] = method;
            }

            if (method != null)
            {
                try
                {
                    method.Invoke(behaviour, count == 0 ? null : new[] { value });
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame is one fixed step long.
        /// </summary>
        public static float deltaTime
        {
            // Unity measures deltaTime from the real length of each frame; here it never changes,
            // so Time.time advances 0.02 per frame, reaching 1.0 after 50 frames.
            get { return 0.02f; }
        }

        public static float time { get; internal set; }
    }

    /// <summary>
    /// Only four keys, numbered 0 to 3; Unity's KeyCode has many more and gives these keys other
    /// numbers, such as 27 for Escape.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape,
        F5,
        F8
    }

    /// <summary>
    /// Input is fed by the host: the mouse position (in world units), whether the button is held,
    /// and keys pressed for the next frame. Down and up are the edges between frames.
    /// </summary>
    public static class Input
    {
        static bool WasHeld;
        static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool MouseHeld { get; set; }

        public static void PressKey(KeyCode key)
        {
            Keys.Add(key);
        }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 can read as held; Unity also reports the right and middle buttons as 1
            // and 2.
            return button == 0 && MouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && MouseHeld && !WasHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !MouseHeld && WasHeld;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Keys.Contains(key);
        }

        internal static void EndFrame()
        {
            WasHeld = MouseHeld;
            Keys.Clear();
        }

        internal static void Clear()
        {
            MouseHeld = false;
            mousePosition = Vector3.zero;
            EndFrame();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes; Unity reports the current size of the window or display.
        /// </summary>
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
    }

    /// <summary>
    /// Quit and OpenURL are only recorded for the host; no link is ever opened.
    /// </summary>
    public static class Application
    {
        public static string OpenedURL { get; private set; }
        public static bool QuitRequested { get; private set; }

        public static void OpenURL(string url)
        {
            OpenedURL = url;
        }

        public static void Quit()
        {
            QuitRequested = true;
        }

        internal static void Clear()
        {
            OpenedURL = null;
            QuitRequested = false;
        }
    }
}
