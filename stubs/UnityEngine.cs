// A plain stand-in for the Unity engine, which can't be had here: only the members that src/ and
// the example call, on simulated time. Sounds are printed, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>A point or direction in the scene.</summary>
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            (this.x, this.y, this.z) = (x, y, z);
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(this.x * this.x + this.y * this.y + this.z * this.z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        // vectors closer than a hundred-thousandth count as equal
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 vector && this == vector;
        public override int GetHashCode() => (this.x, this.y, this.z).GetHashCode();
        public override string ToString() => $"({this.x:F1}, {this.y:F1}, {this.z:F1})";

        // one exact frame step of a critically damped spring: no overshoot
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) {
            // Unlike Unity's SmoothDamp, this one has no maxSpeed or deltaTime arguments and
            // applies no speed limit or overshoot check.
            float omega = 2.0f / smoothTime;
            float decay = (float)Math.Exp(-omega * Time.deltaTime);
            Vector3 offset = current - target;
            Vector3 drift = (currentVelocity + offset * omega) * Time.deltaTime;
            currentVelocity = (currentVelocity - drift * omega) * decay;
            return target + (offset + drift) * decay;
        }
    }

    /// <summary>A rotation.</summary>
    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) {
            (this.x, this.y, this.z, this.w) = (x, y, z, w);
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis) {
            double half = angle * Math.PI / 360.0;
            float sine = (float)Math.Sin(half) / axis.magnitude;
            return new Quaternion(axis.x * sine, axis.y * sine, axis.z * sine, (float)Math.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        // turns a vector: q v q*
        public static Vector3 operator *(Quaternion q, Vector3 v) {
            Quaternion turned = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Vector3(turned.x, turned.y, turned.z);
        }
    }

    /// <summary>An object's place, turn and size.</summary>
    public class Transform {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 forward => this.rotation * Vector3.forward;

        public void RotateAround(Vector3 point, Vector3 axis, float angle) {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            this.position = point + turn * (this.position - point);
            this.rotation = turn * this.rotation;
        }
    }

    /// <summary>Anything with a name; copies scene objects.</summary>
    public class Object {
        public string name;

        /// <summary>
        /// Only a GameObject can be copied here; any other Object throws on the cast. Unlike Unity,
        /// the copy keeps the default scale of one rather than the original's.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)", source.tag);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.components.AddRange(source.components.Select(component => component.CopyTo(copy)));
            return copy;
        }
    }

    /// <summary>An object of the scene: a tag, a transform and components.</summary>
    public class GameObject : Object {
        // every object of the loaded scene, oldest first
        public static readonly List<GameObject> scene = new List<GameObject>();
        public readonly List<Component> components = new List<Component>();
        public readonly Transform transform = new Transform();
        public string tag;

        /// <summary>
        /// In this stub the second argument sets the tag; Unity's constructor takes component types
        /// after the name.
        /// </summary>
        public GameObject(string name, string tag = "Untagged") {
            this.name = name;
            this.tag = tag;
            scene.Add(this);
        }

        public Renderer renderer => this.GetComponent<Renderer>();

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            this.components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => this.components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A tag that no object carries gives null in this stub, while Unity throws for a tag that
        /// is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => scene.Find(found => found.tag == tag);

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    /// <summary>A part of an object.</summary>
    public class Component : Object {
        public GameObject gameObject;
        public Transform transform => this.gameObject.transform;
        public AudioSource audio => this.GetComponent<AudioSource>();
        public Renderer renderer => this.GetComponent<Renderer>();

        public T GetComponent<T>() where T : Component => this.gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner) {
            Component copy = (Component)this.MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    /// <summary>A script whose methods the engine calls by name.</summary>
    public class MonoBehaviour : Component {
        public void Invoke(string methodName, float time) => this.InvokeRepeating(methodName, time, 0.0f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add((this, methodName, Engine.now + time, repeatRate));

        public void CancelInvoke(string methodName) =>
            Engine.invokes.RemoveAll(invoke => invoke.behaviour == this && invoke.method == methodName);

        internal void Call(string methodName) => this.GetType()
            .GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(this, null);
    }

    /// <summary>The frame loop on simulated time.</summary>
    public static class Engine {
        internal static readonly List<(MonoBehaviour behaviour, string method, double due, float rate)> invokes = new();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        internal static double now;

        // empties the scene, the timers and the clock for a new load
        public static void Clear() {
            GameObject.scene.Clear();
            invokes.Clear();
            started.Clear();
            now = Time.time = 0.0f;
        }

        public static void Frame(float deltaTime) {
            now += deltaTime;
            Time.time = (float)now;
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> behaviours = GameObject.scene.SelectMany(found => found.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(started.Add).ToList()) {
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours) {
                behaviour.Call("Update");
            }
            // earliest due invoke first; each one may cancel or add others
            while (invokes.Count > 0) {
                var due = invokes.MinBy(invoke => invoke.due);
                if (due.due > now + 1e-6) {
                    break;
                }
                invokes.Remove(due);
                if (due.rate > 0.0f) {
                    invokes.Add((due.behaviour, due.method, due.due + due.rate, due.rate));
                }
                due.behaviour.Call(due.method);
            }
            foreach (GameObject moved in GameObject.scene) {
                Rigidbody body = moved.GetComponent<Rigidbody>();
                if (body != null) {
                    moved.transform.position += body.velocity * deltaTime;
                }
            }
            Input.keys.Clear();
        }
    }

    /// <summary>Whether an object is drawn.</summary>
    public class Renderer : Component {
        public bool enabled = true;
    }

    /// <summary>A sound, known by its name.</summary>
    public class AudioClip : Object {
    }

    /// <summary>Plays clips by printing one line each.</summary>
    public class AudioSource : Component {
        public AudioClip clip;
        public bool loop;
        public float volume = 1.0f;

        public void Play() => Console.WriteLine($"{this.gameObject.name} plays {this.clip.name}");

        public void PlayOneShot(AudioClip clip, float volumeScale) =>
            Console.WriteLine($"{this.gameObject.name} plays {clip.name} at {volumeScale}");
    }

    /// <summary>A unit mass moved by its velocity.</summary>
    public class Rigidbody : Component {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        /// <summary>
        /// Nothing reads useGravity or angularVelocity, so bodies never fall or spin, unlike Unity,
        /// where gravity pulls bodies by default.
        /// </summary>
        public bool useGravity = true;

        public void AddForce(Vector3 force) => this.velocity += force * Time.deltaTime;
    }

    /// <summary>A perspective camera with a 60 degree vertical view.</summary>
    public class Camera : Component {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            float height = position.z * (float)Math.Tan(Math.PI / 6), width = height * Screen.width / Screen.height;
            Vector3 local = new Vector3((2.0f * position.x / Screen.width - 1) * width, (2.0f * position.y / Screen.height - 1) * height, position.z);
            return this.transform.position + this.transform.rotation * local;
        }
    }

    /// <summary>The window's size in pixels.</summary>
    public static class Screen {
        /// <summary>
        /// The window size is fixed here, while Unity reports the real window.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    /// <summary>The clock of simulated time.</summary>
    public static class Time {
        public static float time;
        public static float deltaTime;
    }

    /// <summary>The keys the scripts read.</summary>
    public enum KeyCode { A, S, G, H, LeftArrow, RightArrow }

    /// <summary>Keys pressed for the current frame.</summary>
    public static class Input {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static void PressKey(KeyCode key) => keys.Add(key);

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    /// <summary>Random numbers.</summary>
    public static class Random {
        private static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max) => generator.Next(min, max);
    }

    /// <summary>The console.</summary>
    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Float maths for the scripts.</summary>
    public static class Mathf {
        public const float PI = (float)Math.PI;

        public static float Sin(float f) => (float)Math.Sin(f);

        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }
}
