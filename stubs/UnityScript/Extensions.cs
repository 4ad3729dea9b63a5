// Stands in for UnityScript.Lang.Extensions, the `length` of built-in arrays.
namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length (System.Array array)
		{
			return array.Length;
		}
	}
}
