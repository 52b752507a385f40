// Stand-in for the Unity engine, not Unity itself. Engine is not Unity API: it is the engine's own
// part that the host drives (frames, a plain physics step, input, building loaded scenes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Builds the objects of the scene that SceneManager.LoadScene makes active, as Unity
        /// loads a scene file.
        /// </summary>
        public static Action<string> sceneBuilder;

        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        public static void SetAxis(string axisName, float value)
        {
            Input.axes[axisName] = value;
        }

        /// <summary>
        /// Forgets every object, input, saved value and the time, as a new run would.
        /// </summary>
        public static void Reset()
        {
            GameObject.all.Clear();
            Input.axes.Clear();
            PlayerPrefs.ints.Clear();
            PlayerPrefs.floats.Clear();
            _touching.Clear();
            Time.time = 0f;
            Time.timeScale = 1f;
        }

        /// <summary>
        /// One frame: Start on new behaviours, Update on all of active objects, then physics.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy))
                Send(behaviour, "Update");
            Physics();
        }

        /// <summary>
        /// Forces and drag move each non-kinematic body; boxes that start or stop overlapping send
        /// trigger or collision messages to both objects. No rotation, no collision response.
        /// </summary>
        private static void Physics()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!body.isKinematic)
                {
                    body.velocity = (body.velocity + body.force * (dt / body.mass)) * (1f / (1f + body.drag * dt));
                    body.transform.position += new Vector3(body.velocity.x * dt, body.velocity.y * dt, 0f);
                }
                body.force = Vector2.zero;
            }
            BoxCollider2D[] boxes = Object.FindObjectsOfType<BoxCollider2D>();
            foreach (BoxCollider2D a in boxes)
                foreach (BoxCollider2D b in boxes.Where(b => b.gameObject != a.gameObject))
                {
                    Vector3 d = a.transform.position - b.transform.position;
                    bool overlap = Math.Abs(d.x) * 2f < a.size.x + b.size.x && Math.Abs(d.y) * 2f < a.size.y + b.size.y;
                    if (overlap == _touching.Contains((a, b)))
                        continue;
                    if (overlap)
                        _touching.Add((a, b));
                    else
                        _touching.Remove((a, b));
                    bool trigger = a.isTrigger || b.isTrigger;
                    string message = (trigger ? "OnTrigger" : "OnCollision") + (overlap ? "Enter2D" : "Exit2D");
                    foreach (Component component in a.gameObject.components.ToArray())
                        Send(component, message, trigger ? b : new Collision2D());
                }
        }

        /// <summary>
        /// Calls a message method, private ones too, as Unity does; a component without it is
        /// skipped.
        /// </summary>
        internal static void Send(Component component, string message, object argument = null)
        {
            MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static Scene _active;

        public static Scene GetActiveScene()
        {
            return _active;
        }

        /// <summary>
        /// Drops the objects of the scene before, then has the host build the new one.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            GameObject.all.Clear();
            _active.name = sceneName;
            if (Engine.sceneBuilder != null)
                Engine.sceneBuilder(sceneName);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Text : Component
    {
        public string text = "";
    }
}
