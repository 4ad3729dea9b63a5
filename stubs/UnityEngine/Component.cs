// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour: what a script on a GameObject reaches.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		internal virtual void EngineAwake () {}
		public Rigidbody rigidbody { get { return owner.rigidbody; } }

		public Component GetComponent (Type type) { return owner.GetComponent(type); }
		public T GetComponent<T> () { return owner.GetComponent<T>(); }
		public Component GetComponent (string type) { return owner.GetComponent(type); }
		public Component[] GetComponents (Type type) { return owner.GetComponents(type); }
		public T[] GetComponents<T> () { return owner.GetComponents<T>(); }
		public Component GetComponentInChildren (Type type) { return owner.GetComponentInChildren(type); }
		public T GetComponentInChildren<T> () { return owner.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren (Type type) { return owner.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren (Type type, bool includeInactive) { return owner.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T> () { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public bool CompareTag (string t) { return owner.tag == t; }
		public void SendMessage (string methodName) { owner.SendMessage(methodName); }
		public void SendMessage (string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage (string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void SendMessage (string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void BroadcastMessage (string methodName) { owner.BroadcastMessage(methodName); }
		public void BroadcastMessage (string methodName, object value) { owner.BroadcastMessage(methodName, value); }
		public void BroadcastMessage (string methodName, object value, SendMessageOptions options) { owner.BroadcastMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public bool useGUILayout = true;

		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine (string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine (string methodName, object value)
		{
			System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName);
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine (string methodName) { Engine.StopCoroutines(this, methodName, null); }
		public void StopCoroutine (IEnumerator routine) { Engine.StopCoroutines(this, null, routine); }
		public void StopCoroutine (Coroutine routine) { if (routine != null) routine.stopped = true; }
		public void StopAllCoroutines () { Engine.StopCoroutines(this, null, null); }
		public void Invoke (string methodName, float time) { Engine.Invoke(this, methodName, time, -1f); }
		public void InvokeRepeating (string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }
		public void CancelInvoke () { Engine.CancelInvoke(this, null); }
		public void CancelInvoke (string methodName) { Engine.CancelInvoke(this, methodName); }
		public static void print (object message) { Debug.Log(message); }
	}
}
