using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EditorTests
{
	// The Editor scene, with the track it opens with (the default built-in one: Ramp-0-1, Block-1-2, Checkpoint-4-3)
	// taken for editing and the instructions closed.
	static void Open ()
	{
		Play.Fresh();
		Play.Start("Editor");
		Assert.True(Play.Until(() => GUISettingss.lineEnded && GUISettingss.isTerrainLoaded && Play.Shown("Close"), 50));
		Click("Close");
	}

	static void Click (string text)
	{
		GUI.Click(text);
		Engine.Frame();
	}

	// The mouse over a point of the drawing plane (z 0), the button held or not, for one frame.
	static void Mouse (float x, float y, bool down)
	{
		Vector3 at = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
		Mouse(new Vector3(at.x, at.y, 0), down);
	}

	static void Mouse (Vector3 pixel, bool down)
	{
		Input.mousePosition = pixel;
		Input.SetHeld("key:mouse 0", down);
		Engine.Frame();
	}

	static void Keys (string key)
	{
		Input.SetHeld("key:left ctrl", true);
		Input.SetHeld("key:" + key, true);
		Engine.Frame();
		Input.SetHeld("key:" + key, false);
		Input.SetHeld("key:left ctrl", false);
		Engine.Frame();
	}

	static List<GameObject> Pieces ()
	{
		return new List<GameObject>(GameObject.FindGameObjectsWithTag("TrackObject"));
	}

	[Fact]
	public void DrawingALineGivesASmoothedLineFromStartToEndWithinTheHeightLimitsAndRefusesPointsBehindOrTooHigh ()
	{
		Open();
		Click("New Track");
		GUISettingss.currentTrackPoints = new Vector3[0];
		// (-1100, 600) is behind the last point and (-500, 1200) above the line's height limit: both are refused.
		float[,] drawn = { {-1500, 0}, {-1000, 300}, {-1100, 600}, {-500, 1200}, {0, -200}, {500, 100}, {1500, 0} };
		for (int i = 0; i < drawn.GetLength(0); i++)
			Mouse(drawn[i, 0], drawn[i, 1], true);
		Mouse(1500, 0, false);
		Assert.True(Play.Until(() => GUISettingss.currentTrackPoints.Length > 0, 10));

		Vector3[] line = GUISettingss.currentTrackPoints;
		Assert.True(GUISettingss.lineEnded);
		Assert.Equal(GameObject.Find("StartPoint").transform.position, line[0]);
		Assert.Equal(GameObject.Find("EndPoint").transform.position, line[line.Length - 1]);
		for (int i = 1; i < line.Length; i++)
		{
			Assert.Equal(40f, line[i].x - line[i - 1].x, 2);
			Assert.InRange(line[i].y, -200.01f, 300.01f);
			Assert.InRange(Mathf.Abs(line[i].y), 0, GUISettingss.maxLineHeight);
		}
		// The peak drawn at (-1000, 300) is averaged with its neighbours.
		Vector3 peak = System.Array.Find(line, p => p.x == -1000);
		Assert.InRange(peak.y, 200, 299);
		Assert.False(GameObject.Find("Line").GetComponent<LineTracer>().IsValidPoint(new Vector3(line[line.Length - 2].x - 100, 0, 0)));
	}

	// The line of the track the editor opens with is smoothed again from its own points when the smoothing length changes.
	[Fact]
	public void ALoadedLineIsSmoothedFromItsOwnPoints ()
	{
		Open();
		Vector3[] loaded = GUISettingss.currentTrackPoints;
		GameObject.Find("Line").GetComponent<LineTracer>().movAvgLength = 1;
		Engine.Frame();
		Vector3[] line = GUISettingss.currentTrackPoints;
		Assert.Equal(loaded.Length, line.Length);
		for (int i = 1; i < line.Length - 1; i++)
		{
			Assert.Equal(loaded[i].x, line[i].x);
			Assert.Equal((loaded[i - 1].y + loaded[i].y + loaded[i + 1].y) / 3, line[i].y, 3);
		}
	}

	[Fact]
	public void APlacedPieceSavedAndLoadedAgainComesBackWithItsNamePlaceRotationScaleAndBehaviour ()
	{
		Open();
		Assert.Equal(3, GUIEditor.numOfObjects);
		Mouse(300, 500, false);
		Click("Plank");
		Click("Rotate Left");
		Click("Resize");
		Click("Static/Dynamic");
		Click("Save Track");
		GUI.Type("Test Track");
		Click("Save");
		Assert.Contains("Test Track", GUISettingss.customTrackList);

		Click("New Track");
		Click("Load Track");
		Click("Test Track");
		Assert.True(Play.Until(() => GUISettingss.lineEnded && GUIEditor.numOfObjects == 4, 10));
		Assert.Equal(4, Pieces().Count);
		GameObject plank = Pieces().Find(go => go.name == "Plank-2-4");
		Assert.Equal(300f, plank.transform.position.x, 2);
		Assert.Equal(500f, plank.transform.position.y, 2);
		Assert.Equal(22.5f, plank.transform.eulerAngles.z, 2);
		Assert.Equal(100f, plank.transform.localScale.x);
		Assert.False(plank.GetComponent<TrackElementControl>().isDynamic);
	}

	// A static plank and a dynamic one, saved in the editor, are both let go as play starts in the Game.
	[Fact]
	public void StaticAndDynamicPlanksSavedInTheEditorAreLetGoAsPlayStarts ()
	{
		Open();
		Mouse(300, 500, false);
		Click("Plank");
		Click("Static/Dynamic");
		Mouse(600, 500, false);
		Click("Plank");
		Click("Save Track");
		GUI.Type("Plank Track");
		Click("Save");

		int errors = Debug.errorCount;
		Play.Start("Game");
		Assert.True(Play.Until(() => GUISettingss.isPlayStarted, 600));
		Engine.Frame();
		foreach (string name in new[] { "Plank-2-4", "Plank-2-5" })
			Assert.False(GameObject.Find(name).transform.Find("Obstacle").GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(errors, Debug.errorCount);
	}

	// A bridge placed in the editor keeps its other end's place in its name; the level puts that end back and hangs the
	// planks between the two, in the riding plane, held there.
	[Fact]
	public void BridgesPlacedAndSavedHangTheirPlanksBetweenTheirEndsInTheGame ()
	{
		Open();
		Mouse(300, 500, false);
		Click("Bridge");
		Mouse(300, 500, true);
		Mouse(300, 500, false);
		Assert.StartsWith("Bridge-18-4*404*", EditHelper.selectedObjects[0].name);
		// A second, longer one: its other end dragged on.
		Mouse(-300, 300, false);
		Click("Bridge");
		Mouse(-300, 300, true);
		Mouse(-300, 300, false);
		Mouse(-196, 300, true);
		Mouse(-100, 300, true);
		Mouse(-100, 300, false);
		Click("Save Track");
		GUI.Type("Bridge Track");
		Click("Save");

		Play.Start("Game");
		Assert.True(Play.Until(() => GameObject.Find("BridgePlank(Clone)") != null, 300));
		Play.Until(() => false, 300);
		List<GameObject> all = new List<Object>(Object.FindObjectsOfType(typeof(GameObject))).ConvertAll(o => (GameObject)o);
		List<GameObject> bridges = all.FindAll(o => o.name.StartsWith("Bridge-18-"));
		Assert.Equal(2, bridges.Count);
		foreach (GameObject bridge in bridges)
		{
			// The name holds the other end's place; the planks run from this end to it, one a 51.5 of span and one more.
			string[] end = bridge.name.Split('*');
			float from = bridge.transform.position.x, to = float.Parse(end[1], System.Globalization.CultureInfo.InvariantCulture);
			float y = bridge.transform.position.y, toY = float.Parse(end[2], System.Globalization.CultureInfo.InvariantCulture);
			List<GameObject> planks = all.FindAll(o => o.name == "BridgePlank(Clone)" && o.transform.position.x >= from - 1 && o.transform.position.x <= to);
			Assert.Equal(Mathf.FloorToInt((to - from) / 51.5f) + 1, planks.Count);
			// Each hangs in the riding plane, no more than a plank's length (50) below its ends.
			foreach (GameObject plank in planks)
			{
				Assert.InRange(plank.transform.position.z, -1, 1);
				Assert.InRange(plank.transform.position.y, Mathf.Min(y, toY) - 50, Mathf.Max(y, toY) + 1);
			}
			Assert.Contains(planks, p => p.transform.position.x > to - 60);
		}

		// Opened again in the editor, where the level builds each bridge once and picking an end builds it anew, each
		// bridge hangs one set of planks.
		int count = all.FindAll(o => o.name == "BridgePlank(Clone)").Count;
		Play.Start("Editor");
		Play.Until(() => false, 150);
		Mouse(300, 500, true);
		Mouse(300, 500, false);
		Play.Until(() => false, 10);
		Assert.Equal(count, new List<Object>(Object.FindObjectsOfType(typeof(GameObject))).FindAll(o => o.name == "BridgePlank(Clone)").Count);
	}

	[Fact]
	public void CopyAndPasteGivesTheCopyANewSerialAndKeepsWhatFollowsItInTheName ()
	{
		Open();
		Mouse(300, 500, false);
		Click("Block");
		Assert.Equal("Block-1-4", EditHelper.selectedObjects[0].name);
		Keys("c");
		Keys("v");
		Assert.Equal("Block-1-5", EditHelper.selectedObjects[0].name);
		Assert.Equal(300f, EditHelper.selectedObjects[0].transform.position.x, 2);
		Assert.Equal(500f, EditHelper.selectedObjects[0].transform.position.y, 2);
		Assert.NotNull(GameObject.Find("Block-1-4"));

		// A mill's mode follows its serial ("*mode", ChangeObstacleBehavior) and is kept.
		EditHelper.selectedObjects[0].name = "Block-1-5*1";
		Keys("c");
		Keys("v");
		Assert.Equal("Block-1-6*1", EditHelper.selectedObjects[0].name);
		Assert.Equal(6, GUIEditor.numOfObjects);
	}

	// A test ride ends by itself once the bike has fallen under the ground.
	[Fact]
	public void ATestRideEndsOnceTheBikeIsUnderTheGround ()
	{
		Open();
		Click("Test Ride");
		Assert.True(Play.Until(() => GUISettingss.isGhostByke && Play.Shown("Stop Ride"), 5));
		Assert.True(Play.Until(() => Play.Shown("Test Ride"), 300));
		Assert.False(GUISettingss.isGhostByke);
	}

	// Pasted in the editor, each copy of a selection of several stands where its piece stands.
	[Fact]
	public void CopyAndPasteOfTheWholeTrackPutsEachCopyOnItsPiece ()
	{
		Open();
		int errors = Debug.errorCount;
		List<GameObject> pieces = Pieces();
		Keys("a");
		Keys("c");
		Keys("v");
		Assert.Equal(6, Pieces().Count);
		Assert.Equal(3, EditHelper.selectedObjects.Count);
		foreach (GameObject copy in EditHelper.selectedObjects)
			Assert.Contains(pieces, p => p != copy && Vector3.Distance(p.transform.position, copy.transform.position) < 0.01f);
		Assert.Equal(errors, Debug.errorCount);
	}

	// Several selected pieces form a group whose box takes them all in and is dragged with them: a piece taken out of the
	// selection stays where it is, and a pasted selection of as many pieces is grouped about its own centre.
	[Fact]
	public void AGroupOfSelectedPiecesTakesInItsPiecesAndMovesOnlyThem ()
	{
		Open();
		Mouse(1300, 300, false);
		Click("Block");
		GameObject added = EditHelper.selectedObjects[0];
		// A box around the checkpoint (x 0), the added block and the block at x 1440.
		Mouse(-200, 800, true);
		Mouse(1700, -300, true);
		Mouse(1700, -300, false);
		Assert.Equal(3, EditHelper.selectedObjects.Count);
		Transform group = GameObject.Find("Selection").transform;
		Vector3 size = group.GetComponent<BoxCollider>().size;
		foreach (GameObject piece in EditHelper.selectedObjects)
		{
			Assert.InRange(Mathf.Abs(piece.transform.position.x - group.position.x), 0, size.x / 2);
			Assert.InRange(Mathf.Abs(piece.transform.position.y - group.position.y), 0, size.y / 2);
		}

		// A frame on, the added block, shift-clicked, leaves the selection; the other two are copied.
		Engine.Frame();
		Input.SetHeld("key:left shift", true);
		Mouse(1300, 300, true);
		Mouse(1300, 300, false);
		Input.SetHeld("key:left shift", false);
		Assert.Equal(2, EditHelper.selectedObjects.Count);
		Keys("c");
		// Held for over a second on the group's box, then dragged up.
		float from = group.position.y;
		for (int i = 0; i < 70; i++) Mouse(720, 100, true);
		Mouse(720, 300, true);
		Mouse(720, 300, false);
		Assert.True(group.position.y > from + 100);
		Assert.Equal(group.position.y - from, GameObject.Find("Checkpoint-4-3").transform.position.y, 1);
		Assert.Equal(300f, added.transform.position.y, 1);

		// The copies come where the two stood when copied, and the group about them.
		Keys("v");
		Assert.Equal(720f, group.position.x, 1);
		Assert.Equal(0f, group.position.y, 1);
	}

	[Fact]
	public void DroppingASelectedPieceOnTheBarDeletesTheWholeSelection ()
	{
		Open();
		Assert.Equal(3, Pieces().Count);
		// A box dragged on the board around the whole track selects its three pieces.
		Mouse(-1800, 800, true);
		Mouse(2200, -800, true);
		Mouse(2200, -800, false);
		Assert.Equal(3, EditHelper.selectedObjects.Count);

		Mouse(1440, 15, true);
		Mouse(new Vector3(500, 50, 0), true);
		Mouse(new Vector3(500, 50, 0), false);
		Engine.Frame();
		Assert.Empty(Pieces());
		Assert.Empty(EditHelper.selectedObjects);
	}
}
