// Stand-in for the Unity engine (UnityEngine): objects, components, behaviours, coroutines and the
// host loop (Engine, which is not Unity's: the player program and the tests drive frames with it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns; a destroyed object compares equal to null.</summary>
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool IsNull(Object o) { return o is null || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        // Done at the end of the frame, as in Unity.
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.pendingDestroys.Add(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        // One scene only, so there is nothing to keep.
        public static void DontDestroyOnLoad(Object target) { }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Engine.Clone(original, position, rotation); }
        public static T FindObjectOfType<T>() where T : Object { return Engine.Find<T>(false).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Find<T>(false).ToArray(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        readonly Transform ownTransform;

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            ownTransform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(ownTransform);
            foreach (Type type in components)
                if (type != typeof(Transform) && type != typeof(RectTransform)) AddComponent(type);
        }

        public Transform transform { get { return ownTransform; } }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parentTransform is null || transform.parentTransform.gameObject.activeInHierarchy); } }

        /// <summary>
        /// No OnEnable or OnDisable message is sent when an object's activity changes, unlike
        /// Unity, which sends them to the enabled behaviours on it and its children.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                if (type.IsInstanceOfType(transform)) return transform;
                throw new ArgumentException("Stand-in: make the object with new GameObject(name, typeof(RectTransform)) to give it a RectTransform");
            }
            // Only the first type named in a RequireComponent attribute is added in this stub;
            // Unity also adds the second and third.
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (required.m_Type0 != null && !components.Any(c => required.m_Type0.IsInstanceOfType(c))) AddComponent(required.m_Type0);
            var component = (Component)Activator.CreateInstance(type, true);
            Engine.FillEmptyCollections(component);
            Attach(component);
            if (Engine.started && activeInHierarchy) Engine.Awaken(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            Engine.components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        // Self first, then the children depth first; inactive children are skipped unless asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            foreach (Component c in go.components)
                if (c is T item) found.Add(item);
            foreach (Transform child in go.transform.children)
                if (includeInactive || child.gameObject.activeSelf) Collect(child.gameObject, includeInactive, found);
        }

        // Reaches every MonoBehaviour on the object, disabled ones too; a missing method does nothing.
        public void SendMessage(string methodName)
        {
            // A method that no component has passes silently here, unlike Unity, whose default
            // SendMessage logs an error when there is no receiver.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Engine.Call(c, methodName);
        }

        /// <summary>
        /// Only a whole name matches here; Unity also reads a name containing slashes as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        /// <summary>
        /// Setting name on a component has no visible effect here, since the setter writes the
        /// component's own field while the getter reads the GameObject's name; in Unity it renames
        /// the GameObject.
        /// </summary>
        public override string name { get { return owner.name; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Switching enabled is a plain flag here with no OnEnable or OnDisable call, unlike Unity;
        /// it still gates Start and the message passes.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs the routine at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Repeat { owner = this, method = methodName, next = Engine.now + time, rate = repeatRate });
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal long resumeFrame;
        internal double resumeTime;
        internal bool finished;
    }

    public static class Resources
    {
        // Inactive objects too.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.Find<T>(true).ToArray(); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Held at Unity's default of 0.02 and read-only here; in Unity it can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    /// <summary>
    /// Stand-in only, not Unity's: the host loop. The player program builds the scene, calls
    /// StartScene, then Frame or Run; the tests call Reset between scenes.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        const double Epsilon = 1e-6;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Repeat> invokes = new List<Repeat>();
        internal static bool started;
        internal static long frame;
        internal static double now;
        static long fixedSteps;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal sealed class Repeat
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double next;
            internal float rate;
        }

        // Every live GameObject in creation order, inactive ones too.
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            pendingDestroys.Clear();
            coroutines.Clear();
            invokes.Clear();
            PhysicsWorld.contacts.Clear();
            Lean.Transition.LeanTransition.Clear();
            EventSystems.EventSystem.current = null;
            started = false;
            frame = 0;
            now = 0;
            fixedSteps = 0;
            Time.time = 0;
            Time.deltaTime = 0;
        }

        // Awake for every component of active objects, in the order they were added.
        public static void StartScene()
        {
            started = true;
            foreach (Component c in components.ToArray())
                if (!c.destroyed && c.gameObject.activeInHierarchy) Awaken(c);
        }

        public static void Frame()
        {
            frame++;
            now = frame / 60.0;
            Time.time = (float)now;
            // Every frame lasts exactly 1/60 s of game time here, so Time.deltaTime never varies,
            // while in Unity it follows real frame time.
            Time.deltaTime = FrameTime;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            while ((fixedSteps + 1) * 0.02 <= now + Epsilon)
            {
                fixedSteps++;
                Time.deltaTime = Time.fixedDeltaTime;
                Pass("FixedUpdate");
                PhysicsWorld.Step(Time.fixedDeltaTime);
                Time.deltaTime = FrameTime;
            }
            Pass("Update");
            RunCoroutines();
            RunInvokes();
            Lean.Transition.LeanTransition.Step(FrameTime);
            Pass("LateUpdate");
            foreach (Component c in components.ToArray())
                if (c is TrailRenderer trail && !trail.destroyed) trail.Record();
            Object[] doomed = pendingDestroys.ToArray();
            pendingDestroys.Clear();
            foreach (Object o in doomed) DestroyNow(o);
        }

        // Frames until that much game time has passed, at least one.
        public static void Run(float seconds)
        {
            double end = now + seconds;
            do Frame(); while (now < end - Epsilon);
        }

        static void Pass(string message)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
                    Call(mb, message);
        }

        // Message methods are found by name and parameter count, private or public, cached per type.
        internal static bool Call(Component target, string name, params object[] args)
        {
            var key = (target.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length && !m.IsGenericMethodDefinition);
                methods[key] = method;
            }
            if (method == null) return false;
            try { method.Invoke(target, args); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            if (c is MonoBehaviour) Call(c, "Awake");
        }

        static void AwakenTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (go.activeInHierarchy) Awaken(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) AwakenTree(child.gameObject);
        }

        // Called when an object's activeSelf or parent changed; wasActive is its activeInHierarchy before.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (wasActive && !isActive)
            {
                foreach (Coroutine co in coroutines)
                    if (!co.owner.destroyed && !co.owner.gameObject.activeInHierarchy) co.finished = true;
                coroutines.RemoveAll(co => co.finished);
                PhysicsWorld.ForgetUnusable();
            }
            else if (!wasActive && isActive && started) AwakenTree(go);
        }

        internal static IEnumerable<T> Find<T>(bool includeInactive) where T : Object
        {
            foreach (Component c in components.ToArray())
                if (!c.destroyed && c is T found && (includeInactive || c.gameObject.activeInHierarchy)) yield return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, owner)) co.finished = true;
            coroutines.RemoveAll(co => co.finished);
        }

        // Resumes the routine once; `yield return null` waits a frame, WaitForSeconds game time.
        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.finished)
            {
                co.finished = true;
                coroutines.Remove(co);
                return;
            }
            co.resumeFrame = frame + 1;
            co.resumeTime = co.routine.Current is WaitForSeconds wait ? now + wait.seconds : now;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.finished) continue;
                if (co.owner.destroyed)
                {
                    co.finished = true;
                    coroutines.Remove(co);
                }
                else if (frame >= co.resumeFrame && now >= co.resumeTime - Epsilon) Step(co);
            }
        }

        static void RunInvokes()
        {
            foreach (Repeat r in invokes.ToArray())
            {
                if (r.owner.destroyed) { invokes.Remove(r); continue; }
                if (now < r.next - Epsilon) continue;
                r.next += r.rate;
                if (!Call(r.owner, r.method))
                    Debug.LogError("Trying to Invoke method: " + r.owner.GetType().Name + "." + r.method + " couldn't be called.");
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                    components.Remove(c);
                }
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                components.Remove(component);
                component.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // As Unity's serializer does: null public or [SerializeField] arrays and lists become empty.
        internal static void FillEmptyCollections(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(c) != null) continue;
                    if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
        }

        // Instantiate: a deep copy of the hierarchy, references into it pointed at the copies.
        internal static T Clone<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (Object.IsNull(source)) throw new ArgumentException("Instantiate: the original is null or not a GameObject or component");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            if (started) AwakenTree(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.active = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (!(parent is null))
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    var component = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(component);
                    map[c] = component;
                }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        // The engine's own bookkeeping (and the transform's hierarchy) is not copied field by field.
        static readonly Type[] engineOwned = { typeof(Object), typeof(Component), typeof(MonoBehaviour), typeof(Transform) };

        /// <summary>
        /// Every instance field is copied here, private ones without SerializeField included,
        /// unlike Unity's Instantiate, which copies only serialized fields and leaves the rest at
        /// their initial values.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null; t = t.BaseType)
                if (Array.IndexOf(engineOwned, t) < 0)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            Type type = value?.GetType();
            if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            // Other reference values, such as an instance of a serializable class, are shared with
            // the original here, while Unity's Instantiate gives the copy its own.
            return value;
        }
    }
}
