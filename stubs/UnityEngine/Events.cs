// Stand-in for UnityEngine.Events: the namespace the scripts import (nothing in it is called).
namespace UnityEngine.Events
{
	public delegate void UnityAction ();
}
