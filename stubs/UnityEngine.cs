// Stand-in for the Unity engine: the objects, maths, log and main thread that the plug-in and the
// host's part use. No scene graph, physics or rendering.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; } = "";

        /// <summary>
        /// Clones the original's components onto a new GameObject at the position, then awakes
        /// them, as the engine does.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(original.name + "(Clone)");
            clone.transform.position = position;
            foreach (var component in original.Components)
            {
                var copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.Components.Add(copy);
            }
            foreach (var component in clone.Components)
            {
                Awake(component);
            }
            return clone;
        }

        /// <summary>
        /// Calls the most derived Awake, whatever its access.
        /// </summary>
        internal static void Awake(Component component)
        {
            for (var type = component.GetType(); type != null; type = type.BaseType)
            {
                var awake = type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (awake != null)
                {
                    awake.Invoke(component, null);
                    return;
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new();
        public Transform transform { get; }

        /// <summary>
        /// Inactive objects, such as prefabs, do not awake the components added to them.
        /// </summary>
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            Components.Add(component);
            if (activeSelf)
            {
                Awake(component);
            }
            return component;
        }

        public T? GetComponent<T>() where T : class
        {
            return Components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T? GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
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

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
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

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity;
    }

    public static class Random
    {
        /// <summary>
        /// A point uniformly inside the circle of radius 1.
        /// </summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    var point = new Vector2(System.Random.Shared.NextSingle() * 2 - 1, System.Random.Shared.NextSingle() * 2 - 1);
                    if (point.x * point.x + point.y * point.y <= 1)
                    {
                        return point;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The engine's log; here the console.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine($"Warning: {message}");
        }
    }

    /// <summary>
    /// The main thread's context: what is posted to it waits for the host's next frame.
    /// </summary>
    public class UnitySynchronizationContext : SynchronizationContext
    {
        private readonly ConcurrentQueue<(SendOrPostCallback, object?)> _queue = new();

        public override void Post(SendOrPostCallback d, object? state)
        {
            _queue.Enqueue((d, state));
        }

        /// <summary>
        /// Runs what was posted, on the calling (main) thread.
        /// </summary>
        public void Exec()
        {
            while (_queue.TryDequeue(out var work))
            {
                work.Item1(work.Item2);
            }
        }
    }
}
