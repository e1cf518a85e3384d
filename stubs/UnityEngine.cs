// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement). It is not
// the engine and draws nothing: it holds the members that the game's scripts, the start and the other
// stand-ins call, and the engine's part, the frame loop, in fixed frames of 1/60 s of game time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
    }

    // No rotation maths: a rotation is only carried along.
    public struct Quaternion
    {
        public static Quaternion Euler(Vector3 euler) => new Quaternion();
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class Object
    {
        public string name;

        // Clones the object with its children and components, at the root of the scene.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Component component = original as Component;
            GameObject clone = (component != null ? component.gameObject : (GameObject)original).Clone(null);
            clone.transform.localPosition = position;
            clone.transform.rotation = rotation;
            return component != null ? clone.components.Find(c => c.GetType() == component.GetType()) : clone;
        }

        public static void Destroy(Object obj)
        {
            // Only a GameObject can be passed; a component throws InvalidCastException. Unity's
            // Destroy also takes a component and removes only that component.
            Engine.doomed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        public readonly Transform transform;

        // A template (a prefab) is kept out of the scene: it never starts, updates or collides.
        public GameObject(string name, bool template = false)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (!template)
            {
                Engine.objects.Add(this);
            }
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        internal GameObject Clone(Transform parent)
        {
            // Each cloned child is renamed with "(Clone)" too, unlike Unity, which renames only
            // the root of the copy.
            GameObject clone = new GameObject(name + "(Clone)") { activeSelf = activeSelf };
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localScale = transform.localScale;
            clone.transform.rotation = transform.rotation;
            clone.transform.SetParent(parent, false);
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                Component copy = component.Copy();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(clone.transform);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            // This is a shallow copy of every field, so lists and dictionaries are shared with the
            // original. Unity's Instantiate copies only serialized fields, as new values.
            return (Component)MemberwiseClone();
        }
    }

    // World position is the parent's position plus the local one.
    public class Transform : Component
    {
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;

        public Vector3 position
        {
            // Parents' scale and rotation are not applied here, unlike Unity, where a child's
            // world position is scaled and rotated by its parents.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public Transform FindChild(string childName)
        {
            return children.Find(c => c.gameObject.name == childName);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time)
        {
            Engine.timers.Add((Engine.time + time, this, methodName));
        }
    }

    public class Renderer : Component
    {
        // The sprite's size, set by the scene.
        public Vector3 size;

        /// <summary>
        /// This is only a size, scaled by the object's own localScale, with no center. Unity's
        /// bounds are in world space and take in the parents' scale.
        /// </summary>
        public Bounds bounds => new Bounds { size = Vector3.Scale(size, transform.localScale) };
    }

    // A box around the object's position.
    public class Collider2D : Component
    {
        public Vector3 size;
        public bool isTrigger;

        internal bool Overlaps(Collider2D other)
        {
            Vector3 gap = transform.position - other.transform.position;
            Vector3 reach = Vector3.Scale(size, transform.localScale) + Vector3.Scale(other.size, other.transform.localScale);
            return Math.Abs(gap.x) * 2 < reach.x && Math.Abs(gap.y) * 2 < reach.y;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("play " + clip.name);
        }
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string parameter, bool value)
        {
            bools[parameter] = value;
        }

        public bool GetBool(string parameter)
        {
            return bools.GetValueOrDefault(parameter);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // The upper bound is excluded.
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // This almost never returns max, whereas Unity's float Range includes max.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    // Kept in a file in the working folder, so a best score outlives the run.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return Values.GetValueOrDefault(key);
        }

        public static void SetInt(string key, int value)
        {
            // The value is kept in memory until Save; Unity also writes the prefs when the
            // application quits.
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    // The engine's part: each frame runs Start (once, on the first frame its object is active in the
    // hierarchy), Update, the Invoke timers, the tweens, the triggers and the destroys. A scene asked for
    // in one frame is loaded as the next begins, so its scripts start before it shows.
    public static class Engine
    {
        const float deltaTime = 1 / 60f;
        internal static float time;
        public static string scene;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(float at, MonoBehaviour target, string method)> timers = new List<(float, MonoBehaviour, string)>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / deltaTime); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            SceneManager.LoadPending();
            MonoBehaviour[] live = Live<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in live.Where(started.Add))
            {
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in live)
            {
                Send(behaviour, "Update");
            }
            time += deltaTime;
            foreach (var timer in timers.Where(t => t.at <= time + deltaTime / 2).ToList())
            {
                timers.Remove(timer);
                if (!timer.target.gameObject.destroyed)
                {
                    Send(timer.target, timer.method);
                }
            }
            DG.Tweening.DOTween.Step(deltaTime);
            Triggers();
            doomed.ForEach(Remove);
            doomed.Clear();
        }

        // OnTriggerEnter2D on the scripts of both objects when two active colliders begin to overlap
        // and one is a trigger.
        static void Triggers()
        {
            // No Rigidbody2D is needed, and pairs are checked once per frame after Update. In
            // Unity, trigger messages need a Rigidbody2D on one of the objects and come from the
            // physics step.
            Collider2D[] colliders = Live<Collider2D>();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.Overlaps(b) && now.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        Enter(a.gameObject, b);
                        Enter(b.gameObject, a);
                    }
                }
            }
            touching = now;
        }

        static void Enter(GameObject obj, Collider2D other)
        {
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>())
            {
                Send(behaviour, "OnTriggerEnter2D", other);
            }
        }

        static T[] Live<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        // Finds the message by reflection, private too, as the engine does.
        static void Send(MonoBehaviour behaviour, string method, params object[] args)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static void Remove(GameObject obj)
        {
            obj.destroyed = true;
            objects.Remove(obj);
            obj.transform.children.ToList().ForEach(c => Remove(c.gameObject));
            obj.transform.SetParent(null, false);
        }

        internal static void Load(string name, Action build)
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            started.Clear();
            touching.Clear();
            scene = name;
            build();
            Console.WriteLine("scene " + name + " loaded");
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes that the host registers, by name, as the engine knows them from its scene files.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pending;

        // The current scene's objects go as the next frame begins, and the named scene is built.
        public static void LoadScene(string name)
        {
            if (scenes.ContainsKey(name))
            {
                pending = name;
            }
            else
            {
                Console.WriteLine("error: scene '" + name + "' couldn't be loaded: it is not in the build");
            }
        }

        /// <summary>
        /// This returns nothing and loads as LoadScene does, unlike Unity, whose LoadSceneAsync
        /// returns an AsyncOperation and loads in the background.
        /// </summary>
        public static void LoadSceneAsync(string name)
        {
            LoadScene(name);
        }

        internal static void LoadPending()
        {
            if (pending != null)
            {
                string name = pending;
                pending = null;
                Engine.Load(name, scenes[name]);
            }
        }
    }
}
