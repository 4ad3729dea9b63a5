// Stands in for UnityScript.Lang.UnityRuntimeServices, the enumeration behind UnityScript's for-in.
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		// A list is walked by index, so it may change while it is walked; null walks nothing.
		public static IEnumerator GetEnumerator (object obj)
		{
			if (obj == null) return new object[0].GetEnumerator();
			IList list = obj as IList;
			if (list != null) return WalkList(list);
			IEnumerator enumerator = obj as IEnumerator;
			if (enumerator != null) return enumerator;
			return ((IEnumerable)obj).GetEnumerator();
		}

		private static IEnumerator WalkList (IList list)
		{
			for (int i = 0; i < list.Count; i++)
				yield return list[i];
		}
	}
}
