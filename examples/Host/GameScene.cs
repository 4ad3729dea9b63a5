// The Game scene's builder: the objects that the Game scene's scripts look up or are handed.
using UnityEngine;

public static class GameScene
{
	public static void Build ()
	{
		GameObject manager = new GameObject("Manager");
		manager.AddComponent<Recorder>();
	}
}
