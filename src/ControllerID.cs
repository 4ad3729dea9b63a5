/// <summary>
/// Player numbers as InputManager takes them.
/// </summary>
public static class ControllerID
{
	public const int Controller1 = 1;
}
