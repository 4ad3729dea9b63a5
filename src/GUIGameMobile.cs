using UnityEngine;
using System;

/// <summary>
/// The touch overlay's values, read by Moto2 (brake, motorInput, balance) and GameCamera (zoom).
/// This player has no touch screen, so nothing draws the overlay and the values stay at rest
/// unless a caller sets them.
/// </summary>
[Serializable]
public class GUIGameMobile : MonoBehaviour
{
	[NonSerialized]
	public static float balance;
	[NonSerialized]
	public static float brake;
	[NonSerialized]
	public static float motorInput;
	[NonSerialized]
	public static bool zoom;
}
