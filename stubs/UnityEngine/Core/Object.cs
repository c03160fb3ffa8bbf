// Stand-in for the Unity engine (UnityEngine): Object with the engine's null rule, Instantiate/Destroy/Find, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string m_name = "";
		internal bool destroyed;
		public HideFlags hideFlags;

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
		public override int GetHashCode() { return id; }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void print(object message) { Debug.Log(message); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!Dead(obj)) Loop.destroyQueue.Add((obj, Time.time + t)); }
		/// <summary>
		/// allowDestroyingAssets is ignored, so this destroys anything passed in. Unity refuses to
		/// destroy an asset unless that argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { Loop.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.ddolHandle;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) r.Add(go);
				foreach (Component c in go.comps) if (type.IsInstanceOfType(c) && !c.destroyed) r.Add(c);
			}
			return r.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, (position, rotation)); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, (position, rotation)); }

		// Copies a GameObject hierarchy (or the one holding a component) the way the engine does: serialized fields copied,
		// references into the copied hierarchy pointed at the copies, then Awake/OnEnable on the new objects.
		static Object Clone(Object original, Transform parent, bool stays, (Vector3, Quaternion)? at)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
			{
				// Objects that are neither GameObjects nor components, such as ScriptableObjects,
				// get only a shallow copy here. Reference-type fields like lists and arrays stay
				// shared with the original, while Unity copies their serialized data.
				var c = (Object)original.MemberwiseClone();
				c.id = ++nextId;
				c.destroyed = false;
				c.name = original.name + "(Clone)";
				return c;
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool building = Loop.building;
			Loop.building = true;
			GameObject copy = CopyTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component oc && !(oc is Transform))
					CopyFields(oc, pair.Value, oc.GetType(), map, 0);
			if (parent != null) copy.transform.SetParent(parent, stays);
			if (at.HasValue) { copy.transform.position = at.Value.Item1; copy.transform.rotation = at.Value.Item2; }
			Loop.building = building;
			Loop.Refresh(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfField = src.activeSelf;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (st is RectTransform) CopyFields(st, t, st.GetType(), map, 0);
			foreach (Component c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				if (c is Behaviour b) ((Behaviour)n).enabledField = b.enabledField;
				go.comps.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in st.children.ToArray())
				CopyTree(ch.gameObject, map).transform.SetParent(t, false);
			return go;
		}

		static bool Engine(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
			if (Engine(f.DeclaringType)) return true;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			Type t = f.FieldType;
			if (t.IsArray) t = t.GetElementType();
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Deep(t);
		}

		static bool Deep(Type t)
		{
			return t.IsClass && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) &&
				(Engine(t) || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
		}

		// Copies fields of src into dst, from the type down to (not into) the engine's own base classes.
		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 8) return v;
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			Type t = v.GetType();
			if (v is Array a)
			{
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(CopyValue(e, map, depth + 1));
				return l;
			}
			if (!Deep(t)) return v;
			object c = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			CopyFields(v, c, t, map, depth + 1);
			return c;
		}
	}

	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(string className)
		{
			Type t = typeof(ScriptableObject).Assembly.GetTypes().FirstOrDefault(x => x.Name == className && typeof(ScriptableObject).IsAssignableFrom(x));
			if (t == null) Debug.LogWarning("Instance of " + className + " couldn't be created because there is no script with that name.");
			return t == null ? null : CreateInstance(t);
		}
		public static ScriptableObject CreateInstance(Type type)
		{
			var s = (ScriptableObject)Activator.CreateInstance(type, true);
			Loop.Call(s, "Awake");
			Loop.Call(s, "OnEnable");
			return s;
		}
	}
}
