// Stands in for the Oculus platform entitlement check: it finishes at once and never entitles.
public class InitOVR
{
	public static bool ready = true;

	public static bool entitled {
		get { return false; }
	}

	public static void Initialize ()
	{
		ready = true;
	}
}
