// Stand-in for the Unity engine (UnityEngine): its objects, components and script lifecycle, as far
// as the game's scripts call them. Not Unity's code; the host (example/, tests/) drives it through
// Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int count;
        internal readonly int id = ++count;
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// A destroyed object equals null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b) {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public override bool Equals(object other) {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() {
            return id;
        }

        public static implicit operator bool(Object o) {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static T Instantiate<T>(T original) where T : Object {
            return (T)Engine.Clone(original);
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) {
            if (obj) Engine.pending.Add(obj);
        }

        /// <summary>
        /// This does nothing in this stub, unlike Unity, which keeps the object alive when another
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) {
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name = "GameObject") {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.Objects.Add(this);
        }

        public GameObject gameObject {
            get { return this; }
        }

        public bool activeInHierarchy {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.Activate(this, !was);
        }

        public T GetComponent<T>() {
            foreach (var c in components) {
                if (c is T t) return t;
            }
            return default(T);
        }

        /// <summary>
        /// On an object active in the hierarchy the component gets Awake and OnEnable at once.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy) Engine.Wake(b);
            return c;
        }

        /// <summary>
        /// Calls the method on every script of the object that has it, as the phone's native side
        /// does by name.
        /// </summary>
        public void SendMessage(string method, object value) {
            Engine.SendAll(this, method, value);
        }

        /// <summary>
        /// This matches the whole name only, unlike Unity, where a name containing '/' is followed
        /// as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) {
            return Engine.Objects.Find(g => g.activeInHierarchy && g.name == name);
        }

        /// <summary>
        /// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return Engine.Objects.FindAll(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public override string name {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Routine> routines = new List<Routine>();

        /// <summary>
        /// Runs the routine up to its first yield at once; the rest runs after Update.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            var r = new Routine(routine);
            if (r.Advance()) routines.Add(r);
        }

        public void StopAllCoroutines() {
            routines.Clear();
        }

        public void Invoke(string methodName, float time) {
            StartCoroutine(InvokeLater(methodName, time));
        }

        IEnumerator InvokeLater(string methodName, float time) {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// This is a plain field in this stub, so a child does not move when its parent moves,
        /// unlike Unity's world position.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent {
            get { return parentTransform; }
            set {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Vector3 forward {
            get { return rotation * Vector3.forward; }
        }

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(Vector3 translation) {
            position += rotation * translation;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    class Routine
    {
        readonly IEnumerator body;
        double wake;
        int frame;

        public Routine(IEnumerator body) {
            this.body = body;
        }

        public bool Due {
            get { return Engine.frame > frame && Engine.time >= wake - 1e-6; }
        }

        public bool Advance() {
            try {
                if (!body.MoveNext()) return false;
            } catch (Exception e) {
                Debug.LogError(e);
                return false;
            }
            frame = Engine.frame;
            wake = Engine.time + (body.Current is WaitForSeconds w ? w.seconds : 0);
            return true;
        }
    }
}
