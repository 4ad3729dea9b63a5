// The Game scene's builder: for now it only lets the load be seen.
public static class GameScene
{
	public static void Build ()
	{
	}
}
