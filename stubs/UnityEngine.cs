// Stand-in for the Unity engine, not Unity itself: only the members that src/ calls, and the
// frame loop (Engine) that the player and the tests drive. What a user would hear or see opened
// is printed as one line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static GameObject Instantiate(GameObject original)
        {
            return original.Clone(original.name + "(Clone)");
        }

        /// <summary>
        /// Unity accepts any Object and destroys it at the end of the frame. Here only a GameObject
        /// is taken; it is detached and marked destroyed at once, so == null holds right after the
        /// call.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.transform.SetParent(null);
            obj.MarkDestroyed();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // The object itself, then depth-first each child whose own flag is on.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>(components.OfType<T>());
            foreach (Transform child in transform.children.Where(c => c.gameObject.activeSelf))
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        internal GameObject Clone(string cloneName)
        {
            GameObject clone = new GameObject(cloneName);
            clone.active = active;
            clone.transform.localPosition = transform.localPosition;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                // Unity's Instantiate repoints references inside the copied hierarchy to the
                // copies. MemberwiseClone copies fields as they are, so such fields still point at
                // the original's objects.
                Component copy = component.Copy();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(child.name).transform.SetParent(clone.transform);
            }
            return clone;
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            Engine.objects.Remove(this);
            foreach (Transform child in transform.children)
            {
                child.gameObject.MarkDestroyed();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void Translate(Vector3 move)
        {
            // Unity moves along the object's rotated local axes; with no rotation or scale here,
            // the move is simply added to localPosition.
            localPosition = new Vector3(localPosition.x + move.x, localPosition.y + move.y, localPosition.z + move.z);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public static Vector2 right
        {
            get { return new Vector2 { x = 1 }; }
        }

        public static Vector2 left
        {
            get { return new Vector2 { x = -1 }; }
        }

        public static Vector2 operator *(Vector2 v, float f)
        {
            return new Vector2 { x = v.x * f, y = v.y * f };
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void Play()
        {
            Console.WriteLine("[sound] " + name + ": play");
        }

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("[sound] " + name + ": " + clip?.name);
        }

        public void Stop()
        {
            Console.WriteLine("[sound] " + name + ": stop");
        }

        public void Pause()
        {
            Console.WriteLine("[sound] " + name + ": pause");
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public static class Resources
    {
        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        // A PNG file under src/Resources stands for the sprite of that path.
        public static T Load<T>(string path) where T : Object
        {
            // Unity returns an asset of type T. Here a Sprite is always made when the file exists,
            // so any T other than Sprite or Object fails the cast.
            return File.Exists(Path.Combine(Root, path + ".png")) ? (T)(Object)new Sprite { name = Path.GetFileName(path) } : null;
        }

        // A folder stands for a sliced sheet: one sprite per file, by name order.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, path);
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.png") : new string[0];
            return files.OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)(Object)new Sprite { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values = new Dictionary<string, int>();

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        // max is excluded; when max <= min it gives min.
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            // Unity's value follows real frame time; here every frame is a fixed 0.02 s, so 50
            // frames make one second.
            get { return 0.02f; }
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed at 1280, where Unity gives the real window width.
            get { return 1280; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        // Read by the player, which ends when it is set.
        public static bool quitting;

        public static void OpenURL(string url)
        {
            Console.WriteLine("[open] " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("[quit]");
            quitting = true;
        }
    }

    // The frame loop: Awake, Start, Update and coroutines of the live scene's behaviours.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        private static List<(MonoBehaviour owner, IEnumerator routine, double wakeAt)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        private static double time;

        public static void Clear()
        {
            foreach (GameObject obj in objects.ToArray())
            {
                obj.MarkDestroyed();
            }
            routines.Clear();
        }

        // Checked as each is reached, since a call may hide or destroy the ones after it.
        private static IEnumerable<MonoBehaviour> Live()
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray()
                .Where(b => !b.destroyed && b.gameObject.activeInHierarchy);
        }

        // Awake for every behaviour newly active, then Start for each not yet started.
        public static void Wake()
        {
            // Unity also calls OnEnable, FixedUpdate, LateUpdate, OnDisable and OnDestroy; this
            // loop calls only Awake, Start and Update.
            foreach (MonoBehaviour behaviour in Live().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Call("Awake");
            }
            foreach (MonoBehaviour behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
        }

        public static void Frame()
        {
            time += Time.deltaTime;
            var due = routines.ToArray();
            Wake();
            foreach (MonoBehaviour behaviour in Live())
            {
                behaviour.Call("Update");
            }
            foreach (var entry in due)
            {
                if (entry.owner.destroyed || !entry.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(entry);
                }
                else if (entry.wakeAt <= time + 1e-6)
                {
                    routines.Remove(entry);
                    Resume(entry.owner, entry.routine);
                }
            }
        }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds that much game time.
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                double wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
                routines.Add((owner, routine, time + wait));
            }
        }
    }
}
