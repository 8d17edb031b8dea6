// Stand-in for the Unity engine's player loop: not part of the engine's API, the one class of the
// stand-in's own. Frame() does what the engine does each frame; Clear() drops the scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        const float step = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Every object of the scene, in the order it was made.</summary>
        public static IEnumerable<GameObject> Objects()
        {
            return objects.ToArray();
        }

        /// <summary>Puts the pointer at screen position x (pixels), pressed or not.</summary>
        public static void Pointer(float x, bool pressed)
        {
            Input.mousePosition = new Vector3(x, Screen.height / 2f, 0);
            if (pressed != Input.pressed)
            {
                // A press and a release between two frames are both seen in the next one.
                Input.down |= pressed;
                Input.up |= !pressed;
            }
            Input.pressed = pressed;
        }

        /// <summary>One frame: time moves on by 1/60 s, bodies move by their velocity (and
        /// gravity while simulated), then every active, enabled script gets Awake and Start
        /// once and Update each frame.</summary>
        public static void Frame()
        {
            Time.deltaTime = step;
            Time.time += step;
            var scene = objects.ToArray();
            foreach (var gameObject in scene)
            {
                var body = gameObject.GetComponent<Rigidbody>();
                if (body != null && !body.isKinematic && gameObject.activeInHierarchy)
                {
                    if (body.useGravity)
                    {
                        body.velocity += Physics.gravity * step;
                    }
                    body.transform.position += body.velocity * step;
                }
            }
            Each(scene, behaviour => !behaviour.awake, behaviour => { behaviour.awake = true; Call(behaviour, "Awake", null); });
            Each(scene, behaviour => !behaviour.started, behaviour => { behaviour.started = true; Call(behaviour, "Start", null); });
            Each(scene, behaviour => behaviour.started, behaviour => Call(behaviour, "Update", null));
            Input.down = false;
            Input.up = false;
        }

        static void Each(GameObject[] scene, Func<MonoBehaviour, bool> when, Action<MonoBehaviour> action)
        {
            foreach (var gameObject in scene)
            {
                foreach (var component in gameObject.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && behaviour.enabled && !gameObject.destroyed && gameObject.activeInHierarchy && when(behaviour))
                    {
                        action(behaviour);
                    }
                }
            }
        }

        /// <summary>Drops every object, as loading a new scene does.</summary>
        public static void Clear()
        {
            foreach (var gameObject in objects)
            {
                gameObject.destroyed = true;
            }
            objects.Clear();
            Input.pressed = Input.down = Input.up = false;
        }

        /// <summary>Calls a script's method by name, whatever its access, as the engine does
        /// for its messages.</summary>
        internal static void Call(MonoBehaviour behaviour, string name, object value)
        {
            var key = (behaviour.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var type = behaviour.GetType(); method == null && type != null; type = type.BaseType)
                {
                    foreach (var candidate in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == name && candidate.GetParameters().Length <= 1)
                        {
                            method = candidate;
                        }
                    }
                }
                methods[key] = method;
            }
            if (method != null)
            {
                try
                {
                    method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
                }
                catch (TargetInvocationException exception)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                }
            }
        }
    }
}
