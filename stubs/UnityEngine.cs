// Stand-in for the Unity engine (UnityEngine): only the members that the project calls. Unity is
// the host and is not rebuilt here; the host's frames are advanced by MonoBehaviour.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The folder whose Core/ holds the data files: the program's own folder.</summary>
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude
        {
            get { return (float) Math.Sqrt(x * x + y * y); }
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }
    }

    public static class Mathf
    {
        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static float Sqrt(float f)
        {
            return (float) Math.Sqrt(f);
        }
    }

    public static class Random
    {
        private static readonly System.Random Source = new System.Random();

        /// <summary>An int from min up to, not including, max.</summary>
        public static int Range(int min, int max)
        {
            return max > min ? Source.Next(min, max) : min;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Object
    {
        public string name;

        /// <summary>Copies a game object (a prefab or a placeholder) under the parent.</summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var copy = ((GameObject) (Object) original).Copy();
            copy.transform.SetParent(parent);
            return (T) (Object) copy;
        }

        /// <summary>Destroys a game object: it leaves its parent and its components get OnDestroy.</summary>
        public static void Destroy(Object obj)
        {
            var gameObject = (GameObject) obj;
            gameObject.transform.SetParent(null);
            foreach (var component in gameObject.components.ToArray())
            {
                var onDestroy = component.GetType().GetMethod("OnDestroy",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (onDestroy != null) onDestroy.Invoke(component, null);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool placeholder;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform
        {
            get { return (Transform) components[0]; }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>A placeholder (see Resources.Load) gets a T when it has none, as the prefab carries it.</summary>
        public T GetComponent<T>() where T : Component
        {
            foreach (var component in components)
                if (component is T) return (T) component;
            if (!placeholder) return null;
            var added = (T) Activator.CreateInstance(typeof (T));
            added.gameObject = this;
            components.Add(added);
            return added;
        }

        /// <summary>
        /// Copies the object and its components; a component that a copied component's field holds
        /// (a prefab's label) is copied too, so the copy has its own.
        /// </summary>
        internal GameObject Copy()
        {
            var copy = new GameObject(name) {placeholder = placeholder};
            var copies = new Dictionary<Component, Component> {{transform, copy.transform}};
            foreach (var component in components)
                if (!(component is Transform)) copy.components.Add(CopyComponent(component, copy, copies));
            return copy;
        }

        private static Component CopyComponent(Component component, GameObject owner, Dictionary<Component, Component> copies)
        {
            Component copy;
            if (copies.TryGetValue(component, out copy)) return copy;
            copies[component] = copy = component.CloneComponent();
            copy.gameObject = owner;
            for (var type = copy.GetType(); type != typeof (Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var held = field.GetValue(copy) as Component;
                    if (held != null && (copies.ContainsKey(held) || !(held is Transform)))
                        field.SetValue(copy, CopyComponent(held, owner, copies));
                }
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component CloneComponent()
        {
            return (Component) MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = parent;
            if (parent != null) parent.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        private static readonly List<IEnumerator> Waiting = new List<IEnumerator>();

        /// <summary>Runs the coroutine to its first yield now; the rest waits for the next frames.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Waiting.Add(routine);
        }

        /// <summary>
        /// The host's frame: advances every waiting coroutine by one frame (one whose wait for
        /// seconds has not ended keeps waiting).
        /// </summary>
        public static void RunFrame()
        {
            foreach (var routine in Waiting.ToArray())
            {
                var wait = routine.Current as WaitForSeconds;
                if (wait != null && wait.Started.Elapsed.TotalSeconds < wait.Seconds) continue;
                Waiting.Remove(routine);
                if (routine.MoveNext()) Waiting.Add(routine);
            }
        }
    }

    public static class Resources
    {
        /// <summary>A blank placeholder object stands for the asset at any path.</summary>
        public static Object Load(string path)
        {
            return new GameObject(path) {placeholder = true};
        }
    }

    public class AudioClip : Object
    {
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;
        internal readonly Stopwatch Started = Stopwatch.StartNew();

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }
}
