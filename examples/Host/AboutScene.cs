// The About scene's builder: the licence screen and the navigation bar.
using UnityEngine;

public static class AboutScene
{
	public static void Build ()
	{
		GameObject about = new GameObject("About");
		about.AddComponent<GUIAbout>();
		about.AddComponent<GUINavegation>();
	}
}
