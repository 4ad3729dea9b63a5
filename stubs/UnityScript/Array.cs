// Stands in for UnityScript.Lang.Array, UnityScript's growable list of objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		private List<object> items;

		public Array ()
		{
			items = new List<object>();
		}

		// Every argument is one element: new Array(typeof(String)) holds the Type at index 0.
		public Array (params object[] values)
		{
			items = new List<object>(values);
		}

		public Array (IEnumerable values)
		{
			items = new List<object>();
			foreach (object o in values)
				items.Add(o);
		}

		public int length {
			get { return items.Count; }
		}

		// Writing at or past the end grows the array, filling the gap with null.
		public object this [int index] {
			get { return items[index]; }
			set {
				while (index >= items.Count)
					items.Add(null);
				items[index] = value;
			}
		}

		public void Add (object value)
		{
			items.Add(value);
		}

		public int Push (object value)
		{
			items.Add(value);
			return items.Count;
		}

		public object Pop ()
		{
			if (items.Count == 0) return null;
			object last = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			return last;
		}

		public object Shift ()
		{
			if (items.Count == 0) return null;
			object first = items[0];
			items.RemoveAt(0);
			return first;
		}

		public void Clear ()
		{
			items.Clear();
		}

		public System.Array ToBuiltin (Type type)
		{
			System.Array result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++)
				result.SetValue(items[i], i);
			return result;
		}

		public IEnumerator GetEnumerator ()
		{
			return items.GetEnumerator();
		}
	}
}
