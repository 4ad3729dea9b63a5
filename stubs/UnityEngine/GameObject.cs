// Stand-in for UnityEngine's GameObject: name, tag, layer, active state, components and the finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keep;
		internal bool isAsset;
		/// <summary>
		/// Any string is taken as a tag in this stub, and FindGameObjectsWithTag and FindWithTag
		/// give none for an unknown one, unlike Unity, which throws when a tag is not defined in
		/// its tag list.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here, unlike Unity, which rejects a layer outside 0..31 with an error.
		/// </summary>
		public int layer;

		public GameObject () : this("New Game Object") {}
		public GameObject (string name, params Type[] types)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.Register(this);
			foreach (Type type in types) AddComponent(type);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { return activeSelfFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive (bool value)
		{
			if (value == activeSelfFlag) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
		}
		public void SetActiveRecursively (bool value)
		{
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}
		public bool CompareTag (string t) { return tag == t; }

		public Component AddComponent (Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}
		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent (string className) { return AddComponent(Engine.FindType(className)); }

		public Component GetComponent (Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T> () { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent (string type) { return GetComponent(Engine.FindType(type)); }
		public Component[] GetComponents (Type type)
		{
			List<Component> list = new List<Component>();
			Collect(type, false, list, true);
			return Typed(type, list);
		}
		public T[] GetComponents<T> () { return (T[])(object)GetComponents(typeof(T)); }
		public Component GetComponentInChildren (Type type)
		{
			Component[] all = GetComponentsInChildren(type);
			return all.Length > 0 ? all[0] : null;
		}
		public T GetComponentInChildren<T> () { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren (Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren (Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(type, true, list, includeInactive);
			return Typed(type, list);
		}
		public T[] GetComponentsInChildren<T> () { return (T[])(object)GetComponentsInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) { return (T[])(object)GetComponentsInChildren(typeof(T), includeInactive); }

		void Collect (Type type, bool children, List<Component> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			if (children) foreach (Transform child in transform) child.gameObject.Collect(type, true, list, includeInactive);
		}
		static Component[] Typed (Type type, List<Component> list)
		{
			if (!typeof(Component).IsAssignableFrom(type)) return list.ToArray();
			Component[] result = (Component[])Array.CreateInstance(type, list.Count);
			list.CopyTo(result);
			return result;
		}

		public void SendMessage (string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage (string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage (string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage (string methodName, object value, SendMessageOptions options)
		{
			bool any = Engine.Send(this, methodName, value);
			// Any active child counts as a receiver here, so the "has no receiver" error is logged
			// only when this object has no receiver and no child is active; Unity logs it when no
			// object in the hierarchy has the method.
			foreach (Transform child in transform) if (child.gameObject.activeInHierarchy) { child.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver); any = true; }
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find (string name)
		{
			// No name (a script's string field not set yet) finds nothing.
			if (name == null) return null;
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.AllObjects())
			{
				if (go.transform.parent != null || !go.activeInHierarchy) continue;
				if (parts.Length == 1)
				{
					GameObject hit = FindActive(go, parts[0], name.StartsWith("/"));
					if (hit != null) return hit;
				}
				else if (go.name == parts[0])
				{
					Transform t = go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			return null;
		}
		static GameObject FindActive (GameObject go, string name, bool rootOnly)
		{
			if (!go.activeInHierarchy) return null;
			if (go.name == name) return go;
			if (rootOnly) return null;
			foreach (Transform child in go.transform)
			{
				GameObject hit = FindActive(child.gameObject, name, false);
				if (hit != null) return hit;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.AllObjects()) if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
		public static GameObject FindWithTag (string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject FindGameObjectWithTag (string tag) { return FindWithTag(tag); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
