// Stand-in for UnityEngine's Object: names, fake null after Destroy, Instantiate and the object finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		int instanceId = nextId++;
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID () { return instanceId; }
		/// <summary>
		/// The type's short name is used here, so a camera shows as "Main Camera (Camera)", unlike
		/// Unity, which gives the namespace-qualified name, as in "Main Camera
		/// (UnityEngine.Camera)".
		/// </summary>
		public override string ToString () { return name + " (" + GetType().Name + ")"; }
		public override int GetHashCode () { return instanceId; }
		public override bool Equals (object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

		internal static bool Alive (Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool (Object o) { return Alive(o); }
		public static bool operator == (Object a, Object b)
		{
			if (!Alive(a) && !Alive(b)) return true;
			return ReferenceEquals(a, b) && Alive(a);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static void Destroy (Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy (Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyImmediate (Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad (Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate (Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		public static T Instantiate<T> (T original) where T : Object { return (T)Engine.Clone(original, null, null); }
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, position, rotation); }

		public static Object FindObjectOfType (Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType (Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}
	}

}
