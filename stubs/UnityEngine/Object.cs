// Stand-in for the Unity engine: objects, game objects, components and their lookup, cloning and
// destruction. The lifecycle (Awake, OnEnable, Start, Update…) is driven by Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        internal int instanceId = nextId++;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => $"{name} ({GetType().Name})";

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
        public override int GetHashCode() => instanceId;

        internal Object CloneShallow() { var o = (Object)MemberwiseClone(); o.instanceId = nextId++; return o; }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, position, rotation, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // For a child object, this moves its whole root hierarchy. Unity instead logs a
            // warning that DontDestroyOnLoad only works for root GameObjects or components on root
            // GameObjects.
            go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal SceneManagement.Scene sceneField;
        internal bool isAsset;
        string tagField = "Untagged";

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            bool rect = types.Contains(typeof(RectTransform));
            AddComponentInternal(rect ? new RectTransform() : new Transform(), false);
            Engine.Register(this);
            foreach (var t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// This setter accepts any string. Unity throws a UnityException when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get => tagField; set => tagField = value; }
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => transform.root.gameObject.sceneField;
        public bool CompareTag(string t) => tagField == t;

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, activeInHierarchy);
        }

        internal void MoveToScene(SceneManagement.Scene s) => sceneField = s;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform) return transform;
                var rt = new RectTransform();
                Transform old = transform;
                rt.CopyFrom(old);
                rt.parentField = old.parentField; rt.children.AddRange(old.children);
                foreach (var child in old.children) child.parentField = rt;
                if (old.parentField != null) old.parentField.children[old.parentField.children.IndexOf(old)] = rt;
                components[0] = rt; rt.gameObjectField = this;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            return AddComponentInternal(c, true);
        }

        internal Component AddComponentInternal(Component c, bool lifecycle)
        {
            c.gameObjectField = this;
            components.Add(c);
            foreach (var req in c.GetType().GetCustomAttributes<RequireComponent>(true))
                foreach (var t in req.Types) if (t != null && GetComponent(t) == null) AddComponent(t);
            if (lifecycle) Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> list, bool inactive)
        {
            if (!inactive && !g.activeInHierarchy) return;
            list.AddRange(g.GetComponents<T>());
            foreach (var child in g.transform.children.ToArray()) Collect(child.gameObject, list, inactive);
        }
        public T GetComponentInParent<T>()
        {
            // This walk also returns components on inactive parents. Unity's GetComponentInParent
            // without includeInactive returns only components on active GameObjects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (var go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                // a path names the object's ancestors, nearest last
                Transform t = go.transform; bool ok = true;
                for (int i = path.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == path[i]; }
                if (ok && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }
        /// <summary>
        /// A tag that no object carries gives null here, even when the tag is not defined. Unity
        /// throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.CompareTag(tag));
    }

    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject => gameObjectField;
        public Transform transform => gameObjectField.transform;
        public override string name { get => gameObjectField.name; set => gameObjectField.name = value; }
        public string tag { get => gameObjectField.tag; set => gameObjectField.tag = value; }
        public bool CompareTag(string t) => gameObjectField.CompareTag(t);
        public T GetComponent<T>() => gameObjectField.GetComponent<T>();
        public T[] GetComponents<T>() => gameObjectField.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObjectField.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObjectField.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectField.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (gameObjectField != null && gameObjectField.activeInHierarchy) Engine.EnabledChanged(this, value);
            }
        }
        public bool isActiveAndEnabled => enabledField && gameObjectField != null && gameObjectField.activeInHierarchy;
    }

    // Attributes that the editor reads; here they only need to exist.
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal Type[] Types;
        public RequireComponent(Type a) { Types = new[] { a }; }
    }

    /// <summary>Clones a hierarchy, its components and their fields; references inside the original point at the clone.</summary>
    static class Cloner
    {
        public static Object Instantiate(Object original, Vector3? pos, Quaternion? rot, Transform parent)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Value is Component c && !(c is Transform)) RemapFields(c, map);
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, false);
            if (pos.HasValue) t.position = pos.Value;
            if (rot.HasValue) t.rotation = rot.Value;
            Engine.Instantiated(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var copy = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            map[src] = copy;
            copy.tag = src.tag;
            copy.activeSelfField = src.activeSelfField;
            copy.transform.CopyFrom(src.transform);
            map[src.transform] = copy.transform;
            foreach (var c in src.components.Skip(1))
            {
                if (c.destroyed) continue;
                var cc = (Component)c.CloneShallow();
                Engine.ResetClone(cc);
                copy.AddComponentInternal(cc, false);
                map[c] = cc;
            }
            foreach (var child in src.transform.children.ToArray())
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.SetParent(copy.transform, false);
                cg.transform.CopyFrom(child);
            }
            return copy;
        }

        static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
            if (v is Array arr && arr.GetType().GetElementType() is Type et && !et.IsValueType)
            {
                var na = (Array)arr.Clone();
                for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map, depth), i);
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType && !v.GetType().GetGenericArguments()[0].IsValueType)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) nl.Add(Remap(e, map, depth));
                return nl;
            }
            if (v is ICloneableWithRemap cr && depth < 4) return cr.CloneWith(x => Remap(x, map, depth + 1));
            // A List of value types, an array of value types or a plain class instance comes back
            // unchanged, so the clone's field and the original's field share that object. The same
            // happens to an ICloneableWithRemap nested four or more levels deep. Unity's
            // Instantiate gives the clone its own copy of serialized lists and classes.
            return v;
        }

        internal static void RemapFields(object target, Dictionary<Object, Object> map)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType.IsValueType && !f.FieldType.IsGenericType) continue;
                    var v = f.GetValue(target);
                    if (v == null) continue;
                    var nv = Remap(v, map, 0);
                    if (!ReferenceEquals(nv, v)) f.SetValue(target, nv);
                }
        }
    }

    /// <summary>A field value (an event's listeners, say) that copies itself when its component is cloned.</summary>
    public interface ICloneableWithRemap
    {
        object CloneWith(Func<object, object> remap);
    }
}
