// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> comps = new List<Component>();
		internal bool activeSelfField = true;
		internal int sceneHandle = SceneManager.activeHandle;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			comps.Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			comps[0].go = this;
			all.Add(this);
			foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public Transform transform { get { return (Transform)comps[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy { get { return activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			activeSelfField = value;
			Loop.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			// Only the first type named by each RequireComponent is added here; Unity also adds
			// the second and third types the attribute can name.
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			Loop.Refresh(this, c);
			return c;
		}

		IEnumerable<Component> Live(Type t) { return comps.Where(c => !c.destroyed && t.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return Live(type).FirstOrDefault(); }
		public T[] GetComponents<T>() { return Live(typeof(T)).Cast<T>().ToArray(); }
		// Not an engine member, but the game calls it on GameObject: the world box around the object, its children and their box colliders.
		public Bounds GetWorldBounds()
		{
			var b = new Bounds(transform.position, Vector3.zero);
			foreach (Transform t in GetComponentsInChildren<Transform>(true)) b.Encapsulate(t.position);
			foreach (BoxCollider c in GetComponentsInChildren<BoxCollider>(true))
				b.Encapsulate(new Bounds(c.transform.TransformPoint(c.center), Vector3.Scale(c.size, c.transform.lossyScale)));
			return b;
		}

		// The object itself is always searched; its children only when active themselves, unless inactive ones are asked for.
		IEnumerable<Component> Down(Type t, bool inactive)
		{
			foreach (Component c in Live(t)) yield return c;
			foreach (Transform ch in transform.children.ToArray())
				if (inactive || ch.gameObject.activeSelf)
					foreach (Component c in ch.gameObject.Down(t, inactive)) yield return c;
		}
		IEnumerable<Component> Up(Type t, bool inactive)
		{
			for (Transform p = transform; p != null; p = p.parent)
				if (inactive || p.gameObject.activeInHierarchy)
					foreach (Component c in p.gameObject.Live(t)) yield return c;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)Down(typeof(T), includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Down(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Down(type, includeInactive).ToArray(); }
		public T GetComponentInParent<T>(bool includeInactive = false) { return (T)(object)Up(typeof(T), includeInactive).FirstOrDefault(); }

		static IEnumerable<GameObject> Active { get { return all.Where(g => !g.destroyed && g.activeInHierarchy).ToArray(); } }
		public static GameObject Find(string name)
		{
			if (!name.Contains("/")) return Active.FirstOrDefault(g => g.name == name);
			bool rooted = name.StartsWith("/");
			string[] p = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in Active)
			{
				if (g.name != p[0] || rooted && g.transform.parent != null) continue;
				Transform t = p.Length > 1 ? g.transform.Find(p[1]) : g.transform;
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		/// <summary>
		/// The tag text is compared as is, so an undefined tag just gives false, where Unity
		/// reports an error for a tag not defined in the project.
		/// </summary>
		public bool CompareTag(string tag) { return go.tag == tag; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>(bool includeInactive = false) { return go.GetComponentInParent<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set { if (enabledField != value) { enabledField = value; Loop.Refresh(go, this); } }
		}
		public bool isActiveAndEnabled { get { return enabledField && go.activeInHierarchy; } }
	}
}
