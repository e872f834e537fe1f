// Stand-in of the Unity engine: the scene, the frame loop, Time, Input, Screen, Random, Mathf and Debug.
// The example and the tests call Engine.LoadScene and Engine.Step, as Unity's player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Call
        {
            public Object target;
            public string method;
            public IEnumerator routine;
            public float due;
            public int frame;
        }

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Call> calls = new List<Call>();
        internal static int frame;
        internal static Vector3 lastMousePosition;
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Clears the scene before, with its pending calls and the time, for a new one built in code.
        /// </summary>
        public static void LoadScene()
        {
            foreach (GameObject gameObject in scene.ToArray())
                gameObject.Kill();
            calls.Clear();
            touching.Clear();
            frame = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Input.mousePosition = lastMousePosition = Vector3.zero;
        }

        /// <summary>
        /// Keeps the object out of the scene, as a prefab: the loop and the Find calls skip it.
        /// </summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.Unlist(false);
            return gameObject;
        }

        internal static GameObject[] Live() => scene.Where(g => g.activeInHierarchy).ToArray();
        internal static T[] Each<T>() => Live().SelectMany(g => g.components.OfType<T>()).ToArray();

        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // Here Awake waits for the first step and skips disabled behaviours. Unity calls Awake
            // when the object loads, even for a disabled component of an active object.
            foreach (MonoBehaviour behaviour in Each<MonoBehaviour>().Where(b => b.enabled && !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
            foreach (MonoBehaviour behaviour in Each<MonoBehaviour>().Where(b => b.enabled && !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            // Here there is one FixedUpdate per frame with a non-zero delta. Unity uses a fixed
            // timestep, which can run none or several per frame.
            if (Time.deltaTime > 0)
                Send("FixedUpdate");
            Triggers();
            Send("Update");
            foreach (Call call in calls.Where(c => c.frame < frame && c.due <= Time.time).ToArray())
            {
                if (!calls.Remove(call) || !call.target)
                    continue;
                if (call.routine != null)
                    Resume((MonoBehaviour)call.target, call.routine);
                else if (call.method != null)
                    ((MonoBehaviour)call.target).Send(call.method);
                else
                    Object.Destroy(call.target);
            }
            Send("LateUpdate");
            Visibility();
            lastMousePosition = Input.mousePosition;
        }

        internal static void Resume(MonoBehaviour behaviour, IEnumerator routine)
        {
            if (routine.MoveNext())
                calls.Add(new Call { target = behaviour, routine = routine, due = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), frame = frame });
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in Each<MonoBehaviour>())
            {
                if (behaviour && behaviour.enabled && behaviour.started && behaviour.gameObject.activeInHierarchy)
                    behaviour.Send(message);
            }
        }

        static void SendTo(Component component, string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in component.gameObject.components.OfType<MonoBehaviour>().ToArray())
                behaviour.Send(message, args);
        }

        // OnTriggerEnter reaches both objects when two colliders, one of them a trigger, start to overlap.
        static void Triggers()
        {
            Collider[] colliders = Each<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Any overlap involving a trigger counts here, with no Rigidbody needed as
                    // Unity requires. Only OnTriggerEnter is sent, never OnTriggerStay or
                    // OnTriggerExit.
                    if ((a.isTrigger || b.isTrigger) && a.Overlaps(b) && now.Add((a, b)) && !touching.Contains((a, b)) && a && b)
                    {
                        SendTo(a, "OnTriggerEnter", b);
                        SendTo(b, "OnTriggerEnter", a);
                    }
                }
            }
            touching = now;
        }

        // Renderers' behaviours hear when the renderer's position comes into or leaves the main camera's view.
        static void Visibility()
        {
            Camera camera = Camera.main;
            foreach (Renderer renderer in Each<Renderer>())
            {
                // Unity judges the renderer's bounds against any camera. Here only its position is
                // tested against the main camera.
                bool seen = camera && camera.Sees(renderer.transform.position);
                if (renderer && seen != renderer.visible)
                {
                    renderer.visible = seen;
                    SendTo(renderer, seen ? "OnBecameVisible" : "OnBecameInvisible");
                }
            }
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed here, where Unity reports the device's.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Input
    {
        /// <summary>
        /// Code writes this field here, while Unity's is read-only and comes from the device.
        /// </summary>
        public static Vector3 mousePosition;

        // "Mouse X" and "Mouse Y": the mouse's movement since the last frame, times 0.1.
        public static float GetAxis(string axisName) =>
            (axisName == "Mouse X" ? mousePosition.x - Engine.lastMousePosition.x : mousePosition.y - Engine.lastMousePosition.y) * 0.1f;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * random.Next(0x1000001) / 0x1000000;

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static float Abs(float f) => Math.Abs(f);

        public static float LerpAngle(float a, float b, float t)
        {
            float delta = ((b - a) % 360 + 360) % 360;
            if (delta > 180)
                delta -= 360;
            return a + delta * Clamp(t, 0, 1);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color red => new Color { r = 1, a = 1 };
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        // There is no renderer here: a debug ray draws nothing.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}
