// Plain stand-in for the Unity engine, which these machines lack: frames, triggers, copies and scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();

        // One physics step, with the messages in Unity's order.
        public static void Frame()
        {
            // Each call runs Start for new objects, then one FixedUpdate and one Update. Unity
            // also sends Awake and OnEnable, and it may run FixedUpdate zero or several times per
            // frame.
            List<GameObject> starting = objects.Where(o => !o.live).ToList();
            starting.ForEach(o => o.live = true);
            Send(starting, "Start");
            List<GameObject> live = objects.Where(o => o.live).ToList();
            Send(live, "FixedUpdate");
            foreach (GameObject o in live)
            {
                Rigidbody2D body = o.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    o.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                }
            }
            Triggers(live);
            Send(live, "Update");
            objects.RemoveAll(o => o.destroyed);
            touching.RemoveWhere(pair => pair.Item1.destroyed || pair.Item2.destroyed);
            Time.timeSinceLevelLoad += Time.deltaTime;
        }

        internal static void Clear()
        {
            objects.Clear();
            touching.Clear();
        }

        // Field values are copied; those that point into the original point into the copy.
        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Dictionary<object, object> own = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { { original, copy } };
            foreach (Component component in original.components)
            {
                Component made = (Component)Activator.CreateInstance(component.GetType());
                made.gameObject = copy;
                copy.components.Add(made);
                own[component] = made;
            }
            foreach (Component component in original.components)
            {
                // Only public fields are copied here, whereas Unity's Instantiate also clones
                // private fields marked [SerializeField].
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(component);
                    field.SetValue(own[component], value != null && own.ContainsKey(value) ? own[value] : value);
                }
            }
            return copy;
        }

        static void Triggers(List<GameObject> live)
        {
            // Every overlapping pair of circles triggers here, with or without a Rigidbody2D, and
            // no OnTriggerStay2D is sent; Unity needs a Rigidbody2D on one side.
            List<Collider2D> colliders = live.Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            HashSet<(GameObject, GameObject)> now = new HashSet<(GameObject, GameObject)>();
            for (int i = 0; i < colliders.Count; ++i)
            {
                for (int j = i + 1; j < colliders.Count; ++j)
                {
                    Vector2 between = colliders[i].transform.position - colliders[j].transform.position;
                    if (between.magnitude < colliders[i].radius + colliders[j].radius)
                    {
                        now.Add((colliders[i].gameObject, colliders[j].gameObject));
                    }
                }
            }
            List<(GameObject, GameObject)> entered = now.Except(touching).ToList();
            List<(GameObject, GameObject)> left = touching.Except(now).ToList();
            touching = now;
            entered.ForEach(pair => Touch(pair, "OnTriggerEnter2D"));
            left.ForEach(pair => Touch(pair, "OnTriggerExit2D"));
        }

        static void Touch((GameObject, GameObject) pair, string message)
        {
            Send(pair.Item1, message, pair.Item2.GetComponent<Collider2D>(), false);
            Send(pair.Item2, message, pair.Item1.GetComponent<Collider2D>(), false);
        }

        static void Send(List<GameObject> targets, string message)
        {
            targets.ForEach(o => Send(o, message, null, true));
        }

        // Messages are the scripts' own methods, found by name; trigger messages reach disabled scripts too.
        static void Send(GameObject target, string message, Collider2D other, bool enabledOnly)
        {
            foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList())
            {
                if (enabledOnly && !script.enabled)
                {
                    continue;
                }
                MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, other == null ? null : new object[] { other }, null);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            // Fixed at 0.02 s here, whereas Unity's deltaTime in Update follows the real frame
            // time.
            get { return 0.02f; }
        }

        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class Input
    {
        // Pixels of a 1600x900 screen, 0 0 at the bottom left.
        public static Vector3 mousePosition;
    }

    public static class Application
    {
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The start registers how to build each scene, by build index.
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static Scene active;

        /// <summary>
        /// The scene is built at once here, whereas Unity finishes LoadScene in the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Clear();
            Time.timeSinceLevelLoad = 0;
            active.buildIndex = sceneBuildIndex;
            scenes[sceneBuildIndex]();
        }

        public static Scene GetActiveScene()
        {
            return active;
        }
    }
}
