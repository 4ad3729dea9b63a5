/*
 * Maps named controller inputs to Unity Input Manager entries for up to two players. SetPad counts
 * the connected joysticks and picks a layout by platform, and the layout method fills in the
 * static name prefixes and flags. IdentifyIDs runs as a coroutine after SetPad and waits for
 * button presses to bind player 1, and then player 2, to real joystick numbers. GetAxis,
 * GetButton, GetButtonDown and GetButtonUp then turn short names such as "A" or "DPL" into an
 * entry name built from a prefix, " - " and the joystick number. Each such entry must exist in the
 * project's input settings.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class InputManager  : MonoBehaviour
{
	/// <summary>
	/// Each string field holds the left part of an Input Manager entry name. Queries append " - "
	/// and a joystick number, so with the XBox layout, butA for joystick 2 reads "joystick button 0
	/// - 2". The fields stay null until a layout method assigns them.
	/// </summary>
	[System.NonSerializedAttribute]
	public static string butX;
	[System.NonSerializedAttribute]
	public static string butY;
	[System.NonSerializedAttribute]
	public static string butA;
	[System.NonSerializedAttribute]
	public static string butB;
	[System.NonSerializedAttribute]
	public static string leftStickX;
	[System.NonSerializedAttribute]
	public static string leftStickY;
	[System.NonSerializedAttribute]
	public static string leftStickPush;
	[System.NonSerializedAttribute]
	public static string rightStickX;
	[System.NonSerializedAttribute]
	public static string rightStickY;
	[System.NonSerializedAttribute]
	public static string rightStickPush;
	[System.NonSerializedAttribute]
	public static string dPadX;
	[System.NonSerializedAttribute]
	public static string dPadY;
	[System.NonSerializedAttribute]
	public static string Dleft;
	[System.NonSerializedAttribute]
	public static string Dright;
	[System.NonSerializedAttribute]
	public static string Dup;
	[System.NonSerializedAttribute]
	public static string Ddown;
	[System.NonSerializedAttribute]
	public static string leftTop;
	[System.NonSerializedAttribute]
	public static string rightTop;
	[System.NonSerializedAttribute]
	public static string leftTrigger;
	[System.NonSerializedAttribute]
	public static string rightTrigger;
	[System.NonSerializedAttribute]
	public static string leftBottom;
	[System.NonSerializedAttribute]
	public static string rightBottom;
	[System.NonSerializedAttribute]
	public static string extraButt1;
	[System.NonSerializedAttribute]
	public static string extraButt2;

	/// <summary>
	/// When true, the d-pad is read from the dPadX and dPadY axes; when false, it is read from the
	/// Dleft, Dright, Dup and Ddown buttons.
	/// </summary>
	[System.NonSerializedAttribute]
	public static bool analogDpad;
	/// <summary>
	/// When true, SLB and SRB are read from the leftTrigger axis; when false, they are read from
	/// the leftBottom and rightBottom buttons.
	/// </summary>
	[System.NonSerializedAttribute]
	public static bool analogTriggers;
	[System.NonSerializedAttribute]
	public static string gamePadName;
	/// <summary>
	/// When set, a positive d-pad Y value means up instead of down.
	/// </summary>
	[System.NonSerializedAttribute]
	public static bool invertedYPad;
	/// <summary>
	/// Joystick count from the last SetPad call; IdentifyIDs uses it to decide how many players to
	/// bind.
	/// </summary>
	[System.NonSerializedAttribute]
	public static int padsQty ;
	/// <summary>
	/// Unity joystick number (1 to 8) bound to player 1, or 0 while unbound.
	/// </summary>
	[System.NonSerializedAttribute]
	public static int ctrlID1;
	/// <summary>
	/// Joystick number for player 2. A value of 0 means unbound, and IdentifyIDs uses 9 briefly to
	/// end its wait without a second pad.
	/// </summary>
	[System.NonSerializedAttribute]
	public static int ctrlID2 ;
	
	/// <summary>
	/// Becomes true once IdentifyIDs has bound every player it waits for. From then on the query
	/// methods read player numbers 1 and 2 as ctrlID1 and ctrlID2; before that, they take the
	/// number as a raw joystick number.
	/// </summary>
	[System.NonSerializedAttribute]
	public static bool iDSet = false;
	public static bool SetPad()
	{
		// Cleared first, so a platform with no layout branch ends with an empty name; SetMocaPad
		// does not set it either.
		gamePadName = string.Empty;
		var controllers = Input.GetJoystickNames();
		// An empty name array gives 0 and takes the else branch, which still loads a layout for
		// the platform.
		padsQty = controllers.Length ;
		if ((padsQty) > 0)
		{
			Debug.Log("GamePad Controller 1: " + controllers[0]);
			if ((padsQty) > 1)
			{
				Debug.Log("GamePad Controller 2: " + controllers[1]);
			}
			
			// The layout depends only on the platform, not on the names just logged. Platforms
			// with no branch here leave every name field as it was.
			if ((Application.platform == RuntimePlatform.OSXEditor))
			{
				SetPS3Pad();
			}
			if ((Application.platform == RuntimePlatform.OSXPlayer))
			{
				SetPS3Pad();
			}
			if ((Application.platform == RuntimePlatform.WindowsPlayer))
			{
				SetXBoxPad();
			}
			if ((Application.platform == RuntimePlatform.Android))
			{
				SetSamsungPAD();
			}
			if ((Application.platform == RuntimePlatform.IPhonePlayer))
			{
				SetMocaPad();
			}
			// True only when at least one joystick name was reported.
			return true;
		}
		else
		{
			Debug.Log("GamePad not Connected");
			if ((Application.platform == RuntimePlatform.WindowsPlayer))
			{
				SetXBoxPad();
			}
			if ((Application.platform == RuntimePlatform.OSXEditor))
			{
				SetPS3Pad();
			}
			if ((Application.platform == RuntimePlatform.OSXPlayer))
			{
				SetPS3Pad();
			}
			if ((Application.platform == RuntimePlatform.WindowsPlayer))
			{
				SetXBoxPad();
			}
			if ((Application.platform == RuntimePlatform.Android))
			{
				SetSamsungPAD();
			}
			if ((Application.platform == RuntimePlatform.IPhonePlayer))
			{
				SetMocaPad();
			}
			return false;
		}
	}
	
	/// <summary>
	/// Coroutine that polls once per frame. It must run after SetPad, because padsQty gates both
	/// stages. With no pads it logs "0 &amp; 0" at once and iDSet stays false.
	/// </summary>
	public static IEnumerator IdentifyIDs()
	{
		if ((padsQty) > 0)
		{
			while (ctrlID1 == 0)
			{
				// Yields before scanning, so the earliest bind happens on the frame after the
				// coroutine starts.
				yield return null;
				// Checks joysticks 1 to 8 for any of the sixteen named buttons. The loop does not
				// stop on a match, so if pads 2 and 5 both press in the same frame, 5 is kept.
				// While iDSet is false, GetButton takes i as a raw joystick number.
				for (var i = 1; ( i < 9 ) ; i++)
				{
					if (((((GetButton("A", i) || GetButton("X", i)) || (GetButton("Y", i)) || GetButton("B", i)) 
					     || GetButton("DPL", i)) || (GetButton("DPR", i) || GetButton("DPU", i) || GetButton("DPD", i) ) 
					    || (GetButton("SLT", i) || (GetButton("SRT", i) || GetButton("SLB", i) || GetButton("SRB", i) )) 
					    || (((GetButton("L3", i) || GetButton("R3", i)) || (GetButton("X1", i) || GetButton("X2", i)))
					    )))
					{
						ctrlID1 = i ;
						// With a single pad, binding player 1 finishes identification.
						if ( padsQty == 1)
							iDSet = true ;
					}
				}
			}
		}
		if ((padsQty) > 1)
		{
			while (ctrlID2 == 0)
			{
				yield return null;
				var i = 1;
				
				// Runs the same scan for player 2 with player 1's joystick skipped, so the pad
				// already bound cannot claim both slots. Unlike stage one, it stops at the first
				// match.
				while (( i < 9	) ){
					
					if (i == ctrlID1)
						i++ ;
					// When player 1 is joystick 8, skipping it reaches 9, which ends this frame's scan.
					if (i == 9)
						break ;
					if (GetButton("A", i) || GetButton("X", i) || GetButton("Y", i) || GetButton("B", i) || GetButton("DPL", i) 
					    || GetButton("DPR", i) || GetButton("DPU", i) || GetButton("DPD", i) 
					    || GetButton("SLT", i) || GetButton("SRT", i) || GetButton("SLB", i) || GetButton("SRB", i) 
					    || GetButton("L3", i) || GetButton("R3", i) || GetButton("X1", i) || GetButton("X2", i) )
					{
						ctrlID2 = i ;
						iDSet = true ;
						// Once iDSet is true, GetButton maps 1 and 2 to the players, so the scan stops here.
						break ;
					}
					i++;
				}

					// Evaluated every frame, including the one where a second pad was just found.
					// In the "Game" scene without multiplayer, ctrlID2 is set to 9, which ends the
					// wait and marks identification done even without a second press.
					if (Application.loadedLevelName == "Game" && !GUISettingss.multiplayer )
					{
						ctrlID2 = 9 ;
						iDSet = true ;
					}


			}
		}
		// The value 9 only served to end the loop. Turning it back into 0 makes every player 2
		// query fail the playerNumber > 0 check and return 0 or false.
		if (ctrlID2 == 9)
			ctrlID2 = 0;
		Debug.Log("Controllers IDs: " + ctrlID1 + " & " + ctrlID2);
	}
	/// <summary>
	/// Returns a stick or trigger value for "LX", "LY", "RX", "RY", "LT" or "RT". Any other name,
	/// or a player that maps to joystick 0, gives 0.
	/// </summary>
	public static float GetAxis(string axisName, int playerNumber = 1)
	{
		// Before identification, a raw number equal to player 1's joystick reads as 0 until iDSet
		// becomes true.
		if (!iDSet && (playerNumber == ctrlID1 ))
			return 0 ;
		// Translates player slots to joystick numbers: with ctrlID1 = 3 and ctrlID2 = 1, player 1
		// reads joystick 3 and player 2 reads joystick 1.
		if (iDSet && playerNumber == 1)
			playerNumber = ctrlID1;
		else if (iDSet && playerNumber == 2)
			playerNumber = ctrlID2;

		if (playerNumber > 0)
		{
			if (axisName == "LX") 
			{
				return Input.GetAxis(leftStickX + " - " + playerNumber);
			}
			if ((axisName == "LY") )
			{
				// Y axes are returned negated, so the result has the opposite sign of the raw
				// Input Manager axis.
				return -Input.GetAxis(leftStickY + " - " + playerNumber);
				}
			if ((axisName == "RX") )
			{
				return Input.GetAxis(rightStickX + " - " + playerNumber);
				}
			if ((axisName == "RY") )
			{
				return -Input.GetAxis(rightStickY + " - " + playerNumber);
				}
			if ((axisName == "LT") )
			{
				// With the XBox layout both trigger names point to the same axis, so "LT" and "RT"
				// return the same value.
				return Input.GetAxis(leftTrigger + " - " + playerNumber);
				}
			if ((axisName == "RT") )
			{
				return Input.GetAxis(rightTrigger + " - " + playerNumber);
			}

			return 0;
			}
			else
			{
			return 0;
			}
		}

	/// <summary>
	/// Reports whether a named input is held, using the same player mapping as GetAxis. Unknown
	/// names and unmapped players return false.
	/// </summary>
	public static bool GetButton(string buttonName, int playerNumber = 1)
	{

		if (!iDSet && (playerNumber == ctrlID1 ))
			return false ;

		if (iDSet && playerNumber == 1)
			playerNumber = ctrlID1;
		else if (iDSet && playerNumber == 2)
			playerNumber = ctrlID2;

		if ((playerNumber > 0) )
		{
			// An analog d-pad counts as pressed past half deflection: dPadX = -0.8 gives DPL true,
			// while 0.3 gives neither DPL nor DPR. Names other than the four d-pad ones read both
			// axes and then fall through to the button checks below.
			if (analogDpad)
			{
				var Axis = Input.GetAxis(dPadX + " - " + playerNumber);
				if ((buttonName == "DPL"))
				{
					return (Axis < (- 0.5f));
					}
				if ((buttonName == "DPR") )
				{
					return Axis > 0.5f ;
					}
				Axis = Input.GetAxis(dPadY + " - " + playerNumber);
				// invertedYPad flips which sign means up: with it set, dPadY = 0.8 is DPU; without
				// it, 0.8 is DPD.
				if ((invertedYPad) )
				{
					if ((buttonName == "DPU") )
					{
						return (Axis>0.5f);
						}
					if ((buttonName == "DPD") )
					{
						return (Axis<(- 0.5f));
						}
				}
				else
				{
					if ((buttonName == "DPU") )
					{
						return (Axis < (- 0.5f));
						}
					if ((buttonName == "DPD") )
					{
						return Axis > 0.5f ;
						}
				}
			}
			else
			{
				if ((buttonName == "DPL") )
				{
					return Input.GetButton(Dleft + " - " + playerNumber);
					}
				if ((buttonName == "DPR") )
				{
					return Input.GetButton(Dright + " - " + playerNumber);
					}
				if ((buttonName == "DPU") )
				{
					return Input.GetButton(Dup + " - " + playerNumber);
					}
				if ((buttonName == "DPD") )
				{
					return Input.GetButton(Ddown + " - " + playerNumber);
					}
			}
			if ((buttonName == "A") )
			{
				return Input.GetButton(butA + " - " + playerNumber);
				}
			if ((buttonName == "X") )
			{
				return Input.GetButton(butX + " - " + playerNumber);
				}
			if ((buttonName == "Y") )
			{
				return Input.GetButton(butY + " - " + playerNumber);
				}
			if ((buttonName == "B") )
			{
				return Input.GetButton(butB + " - " + playerNumber);
				}
			if ((buttonName == "SLT") )
			{
				return Input.GetButton(leftTop + " - " + playerNumber);
				}
			if ((buttonName == "SRT") )
				{
				return Input.GetButton(rightTop + " - " + playerNumber);
			}

			var TriggerAxis = 0f ;
			// Analog triggers share one axis, read from leftTrigger. SLB is above 0.7 and SRB is
			// below -0.7, so -0.9 reads as SRB only, and any value between -0.7 and 0.7 reads as
			// neither.
			if (analogTriggers)
			{
				TriggerAxis = Input.GetAxis(leftTrigger + " - " + playerNumber);
				if ((buttonName == "SLB") )
					{
					return TriggerAxis > 0.7f ;

				}
				if ((buttonName == "SRB") )
				{
					return (TriggerAxis < (- 0.7f));
				}
				}
				else
				{
				if ((buttonName == "SLB") )
				{
					return Input.GetButton(leftBottom + " - " + playerNumber);
				}
				if ((buttonName == "SRB") )
				{
					return Input.GetButton(rightBottom + " - " + playerNumber);
				}
			}

				if ((buttonName == "L3") )
				{
				return Input.GetButton(leftStickPush + " - " + playerNumber);
				}
				if ((buttonName == "R3") )
				{
				return Input.GetButton(rightStickPush + " - " + playerNumber);
				}
				if ((buttonName == "X1") )
				{
				return Input.GetButton(extraButt1 + " - " + playerNumber);
				}
			if ((buttonName == "X2") )
			{
				return Input.GetButton(extraButt2 + " - " + playerNumber);
			}



				// Reached for any name not matched above.
				return false;
			}
			else
			{
			return false;
			}
	}

		/// <summary>
		/// Works like GetButton, but uses Input.GetButtonDown for digital inputs, which is true
		/// only on the frame the press starts.
		/// </summary>
		public static bool GetButtonDown(string buttonName, int playerNumber = 1)
	{
		if (!iDSet && (playerNumber == ctrlID1 ))
			return false ;

		if (iDSet && playerNumber == 1)
			playerNumber = ctrlID1;
		else if (iDSet && playerNumber == 2)
			playerNumber = ctrlID2;

		if ((playerNumber > 0) )
		{
			// The analog d-pad checks match GetButton's, so for these names the result stays true
			// on every frame the axis is past 0.5, not only the first.
			if (analogDpad)
			{
				var Axis = Input.GetAxis(dPadX + " - " + playerNumber);
				if ((buttonName == "DPL"))
				{
					return (Axis < (- 0.5f));
				}
				if ((buttonName == "DPR") )
				{
					return Axis > 0.5f ;
				}

				Axis = Input.GetAxis(dPadY + " - " + playerNumber);
				if ((invertedYPad) )
				{
					if ((buttonName == "DPU") )
					{
						return (Axis>0.5f);
					}
					if ((buttonName == "DPD") )
					{
						return (Axis<(- 0.5f));
					}
				}
				else
				{
					if ((buttonName == "DPU") )
					{
						return (Axis < (- 0.5f));
					}
					if ((buttonName == "DPD") )
					{
						return Axis > 0.5f ;
					}
				}
			}
			else
			{
				if ((buttonName == "DPL") )
				{
					return Input.GetButtonDown(Dleft + " - " + playerNumber);
				}
				if ((buttonName == "DPR") )
				{
					return Input.GetButtonDown(Dright + " - " + playerNumber);
				}
				if ((buttonName == "DPU") )
				{
					return Input.GetButtonDown(Dup + " - " + playerNumber);
				}
				if ((buttonName == "DPD") )
				{
					return Input.GetButtonDown(Ddown + " - " + playerNumber);
				}
			}
			if ((buttonName == "A") )
			{
				return Input.GetButtonDown(butA + " - " + playerNumber);
			}
			if ((buttonName == "X") )
			{
				return Input.GetButtonDown(butX + " - " + playerNumber);
			}
			if ((buttonName == "Y") )
			{
				return Input.GetButtonDown(butY + " - " + playerNumber);
				}
			if ((buttonName == "B") )
			{
				return Input.GetButtonDown(butB + " - " + playerNumber);
				}
			if ((buttonName == "SLT") )
			{
				return Input.GetButtonDown(leftTop + " - " + playerNumber);
				}
			if ((buttonName == "SRT") )
				{
				return Input.GetButtonDown(rightTop + " - " + playerNumber);
			}
			var TriggerAxis = 0f ;
			// Analog triggers also return the held state here, true on each frame the axis is past
			// 0.7 or -0.7.
			if (analogTriggers)
			{
				TriggerAxis = Input.GetAxis(leftTrigger + " - " + playerNumber);
									if ((buttonName == "SLB") )
										{
					return TriggerAxis > 0.7f ;

				}
				if ((buttonName == "SRB") )
				{
					return (TriggerAxis < (- 0.7f));
				}
				}
				else
				{
				if ((buttonName == "SLB") )
				{
					return Input.GetButtonDown(leftBottom + " - " + playerNumber);
				}
				if ((buttonName == "SRB") )
				{
					return Input.GetButtonDown(rightBottom + " - " + playerNumber);
				}
				}

				if ((buttonName == "L3") )
				{
				return Input.GetButtonDown(leftStickPush + " - " + playerNumber);
				}
				if ((buttonName == "R3") )
				{
				return Input.GetButtonDown(rightStickPush + " - " + playerNumber);
				}
				if ((buttonName == "X1") )
				{
				return Input.GetButtonDown(extraButt1 + " - " + playerNumber);
				}
			if ((buttonName == "X2") )
			{
				return Input.GetButtonDown(extraButt2 + " - " + playerNumber);
			}


				return false;
			}
			else
			{
			return false;
			}
	}

	/// <summary>
	/// Release counterpart with no default for playerNumber, so every caller passes it. Digital
	/// inputs use Input.GetButtonUp, which is true only on the frame of release.
	/// </summary>
	public static bool GetButtonUp(string buttonName, int playerNumber)

		{
		if (!iDSet && (playerNumber == ctrlID1 ))
			return false ;
		
		if (iDSet && playerNumber == 1)
			playerNumber = ctrlID1;
		else if (iDSet && playerNumber == 2)
			playerNumber = ctrlID2;
		
		if ((playerNumber > 0))
		{
			// For an analog d-pad the tests negate GetButton's, so the result is true on every
			// frame the axis is not past 0.5 in that direction, not just the frame of release. For
			// example, dPadX = 0 makes DPL and DPR both true.
			if (analogDpad)
			{
						var Axis = Input.GetAxis(dPadX + " - " + playerNumber);
						if ((buttonName == "DPL"))
						{
							return Axis > (- 0.5f);
						}
				if ((buttonName == "DPR"))
				{
					return Axis < 0.5f;
				}
				Axis = Input.GetAxis(dPadY + " - " + playerNumber);
				if ((invertedYPad) )
				{
					if ((buttonName == "DPU"))
					{
						return Axis < 0.5f;
					}
					if ((buttonName == "DPD"))
					{
						return Axis > (- 0.5f);
					}
				}
				else
				{
					if ((buttonName == "DPU"))
					{
						return Axis > (- 0.5f);
					}
					if ((buttonName == "DPD"))
					{
						return Axis < 0.5f;
					}
				}
			}
			else
			{
				if ((buttonName == "DPL") )
				{
					return Input.GetButtonUp(Dleft + " - " + playerNumber);
				}
				if ((buttonName == "DPR") )
				{
					return Input.GetButtonUp(Dright + " - " + playerNumber);
				}
				if ((buttonName == "DPU") )
				{
					return Input.GetButtonUp(Dup + " - " + playerNumber);
				}
				if ((buttonName == "DPD") )
				{
					return Input.GetButtonUp(Ddown + " - " + playerNumber);
				}
			}
			if ((buttonName == "A") )
			{
				return Input.GetButtonUp(butA + " - " + playerNumber);
			}
			if ((buttonName == "X") )
			{
				return Input.GetButtonUp(butX + " - " + playerNumber);
			}
			if ((buttonName == "Y") )
			{
				return Input.GetButtonUp(butY + " - " + playerNumber);
			}
			if ((buttonName == "B") )
			{
				return Input.GetButtonUp(butB + " - " + playerNumber);
			}
			if ((buttonName == "SLT") )
			{
				return Input.GetButtonUp(leftTop + " - " + playerNumber);
			}
			if ((buttonName == "SRT") )
			{
				return Input.GetButtonUp(rightTop + " - " + playerNumber);
			}
			var TriggerAxis = 0f ;
			// Triggers likewise report true whenever the shared axis is not past the 0.7 threshold
			// for that side.
			if (analogTriggers)
			{
				TriggerAxis = Input.GetAxis(leftTrigger + " - " + playerNumber);
				if ((buttonName == "SLB") )
				{
					return TriggerAxis < 0.7f ;
				}
				if ((buttonName == "SRB") )
				{
					return (TriggerAxis > (- 0.7f));
				}
			}
			else
			{
				if ((buttonName == "SLB"))
				{
					return Input.GetButtonUp(leftBottom + " - " + playerNumber);
				}
				if ((buttonName == "SRB"))
				{
					return Input.GetButtonUp(rightBottom + " - " + playerNumber);
				}
			}
			if ((buttonName == "L3"))
			{
				return Input.GetButtonUp(leftStickPush + " - " + playerNumber);
			}
			if ((buttonName == "R3"))
			{
				return Input.GetButtonUp(rightStickPush + " - " + playerNumber);
			}
			if ((buttonName == "X1"))
			{
				return Input.GetButtonUp(extraButt1 + " - " + playerNumber);
			}
			if ((buttonName == "X2"))
			{
				return Input.GetButtonUp(extraButt2 + " - " + playerNumber);
			}
			return false;
		}
		else
		{
			return false;
		}
	}

		/// <summary>
		/// Layout used on Android. It does not assign Dleft, Dright, Dup, Ddown or the trigger axes:
		/// its d-pad is analog and its triggers are buttons.
		/// </summary>
		public static void SetSamsungPAD()
	{
		// Used by SetPad on Android. Since analogTriggers is false, SLB and SRB read buttons 4 and
		// 5, while SLT and SRT read buttons 6 and 7.
		gamePadName = "Samsung";
		butX = "joystick button 2";
		butY = "joystick button 3";
		butA = "joystick button 0";
		butB = "joystick button 1";
		leftStickX = "X axis";
		leftStickY = "Y axis";
		leftStickPush = "joystick button 8";
		rightStickX = "3rd axis";
		rightStickY = "4th axis";
		rightStickPush = "joystick button 9";
		analogDpad = true;
		invertedYPad = false;
		dPadX = "5th axis";
		dPadY = "6th axis";
		leftTop = "joystick button 6";
		rightTop = "joystick button 7";
		analogTriggers = false;
		leftBottom = "joystick button 4";
		rightBottom = "joystick button 5";
		extraButt1 = "joystick button 10";
		extraButt2 = "joystick button 11";
	}
	
	/// <summary>
	/// SetPad does not call this layout. It leaves leftBottom, rightBottom, extraButt1, extraButt2
	/// and the four d-pad button names unassigned, so those keep the values from any earlier
	/// layout.
	/// </summary>
	public static void SetAmazonPAD()
	{
		gamePadName = "Amazon";
		butX = "joystick button 2";
		butY = "joystick button 3";
		butA = "joystick button 0";
		butB = "joystick button 1";
		leftStickX = "X axis";
		leftStickY = "Y axis";
		leftStickPush = "joystick button 8";
		rightStickX = "3rd axis";
		rightStickY = "4th axis";
		rightStickPush = "joystick button 9";
		analogDpad = true;
		invertedYPad = false;
		dPadX = "5th axis";
		dPadY = "6th axis";
		leftTop = "joystick button 4";
		rightTop = "joystick button 5";
		analogTriggers = false;
	}
	
	/// <summary>
	/// Used by SetPad in the macOS editor and player. The d-pad and triggers are all digital
	/// buttons, so the dPadX, dPadY and trigger axis names are not set.
	/// </summary>
	public static void SetPS3Pad()
	{
		gamePadName = "PlayStation";
		butX = "joystick button 15";
		butY = "joystick button 12";
		butA = "joystick button 14";
		butB = "joystick button 13";
		leftStickX = "X axis";
		leftStickY = "Y axis";
		leftStickPush = "joystick button 1";
		rightStickX = "3rd axis";
		rightStickY = "4th axis";
		rightStickPush = "joystick button 2";
		analogDpad = false;
		invertedYPad = false;
		Dleft = "joystick button 7";
		Dright = "joystick button 5";
		Dup = "joystick button 4";
		Ddown = "joystick button 6";
		leftTop = "joystick button 10";
		rightTop = "joystick button 11";
		analogTriggers = false;
		leftBottom = "joystick button 8";
		rightBottom = "joystick button 9";
		extraButt1 = "joystick button 3";
		extraButt2 = "joystick button 0";
	}
	
	/// <summary>
	/// Used by SetPad on the Windows player. Both trigger names are "3rd axis", so GetButton tells
	/// SLB from SRB by the sign of that one axis. invertedYPad makes a positive dPadY mean up.
	/// </summary>
	public static void SetXBoxPad()
	{
		gamePadName = "XBox";
		butX = "joystick button 2";
		butY = "joystick button 3";
		butA = "joystick button 0";
		butB = "joystick button 1";
		leftStickX = "X axis";
		leftStickY = "Y axis";
		leftStickPush = "joystick button 8";
		rightStickX = "4th axis";
		rightStickY = "5th axis";
		rightStickPush = "joystick button 9";
		analogDpad = true;
		invertedYPad = true;
		dPadX = "6th axis";
		dPadY = "7th axis";
		leftTop = "joystick button 4";
		rightTop = "joystick button 5";
		analogTriggers = true;
		leftTrigger = "3rd axis";
		rightTrigger = "3rd axis";
		extraButt1 = "joystick button 6";
		extraButt2 = "joystick button 7";
	}
	
	/// <summary>
	/// Used by SetPad on iOS. It does not set gamePadName, invertedYPad or analogTriggers, so those
	/// keep their earlier values. With no earlier layout the flags are false, and the name stays
	/// empty from SetPad.
	/// </summary>
	public static void SetMocaPad()
	{
		butX = "joystick button 15";
		butY = "joystick button 12";
		butA = "joystick button 14";
		butB = "joystick button 13";
		leftStickX = "X axis";
		leftStickY = "Y axis";
		leftStickPush = "joystick button 1";
		rightStickX = "3rd axis";
		rightStickY = "4th axis";
		rightStickPush = "joystick button 2";
		analogDpad = false;
		Dleft = "joystick button 7";
		Dright = "joystick button 5";
		Dup = "joystick button 4";
		Ddown = "joystick button 6";
		leftTop = "joystick button 8";
		rightTop = "joystick button 9";
		leftBottom = "joystick button 10";
		rightBottom = "joystick button 11";
		extraButt1 = "joystick button 3";
		extraButt2 = "joystick button 0";
	}
}
